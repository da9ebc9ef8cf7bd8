/*
 * Reads user data from Microsoft Online through PowerShell sessions held by a PowerShellExecutor
 * that is fetched by a fixed instance name. Connect stores the credentials in ProviderCredentials
 * and opens an Exchange Online session, plus an MsolService session when ConnectMsol is set.
 * Before running commands, each query method calls ReconnectExchange, which rebuilds the executor
 * and reconnects with the stored credentials when the session is missing or broken, and then
 * checks ProviderConnected. GetAllUsers also needs UserAttributes with a primary attribute; it
 * selects the configured properties for every user and returns per-user copies keyed by the
 * lowercased primary value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Net;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.Signatures.Common.Classes
{
    public class MicrosoftOnlineDataSourceProvider : IDataSourceProvider
    {
        #region ATTRIBUTES
        /// <summary>
        /// This is the name of the result property that IsUserDisabled casts to bool; true means
        /// the account's sign-in is blocked.
        /// </summary>
        private const string DisabledPorperty = "BlockCredential";
        private const string PsInstanceName = "MicrosoftOnlineDataSourceProvider";
        /// <summary>
        /// The executor is obtained by name. Disconnect removes that name, and ReconnectExchange
        /// reassigns this field from the same name afterwards, so the field must not be cached
        /// elsewhere.
        /// </summary>
        private PowerShellExecutor _powerShellExecutor = PowerShellExecutor.GetInstance(PsInstanceName);
        #endregion ATTRIBUTES


        #region CONSTRUCTOR

        /// <summary>
        /// A plain `new MicrosoftOnlineDataSourceProvider()` binds here, because C# prefers the
        /// overload that needs no optional arguments. This path leaves ConnectMsol false, leaves
        /// UserAttributes null and skips SetExecutionPolicy. GetAllUsers then throws
        /// DataSourceProviderNotConfiguredException unless UserAttributes is set later.
        /// </summary>
        public MicrosoftOnlineDataSourceProvider()
        {
            try
            {
                ProviderType = DataSourceProviderType.MicrosoftOnline;
                ProviderCredentials = new NetworkCredential();
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "MicrosoftOnlineDataSourceProvider: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        public MicrosoftOnlineDataSourceProvider(bool connectMsol = false, DataSourceUserAttributes dataSourceUserAttributes = null)
        {
            try
            {
                ConnectMsol = connectMsol;
                // The execution policy is set before any command can run on this executor.
                _powerShellExecutor.SetExecutionPolicy();
                ProviderType = DataSourceProviderType.MicrosoftOnline;
                ProviderCredentials = new NetworkCredential();
                UserAttributes = dataSourceUserAttributes;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "MicrosoftOnlineDataSourceProvider: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }
        #endregion CONSTRUCTOR

        #region PUBLIC METHODS
        /// <summary>
        /// Connect to the data source provider
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void Connect(string userName, string password)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }

                // Credentials are stored before connecting because ReconnectExchange later
                // reconnects from ProviderCredentials alone.
                ProviderCredentials.UserName = userName;
                ProviderCredentials.Password = password;

                // When a session already exists, the method marks the provider connected and
                // returns.
                if (_powerShellExecutor.IsExchangeConnected)
                {
                    // On this early path no MsolService connection is attempted, even when
                    // ConnectMsol is true.
                    ProviderConnected = true;
                    return;
                }

                _powerShellExecutor.ConnectExchangeOnline(userName, password);

                // connect to MsolService?
                if (ConnectMsol)
                {
                    // The Get-MsolUser commands in UserExists and IsUserDisabled need this
                    // MsolService session, so those methods depend on ConnectMsol being true.
                    _powerShellExecutor.ConnectMsolService(userName, password, (IUserInteraction)null, true);
                }

                ProviderConnected = true;
            }
            catch (Exception ex)
            {
                // Any failure leaves the provider marked disconnected, so the query methods'
                // ProviderConnected checks will refuse to run.
                ProviderConnected = false;
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "Connect: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Disconnect from the data source provider
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_powerShellExecutor != null)
                {
                    // This closes every PowerShell session in the executor before the named
                    // instance is dropped. The field keeps the old object until ReconnectExchange
                    // fetches a new one.
                    _powerShellExecutor.RunCommand("Remove-PSSession *");
                    PowerShellExecutor.RemoveInstance(PsInstanceName);
                }

                ProviderConnected = false;
            }
            catch (Exception ex)
            {
                ProviderConnected = false;
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "Disconnect: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Checks if a user Exists
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <returns></returns>
        public bool UserExists(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                // The ProviderConnected check below matters when ReconnectExchange returns early:
                // the executor can report a live session even though this object never set
                // ProviderConnected. If Connect was never called, ProviderCredentials has an empty
                // UserName, and the reconnect throws DataSourceProviderInvalidUserNameException
                // instead.
                ReconnectExchange();

                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // The identifier goes through QuoteArgument so that quotes inside it cannot end
                // the literal; for example, O'Brien becomes 'O''Brien'.
                var command = $"{"Get-MsolUser"} -{"UserPrincipalName"} {QuoteArgument(userIdentifier)}";
                if (_powerShellExecutor.RunCommand(command).Count() == 0)
                {
                    Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"UserExists: "} User {userIdentifier} was not found.", Shared.Infrastructure.EventSeverity.Warning);
                    return false;
                }
                // A user was returned, but the result counts as true only when Errors is null; an
                // empty but non-null Errors collection yields false.
                return _powerShellExecutor.Errors == null;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "UserExists: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Checks if a user is disabled
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <returns></returns>
        public bool IsUserDisabled(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                ReconnectExchange();

                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                var command = $"{"Get-MsolUser"} -{"UserPrincipalName"} {QuoteArgument(userIdentifier)}";
                var result = _powerShellExecutor.RunCommand(command);
                // An empty result yields false and is not treated as an error, so this method
                // cannot tell a missing user from an enabled one.
                if (result.Count() == 0)
                {
                    Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"IsUserDisabled: "} User was not found.", Shared.Infrastructure.EventSeverity.Warning);
                    return false;
                }

                if (_powerShellExecutor.Errors != null)
                {
                    if (_powerShellExecutor.Errors.Count > 0)
                    {
                        // cannot determine if user is disabled
                        return false;
                    }
                }

                // The BlockCredential value of the first returned user is unboxed straight to
                // bool; a value of any other type throws InvalidCastException, which is logged and
                // rethrown.
                return (bool)result[0].Members[DisabledPorperty].Value;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "IsUserDisabled: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Checks if an accaount is locked
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <returns></returns>
        public bool IsAccountLocked(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                // connect to exchange
                Microsoft.Exchange.WebServices.Data.ExchangeService service = new Microsoft.Exchange.WebServices.Data.ExchangeService();
                service.Credentials = new Microsoft.Exchange.WebServices.Data.WebCredentials(userIdentifier, "password");
                service.AutodiscoverUrl(userIdentifier, CertificateValidationCallBack);
                return false;
            }
            catch (Microsoft.Exchange.WebServices.Data.AccountIsLockedException)
            {
                return true;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "IsAccountLocked: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Checks if account is expired
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <returns></returns>
        public bool IsAccountExpired(string userIdentifier)
        {
            return false;
        }

        /// <summary>
        /// Checks if a user is a member of a group
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        public bool IsMemberOf(string userIdentifier, string groupIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                if (string.IsNullOrEmpty(groupIdentifier))
                {
                    throw new DataSourceProviderInvalidGroupIdentifierException();
                }

                return true;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "IsMemberOf: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Retrieves a property of a user
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetUserProperty(string userIdentifier, string propertyName)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new DataSourceProviderInvalidPropertyNameException();
                }

                ReconnectExchange();

                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // This uses the Exchange Get-User cmdlet rather than Get-MsolUser, so only the
                // Exchange session is needed here.
                var command = $"{"Get-User"} -{"Identity"} {QuoteArgument(userIdentifier)}";
                var result = _powerShellExecutor.RunCommand(command);

                if (_powerShellExecutor.Errors != null)
                {
                    if (_powerShellExecutor.Errors.Count > 0)
                    {
                        // On errors only the first message is logged, and null is returned, the
                        // same value as for a missing user or property.
                        Shared.Infrastructure.Logger.Instance.WriteToLogFile(_powerShellExecutor.Errors[0].ToString());
                        return null;
                    }
                }

                // The Properties indexer returns null for a property name the object lacks, which
                // is how an unknown propertyName reaches this branch.
                if ((result.Count() == 0) || (result.First().Properties[propertyName] == null))
                {
                    Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetUserProperty: "} User was not found, property did not exist or did not contain a valid value.", Shared.Infrastructure.EventSeverity.Warning);
                    return null;
                }

                var result1 = result.First().Properties[propertyName].Value.ToString();
                // The literal text "$null" is also mapped to null, so callers receive null rather
                // than that string.
                return result1 == "$null" ? null : result1;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "GetUserProperty: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Get all users from the Microsoft online data source provider
        /// </summary>
        /// <returns>
        /// A Dictionary containing a primaryKey and a DataSourceUser attributes that contains properties that were specified
        /// in the declaration of the data source provider definition (user attributes)
        /// </returns>
        public Dictionary<string, DataSourceUserAttributes> GetAllUsers()
        {
            // The dictionary is created before the try block, so an empty result returns an empty
            // dictionary, while PowerShell errors further down return null instead.
            var data = new Dictionary<string, DataSourceUserAttributes>();
            var s = new Stopwatch();
            try
            {
                s.Start();

                ReconnectExchange();

                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // ExtractPrimaryKey throws when UserAttributes is null or has no primary attribute
                // with a value. The value it returns is the PowerShell property name used to key
                // each user.
                var primaryKey = UserAttributes.ExtractPrimaryKey();
                var primaryKeySearchPropValue = primaryKey.Value;

                // For attributes whose placeholder values are UserPrincipalName and DisplayName,
                // this builds "Get-User -ResultSize:Unlimited | Select-Object
                // UserPrincipalName,DisplayName". These names are inserted unquoted.
                var command = $"{"Get-User -ResultSize:Unlimited"} | Select-Object {UserAttributes.ConvertDataSourceUserAttributesToString()}";

                Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers: "}Extract users from office365 - {command}");
                var result = _powerShellExecutor.RunCommand(command);

                if (_powerShellExecutor.Errors != null)
                {
                    if (_powerShellExecutor.Errors.Any())
                    {
                        foreach (var e in _powerShellExecutor.Errors)
                        {
                            Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers: "}{e}", Shared.Infrastructure.EventSeverity.Error);
                        }
                        return null;
                    }
                }

                if (!result.Any())
                {
                    Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers: "}No users were found.", Shared.Infrastructure.EventSeverity.Warning);
                    // return with data inside
                    return data;
                }

                Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers: "}Loaded {result.Count} users (not filtered).");

                foreach (var item in result)
                {
                    var item1 = item;


                    // Users whose primary property is null or empty are skipped without any log
                    // entry.
                    if (item1.Properties[primaryKeySearchPropValue].Value != null)
                    {
                        if (!string.IsNullOrEmpty(item1.Properties[primaryKeySearchPropValue].Value.ToString()))
                        {
                            var userData = new DataSourceUserAttributes();
                            // flag to known if any mandatory value is missing
                            var hasMissigMandatoryAttribute = false;

                            // Each configured attribute is copied per user, with its metadata
                            // kept, and the user's own value is stored in PlaceHolderDefaultValue.
                            // The loop finishes even after a mandatory value is found missing, so
                            // every missing field is logged.
                            foreach (var kvp in UserAttributes)
                            {
                                var psPropValue = string.Empty;
                                if (item1.Properties[kvp.Value.PlaceHolderValue].Value != null)
                                {
                                    if (!string.IsNullOrEmpty(item1.Properties[kvp.Value.PlaceHolderValue].Value.ToString()))
                                    {
                                        psPropValue = item1.Properties[kvp.Value.PlaceHolderValue].Value.ToString();
                                    }
                                }

                                var newAttribute = new KeyValuePair<string, PlaceHolderDictionaryValue>(kvp.Key, new PlaceHolderDictionaryValue
                                {
                                    PlaceHolderIsMandatory = kvp.Value.PlaceHolderIsMandatory,
                                    PlaceHolderIsPrimary = kvp.Value.PlaceHolderIsPrimary,
                                    PlaceHolderIsReadOnly = kvp.Value.PlaceHolderIsReadOnly,
                                    PlaceHolderOrder = kvp.Value.PlaceHolderOrder,
                                    PlaceHolderPrefix = kvp.Value.PlaceHolderPrefix,
                                    PlaceHolderPrefixTextDirection = kvp.Value.PlaceHolderPrefixTextDirection,
                                    PlaceHolderSeparator = kvp.Value.PlaceHolderSeparator,
                                    PlaceHolderSeparatorTextDirection = kvp.Value.PlaceHolderSeparatorTextDirection,
                                    PlaceHolderType = kvp.Value.PlaceHolderType,
                                    PlaceHolderValue = kvp.Value.PlaceHolderValue,
                                    PlaceHolderValueTextDirection = kvp.Value.PlaceHolderValueTextDirection
                                })
                                {
                                    Value =
                                    {
                                        PlaceHolderDefaultValue = string.IsNullOrEmpty(psPropValue) || psPropValue.Trim() == string.Empty ? string.Empty : psPropValue
                                    }
                                };

                                // check if property is mandatory but value is empty
                                if (newAttribute.Value.PlaceHolderIsMandatory && string.IsNullOrEmpty(newAttribute.Value.PlaceHolderDefaultValue))
                                {
                                    Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers"} The user {item1.Properties[primaryKeySearchPropValue].Value} has missing mandatory field: {kvp.Key}", Shared.Infrastructure.EventSeverity.Warning);
                                    hasMissigMandatoryAttribute = true;
                                }

                                userData.Add(newAttribute.Key, newAttribute.Value);
                            }

                            if (!data.ContainsKey(item1.Properties[primaryKeySearchPropValue].Value.ToString().ToLower()))
                            {
                                if (hasMissigMandatoryAttribute)
                                {
                                    // skip this user
                                    Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers"} The user {item1.Properties[primaryKeySearchPropValue].Value} has missing mandatory field(s). Skipping", Shared.Infrastructure.EventSeverity.Warning);
                                }
                                else
                                {
                                    data.Add(item1.Properties[primaryKeySearchPropValue].Value.ToString().ToLower(), userData);
                                }
                            }

                        }
                    }

                }

                s.Stop();
                var time = s.ElapsedMilliseconds;
                // The timing starts before ReconnectExchange, so it includes any reconnect as well
                // as the query and the mapping.
                Shared.Infrastructure.Logger.Instance.WriteToLogFile($"{"GetAllUsers: "}Execution time {time}(ms), Result count #{data.Count}");

                // return with data inside
                return data;
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "GetAllUsers: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // This returns the provider type's Description text, or its enum member name when the
            // type has none.
            return ProviderType.GetEnumDescription();
        }

        /// <summary>
        /// Connects to the data source provider
        /// </summary>
        /// <param name="microsoftOnlineCredentials"></param>
        public void Connect(NetworkCredential microsoftOnlineCredentials)
        {
            try
            {
                if (microsoftOnlineCredentials == null)
                {
                    throw new DataSourceProviderInvalidNetworkCredentialsException();
                }

                if (string.IsNullOrEmpty(microsoftOnlineCredentials.UserName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }

                // ReconnectExchange passes ProviderCredentials itself here, so Connect writes the
                // same user name and password back onto the same object.
                Connect(microsoftOnlineCredentials.UserName, microsoftOnlineCredentials.Password);
            }
            catch (Exception ex)
            {
                ProviderConnected = false;
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "Connect: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }
        #endregion PUBLIC METHODS

        #region INTERFACE PROPERTIES
        /// <summary>
        /// Flag to indicate if you want to connect to MsolService (true), or not (false) when connecting to the data source
        /// </summary>
        public bool ConnectMsol { get; set; }

        /// <summary>
        /// Gets the type available of data source providers
        /// </summary>
        public DataSourceProviderType ProviderType { get; set; }

        /// <summary>
        /// Gets the network provider credentials
        /// </summary>
        public NetworkCredential ProviderCredentials { get; set; }

        /// <summary>
        /// Gets a bool value indicating if a connection has been established
        /// </summary>
        public bool ProviderConnected { get; set; }

        /// <summary>
        /// Gets or sets the Power Shell command that will be executed GetAllUsers()
        /// </summary>
        public string GetAllUsersCommand { get; set; }

        /// <summary>
        /// Gets or sets the user attributes that has to be loaded for each user and saved within DataSourceUserAttributes class
        /// </summary>
        public DataSourceUserAttributes UserAttributes { get; set; }
        #endregion INTERFACE PROPERTIES

        #region PRIVATE METHODS
        /// <summary>
        /// Reconnects exchange online
        /// </summary>
        private void ReconnectExchange()
        {
            try
            {
                // The method returns early only when the executor reports an Exchange session and
                // that session is not broken; every other case rebuilds and reconnects.
                if (_powerShellExecutor.IsExchangeConnected)
                {
                    if (!_powerShellExecutor.IsPssessionBroken())
                    {
                        return;
                    }
                }

                // reconnect
                Disconnect();

                _powerShellExecutor = PowerShellExecutor.GetInstance(PsInstanceName);
                Connect(ProviderCredentials);
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "ReconnectExchange: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Autodiscover redirection url validation callback
        /// </summary>
        /// <param name="dummyString"></param>
        /// <returns></returns>
        private static bool CertificateValidationCallBack(
            string dummyString)
        {
            // Autodiscover follows a redirect only when this returns true, which happens only for
            // absolute URIs whose scheme is https; relative URIs and http URIs are refused.
            Uri redirectionUri;
            return Uri.TryCreate(dummyString, UriKind.Absolute, out redirectionUri) && redirectionUri.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// Wraps a value in a single quoted PowerShell string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteArgument(string value)
        {
            // PowerShell accepts the typographic quotes U+2018 to U+201B as single quotes, so each
            // one is doubled just as the ASCII quote is. Inside single quotes nothing else is
            // expanded, which makes the value literal text.
            var escaped = value.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019").Replace("\u201A", "\u201A\u201A").Replace("\u201B", "\u201B\u201B");
            return "'" + escaped + "'";
        }
        #endregion PRIVATE METHODS

        #region UNDOCUMENTED PROVIDER SPECIFIC METHODS
        /// <summary>
        /// UNDOCUMENTED METHOD [Only available for the MicrosoftOnline provider, NOT THE OTHER DATA SOURCE PROVIDERS]
        /// Counts the number of active users in the data source provider
        /// (don't use this method repeatedly, since it's load the users from the data source everytime)
        /// </summary>
        /// <returns></returns>
        public int CountActiveUsers()
        {
            // This counts only the entries in the dictionary, so users dropped for a missing
            // primary value, a missing mandatory field or a duplicate key are not included. Each
            // call runs the full query again.
            return GetAllUsers().Count();
        }
        #endregion UNDOCUMENTED PROVIDER SPECIFIC METHODS
    }
}
