/*
 * Looks up user accounts in Active Directory over LDAP and answers questions about them: whether a
 * user exists, is disabled, locked or expired, belongs to a group, what one attribute holds, and
 * the whole set of users mapped into placeholder attribute records. Connect only stores
 * credentials and sets ProviderConnected, so no network traffic happens until a query, and every
 * query method refuses to run until that flag is true. Every query except group membership goes
 * through GetDsResult. GetDsResult builds a fresh PrincipalContext and LdapConnection from the
 * server settings and credentials, runs one search (paged for the bulk load) and disposes both
 * before returning the collected entries. IsMemberOf opens its own PrincipalContext and walks the
 * user's authorization groups. Failures are logged through the shared logger and rethrown to the
 * caller.
 */
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;
using Shared = LordeTro.Shared.Infrastructure;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Implements IDataSourceProvider for Active Directory. Instances carry mutable settings and
    /// credentials that all query methods share. Each query builds its connections anew from these
    /// properties, so changing DomainName, ServerName, ServerPort or UseSsl between calls affects
    /// the next query.
    /// </summary>
    public class ActiveDirectoryDataSourceProvider : IDataSourceProvider
    {
        #region Private members
        /// <summary>
        /// Backing store for ProviderCredentials. The getter hands out this same instance, so
        /// Connect and GetDsResult write UserName, Password and Domain straight into it.
        /// </summary>
        private NetworkCredential _providerCredentials;
        /// <summary>
        /// LDAP attribute names read by the status checks; each check asks the server for only the
        /// one attribute it needs.
        /// </summary>
        private const string UacProperty = "userAccountControl";
        /// <summary>
        /// lockoutTime holds a file-time stamp of the lockout and is zero when the account is not
        /// locked.
        /// </summary>
        private const string LockoutPorperty = "lockoutTime";
        /// <summary>
        /// accountExpires is a file-time value; IsAccountExpired treats 0 and long.MaxValue as
        /// never expiring.
        /// </summary>
        private const string ExpiredProperty = "accountExpires";
        /// <summary>
        /// Single-user filter. string.Format puts the escaped identifier into all three {0} slots,
        /// so 'jdoe' matches a user object whose userPrincipalName, sAMAccountName or mail equals
        /// 'jdoe'. Escaping happens before formatting, so characters such as '*' or ')' in the
        /// identifier cannot change the filter's structure.
        /// </summary>
        private const string AdSearchFormat = "(&(objectClass=user)(|(userPrincipalName={0})(sAMAccountName={0})(mail={0})))";
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves DomainName, DomainDn, ServerName, ServerPort and UserAttributes unset.
        /// GetDsResult and IsMemberOf throw until the server settings are assigned through the
        /// properties, and GetAllUsers reads UserAttributes, so it must be assigned before a bulk
        /// load.
        /// </summary>
        public ActiveDirectoryDataSourceProvider()
        {
            // Default bulk-load filter: objects that are both of user class and person category,
            // which leaves out computer accounts that also carry objectClass=user.
            GetAllUsersCommand = "(&(objectClass=user)(objectCategory=person))";
            ProviderType = DataSourceProviderType.ActiveDirectory;
            // Starts with an empty credential so ProviderCredentials reads never hit null.
            // NetworkCredential's UserName starts as an empty string, which the getter's backslash
            // stripping leaves unchanged.
            ProviderCredentials = new NetworkCredential();
        }

        /// <summary>
        /// Validates the server settings up front: the three names must be non-empty and the port
        /// must lie within 1 to 65535, so 0 or 70000 are rejected. dataSourceUserAttributes may be
        /// null here, but GetAllUsers reads it later.
        /// </summary>
        public ActiveDirectoryDataSourceProvider(string domainName, string domainDn, string serverName, int serverPort, bool useSsl, DataSourceUserAttributes dataSourceUserAttributes = null)
        {
            try
            {
                if (string.IsNullOrEmpty(domainName)) { throw new Exception("Domain Name cannot be null or empty."); }
                if (string.IsNullOrEmpty(domainDn)) { throw new Exception("Domain Distinguished Name cannot be null or empty."); }
                if (string.IsNullOrEmpty(serverName)) { throw new Exception("Server Name cannot be null or empty."); }
                if (serverPort <= 0 || serverPort > 65535) { throw new Exception("Server Port must be a valid port number."); }

                DomainName = domainName;
                DomainDn = domainDn;
                ServerName = serverName;
                ServerPort = serverPort;
                UseSsl = useSsl;
                UserAttributes = dataSourceUserAttributes;
                GetAllUsersCommand = "(&(objectClass=user)(objectCategory=person))";
                ProviderType = DataSourceProviderType.ActiveDirectory;
                ProviderCredentials = new NetworkCredential();
            }
            catch (Exception e)
            {
                // Logs the validation failure before rethrowing, so the caller still receives the
                // original exception.
                Shared.Logger.Instance.WriteException(e, "ActiveDirectoryDataSourceProvider: ", Shared.EventSeverity.Error);
                throw;
            }
        }
        #endregion

        #region Properties
        public string DomainName { get; set; }

        public string DomainDn { get; set; }

        public string ServerName { get; set; }

        public int ServerPort { get; set; }

        public bool UseSsl { get; set; }

        public DataSourceProviderType ProviderType { get; set; }

        /// <summary>
        /// Every read strips the user name up to and including its first backslash and writes the
        /// result back. For example, 'DOMAIN\jdoe' becomes 'jdoe'. A name without a backslash stays
        /// as it is, because IndexOf returns -1 and Substring(0) keeps the whole string. Since the
        /// stripped name is kept, the domain part has to travel in Domain instead.
        /// </summary>
        public NetworkCredential ProviderCredentials { get
            {
                _providerCredentials.UserName = _providerCredentials.UserName.Substring(_providerCredentials.UserName.IndexOf('\\') + 1);
                return _providerCredentials;
            }
            set { _providerCredentials = value; }
        }

        /// <summary>
        /// Set by Connect and cleared by Disconnect or by a failed Connect. It records that
        /// credentials were supplied, not that a server answered.
        /// </summary>
        public bool ProviderConnected { get; set; }

        /// <summary>
        /// LDAP filter for the bulk load. GetDsResult passes it through string.Format, so a {0}
        /// placeholder in it would receive the query text, and literal braces would need doubling.
        /// </summary>
        public string GetAllUsersCommand { get; set; }

        /// <summary>
        /// Placeholder template for GetAllUsers: each entry's PlaceHolderValue names the LDAP
        /// attribute to read, and its key becomes the key in each returned user record.
        /// </summary>
        public DataSourceUserAttributes UserAttributes { get; set; }

        #endregion

        #region Interface methods
        /// <summary>
        /// Stores the credentials without contacting the server, so a wrong password only surfaces
        /// when a later query binds. Only the user name is checked; the password may be null or
        /// empty.
        /// </summary>
        public void Connect(string userName, string password)
        {
            try
            {
                if (string.IsNullOrEmpty(userName)) { throw new DataSourceProviderInvalidUserNameException(); }
                ProviderCredentials.UserName = userName;
                ProviderCredentials.Password = password;
                ProviderConnected = true;
            }
            catch (Exception e)
            {
                ProviderConnected = false;
                Shared.Logger.Instance.WriteException(e, "Connect: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Only clears the flag. No connection is held between calls, so there is nothing to close.
        /// </summary>
        public void Disconnect() { ProviderConnected = false; }

        /// <summary>
        /// Returns true only when the single-user search returns exactly one entry. Zero entries or
        /// a null response give false with an information log, while validation and LDAP errors are
        /// thrown.
        /// </summary>
        public bool UserExists(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                // Passing null attributes leaves the request's attribute list empty, which asks
                // the server for all user attributes of the entry.
                var users = GetDsResult(userIdentifier, null);
                if (users == null || users.Count != 1)
                {
                    Shared.Logger.Instance.WriteToLogFile($"UserExists:  User {userIdentifier} was not found.", Shared.EventSeverity.Information);
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "UserExists: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        public bool IsUserDisabled(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                var user = GetDsResult(userIdentifier, new[] { UacProperty });
                if (user == null || user.Count != 1)
                {
                    Shared.Logger.Instance.WriteToLogFile("IsUserDisabled:  User was not found.", Shared.EventSeverity.Information);
                    // A user that is not found counts as not disabled rather than as an error; the
                    // locked and expired checks below follow the same rule.
                    return false;
                }
                if (user[0].Attributes[UacProperty] != null)
                {
                    if (user[0].Attributes[UacProperty].Count > 0)
                    {
                        // Tests the AccountDisabled bit (0x2) of the account-control value. For
                        // 514 = 512 + 2, 514 & 2 = 2, so the account is disabled; for 512, 512 & 2
                        // = 0, so it is enabled. long.Parse throws on a non-numeric value, which
                        // the catch logs and rethrows.
                        return (long.Parse(user[0].Attributes[UacProperty][0].ToString()) & (int)UserAccountControl.AccountDisabled) == (int)UserAccountControl.AccountDisabled;
                    }
                }
                Shared.Logger.Instance.WriteToLogFile($"IsUserDisabled:  Property '{UacProperty}' does not exist for the requested user in the Active Directory Provider.", Shared.EventSeverity.Information);
                return false;
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "IsUserDisabled: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        public bool IsAccountLocked(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                var user = GetDsResult(userIdentifier, new[] { LockoutPorperty });
                if (user == null || user.Count != 1)
                {
                    Shared.Logger.Instance.WriteToLogFile("IsAccountLocked:  User was not found.", Shared.EventSeverity.Information);
                    return false;
                }
                if (user[0].Attributes[LockoutPorperty] != null)
                {
                    if (user[0].Attributes[LockoutPorperty].Count > 0)
                    {
                        // Any lockoutTime of 1 or more counts as locked, and 0 counts as unlocked.
                        // The stored stamp is not compared to the current time or to a lockout
                        // duration.
                        return (long.Parse(user[0].Attributes[LockoutPorperty][0].ToString()) >= 1);
                    }
                }
                Shared.Logger.Instance.WriteToLogFile($"IsAccountLocked:  Property '{LockoutPorperty}' does not exist for the requested user in the Active Directory Provider.", Shared.EventSeverity.Information);
                return false;
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "IsAccountLocked: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        public bool IsAccountExpired(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                var user = GetDsResult(userIdentifier, new[] { ExpiredProperty });
                if (user == null || user.Count != 1)
                {
                    Shared.Logger.Instance.WriteToLogFile("IsAccountExpired:  User was not found.", Shared.EventSeverity.Information);
                    return false;
                }
                if (user[0].Attributes[ExpiredProperty] != null)
                {
                    if (user[0].Attributes[ExpiredProperty].Count > 0)
                    {
                        var expirationDate = long.Parse(user[0].Attributes[ExpiredProperty][0].ToString());
                        // The values 0 and long.MaxValue both mean the account never expires, and
                        // they short-circuit to false before any conversion. Any other value is a
                        // file time in 100-nanosecond units since 1601 UTC. FromFileTime converts
                        // it to local time, and it is compared with the local clock, so an expiry
                        // stamp one second in the past returns true.
                        return (expirationDate != 0 && expirationDate != 9223372036854775807) && DateTime.FromFileTime(expirationDate) < DateTime.Now;
                    }
                }
                Shared.Logger.Instance.WriteToLogFile($"IsAccountExpired:  Property '{ExpiredProperty}' does not exist for the requested user in the Active Directory Provider.", Shared.EventSeverity.Information);
                return false;
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "IsAccountExpired: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Resolves the user through a PrincipalContext rather than GetDsResult. Returns whether
        /// any of the user's authorization groups matches groupIdentifier by name, display name,
        /// distinguished name, account name, SID or user principal name.
        /// </summary>
        public bool IsMemberOf(string userIdentifier, string groupIdentifier)
        {
            PrincipalContext domain;
            try
            {
                if (string.IsNullOrEmpty(userIdentifier)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (string.IsNullOrEmpty(groupIdentifier)) { throw new DataSourceProviderInvalidGroupIdentifierException(); }
                if (string.IsNullOrEmpty(DomainName)) { throw new Exception("Domain Distinguished Name cannot be null or empty."); }
                if (string.IsNullOrEmpty(DomainDn)) { throw new Exception("Domain Distinguished Name cannot be null or empty."); }
                if (string.IsNullOrEmpty(ServerName)) { throw new Exception("Server Name cannot be null or empty."); }
                if (ServerPort <= 0 || ServerPort > 65535) { throw new Exception("Server Port must be a valid port number."); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                // The context targets DomainName with DomainDn as its container; ServerName and
                // ServerPort are checked above but not passed to it.
                if (!string.IsNullOrEmpty(ServerName) && ServerPort > 0)
                {
                    if (UseSsl)
                    {
                        // Explicit credentials are used only when a user name is stored. With an
                        // empty name, the context binds as the process's own identity.
                        domain = !string.IsNullOrEmpty(ProviderCredentials.UserName) ? new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password) : new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer);
                    }
                    else
                    {
                        domain = !string.IsNullOrEmpty(ProviderCredentials.UserName) ? new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate, ProviderCredentials.UserName, ProviderCredentials.Password) : new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate);
                    }
                }
                else
                {
                    domain = UseSsl ? (!string.IsNullOrEmpty(ProviderCredentials.UserName) ? new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password) : new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer)) : new PrincipalContext(ContextType.Domain);
                }
            }
            catch (Exception e)
            {
                // Context construction failures are logged as critical together with the settings,
                // then rethrown. domain is not disposed on this path, since it was never assigned.
                Shared.Logger.Instance.WriteToLogFile($"{e.Message}\r\nCould not create an LDAP connection using the configured settings: {DomainName} {DomainDn} {ServerName} {ServerPort} {UseSsl}", Shared.EventSeverity.Critical);
                throw;
            }

            try
            {
                Guid parsedGuid;
                // Tries identity types in a fixed order and stops at the first hit:
                // sAMAccountName, user principal name, name, distinguished name, then GUID and
                // SID. The GUID lookup runs only when the text parses as a GUID, and the SID
                // lookup only when it is a valid SID string. A value such as 'jdoe' that matches a
                // sAMAccountName never reaches the later lookups.
                var userPrincipal = UserPrincipal.FindByIdentity(domain, IdentityType.SamAccountName, userIdentifier) ?? UserPrincipal.FindByIdentity(domain, IdentityType.UserPrincipalName, userIdentifier) ?? UserPrincipal.FindByIdentity(domain, IdentityType.Name, userIdentifier) ??  UserPrincipal.FindByIdentity(domain, IdentityType.DistinguishedName, userIdentifier) ?? (Guid.TryParse(userIdentifier, out parsedGuid) ? UserPrincipal.FindByIdentity(domain, IdentityType.Guid, userIdentifier) : null) ?? (IsSidString(userIdentifier) ? UserPrincipal.FindByIdentity(domain, IdentityType.Sid, userIdentifier) : null);

                // An unknown user is reported as not a member rather than as an error; the finally
                // block still disposes the context.
                if (userPrincipal == null) { return false; }

                // GetAuthorizationGroups returns security groups including those reached through
                // nesting. A user in group A, where A sits inside group B, therefore matches B as
                // well.
                using (userPrincipal)
                using (var groups = userPrincipal.GetAuthorizationGroups())
                {
                    foreach (var item in groups)
                    {
                        // Ordinal comparison is case-sensitive, so 'Admins' does not match
                        // 'admins'. A group whose DisplayName or UserPrincipalName is null fails
                        // that comparison, because CompareOrdinal orders null before any string.
                        if (string.CompareOrdinal(item.Name, groupIdentifier) == 0 ||
                            string.CompareOrdinal(item.DisplayName, groupIdentifier) == 0 ||
                            string.CompareOrdinal(item.DistinguishedName, groupIdentifier) == 0 ||
                            string.CompareOrdinal(item.SamAccountName, groupIdentifier) == 0 ||
                            string.CompareOrdinal(item.Sid.ToString(), groupIdentifier) == 0 ||
                            string.CompareOrdinal(item.UserPrincipalName, groupIdentifier) == 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "IsMemberOf: ", Shared.EventSeverity.Error);
                throw;
            }
            finally
            {
                // Disposes the context on every exit from the lookup, including the early false
                // return and rethrown errors.
                domain.Dispose();
            }
        }

        /// <summary>
        /// Returns the first value of one attribute as a string. Returns null when the user is not
        /// found, the attribute is absent, or the attribute has no values. Extra values of a
        /// multi-valued attribute are ignored.
        /// </summary>
        public string GetUserProperty(string userIdentifier, string propertyName)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (string.IsNullOrEmpty(propertyName)) { throw new DataSourceProviderInvalidPropertyNameException(); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                var user = GetDsResult(userIdentifier, new[] { propertyName });
                if (user == null || user.Count != 1)
                {
                    Shared.Logger.Instance.WriteToLogFile("GetUserProperty:  User was not found.", Shared.EventSeverity.Information);
                    return null;
                }
                if (user[0].Attributes[propertyName] != null)
                {
                    return user[0].Attributes[propertyName].Count > 0 ? user[0].Attributes[propertyName][0].ToString() : null;
                }
                return null;
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "GetUserProperty: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Bulk load: fetches every entry matching GetAllUsersCommand and keys each by its
        /// lowercased primary-key value. Each entry becomes a copy of the UserAttributes template,
        /// with PlaceHolderDefaultValue filled from the directory. Entries without a key, with a
        /// key already seen, or missing a mandatory value are skipped and logged.
        /// </summary>
        public Dictionary<string, DataSourceUserAttributes> GetAllUsers()
        {
            var users = new Dictionary<string, DataSourceUserAttributes>();

            try
            {
                var watcher = new Stopwatch();
                watcher.Start();

                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                // extract primary key
                var primaryKey = UserAttributes.ExtractPrimaryKey();
                // The pair's Value is used as the LDAP attribute name holding each user's key.
                var primaryKeyName = primaryKey.Value;

                // The attribute list requested from the server comes from the template's
                // comma-separated string form, so only those attributes are returned for each
                // entry.
                var attributesToLoad = UserAttributes.ConvertDataSourceUserAttributesToString().Split(',');

                if (!attributesToLoad.Any()) { return users; }

                Shared.Logger.Instance.WriteToLogFile($"GetAllUsers: Extract users with properties - {string.Join(",", attributesToLoad)}", Shared.EventSeverity.Debug);

                // Passing GetAllUsersCommand as queryToRun selects GetDsResult's paged bulk
                // branch. userIdentifier is null here, which that method allows whenever a query
                // is given.
                var ldapResults = GetDsResult(null, attributesToLoad, GetAllUsersCommand);
                if (ldapResults == null || ldapResults.Count == 0)
                {
                    Shared.Logger.Instance.WriteToLogFile("GetAllUsers:  Users were not found.", Shared.EventSeverity.Information);
                    return users;
                }

                Shared.Logger.Instance.WriteToLogFile($"GetAllUsers: Loaded {ldapResults.Count} users (not filtered).", Shared.EventSeverity.Debug);

                // traverse the results
                foreach (SearchResultEntry entry in ldapResults)
                {
                    // Entries lacking the key attribute or its first value are skipped, since
                    // there would be nothing to key the record by.
                    if (entry.Attributes[primaryKeyName] == null || entry.Attributes[primaryKeyName][0] == null)
                    {
                        Shared.Logger.Instance.WriteToLogFile($"GetAllUsers:  Detected a user without primary key. DistinguishedName: {entry.DistinguishedName} Skipping...", Shared.EventSeverity.Information);
                        continue;
                    }

                    // Keys are compared in lowercase, so 'JDoe' and 'jdoe' collide. The entry the
                    // server returned first wins, and later ones are logged as warnings.
                    if (users.ContainsKey(entry.Attributes[primaryKeyName][0].ToString().ToLower()))
                    {
                        Shared.Logger.Instance.WriteToLogFile($"GetAllUsers:  Detected a user that was already added with the same primary key.  DistinguishedName: {entry.DistinguishedName} Primary Key: {entry.Attributes[primaryKeyName][0]}. Skipping...", Shared.EventSeverity.Warning);
                        continue;
                    }

                    // Records missing mandatory fields without breaking out of the loop, so every
                    // missing field of the record is logged before the record is dropped.
                    var userRecordIgnored = false;
                    // A fresh record is built for each entry. The template in UserAttributes is
                    // only read here, never modified, so its values stay the same across entries.
                    var user = new DataSourceUserAttributes();

                    foreach (var attribute in UserAttributes)
                    {
                        var propertyValueString = string.Empty;
                        // Reads only the first value of the template's attribute; an attribute
                        // absent from the entry leaves the string empty.
                        if (entry.Attributes[attribute.Value.PlaceHolderValue] != null)
                        {
                            if (entry.Attributes[attribute.Value.PlaceHolderValue][0] != null)
                            {
                                propertyValueString = entry.Attributes[attribute.Value.PlaceHolderValue][0].ToString();
                            }
                        }

                        // Copies every template setting into a new value object, so each user
                        // record owns its own placeholder values. The assignments through
                        // placeHolderValue.Value compile only because PlaceHolderDictionaryValue
                        // is a reference type, so they change the object stored in the pair.
                        var placeHolderValue = new KeyValuePair<string, PlaceHolderDictionaryValue>(attribute.Key, new PlaceHolderDictionaryValue());
                        placeHolderValue.Value.PlaceHolderIsMandatory = attribute.Value.PlaceHolderIsMandatory;
                        placeHolderValue.Value.PlaceHolderIsPrimary = attribute.Value.PlaceHolderIsPrimary;
                        placeHolderValue.Value.PlaceHolderIsReadOnly = attribute.Value.PlaceHolderIsReadOnly;
                        placeHolderValue.Value.PlaceHolderOrder = attribute.Value.PlaceHolderOrder;
                        placeHolderValue.Value.PlaceHolderPrefix = attribute.Value.PlaceHolderPrefix;
                        placeHolderValue.Value.PlaceHolderPrefixTextDirection = attribute.Value.PlaceHolderPrefixTextDirection;
                        placeHolderValue.Value.PlaceHolderSeparator = attribute.Value.PlaceHolderSeparator;
                        placeHolderValue.Value.PlaceHolderSeparatorTextDirection = attribute.Value.PlaceHolderSeparatorTextDirection;
                        placeHolderValue.Value.PlaceHolderType = attribute.Value.PlaceHolderType;
                        placeHolderValue.Value.PlaceHolderValue = attribute.Value.PlaceHolderValue;
                        placeHolderValue.Value.PlaceHolderValueTextDirection = attribute.Value.PlaceHolderValueTextDirection;

                        // Whitespace-only directory values are normalized to empty, so '   ' in a
                        // mandatory field counts as missing.
                        if (string.IsNullOrEmpty(propertyValueString) || propertyValueString.Trim() == string.Empty)
                        {
                            placeHolderValue.Value.PlaceHolderDefaultValue = string.Empty;
                        }
                        else
                        {
                            placeHolderValue.Value.PlaceHolderDefaultValue = propertyValueString;
                        }

                        if (placeHolderValue.Value.PlaceHolderIsMandatory)
                        {
                            if (string.IsNullOrEmpty(placeHolderValue.Value.PlaceHolderDefaultValue))
                            {
                                Shared.Logger.Instance.WriteToLogFile($"GetAllUsers The user {entry.Attributes[primaryKeyName][0]} has missing mandatory field: {attribute.Key}", Shared.EventSeverity.Information);
                                userRecordIgnored = true;
                            }
                        }
                        user.Add(placeHolderValue.Key, placeHolderValue.Value);
                    }

                    if (userRecordIgnored)
                    {
                        Shared.Logger.Instance.WriteToLogFile($"GetAllUsers The user {entry.Attributes[primaryKeyName][0]} has missing mandatory field(s). Skipping", Shared.EventSeverity.Information);
                        continue;
                    }

                    // Stores the record under the same lowercased key that the duplicate check
                    // uses.
                    users.Add(entry.Attributes[primaryKeyName][0].ToString().ToLower(), user);
                }

                // The elapsed time is logged only when the loop completes; early returns and
                // thrown errors skip it.
                watcher.Stop();

                Shared.Logger.Instance.WriteToLogFile($"GetAllUsers: Execution time {watcher.ElapsedMilliseconds}(ms), Result count #{users.Count}", Shared.EventSeverity.Debug);
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteException(e, "GetAllUsers", Shared.EventSeverity.Error);
                throw;
            }

            return users;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Accepts a credential object that must carry both a domain and a user name, then
        /// delegates to the three-argument overload. A failure further down is logged by each
        /// Connect overload it passes through before reaching the caller.
        /// </summary>
        public void Connect(NetworkCredential activeDirectoryCredentials)
        {
            try
            {
                if (activeDirectoryCredentials == null) { throw new DataSourceProviderInvalidNetworkCredentialsException(); }
                if (string.IsNullOrEmpty(activeDirectoryCredentials.Domain)) { throw new Exception("NetworkCredentials must contain a valid domain."); }
                if (string.IsNullOrEmpty(activeDirectoryCredentials.UserName)) { throw new Exception("NetworkCredentials must contain a valid username."); }
                Connect(activeDirectoryCredentials.UserName, activeDirectoryCredentials.Password, activeDirectoryCredentials.Domain);
            }
            catch (Exception e)
            {
                ProviderConnected = false;
                Shared.Logger.Instance.WriteException(e, "Connect: ", Shared.EventSeverity.Error);
                throw;
            }
        }
        /// <summary>
        /// Records the domain on the shared credential, then stores the user name and password
        /// through Connect(userName, password). GetDsResult later overwrites Domain with DomainName
        /// before binding.
        /// </summary>
        public void Connect(string userName, string password, string domainName)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }
                if (string.IsNullOrEmpty(domainName)) { throw new Exception("Domain Name cannot be null or empty."); }

                ProviderCredentials.Domain = domainName;
                Connect(userName, password);
            }
            catch (Exception e)
            {
                ProviderConnected = false;
                Shared.Logger.Instance.WriteException(e, "Connect: ", Shared.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Escapes the RFC 4515 special characters of a filter value as a backslash plus two hex
        /// digits. For example, 'a*b' becomes 'a\2ab' and 'x(y)' becomes 'x\28y\29', so an
        /// identifier cannot add wildcards or extra filter clauses. Each character is handled once,
        /// so the backslashes this method adds are never escaped again. Null and empty input is
        /// returned as it is.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value)) { return value; }

            var builder = new StringBuilder();
            foreach (var character in value)
            {
                switch (character)
                {
                    case '\\': builder.Append("\\5c"); break;
                    case '*': builder.Append("\\2a"); break;
                    case '(': builder.Append("\\28"); break;
                    case ')': builder.Append("\\29"); break;
                    case '\0': builder.Append("\\00"); break;
                    default: builder.Append(character); break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Determines whether the value is a security identifier in SDDL form.
        /// </summary>
        private static bool IsSidString(string value)
        {
            // The constructor throws ArgumentException for text that is not a valid SID string,
            // and that is turned into false; any other exception type still propagates.
            try
            {
                new System.Security.Principal.SecurityIdentifier(value);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Central search used by every lookup except IsMemberOf. With an empty queryToRun it finds
        /// one user by identifier; with a query it runs GetAllUsersCommand as a paged bulk search.
        /// Returns the collected entries, or null when a server response carries no entry
        /// collection. Throws on invalid settings or LDAP errors.
        /// </summary>
        private List<SearchResultEntry> GetDsResult(string userIdentifier, string[] attributesToLoad, string queryToRun = "")
        {
            LdapConnection connection;
            PrincipalContext domain;
            try
            {
                // At least one of userIdentifier and queryToRun must be given.
                if (string.IsNullOrEmpty(userIdentifier) && string.IsNullOrEmpty(queryToRun)) { throw new DataSourceProviderInvalidUserIdentifierException(); }
                if (string.IsNullOrEmpty(DomainName)) { throw new Exception("Domain Distinguished Name cannot be null or empty."); }
                if (string.IsNullOrEmpty(DomainDn)) { throw new Exception("Domain Distinguished Name cannot be null or empty."); }
                if (string.IsNullOrEmpty(ServerName)) { throw new Exception("Server Name cannot be null or empty."); }
                if (ServerPort <= 0 || ServerPort > 65535) { throw new Exception("Server Port must be a valid port number."); }
                if (!ProviderConnected) { throw new DataSourceProviderNotConnectedException(); }

                if (!string.IsNullOrEmpty(ServerName) && ServerPort > 0)
                {
                    // The LDAP connection goes to ServerName:ServerPort, while the
                    // PrincipalContext used to resolve the user's principal name targets
                    // DomainName. Without SSL, the context asks for signing.
                    connection = new LdapConnection($"{ServerName}:{ServerPort}");
                    domain = UseSsl ? new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password) : new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.Signing, ProviderCredentials.UserName, ProviderCredentials.Password);
                }
                else
                {
                    domain = UseSsl ? new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password) : new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.Signing, ProviderCredentials.UserName, ProviderCredentials.Password);
                    connection = new LdapConnection($"{domain.ConnectedServer}:{389}");
                }
            }
            catch (Exception e)
            {
                Shared.Logger.Instance.WriteToLogFile($"{e.Message}\r\nCould not create an LDAP connection using the configured settings: {DomainName} {DomainDn} {ServerName} {ServerPort} {UseSsl}", Shared.EventSeverity.Critical);
                throw;
            }
            // AutoBind lets the first SendRequest bind with these credentials, so no explicit Bind
            // call is needed.
            connection.AutoBind = true;
            // Domain is overwritten with DomainName before the credential is attached. Because
            // ProviderCredentials returns the shared instance, this also changes the stored
            // credential, and the read strips any DOMAIN\ prefix from its user name.
            ProviderCredentials.Domain = DomainName;
            connection.AuthType = AuthType.Negotiate;
            connection.Credential = ProviderCredentials;
            // The paged-result control used by the bulk branch is an LDAP version 3 control, so
            // version 3 is set explicitly.
            connection.SessionOptions.ProtocolVersion = 3;

            // With SSL, the TLS transport carries the traffic, so Negotiate sealing and signing
            // are turned off. Without SSL, sealing and signing are applied at the LDAP layer to
            // the bind and the search.
            if (UseSsl)
            {
                connection.SessionOptions.Sealing = false;
                connection.SessionOptions.Signing = false;
                connection.SessionOptions.SecureSocketLayer = true;
            }
            else
            {
                connection.SessionOptions.Sealing = true;
                connection.SessionOptions.Signing = true;
                connection.SessionOptions.SecureSocketLayer = false;
            }

            using (domain)
            {
                using (connection)
                {
                    // The search base is the context's container, which is the DomainDn passed to
                    // the context, with DomainDn itself as the fallback.
                    var request = new SearchRequest { DistinguishedName = !string.IsNullOrEmpty(domain.Container) ? domain.Container : DomainDn };

                    var userPrincipalName = string.Empty;
                    // Page size of 1000 entries; the control is attached only in the bulk branch.
                    var pageRequest = new PageResultRequestControl(1000);

                    request.Scope = SearchScope.Subtree;

                    try
                    {
                        if (string.IsNullOrEmpty(queryToRun))
                        {
                            // Resolves the identifier to its user principal name first, trying it
                            // as a UPN and then as a sAMAccountName. When neither lookup finds a
                            // user, or the user has no UPN, the raw identifier goes into the
                            // filter instead. Either way, the filter still also matches
                            // sAMAccountName and mail.
                            var user = UserPrincipal.FindByIdentity(domain, IdentityType.UserPrincipalName, userIdentifier) ?? UserPrincipal.FindByIdentity(domain, IdentityType.SamAccountName, userIdentifier);
                            if (user != null)
                            {
                                userPrincipalName = user.UserPrincipalName;
                            }
                            request.Filter = string.Format(AdSearchFormat, EscapeLdapFilterValue(string.IsNullOrEmpty(userPrincipalName) ? userIdentifier : userPrincipalName));
                            // A size limit of one keeps a single-user search from returning more
                            // than one entry.
                            request.SizeLimit = 1;
                        }
                        else
                        {
                            // queryToRun fills any {0} in GetAllUsersCommand. The default command
                            // has no placeholder, so GetAllUsers' call produces that command
                            // unchanged.
                            request.Filter = string.Format(GetAllUsersCommand, queryToRun);
                            request.SizeLimit = int.MaxValue;
                            // Read in pages, so that the server's own size limit does not cut the bulk load.
                            request.Controls.Add(pageRequest);
                        }

                        if (attributesToLoad != null)
                        {
                            request.Attributes.AddRange(attributesToLoad);
                        }

                        // Entries stay readable after the connection is disposed, because the
                        // response is fully materialized by SendRequest. A paged search is sent
                        // again with each page's cookie until the server returns an empty one.
                        var entries = new List<SearchResultEntry>();
                        // In the single-user branch no page control was sent, so the response
                        // carries none, the cookie becomes an empty array and the loop runs once.
                        // In the bulk branch, each response's cookie is copied into the request,
                        // so the next pass asks for the following page, until the server returns
                        // an empty cookie. For example, 2,500 users arrive in passes of 1000, 1000
                        // and 500. A response without entries returns null, and any pages already
                        // collected are dropped.
                        do
                        {
                            var ldapResponse = connection.SendRequest(request) as SearchResponse;
                            if (ldapResponse?.Entries == null)
                            {
                                return null;
                            }
                            entries.AddRange(ldapResponse.Entries.Cast<SearchResultEntry>());
                            pageRequest.Cookie = ldapResponse.Controls.OfType<PageResultResponseControl>().FirstOrDefault()?.Cookie ?? new byte[0];
                        } while (pageRequest.Cookie.Length > 0);

                        return entries;
                    }
                    catch (Exception e)
                    {
                        // Search failures are logged as critical together with the settings, then
                        // rethrown.
                        Shared.Logger.Instance.WriteToLogFile($"{e.Message}\r\nCould not connect to Active Directory using the configured settings: {DomainName} {DomainDn} {ServerName} {ServerPort} {UseSsl}", Shared.EventSeverity.Critical);
                        throw;
                    }
                    finally
                    {
                        domain.Dispose();
                        connection.Dispose();
                    }
                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Display text comes from ProviderType through GetEnumDescription.
        /// </summary>
        public override string ToString()
        {
            return ProviderType.GetEnumDescription();
        }

        /// <summary>
        /// Runs a full bulk load, so it costs as much as GetAllUsers. The count is of users kept
        /// after key, duplicate and mandatory-field filtering, not of raw directory entries.
        /// </summary>
        public int CountActiveUsers()
        {
            return GetAllUsers().Count();
        }
        #endregion

        #region Enums
        /// <summary>
        /// Bit values of the Active Directory userAccountControl attribute, combined with bitwise
        /// OR; for example, NormalAccount | AccountDisabled = 0x202 = 514. Only AccountDisabled is
        /// tested in this class.
        /// </summary>
        [Flags]
        public enum UserAccountControl
        {
            Script = 0x0001,
            AccountDisabled = 0x0002,
            HomeDirRequired = 0x0008,
            Lockout = 0x0010,
            PasswordNotRequired = 0x0020,
            PasswordCantChange = 0x0040,
            EncryptedTextPasswordAllowed = 0x0080,
            TempDuplicateAccount = 0x0100,
            NormalAccount = 0x0200,
            InterDomainTrustAccount = 0x0800,
            WorkstationTrustAccount = 0x1000,
            ServerTrustAccount = 0x2000,
            DontExpirePassword = 0x10000,
            MnsLogonAccount = 0x20000,
            SmartcardRequired = 0x40000,
            TrustedForDelegation = 0x80000,
            Delegated = 0x100000,
            UseDesKeyOnly = 0x200000,
            DontReqPreauth = 0x400000,
            PasswordExpired = 0x800000,
            TrustedToAuthForDelegation = 0x1000000
        }
        #endregion
    }
}
