using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Service.Models;
using Xunit;

namespace UnifiedSignature.Tests
{
    internal static class Placeholders
    {
        /// <summary>A placeholder read from the given source attribute, laid out without direction.</summary>
        public static PlaceHolderDictionaryValue Attribute(int order, string source, bool primary = false, bool mandatory = false)
        {
            return new PlaceHolderDictionaryValue(order, source, TextDirection.NoDirection, false, "", TextDirection.NoDirection,
                "", TextDirection.NoDirection, "", PlaceHolderType.StringWithNumbers, mandatory, primary);
        }
    }

    /// <summary>
    /// The SQL Server stand-in (stubs/sqlserver) on a free port, on the given SQLite file or on a new one,
    /// which it fills from its users.sql.
    /// </summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        public const string User = "signatures";
        public const string Password = "S3cret!";
        public readonly int Port = SignatureServiceFixture.FreePort();
        public readonly string DatabaseFile;
        private readonly Process _process;

        public SqlServerStandIn(string databaseFile = null)
        {
            DatabaseFile = databaseFile ?? Path.Combine(Path.GetTempPath(), "Users" + Guid.NewGuid().ToString("N") + ".sqlite");
            _process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} {2} {3} \"{4}\"",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sqlserver.exe"), Port, User, Password, DatabaseFile))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            if (!(_process.StandardOutput.ReadLine() ?? "").Contains("listening"))
                throw new InvalidOperationException("The SQL Server stand-in did not start.");
        }

        public string ConnectionString => "Data Source=127.0.0.1," + Port + ";User ID=" + User + ";Password=" + Password;

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            File.Delete(DatabaseFile);
        }
    }

    public class DirectoryDataSourceProviderTests : IClassFixture<SlapdDirectory>
    {
        private readonly SlapdDirectory _directory;

        public DirectoryDataSourceProviderTests(SlapdDirectory directory)
        {
            _directory = directory;
        }

        private ActiveDirectoryDataSourceProvider Connect(string password = SlapdDirectory.Password)
        {
            var attributes = new DataSourceUserAttributes
            {
                { "Email", Placeholders.Attribute(1, "mail", primary: true) },
                { "Title", Placeholders.Attribute(2, "title", mandatory: true) },
                { "Phone", Placeholders.Attribute(3, "telephoneNumber") }
            };
            // A domain context on a plain LDAP server is named by host:port.
            var provider = new ActiveDirectoryDataSourceProvider(_directory.Host + ":" + _directory.Port, SlapdDirectory.DomainDn,
                _directory.Host, _directory.Port, false, attributes);
            provider.Connect(SlapdDirectory.AdminName, password);
            return provider;
        }

        [Fact]
        public void DirectoryProvider_AnswersUserChecksAndPropertiesFromTheDirectory()
        {
            var provider = Connect();

            Assert.True(provider.UserExists("ann.smith"));
            Assert.False(provider.UserExists("nobody"));
            Assert.Equal("Sales Manager", provider.GetUserProperty("ann.smith@lordetro.local", "title"));
            Assert.Null(provider.GetUserProperty("bob.jones", "title"));
            Assert.False(provider.IsUserDisabled("ann.smith"));
            Assert.True(provider.IsUserDisabled("bob.jones"));
            Assert.False(provider.IsAccountLocked("ann.smith"));
            Assert.True(provider.IsAccountLocked("carl.brown"));
            Assert.False(provider.IsAccountExpired("ann.smith"));
            Assert.True(provider.IsAccountExpired("dana.white"));
        }

        [Fact]
        public void DirectoryProvider_IsMemberOf_FollowsGroupMembership()
        {
            var provider = Connect();

            Assert.True(provider.IsMemberOf("ann.smith", "Sales"));
            Assert.False(provider.IsMemberOf("ann.smith", "Marketing"));
            Assert.False(provider.IsMemberOf("carl.brown", "Sales"));
        }

        [Fact]
        public void DirectoryProvider_IsMemberOf_UnknownUserIsNoMember()
        {
            // No account has this name, so the lookup goes on to the GUID and SID forms.
            Assert.False(Connect().IsMemberOf("nobody", "Sales"));
        }

        [Fact]
        public void DirectoryProvider_GetAllUsers_KeysByPrimaryAndSkipsIncompleteUsers()
        {
            // Administrator has no mail (no key) and Bob no title (a mandatory field).
            var users = Connect().GetAllUsers();

            Assert.Equal(new[] { "ann.smith@lordetro.local", "carl.brown@lordetro.local", "dana.white@lordetro.local" }, users.Keys.OrderBy(k => k));
            Assert.Equal("+44 20 7946 0001", users["ann.smith@lordetro.local"]["Phone"].PlaceHolderDefaultValue);
        }

        [Fact]
        public void DirectoryProvider_GetAllUsers_ReadsPastTheServerSizeLimit()
        {
            // Five users, three entries a search: a limit slapd puts on every account but its administrator.
            using (var directory = new SlapdDirectory("size=3 size.prtotal=unlimited"))
            {
                var provider = new ActiveDirectoryDataSourceProvider(directory.Host + ":" + directory.Port, SlapdDirectory.DomainDn, directory.Host,
                    directory.Port, false, new DataSourceUserAttributes { { "Email", Placeholders.Attribute(1, "mail", primary: true) } });
                provider.Connect("ann.smith", SlapdDirectory.Password);

                Assert.Equal(4, provider.GetAllUsers().Count);
            }
        }

        [Fact]
        public void ShowGroupMembers_ListsTheMembersOfADirectoryGroup()
        {
            // As the portal's group search finds a group (objectClass top, group, ...) and its members.
            using (var root = new DirectoryEntry("LDAP://" + _directory.Host + ":" + _directory.Port + "/" + SlapdDirectory.DomainDn))
            using (var searcher = new DirectorySearcher(root, "(&(objectClass=group)(sAMAccountName=Sales))"))
            {
                var sales = searcher.FindAll().ToEMailSignatureGroupsAndMembers().Single();

                Assert.Equal("Sales team", sales.EMailSignatureGroupDescription);
                Assert.Equal(new[] { "Ann Smith", "Bob Jones" }, sales.EMailSignatureGroupMembers.Select(m => m.EMailSignatureGroupMemberName).OrderBy(n => n));
            }
        }

        [Fact]
        public void DirectoryProvider_WrongPassword_FailsTheQuery()
        {
            Assert.ThrowsAny<Exception>(() => Connect("wrong").UserExists("ann.smith"));
        }
    }

    public class DataSourceProviderTests
    {
        private static void Execute(DbConnection connection, string sql, params object[] values)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (var i = 0; i < values.Length; i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void DatabaseProvider_AnswersFromItsSqlTemplatesThroughSqlServer()
        {
            var file = Path.Combine(Path.GetTempPath(), "Users" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                connection.ConnectionString = "Data Source=" + file;
                connection.Open();
                Execute(connection, "create table Users (UserName text, Mail text, Title text, Disabled integer)");
                Execute(connection, "insert into Users values (@p0, @p1, @p2, @p3)", "ann", "ann@lordetro.local", "Sales Manager", 0);
                Execute(connection, "insert into Users values (@p0, @p1, @p2, @p3)", "o'brien", "dan@lordetro.local", "", 1);
            }

            using (var sqlServer = new SqlServerStandIn(file))
            {
                var provider = new DatabaseDataSourceProvider(sqlServer.ConnectionString,
                    "select * from Users where UserName = '{0}'",
                    null,
                    null,
                    "select * from Users where UserName = '{0}' and Disabled = 1",
                    "select * from Users where UserName = '{0}'",
                    new DataSourceUserAttributes
                    {
                        { "Email", Placeholders.Attribute(1, "Mail", primary: true) },
                        { "Title", Placeholders.Attribute(2, "Title", mandatory: true) }
                    });
                provider.Connect("reader", "");

                Assert.True(provider.UserExists("ann"));
                Assert.False(provider.UserExists("bob"));
                Assert.True(provider.UserExists("o'brien"));
                Assert.True(provider.IsUserDisabled("o'brien"));
                Assert.False(provider.IsUserDisabled("ann"));
                Assert.False(provider.IsAccountLocked("ann"));
                Assert.Equal("Sales Manager", provider.GetUserProperty("ann", "title"));
                // o'brien has no title, a mandatory field.
                Assert.Equal(new[] { "ann@lordetro.local" }, provider.GetAllUsers().Keys);
                provider.Disconnect();
                Assert.False(provider.ProviderConnected);
            }
        }

        [Fact]
        public void DatabaseProvider_GetAllUsers_ReadsNumericColumns()
        {
            var file = Path.Combine(Path.GetTempPath(), "Users" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                connection.ConnectionString = "Data Source=" + file;
                connection.Open();
                Execute(connection, "create table Users (UserName text, Mail text, Extension integer)");
                Execute(connection, "insert into Users values (@p0, @p1, @p2)", "ann", "ann@lordetro.local", 2041);
            }

            using (var sqlServer = new SqlServerStandIn(file))
            {
                var provider = new DatabaseDataSourceProvider(sqlServer.ConnectionString, "select * from Users where UserName = '{0}'", null, null, null,
                    "select * from Users where UserName = '{0}'",
                    new DataSourceUserAttributes
                    {
                        { "Email", Placeholders.Attribute(1, "Mail", primary: true) },
                        { "Extension", Placeholders.Attribute(2, "Extension") }
                    });
                provider.Connect("reader", "");

                Assert.Equal("2041", provider.GetAllUsers()["ann@lordetro.local"]["Extension"].PlaceHolderDefaultValue);
                provider.Disconnect();
            }
        }

        [Fact]
        public void MicrosoftOnlineProvider_SecondProviderUsesTheConnectedSession()
        {
            var attributes = new DataSourceUserAttributes { { "Name", Placeholders.Attribute(1, "DisplayName", primary: true) } };
            var first = new MicrosoftOnlineDataSourceProvider(false, attributes);
            first.Connect("admin@contoso.com", "P@ssw0rd");
            try
            {
                // As the service does, a new provider for the next request, on the same shared session.
                var second = new MicrosoftOnlineDataSourceProvider(false, attributes);
                second.Connect("admin@contoso.com", "P@ssw0rd");

                Assert.True(second.ProviderConnected);
                Assert.Equal("John Smith", second.GetUserProperty("jsmith", "DisplayName"));
            }
            finally
            {
                first.Disconnect();
            }
        }

        [Fact]
        public void ConfigurationDatabaseAndMicrosoftOnline_DefaultDictionariesNameWhatTheirProvidersRead()
        {
            // The service's settings, as it hands them to the configuration page and builds its providers from them.
            var settings = Activator.CreateInstance(typeof(UnifiedEMailSignatureService).Assembly.GetType("LordeTro.UnifiedSignature.Service.Properties.Settings"), true);
            var database = (DataSourceUserAttributes)settings.GetType().GetProperty("DatabaseDefaultDictionary").GetValue(settings);
            var microsoftOnline = (DataSourceUserAttributes)settings.GetType().GetProperty("MicrosoftOnlineDefaultDictionary").GetValue(settings);
            Assert.True(microsoftOnline.IsPrimaryKeyExists());
            Assert.Equal("WindowsEmailAddress,DisplayName,Title,Phone", microsoftOnline.ConvertDataSourceUserAttributesToString());

            // The stand-in's users.sql table: a column for each placeholder of the database dictionary.
            using (var sqlServer = new SqlServerStandIn())
            {
                var provider = new DatabaseDataSourceProvider(sqlServer.ConnectionString, "select * from Users where Email = '{0}'", null, null, null,
                    "select * from Users where Email = '{0}'", database);
                provider.Connect("reader", "");

                var ann = provider.GetAllUsers()["ann.smith@lordetro.local"];
                Assert.Equal("Sales Manager", ann["Title"].PlaceHolderDefaultValue);
                Assert.Equal("+44 20 7946 0001", ann["Phone"].PlaceHolderDefaultValue);
                provider.Disconnect();
            }
        }

        [Fact]
        public void CustomDictionaryProvider_AnswersFromItsDictionary()
        {
            var provider = new CustomDictionaryDataSourceProvider(new Dictionary<string, string> { { "title", "Engineer" } });

            Assert.Throws<DataSourceProviderNotConnectedException>(() => provider.GetUserProperty("anyone", "title"));
            provider.Connect("anyone", null);
            Assert.Equal("Engineer", provider.GetUserProperty("anyone", "title"));
            Assert.Throws<Exception>(() => provider.GetUserProperty("anyone", "mobile"));
            Assert.Throws<DataSourceProviderCustomDictionaryException>(() => new CustomDictionaryDataSourceProvider(new Dictionary<string, string>()));
        }

        [Fact]
        public void InMemoryProvider_AnswersFromItsUserTable()
        {
            var ann = new DataSourceUserAttributes { { "Title", Placeholders.Attribute(1, "title") } };
            ann["Title"].PlaceHolderDefaultValue = "Sales Manager";
            var provider = new InMemoryDataSourceProvider(new Dictionary<string, DataSourceUserAttributes> { { "ann", ann } });
            provider.Connect(null, null);

            Assert.True(provider.UserExists("ann"));
            Assert.False(provider.UserExists("bob"));
            Assert.Equal("Sales Manager", provider.GetUserProperty("ann", "title"));
            Assert.Equal(1, provider.CountActiveUsers());
        }
    }
}
