-- The user table of the SQL Server stand-in, written when its database file is new: one row for each
-- mailbox user of stubs/directory/data.ldif (UserName is the login name, sAMAccountName), with the
-- columns the signature service's default Database dictionary names. NULL where the directory has no value.
create table Users (UserName nvarchar(64) primary key, Email nvarchar(256), DisplayName nvarchar(256), Title nvarchar(128), Phone nvarchar(64));
insert into Users values ('ann.smith', 'ann.smith@lordetro.local', 'Ann Smith', 'Sales Manager', '+44 20 7946 0001');
insert into Users values ('bob.jones', 'bob.jones@lordetro.local', 'Bob Jones', null, '+44 20 7946 0002');
insert into Users values ('carl.brown', 'carl.brown@lordetro.local', 'Carl Brown', 'Engineer', null);
insert into Users values ('dana.white', 'dana.white@lordetro.local', 'Dana White', 'Consultant', null);
