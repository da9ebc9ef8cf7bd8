/*
 * Serves user records from an online directory over a shared PowerShell session, with each query
 * sent as a PowerShell command string. A caller first calls Connect, which stores the credentials
 * and opens the session. Each query method then calls ReconnectExchange, which rebuilds the
 * session from those saved credentials when it is missing or broken. Queries check the executor's
 * Errors after each RunCommand. GetAllUsers turns the selected attribute columns into one
 * DataSourceUserAttributes per user, keyed by the lowercased primary-key value, using the
 * UserAttributes template passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;

using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;

using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;

using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// The connection state lives in two places: the ProviderConnected flag on this object and the
    /// IsExchangeConnected state of the shared executor. Query methods rely on ReconnectExchange to
    /// bring them back in line before they check ProviderConnected.
    /// </summary>
    public class MicrosoftOnlineDataSourceProvider: IDataSourceProvider
    {
        /// <summary>
        /// The disabled property
        /// </summary>
        private const string DisabledProperty = "BlockCredential";

        /// <summary>
        /// The ps instance name
        /// </summary>
        private const string PsInstanceName = "MicrosoftOnlineDataSourceProvider";

        /// <summary>
        /// Fetched by the fixed PsInstanceName when the field is initialised, before either
        /// constructor body runs, so every instance of this class asks for the same named executor.
        /// ReconnectExchange replaces it after Disconnect has removed that name.
        /// </summary>
        PowerShellExecutor _powerShellExecutor = PowerShellExecutor.GetInstance(PsInstanceName);

        /// <summary>
        /// Gets a value indicating whether [connect msol].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [connect msol]; otherwise, <c>false</c>.
        /// </value>
        public bool ConnectMsol { get; set; }
        /// <summary>
        /// Gets or sets the type of the provider.
        /// </summary>
        /// <value>
        /// The type of the provider.
        /// </value>
        public DataSourceProviderType ProviderType { get; set; }
        /// <summary>
        /// Gets or sets the provider credentials.
        /// </summary>
        /// <value>
        /// The provider credentials.
        /// </value>
        public NetworkCredential ProviderCredentials { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [provider connected].
        /// </summary>
        /// <value>
        /// <c>true</c> if [provider connected]; otherwise, <c>false</c>.
        /// </value>
        public bool ProviderConnected { get; set; }
        /// <summary>
        /// Gets or sets the get all users command.
        /// </summary>
        /// <value>
        /// The get all users command.
        /// </value>
        public string GetAllUsersCommand { get; set; }

        /// <summary>
        /// Gets or sets the user attributes.
        /// </summary>
        /// <value>
        /// The user attributes.
        /// </value>
        public DataSourceUserAttributes UserAttributes { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MicrosoftOnlineDataSourceProvider"/> class.
        /// </summary>
        public MicrosoftOnlineDataSourceProvider()
        {
            // `new MicrosoftOnlineDataSourceProvider()` binds to this parameterless overload
            // rather than the one with optional parameters. On this path SetExecutionPolicy is
            // never called and UserAttributes stays null, so GetAllUsers cannot run until
            // UserAttributes is set.
            try
            {
                this.ProviderType = DataSourceProviderType.MicrosoftOnline;
                this.ProviderCredentials = new NetworkCredential();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "MicrosoftOnlineDataSourceProvider: ");
                throw;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MicrosoftOnlineDataSourceProvider" /> class.
        /// </summary>
        /// <param name="connectMsol">if set to <c>true</c> [connect msol].</param>
        /// <param name="dataSourceUserAttributes">The data source user attributes.</param>
        /// <exception cref="System.Exception"></exception>
        public MicrosoftOnlineDataSourceProvider(
            bool connectMsol = false,
            DataSourceUserAttributes dataSourceUserAttributes = null)
        {
            try
            {
                this.ConnectMsol = connectMsol;
                // The execution policy is set on the shared executor before any connect command
                // runs through it. A failure here is logged and rethrown, so the object is never
                // returned half-built.
                this._powerShellExecutor.SetExecutionPolicy();
                this.ProviderType = DataSourceProviderType.MicrosoftOnline;
                this.ProviderCredentials = new NetworkCredential();
                this.UserAttributes = dataSourceUserAttributes;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "MicrosoftOnlineDataSourceProvider: ");
                throw;
            }
        }

        /// <summary>
        /// Connects the specified user name.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <exception cref="System.Exception"></exception>
        public void Connect(string userName, string password)
        {
            try
            {
                // Only the user name is checked; a null or empty password is passed on unchanged
                // to the connect cmdlets.
                if (string.IsNullOrEmpty(userName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }
                // The credentials are saved before any connection attempt. ReconnectExchange reads
                // them later through Connect(NetworkCredential), so they must hold the last values
                // given even if this attempt fails.
                this.ProviderCredentials.UserName = userName;
                this.ProviderCredentials.Password = password;

                // If the shared session is already connected it is reused and this instance
                // reports itself connected.
                if (this._powerShellExecutor.IsExchangeConnected)
                {
                    this.ProviderConnected = true;
                    return;
                }

                // The directory (MSOL) connection is added only when ConnectMsol was set in the
                // constructor. When the early return above is taken because the executor is
                // already connected, this step is skipped entirely.
                this._powerShellExecutor.ConnectExchangeOnline(userName, password);
                if (this.ConnectMsol)
                {
                    this._powerShellExecutor.ConnectMsolService(userName, password, null, true);
                }
                this.ProviderConnected = true;
            }
            catch (Exception ex)
            {
                // Any failure leaves the flag false, so later query methods throw
                // DataSourceProviderNotConnectedException unless ReconnectExchange succeeds first.
                this.ProviderConnected = false;
                Logger.Instance.WriteException(ex, "Connect: ");
                throw;
            }
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public void Disconnect()
        {
            try
            {
                if (this._powerShellExecutor != null)
                {
                    // Removes every PowerShell session open in the executor, not only the one this
                    // instance opened, and then drops the named executor. Other holders of the
                    // same name lose their session as well.
                    this._powerShellExecutor.RunCommand("Remove-PSSession *");
                    PowerShellExecutor.RemoveInstance(PsInstanceName);
                }
                this.ProviderConnected = false;
            }
            catch (Exception ex)
            {
                this.ProviderConnected = false;
                Logger.Instance.WriteException(ex, "Disconnect: ");
                throw;
            }
        }

        /// <summary>
        /// Users the exists.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public bool UserExists(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                // Runs before the ProviderConnected check so that a dropped or broken session is
                // rebuilt first. If the rebuild fails, the exception comes from ReconnectExchange,
                // not from the check below.
                this.ReconnectExchange();

                if (!this.ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // The identifier is passed as a single-quoted literal, so a value such as O'Neil
                // is sent as 'O''Neil' and cannot split the command.
                var command = $"Get-MsolUser -UserPrincipalName {QuotePowerShellArgument(userIdentifier)}";

                // An empty result means no user matched. This is logged as a warning and reported
                // as false, not thrown.
                if (this._powerShellExecutor.RunCommand(command).Count() == 0)
                {
                    Logger.Instance.WriteToLogFile($"UserExists:  User {userIdentifier} was not found.", EventSeverity.Warning);
                    return false;
                }

                // Once a result came back, the answer is true only when the executor reports no
                // error collection at all (Errors is null).
                return this._powerShellExecutor.Errors == null;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UserExists: ");
                throw;
            }
        }

        /// <summary>
        /// Determines whether [is user disabled] [the specified user identifier].
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public bool IsUserDisabled(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                // Same order as in UserExists: the session is repaired first, then the connected
                // flag is checked.
                this.ReconnectExchange();

                if (!this.ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                var command = $"Get-MsolUser -UserPrincipalName {QuotePowerShellArgument(userIdentifier)}";
                var result = this._powerShellExecutor.RunCommand(command);

                // A missing user is reported as not disabled (false) rather than as an error, so
                // callers cannot tell "absent" from "enabled" by this result alone.
                if (result.Count() == 0)
                {
                    Logger.Instance.WriteToLogFile("IsUserDisabled:  User was not found.", EventSeverity.Warning);
                    return false;
                }

                // If the command produced errors, the method also returns false and does not read
                // any result object.
                if (this._powerShellExecutor.Errors != null && this._powerShellExecutor.Errors.Count > 0)
                {
                    return false;
                }

                // Reads the BlockCredential member of the first returned object. If that member is
                // absent or its value is not a boxed bool, the access or the cast throws, and the
                // catch below logs and rethrows.
                return (bool)result[0].Members[DisabledProperty].Value;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsUserDisabled: ");
                throw;
            }
        }

        /// <summary>
        /// Determines whether [is account locked] [the specified user identifier].
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public bool IsAccountLocked(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                // Unlike the other queries, this one does not use the PowerShell session or
                // ProviderConnected. It builds a separate web-services client whose autodiscover
                // call is expected to fail with AccountIsLockedException for a locked account.
                var exchangeService = new ExchangeService();
                exchangeService.Credentials = new WebCredentials(userIdentifier, "password");
                // Autodiscover follows a redirection only when CertificateValidationCallBack
                // accepts the URL. Completing without an exception is read as "not locked".
                exchangeService.AutodiscoverUrl(userIdentifier, CertificateValidationCallBack);
                return false;
            }
            catch (AccountIsLockedException)
            {
                // User is locked.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsAccountLocked: ");
                throw;
            }
        }

        /// <summary>
        /// Determines whether [is account expired] [the specified user identifier].
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns></returns>
        public bool IsAccountExpired(string userIdentifier)
        {
            // Always reports not expired; no query is made.
            return false;
        }

        /// <summary>
        /// Determines whether the specified user identifier is member of.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="groupIdentifier">The group identifier.</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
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

                // After both identifiers pass validation, membership is reported as true without
                // any lookup, whatever group is named.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsMemberOf: ");
                throw;
            }
        }

        /// <summary>
        /// Gets the user property.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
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

                // Both arguments are validated before any reconnect attempt, so bad input never
                // triggers a session rebuild.
                this.ReconnectExchange();

                if (!this.ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // Unlike UserExists and IsUserDisabled, this query uses Get-User on the Exchange
                // session, so propertyName must be a property of that cmdlet's output objects.
                var command = $"Get-User -Identity {QuotePowerShellArgument(userIdentifier)}";

                var result = this._powerShellExecutor.RunCommand(command);
                // On command errors only the first error is logged, and null is returned instead
                // of throwing.
                if (this._powerShellExecutor.Errors != null && this._powerShellExecutor.Errors.Count > 0)
                {
                    Logger.Instance.WriteToLogFile(this._powerShellExecutor.Errors[0].ToString());
                    return null;
                }

                // The null-conditional covers a property name that the result object does not
                // have. For example, Properties["NoSuchName"] yields null, so this branch returns
                // null with a warning instead of throwing.
                if (result.Count() == 0 || result.First().Properties[propertyName]?.Value == null)
                {
                    Logger.Instance.WriteToLogFile("GetUserProperty:  User was not found, property did not exist or did not contain a valid value.", EventSeverity.Warning);
                    return null;
                }
                var temp = result.First().Properties[propertyName].Value.ToString();
                // A value whose text is the literal "$null" is mapped to a real null, so callers
                // see a single "no value" result.
                return temp == "$null" ? null : temp;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetUserProperty: ");
                throw;
            }
        }

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public Dictionary<string, DataSourceUserAttributes> GetAllUsers()
        {
            // The stopwatch covers everything from the reconnect to the end of filtering; it is
            // stopped only on the success path.
            var fnName = "GetAllUsers: ";
            var returnData = new Dictionary<string, DataSourceUserAttributes>();
            var sw = new Stopwatch();

            try
            {
                sw.Start();

                this.ReconnectExchange();

                if (!this.ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // The primary-key pair's Value is used as the property name on each result object.
                // It is both the filter for usable rows and the source of the dictionary key.
                var primaryKeyPair = this.UserAttributes.ExtractPrimaryKey();
                var primaryKeyName = primaryKeyPair.Value;

                // The Select-Object list comes from the UserAttributes template, so every
                // PlaceHolderValue read below should appear in it. ResultSize:Unlimited asks for
                // all users in one call.
                var command = $"Get-User -ResultSize:Unlimited | Select-Object {this.UserAttributes.ConvertDataSourceUserAttributesToString()}";
                Logger.Instance.WriteToLogFile($"{fnName}Extract users from office365 - {command}", EventSeverity.Information);
                var result = this._powerShellExecutor.RunCommand(command);

                // Any error makes the whole call return null rather than a partial dictionary. No
                // users at all returns an empty dictionary instead, so callers can tell the two
                // cases apart.
                if (this._powerShellExecutor.Errors != null 
                    && this._powerShellExecutor.Errors.Any())
                {
                    foreach (var error in this._powerShellExecutor.Errors)
                    {
                        Logger.Instance.WriteToLogFile($"{fnName}{error}", EventSeverity.Error);
                    }

                    return null;
                }

                if (!result.Any())
                {
                    Logger.Instance.WriteToLogFile($"{fnName}No users were found.", EventSeverity.Warning);
                    return returnData;
                }

                Logger.Instance.WriteToLogFile($"{fnName}Loaded {result.Count} users (not filtered).", EventSeverity.Information);
                foreach (var user in result)
                {
                    // Rows with no primary-key value, or an empty one, cannot be keyed and are
                    // skipped silently, before any attribute work.
                    if (user.Properties[primaryKeyName].Value == null || 
                        string.IsNullOrEmpty(user.Properties[primaryKeyName].Value.ToString()))
                    {
                        continue;
                    }

                    var dataSourceUserAttributes = new DataSourceUserAttributes();
                    var containsMissingMandatoryFields = false;

                    // Each template entry is copied into a new PlaceHolderDictionaryValue for this
                    // user, so filling in PlaceHolderDefaultValue never changes the shared
                    // template.
                    foreach (var userAttribute in this.UserAttributes)
                    {
                        var attributeValue = string.Empty;
                        if (user.Properties[userAttribute.Value.PlaceHolderValue].Value != null &&
                            !string.IsNullOrEmpty(user.Properties[userAttribute.Value.PlaceHolderValue].Value.ToString()))
                        {
                            attributeValue = user.Properties[userAttribute.Value.PlaceHolderValue].Value.ToString();
                        }

                        var baseObj = new KeyValuePair<string, PlaceHolderDictionaryValue>(
                            userAttribute.Key,
                            new PlaceHolderDictionaryValue
                            {
                                PlaceHolderIsMandatory = userAttribute.Value.PlaceHolderIsMandatory,
                                PlaceHolderIsPrimary = userAttribute.Value.PlaceHolderIsPrimary,
                                PlaceHolderIsReadOnly = userAttribute.Value.PlaceHolderIsReadOnly,
                                PlaceHolderOrder = userAttribute.Value.PlaceHolderOrder,
                                PlaceHolderPrefix = userAttribute.Value.PlaceHolderPrefix,
                                PlaceHolderPrefixTextDirection = userAttribute.Value.PlaceHolderPrefixTextDirection,
                                PlaceHolderSeparator = userAttribute.Value.PlaceHolderSeparator,
                                PlaceHolderSeparatorTextDirection =
                                    userAttribute.Value.PlaceHolderSeparatorTextDirection,
                                PlaceHolderType = userAttribute.Value.PlaceHolderType,
                                PlaceHolderValue = userAttribute.Value.PlaceHolderValue,
                                PlaceHolderValueTextDirection = userAttribute.Value.PlaceHolderValueTextDirection
                            });
                        // Whitespace-only values are stored as empty. For example, a Title of "
                        // " becomes "", and if Title is mandatory the user is flagged by the next
                        // check.
                        if(string.IsNullOrEmpty(attributeValue) || attributeValue.Trim() == string.Empty)
                        {
                            baseObj.Value.PlaceHolderDefaultValue = string.Empty;
                        }
                        else
                        {
                            baseObj.Value.PlaceHolderDefaultValue = attributeValue;
                        }
                        
                        // Every missing mandatory field is logged, not just the first, so one user
                        // can produce several warnings before being skipped.
                        if (baseObj.Value.PlaceHolderIsMandatory && string.IsNullOrEmpty(baseObj.Value.PlaceHolderDefaultValue))
                        {
                            Logger.Instance.WriteToLogFile($"GetAllUsers The user {user.Properties[primaryKeyName].Value} has missing mandatory field: {userAttribute.Key}", EventSeverity.Warning);
                            containsMissingMandatoryFields = true;
                        }

                        dataSourceUserAttributes.Add(baseObj.Key, baseObj.Value);
                    }

                    // The key is stored lowercased, so the duplicate check looks it up lowercased too.
                    if (!returnData.ContainsKey(user.Properties[primaryKeyName].Value.ToString().ToLower()))
                    {
                        // The duplicate check runs before the mandatory check. If the first row
                        // for a key is skipped for missing fields, a later row with the same key
                        // can still be added.
                        if (containsMissingMandatoryFields)
                        {
                            Logger.Instance.WriteToLogFile($"GetAllUsers The user {user.Properties[primaryKeyName].Value } has missing mandatory field(s). Skipping", EventSeverity.Warning);
                        }
                        else
                        {
                            // The first complete row for each lowercased key wins. Rows keyed
                            // "ABC" and then "abc" give one entry under "abc" holding the "ABC"
                            // row's attributes.
                            returnData.Add(user.Properties[primaryKeyName].Value.ToString().ToLower(), dataSourceUserAttributes);
                        }
                    }
                }
                sw.Stop();
                
                Logger.Instance.WriteToLogFile($"{fnName}Execution time {sw.ElapsedMilliseconds}(ms), Result count #{returnData.Count}", EventSeverity.Information);
                
                return returnData;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetAllUsers: ");
                throw;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The text comes from the ProviderType enum's description, which the constructors set
            // to MicrosoftOnline.
            return this.ProviderType.GetEnumDescription();
        }

        #region Private Methods

        /// <summary>
        /// Connects the specified ms online credentials.
        /// </summary>
        /// <param name="microsoftOnlineCredentials">The ms online credentials.</param>
        /// <exception cref="System.Exception"></exception>
        public void Connect(NetworkCredential microsoftOnlineCredentials)
        {
            try
            {
                // Returns null credentials and an empty user name are rejected here. The catch
                // then clears ProviderConnected, which matters when ReconnectExchange passes in
                // saved credentials that were never filled.
                if (microsoftOnlineCredentials == null)
                {
                    throw new DataSourceProviderInvalidNetworkCredentialsException();
                }

                if (string.IsNullOrEmpty(microsoftOnlineCredentials.UserName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }

                // Delegates to the string overload, so the early return for an already connected
                // executor and the optional MSOL step apply here as well.
                this.Connect(microsoftOnlineCredentials.UserName, microsoftOnlineCredentials.Password);
            }
            catch (Exception ex)
            {
                this.ProviderConnected = false;
                Logger.Instance.WriteException(ex, "Connect: ");
                throw;
            }
        }

        /// <summary>
        /// Reconnects the exchange.
        /// </summary>
        private void ReconnectExchange()
        {
            try
            {
                // Nothing is rebuilt while the executor reports itself connected and its session
                // is not broken, so a healthy session costs one check per query.
                if (this._powerShellExecutor.IsExchangeConnected && !this._powerShellExecutor.IsPssessionBroken())
                {
                    return;
                }

                // Disconnect removes all sessions and the named executor before GetInstance is
                // asked for that name again. Connect then reuses the credentials stored by the
                // last Connect call.
                this.Disconnect();
                this._powerShellExecutor = PowerShellExecutor.GetInstance(PsInstanceName);
                this.Connect(this.ProviderCredentials);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ReconnectExchange: ");
                throw;
            }
        }

        /// <summary>
        /// Certificates the validation call back.
        /// </summary>
        /// <param name="dummyString">The redirection URL.</param>
        /// <returns></returns>
        private static bool CertificateValidationCallBack(string dummyString)
        {
            // Accepts a redirection only when the string parses as an absolute URI with the https
            // scheme. For example, an http URL or a relative path returns false.
            Uri redirectionUri;
            return Uri.TryCreate(dummyString, UriKind.Absolute, out redirectionUri)
                && redirectionUri.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// Wraps a value in a single-quoted PowerShell string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string QuotePowerShellArgument(string value)
        {
            var escaped = new StringBuilder();
            // Each single-quote character is written twice. A null value throws here, but every
            // caller has already rejected null or empty identifiers.
            foreach (var character in value)
            {
                // PowerShell also treats the typographic single quotes U+2018 to U+201B as quote
                // marks, so they are doubled like the ASCII apostrophe.
                if (character == '\'' || character == '\u2018' || character == '\u2019' || character == '\u201A' || character == '\u201B')
                {
                    escaped.Append(character);
                }
                escaped.Append(character);
            }
            // Inside single quotes PowerShell does no variable or subexpression expansion, so the
            // escaped text is sent as it is.
            return $"'{escaped}'";
        }

        /// <summary>
        /// Counts the active users.
        /// </summary>
        /// <returns></returns>
        public int CountActiveUsers()
        {
            // Runs the full GetAllUsers export and counts only the entries that survived its
            // filtering: a non-empty key, no missing mandatory fields, and no duplicate lowercased
            // key.
            return this.GetAllUsers().Count();
        }

        #endregion
    }
}
