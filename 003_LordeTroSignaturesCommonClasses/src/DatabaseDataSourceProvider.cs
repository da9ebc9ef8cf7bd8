/*
 * Reads user accounts and their properties from a SQL Server database through SQL command
 * templates supplied by the caller. Connect opens one SqlConnection, keeps it in a private field
 * and stores the credentials. Every query method first calls ReconnectSql, which reopens the
 * connection with those credentials whenever it is not open, so Connect must succeed once before
 * any query runs. The check methods put the user identifier into their template with string.Format
 * and return true as soon as the query returns any row. GetAllUsers takes a table name from the
 * user-exists template, loads every row and turns each into a per-user copy of the configured
 * UserAttributes, keyed by the lowercased primary-key value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Net;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;
using DataSourceUserAttributesClass = LordeTro.Signatures.Common.Classes.DataSourceUserAttributes;
using IDataSourceProviderInterface = LordeTro.Signatures.Common.Interfaces.IDataSourceProvider;
using PlaceHolderDictionaryValueClass = LordeTro.Signatures.Common.Models.PlaceHolderDictionaryValue;
using SqlDataSourceProviderClass = LordeTro.Signatures.Common.Classes.DatabaseDataSourceProvider;
using Logger = LordeTro.Shared.Infrastructure.Logger;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Holds one connection at a time. ProviderConnected becomes true after a successful Connect
    /// and becomes false after Disconnect or after any failed connect attempt.
    /// </summary>
    public class DatabaseDataSourceProvider : IDataSourceProvider
    {
            /// <summary>
            /// The sql connection object.
            /// </summary>
            private SqlConnection _sqlConnection;

            /// <summary>
            /// Leaves every SQL command text and UserAttributes null, so they must be set through
            /// the properties before use. Until they are set, UserExists, GetUserProperty and
            /// GetAllUsers throw, and the three status checks return false without running a query.
            /// </summary>
            public DatabaseDataSourceProvider()
            {
                ProviderType = DataSourceProviderType.Database;
                ProviderCredentials = new NetworkCredential();
            }

            /// <summary>
            /// The class constructor.
            /// </summary>
            public DatabaseDataSourceProvider(string sqlConnectionString, string sqlCommandTextUserExists, string sqlCommandTextAccountExpired, string sqlCommandTextAccountLocked, string sqlCommandTextUserDisabled, string sqlCommandTextGetUserProperty, DataSourceUserAttributesClass dataSourceUserAttributes = null)
            {
                // Only the connection string, the user-exists command and the get-user-property
                // command are required. The expired, locked and disabled commands may be null or
                // empty, and the matching checks then return false. Any failure is logged and
                // rethrown, so no partly set instance is returned.
                try
                {
                    
                    if (string.IsNullOrEmpty(sqlConnectionString))
                    {
                        throw new Exception("SQL Connection String cannot be null or empty.");
                    }

                    if (string.IsNullOrEmpty(sqlCommandTextUserExists))
                    {
                        throw new Exception("SQL User Exists Command cannot be null or empty.");
                    }

                    if (string.IsNullOrEmpty(sqlCommandTextGetUserProperty))
                    {
                        throw new Exception("SQL Get User Property Command cannot be null or empty.");
                    }

                    // The user-exists text is stored here and is also used by GetAllUsers, which
                    // cuts the table name out of it. It must therefore contain the words from and
                    // where, in that order.
                    SqlConnectionString = sqlConnectionString;
                    SqlCommandTextUserExists = sqlCommandTextUserExists;
                    SqlCommandTextAccountExpired = sqlCommandTextAccountExpired;
                    SqlCommandTextAccountLocked = sqlCommandTextAccountLocked;
                    SqlCommandTextUserDisabled = sqlCommandTextUserDisabled;
                    SqlCommandTextGetUserProperty = sqlCommandTextGetUserProperty;
                    UserAttributes = dataSourceUserAttributes;
                    ProviderType = DataSourceProviderType.Database;
                    ProviderCredentials = new NetworkCredential();
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "DatabaseDataSourceProvider: ");
                    throw;
                }
            }

            /// <summary>
            /// SQL Connection String
            /// </summary>
            public string SqlConnectionString { get; set; }

            /// <summary>
            /// SQL User Exists Command Text
            /// </summary>
            public string SqlCommandTextUserExists { get; set; }

            /// <summary>
            /// SQL Account Expired Command Text
            /// </summary>
            public string SqlCommandTextAccountExpired { get; set; }

            /// <summary>
            /// SQL Account Locked Command Text
            /// </summary>
            public string SqlCommandTextAccountLocked { get; set; }

            /// <summary>
            /// SQL User Disabled Command Text
            /// </summary>
            public string SqlCommandTextUserDisabled { get; set; }

            /// <summary>
            /// SQL Get User Property Command Text
            /// </summary>
            public string SqlCommandTextGetUserProperty { get; set; }

            /// <summary>
            /// Indicates which data source provider type is used.
            /// </summary>
            public DataSourceProviderType ProviderType { get; set; }

            /// <summary>
            /// The network credentials to be used with the directory entry loader.
            /// </summary>
            public NetworkCredential ProviderCredentials { get; set; }

            /// <summary>
            /// The flag indicating that the data source is connected.
            /// </summary>
            public bool ProviderConnected { get; set; }

            /// <summary>
            /// Select all users SQL command
            /// </summary>
            public string GetAllUsersCommand { get; set; }

            /// <summary>
            /// Define user Attributes
            /// </summary>
            public DataSourceUserAttributesClass UserAttributes { get; set; }

            /// <summary>
            /// Connect to SQL Server Database
            /// </summary>
            public void Connect(string userName, string password)
            {
                try
                {
                    // An empty user name is refused before anything is stored or opened, and the
                    // catch sets ProviderConnected to false.
                    if (string.IsNullOrEmpty(userName))
                    {
                        throw new DataSourceProviderInvalidUserNameException();
                    }

                    // The credentials are kept on ProviderCredentials so that ReconnectSql can
                    // call Connect again later. The connection is opened with SqlConnectionString
                    // alone; these values are not added to it here.
                    ProviderCredentials.UserName = userName;
                    ProviderCredentials.Password = password;
                    _sqlConnection = new SqlConnection { ConnectionString = SqlConnectionString };
                    // A separate builder copy is parsed from the connection string and its
                    // Password key is removed. The logged text then shows the server and other
                    // settings without the password, while the live connection keeps the full
                    // string.
                    var logConnectionString = new SqlConnectionStringBuilder(SqlConnectionString);
                    logConnectionString.Remove("Password");
                    Logger.Instance.WriteToLogFile($"Connecting to SQL using the following connection string:{logConnectionString.ConnectionString}", LordeTro.Shared.Infrastructure.EventSeverity.Information);
                    // ProviderConnected becomes true only after Open returns. If Open throws, the
                    // catch sets it back to false and rethrows, so the flag is never left true for
                    // a connection that failed to open.
                    _sqlConnection.Open();
                    ProviderConnected = true;
                }
                catch (Exception ex)
                {
                    ProviderConnected = false;
                    Logger.Instance.WriteException(ex, "Connect: ");
                    throw;
                }
            }

            /// <summary>
            /// Disconnect from SQL Server Database
            /// </summary>
            public void Disconnect()
            {
                try
                {
                    // An open connection is closed and disposed. A connection in any other state
                    // is only disposed, and a null field, as before the first Connect, is skipped.
                    // The field is not cleared, so afterwards it holds a disposed object whose
                    // State is not Open, and ReconnectSql takes that as the signal to connect
                    // again.
                    if (_sqlConnection != null && _sqlConnection.State == ConnectionState.Open)
                    {
                        _sqlConnection.Close();
                        _sqlConnection.Dispose();
                    }
                    else
                    {
                        _sqlConnection?.Dispose();
                    }

                    ProviderConnected = false;
                }
                catch (Exception ex)
                {
                    ProviderConnected = false;
                    Logger.Instance.WriteException(ex, "Disconnect: ");
                    throw;
                }            
            }

            /// <summary>
            /// Executes the provided SQL user exists statement
            /// </summary>
            public bool UserExists(string userIdentifier)
            {
                try
                {
                    // The template is checked again on each call because the public setter can
                    // clear it after construction. An empty template throws here instead of
                    // returning false, unlike the three status checks.
                    if (string.IsNullOrEmpty(SqlCommandTextUserExists))
                    {
                        throw new Exception("SQL User Exists Command cannot be null or empty.");
                    }

                    if (string.IsNullOrEmpty(userIdentifier))
                    {
                        throw new DataSourceProviderInvalidUserIdentifierException();
                    }

                    // ReconnectSql returns at once when the connection is open; otherwise it
                    // disconnects and reconnects with the stored credentials. It throws if Connect
                    // was never called, because ProviderCredentials then has an empty user name.
                    ReconnectSql();

                    // ReconnectSql either leaves an open connection or throws. This check
                    // therefore only fails when ProviderConnected was set to false from outside
                    // while the connection stayed open.
                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    // EscapeSqlValue first doubles the single quotes in the identifier, which then
                    // fills placeholder {0}. For example, a template ending in where Login = '{0}'
                    // and the identifier a'b give where Login = 'a''b'. Any literal brace in the
                    // template must be doubled, or string.Format throws a FormatException that is
                    // logged and rethrown.
                    using (var sqlCommand = new SqlCommand(string.Format(SqlCommandTextUserExists, EscapeSqlValue(userIdentifier))))
                    {
                        sqlCommand.Connection = _sqlConnection;
                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            //reader.HasRows returns true if there were resulting rows from the query
                            if (!reader.HasRows)
                            {
                                Logger.Instance.WriteToLogFile($"UserExists:  User {userIdentifier} was not found.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                                reader.Close();
                                return false;
                            }

                            //Collect the column names
                            var columnNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                            // Every column of every returned row is written to the log at
                            // Information level. The values do not affect the result.
                            while (reader.Read())
                            {
                                foreach (var columnName in columnNames)
                                {
                                    //Write the results to the log file
                                    Logger.Instance.WriteToLogFile($"UserExists:  {reader[columnName]}", LordeTro.Shared.Infrastructure.EventSeverity.Information);
                                }
                            }
                            reader.Close();
                            // Any returned row means the user exists, so the template must return
                            // rows only for a matching user. When no rows came back, the method
                            // has already returned false and logged a warning.
                            return true;
                        }
                    }                   
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "UserExists: ");
                    throw;
                }
               
            }

            /// <summary>
            /// Executes the provided SQL user disabled statement
            /// </summary>
            public bool IsUserDisabled(string userIdentifier)
            {
                // With no template the check is skipped before the try block. It returns false
                // without connecting, without validating the identifier and without logging an
                // exception.
                if (string.IsNullOrEmpty(SqlCommandTextUserDisabled))
                {
                    Logger.Instance.WriteToLogFile("IsUserDisabled:  No SQL command provided, skipping test.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                    return false;
                }

                try
                {
                    if (string.IsNullOrEmpty(userIdentifier))
                    {
                        throw new DataSourceProviderInvalidUserIdentifierException();
                    }

                    ReconnectSql();

                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    // The escaped identifier fills {0}, as in UserExists. The answer is true
                    // whenever the query returns at least one row, whatever the column values are.
                    // The template must therefore return rows only for disabled users; one that
                    // returns a status row for every user would report every user as disabled.
                    using (var sqlCommand = new SqlCommand(string.Format(SqlCommandTextUserDisabled, EscapeSqlValue(userIdentifier))))
                    {
                        sqlCommand.Connection = _sqlConnection;
                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            //reader.HasRows returns true if there were resulting rows from the query
                            if (!reader.HasRows)
                            {
                                Logger.Instance.WriteToLogFile("IsUserDisabled:  Query returned no results.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                                reader.Close();
                                return false;
                            }

                            //Collect the column names
                            var columnNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                            while (reader.Read())
                            {
                                foreach (var columnName in columnNames)
                                {
                                    //Write the results to the log file
                                    Logger.Instance.WriteToLogFile($"IsUserDisabled:  {reader[columnName]}", LordeTro.Shared.Infrastructure.EventSeverity.Information);
                                }
                            }
                            reader.Close();
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "IsUserDisabled: ");
                    throw;
                }
            }

            /// <summary>
            /// Executes the provided SQL user account locked statement
            /// </summary>
            public bool IsAccountLocked(string userIdentifier)
            {
                // As in IsUserDisabled, a missing template means the account counts as not locked,
                // and no database work happens.
                if (string.IsNullOrEmpty(SqlCommandTextAccountLocked))
                {
                    Logger.Instance.WriteToLogFile("IsAccountLocked:  No SQL command provided, skipping test.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                    return false;
                }

                try
                {
                    if (string.IsNullOrEmpty(userIdentifier))
                    {
                        throw new DataSourceProviderInvalidUserIdentifierException();
                    }

                    ReconnectSql();

                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    // The result is true for any non-empty result set, so the template should
                    // select rows only when the account is locked.
                    using (var sqlCommand = new SqlCommand(string.Format(SqlCommandTextAccountLocked, EscapeSqlValue(userIdentifier))))
                    {
                        sqlCommand.Connection = _sqlConnection;
                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            //reader.HasRows returns true if there were resulting rows from the query
                            if (!reader.HasRows)
                            {
                                Logger.Instance.WriteToLogFile("IsAccountLocked:  Query returned no results.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                                reader.Close();
                                return false;
                            }

                            //Collect the column names
                            var columnNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                            while (reader.Read())
                            {
                                foreach (var columnName in columnNames)
                                {
                                    //Write the results to the log file
                                    Logger.Instance.WriteToLogFile($"IsAccountLocked:  {reader[columnName]}", LordeTro.Shared.Infrastructure.EventSeverity.Information);
                                }
                            }
                            reader.Close();
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "IsAccountLocked: ");
                    throw;
                }
            }

            /// <summary>
            /// Executes the provided SQL user account expired statement
            /// </summary>
            public bool IsAccountExpired(string userIdentifier)
            {
                // A missing template makes every account count as not expired, again without
                // touching the connection.
                if (string.IsNullOrEmpty(SqlCommandTextAccountExpired))
                {
                    Logger.Instance.WriteToLogFile("IsAccountExpired:  No SQL command provided, skipping test.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                    return false;
                }

                try
                {
                    if (string.IsNullOrEmpty(userIdentifier))
                    {
                        throw new DataSourceProviderInvalidUserIdentifierException();
                    }

                    ReconnectSql();

                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    // The escaped identifier fills {0}. One or more returned rows mean the account
                    // is expired; no rows mean it is not.
                    using (var sqlCommand = new SqlCommand(string.Format(SqlCommandTextAccountExpired, EscapeSqlValue(userIdentifier))))
                    {
                        sqlCommand.Connection = _sqlConnection;
                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            //reader.HasRows returns true if there were resulting rows from the query
                            if (!reader.HasRows)
                            {
                                Logger.Instance.WriteToLogFile("IsAccountExpired:  Query returned no results.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                                reader.Close();
                                return false;
                            }

                            //Collect the column names
                            var columnNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                            while (reader.Read())
                            {
                                foreach (var columnName in columnNames)
                                {
                                    //Write the results to the log file
                                    Logger.Instance.WriteToLogFile($"IsAccountExpired:  {reader[columnName]}", LordeTro.Shared.Infrastructure.EventSeverity.Information);
                                }
                            }
                            reader.Close();
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "IsAccountExpired: ");
                    throw;
                }
            }
        

            /// <summary>
            /// Sature: Check whether the user is a member of a certain active directory group
            /// </summary>
            public bool IsMemberOf(string userIdentifier, string groupIdentifier)
            {
                try
                {
                    // Only the arguments are checked. No query runs and the connection is not
                    // touched.
                    if (string.IsNullOrEmpty(userIdentifier))
                    {
                        throw new DataSourceProviderInvalidUserIdentifierException();
                    }

                    if (string.IsNullOrEmpty(groupIdentifier))
                    {
                        throw new DataSourceProviderInvalidGroupIdentifierException();
                    }

                    // Any pair of non-empty user and group identifiers is reported as a
                    // membership.
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "IsMemberOf: ");
                    throw;
                }
            }

            /// <summary>
            /// Executes the provided SQL get user property statement
            /// </summary>
            public string GetUserProperty(string userIdentifier, string propertyName)
            {
                try
                {
                    if (string.IsNullOrEmpty(SqlCommandTextGetUserProperty))
                    {
                        throw new Exception("SQL Get User Property Command cannot be null or empty.");
                    }

                    if (string.IsNullOrEmpty(userIdentifier))
                    {
                        throw new DataSourceProviderInvalidUserIdentifierException();
                    }

                    if (string.IsNullOrEmpty(propertyName))
                    {
                        throw new DataSourceProviderInvalidPropertyNameException();
                    }

                    ReconnectSql();

                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    // Two placeholders are filled: {0} with the escaped user identifier and {1}
                    // with the escaped property name. The property name is also compared with the
                    // column names of the result below, so the template must return a column named
                    // after the property.
                    using (var sqlCommand = new SqlCommand(string.Format(SqlCommandTextGetUserProperty, EscapeSqlValue(userIdentifier), EscapeSqlValue(propertyName))))
                    {
                        sqlCommand.Connection = _sqlConnection;
                        using (var reader = sqlCommand.ExecuteReader())
                        {
                            //reader.HasRows returns true if there were resulting rows from the query
                            if (!reader.HasRows)
                            {
                                Logger.Instance.WriteToLogFile("GetUserProperty:  Query returned no results.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                                reader.Close();
                                return null;
                            }

                            //Collect the column names
                            var columnNames = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                            // Rows are read in order and each column name is compared with
                            // propertyName. Every row has the same columns, so a match is found in
                            // the first row or not at all, and later rows are never used for the
                            // result.
                            while (reader.Read())
                            {
                                foreach (var columnName in columnNames)
                                {
                                    // Both sides are lowercased before comparing, so a property
                                    // named Mail matches a column named MAIL or mail.
                                    if (columnName.ToLower() == propertyName.ToLower())
                                    {
                                        // A database null becomes an empty string through
                                        // ToString. An empty result therefore means the column was
                                        // present but null, while null means there was no row or
                                        // no such column.
                                        var propValue = reader[columnName].ToString();
                                        reader.Close();

                                        //Write the results to the log file
                                        Logger.Instance.WriteToLogFile($"GetUserProperty:  {propValue}", LordeTro.Shared.Infrastructure.EventSeverity.Information);
                                        return propValue;
                                    }
                                }
                            }

                            reader.Close();
                            // This is reached when rows came back but no column name matched
                            // propertyName.
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "GetUserProperty: ");
                    throw;
                }
            }

            /// <summary>
            /// Get all users
            /// </summary>
            /// <returns></returns>
            public Dictionary<string, DataSourceUserAttributesClass> GetAllUsers()
            {
                // Users that fail validation are left out of this dictionary. An exception
                // anywhere discards the dictionary and is rethrown after logging.
                var users = new Dictionary<string, DataSourceUserAttributesClass>();
                var sw = new Stopwatch();

                try
                {
                    //Starting the stopwatch for performance optimization
                    sw.Start();

                    // The select is built from the table named in the user-exists template and
                    // from the column list produced from UserAttributes, so both must be set
                    // before this call.
                    var fselect = GetAllUsersSelectCommand();
                    Logger.Instance.WriteToLogFile($"GetAllUsers: Extract users with query - {fselect}");

                    // The connection is checked only after the select text is built, so a
                    // malformed user-exists template fails before any connection attempt.
                    ReconnectSql();

                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    //Extracting the user attribute that was defined by the admin as the unique identifier
                    var primaryKey = UserAttributes.ExtractPrimaryKey().Value;
                    // The whole result set is loaded into this DataTable and the reader is closed
                    // before any row is processed, so all users are held in memory at once.
                    var dataSet = new DataTable();

                    using (var sqlCommand = new SqlCommand(fselect))
                    {
                        sqlCommand.Connection = _sqlConnection;
                        using (var sqlDataReader = sqlCommand.ExecuteReader())
                        {
                            dataSet.Load(sqlDataReader);
                        }
                    }

                    Logger.Instance.WriteToLogFile($"GetAllUsers: Loaded {dataSet.Rows.Count} users (not filtered).");
                    
                    // Rows whose primary-key column is null or empty are skipped with a warning.
                    // The logged row number is one-based, so index 0 appears as row #1.
                    for (int index = 0; index < dataSet.Rows.Count; index++)
                    {
                        //Skipping this row as the primary key is missing
                        if (string.IsNullOrEmpty(GetFieldAsString(dataSet.Rows[index], primaryKey)))
                        {
                            Logger.Instance.WriteToLogFile($"GetAllUsers: Primary key was not found in row #{index+1} - Skipping row.", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                            continue;
                        }

                        //Extracting the user attributes
                        var userAttributes = new DataSourceUserAttributesClass();
                        // Set when any mandatory attribute of this row is empty. The loop still
                        // runs over all attributes, so each missing field gets its own warning
                        // before the row is dropped.
                        var mandatoryMissing = false;

                        foreach (var userAttribute in UserAttributes)
                        {
                            //Setting the default value to string.Empty
                            var defaultValue = string.Empty;

                            //If the DataSet's default value is not empty, the value will be taken from the DataSet
                            if (GetFieldAsString(dataSet.Rows[index], userAttribute.Value.PlaceHolderValue) != string.Empty)
                            {
                                // Each attribute's PlaceHolderValue names the column to read, and
                                // the row's value becomes the copy's PlaceHolderDefaultValue. A
                                // database null gives null from GetFieldAsString; null is not
                                // equal to string.Empty, so it is stored here as null and turned
                                // into an empty string below. A column name that is not in the
                                // table makes the DataRow indexer throw, which fails the whole
                                // call.
                                defaultValue = GetFieldAsString(dataSet.Rows[index], userAttribute.Value.PlaceHolderValue);
                            }
                            
                            // A new value object is built for each user, so the configured
                            // UserAttributes entries are copied field by field and are only read,
                            // never changed, in this loop.
                            var userCustomProperty = new KeyValuePair<string, PlaceHolderDictionaryValueClass>(userAttribute.Key, new PlaceHolderDictionaryValueClass());

                            //Add defined data from the UI to the user attribute object
                            userCustomProperty.Value.PlaceHolderIsMandatory = userAttribute.Value.PlaceHolderIsMandatory;
                            userCustomProperty.Value.PlaceHolderIsPrimary = userAttribute.Value.PlaceHolderIsPrimary;
                            userCustomProperty.Value.PlaceHolderIsReadOnly = userAttribute.Value.PlaceHolderIsReadOnly;
                            userCustomProperty.Value.PlaceHolderOrder = userAttribute.Value.PlaceHolderOrder;
                            userCustomProperty.Value.PlaceHolderPrefix = userAttribute.Value.PlaceHolderPrefix;
                            userCustomProperty.Value.PlaceHolderPrefixTextDirection = userAttribute.Value.PlaceHolderPrefixTextDirection;
                            userCustomProperty.Value.PlaceHolderSeparator = userAttribute.Value.PlaceHolderSeparator;
                            userCustomProperty.Value.PlaceHolderSeparatorTextDirection = userAttribute.Value.PlaceHolderSeparatorTextDirection;
                            userCustomProperty.Value.PlaceHolderType = userAttribute.Value.PlaceHolderType;
                            userCustomProperty.Value.PlaceHolderValue = userAttribute.Value.PlaceHolderValue;
                            userCustomProperty.Value.PlaceHolderValueTextDirection = userAttribute.Value.PlaceHolderValueTextDirection;

                            // Values made only of whitespace count as missing. For example, a
                            // mandatory attribute read from a column holding two spaces gives
                            // defaultValue "  "; Trim gives "", so PlaceHolderDefaultValue becomes
                            // empty and the user is flagged.
                            if (string.IsNullOrEmpty(defaultValue) || defaultValue.Trim() == string.Empty)
                            {
                                userCustomProperty.Value.PlaceHolderDefaultValue = string.Empty;
                            }
                            else
                            {
                                userCustomProperty.Value.PlaceHolderDefaultValue = defaultValue;
                            }

                            //log the user mandatory fields that are missing
                            if (userCustomProperty.Value.PlaceHolderIsMandatory && string.IsNullOrEmpty(userCustomProperty.Value.PlaceHolderDefaultValue))
                            {
                                Logger.Instance.WriteToLogFile($"GetAllUsers The user {GetFieldAsString(dataSet.Rows[index], primaryKey)} has missing mandatory field: {userAttribute.Key}", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                                mandatoryMissing = true;
                            }

                            // Both dictionaries use the same case-insensitive comparer, and the
                            // keys come from UserAttributes, so Add cannot meet a duplicate here.
                            userAttributes.Add(userCustomProperty.Key, userCustomProperty.Value);
                        }

                        //Skipping this user as a mandatory field is missing
                        if (mandatoryMissing)
                        {
                            // A dropped user is missing from the result, so CountActiveUsers does
                            // not count it either.
                            Logger.Instance.WriteToLogFile($"GetAllUsers The user {GetFieldAsString(dataSet.Rows[index], primaryKey)} has missing mandatory field(s). Skipping", LordeTro.Shared.Infrastructure.EventSeverity.Warning);
                            continue;
                        }

                        // The keys are the primary-key values in lowercase, and the dictionary
                        // compares keys with case, so lookups must use lowercase. Two rows whose
                        // keys are equal or differ only in case make Add throw an
                        // ArgumentException, which stops the whole call.
                        users.Add(GetFieldAsString(dataSet.Rows[index], primaryKey).ToLower(), userAttributes);
                    }

                    //Stopping the stopwatch for performance optimization
                    sw.Stop();

                    // The elapsed time covers building the select, reconnecting, loading and
                    // filtering. The count is the number of users kept after skipping.
                    Logger.Instance.WriteToLogFile($"GetAllUsers: Execution time {sw.ElapsedMilliseconds}(ms), Result count #{users.Count}");
                    return users;
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "GetAllUsers");
                    throw;
                }
            }

            /// <summary>
            /// Get all users select command (for get all users only)
            /// </summary>
            /// <returns></returns>
            private string GetAllUsersSelectCommand()
            {
                try
                {
                    // The table name for the bulk select comes from the user-exists template, so
                    // that template is required here even though GetAllUsers never runs it.
                    if (string.IsNullOrEmpty(SqlCommandTextUserExists))
                    {
                        throw new Exception("User Exists SQL command is empty");
                    }


                    var fromKey = "from ";
                    // Both searches use a lowercased copy, so FROM and From are found too, and the
                    // first occurrence of each word is used. Adding the length of "from " skips
                    // the keyword and one following character. For example, in select * from Users
                    // where Id = '{0}', from starts at 9, so indexFrom is 14, the start of Users.
                    var indexFrom = SqlCommandTextUserExists.ToLower().IndexOf("from", StringComparison.Ordinal) + fromKey.Length;
                    // This is the length of the table-name text, not a position. In the example,
                    // where starts at 20, which gives 20 - 14 = 6. If where is missing, IndexOf
                    // returns -1, and the negative length makes Substring throw.
                    var indexWhere = SqlCommandTextUserExists.ToLower().IndexOf("where", StringComparison.Ordinal) - indexFrom;
                    // The example gives "Users " with a trailing space. Everything between the two
                    // keywords, including any joins or aliases, is copied unchanged.
                    var tableName = SqlCommandTextUserExists.Substring(indexFrom, indexWhere);
                    // The new statement has no where clause, so it selects every row of that
                    // table.
                    return $"select {UserAttributes.ConvertDataSourceUserAttributesToString()} from {tableName}";
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "GetAllUsersSelectCommand: ");
                    throw;
                }
            }

            /// <summary>
            /// return the provider type as a string
            /// </summary>
            public override string ToString()
            {
                return ((DataSourceProviderType)ProviderType).GetEnumDescription();
            }

            /// <summary>
            /// Connect to SQL Server Database
            /// </summary>
            private void Connect(NetworkCredential sqlCredentials)
            {
                try
                {
                    // A null credential, or one with no user name, is rejected before the public
                    // Connect is called. With the default NetworkCredential set by the
                    // constructors, reconnecting therefore fails until Connect has been called
                    // with a user name.
                    if (sqlCredentials == null)
                    {
                        throw new DataSourceProviderInvalidNetworkCredentialsException();
                    }

                    if (string.IsNullOrEmpty(sqlCredentials.UserName))
                    {
                        throw new DataSourceProviderInvalidUserNameException();
                    }

                    // This calls the public Connect, which stores the same values back on
                    // ProviderCredentials and opens a new connection.
                    Connect(sqlCredentials.UserName, sqlCredentials.Password);
                }
                catch (Exception ex)
                {
                    ProviderConnected = false;
                    Logger.Instance.WriteException(ex, "Connect: ");
                    throw;
                }
            }

            /// <summary>
            /// Reconnects SQL session if connection was lost
            /// </summary>
            private void ReconnectSql()
            {
                try
                {
                    // Only an Open connection is reused. Closed, Broken or any other state leads
                    // to a full disconnect and reconnect.
                    if (_sqlConnection != null && _sqlConnection.State == ConnectionState.Open)
                    {
                        return;
                    }

                    // Disconnect releases the old connection object first; Connect then replaces
                    // it with a new SqlConnection.
                    Disconnect();
                    Connect(ProviderCredentials);           
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "ReconnectSql: ");
                    throw;
                }
            }

            /// <summary>
            /// Escapes single quotes in a value inserted into a SQL statement
            /// </summary>
            private static string EscapeSqlValue(string value)
            {
                // Doubling single quotes keeps a value inside a quoted SQL literal, so a'b becomes
                // a''b. A null value stays null, and string.Format then renders it as an empty
                // string.
                return value?.Replace("'", "''");
            }

            /// <summary>
            /// Reads a column of any type as a string, returning null for a database null
            /// </summary>
            private static string GetFieldAsString(DataRow row, string columnName)
            {
                // The DataRow indexer throws when no column has this name, so every column name
                // passed in must exist in the loaded table.
                var value = row[columnName];
                // Both null and DBNull give null. Other values, numbers and dates included, go
                // through Convert.ToString; for example, an int column holding 42 gives "42".
                return value == null || value == DBNull.Value ? null : Convert.ToString(value);
            }

            public int CountActiveUsers()
            {
                // Counting runs the full GetAllUsers load, so it costs a complete table read and
                // applies the same skipping: rows without a primary key or with a missing
                // mandatory field are not counted.
                return GetAllUsers().Count();
            }
        }
}
