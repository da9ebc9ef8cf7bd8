using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.Signatures.Common.Classes
{
    public class ActiveDirectoryDataSourceProvider : IDataSourceProvider
    {
        private NetworkCredential _providerCredentials;
        private const string UacProperty = "userAccountControl";
        private const string LockoutPorperty = "lockoutTime";
        private const string ExpiredProperty = "accountExpires";
        private const string AdSearchFormat = "(&(objectClass=user)(|(userPrincipalName={0})(sAMAccountName={0})(mail={0})))";

        #region Constructors

        public ActiveDirectoryDataSourceProvider()
        {
            // The parameterless constructor leaves the domain, server and port unset. They must be
            // assigned before any query, or the query throws.
            GetAllUsersCommand = "(&(objectClass=user)(objectCategory=person))";
            ProviderType = DataSourceProviderType.ActiveDirectory;
            ProviderCredentials = new NetworkCredential();
        }

        /// <summary>
        /// The endpoint settings are checked once here, and each query checks them again because
        /// the properties are writable. The port must be within 1–65535.
        /// </summary>
        public ActiveDirectoryDataSourceProvider(string domainName, string domainDn, string serverName, int serverPort, bool useSsl, DataSourceUserAttributes dataSourceUserAttributes = null)
        {
            try
            {
                if (string.IsNullOrEmpty(domainName))
                {
                    throw (new Exception("Domain Name cannot be null or empty."));
                }
                if (string.IsNullOrEmpty(domainDn))
                {
                    throw (new Exception("Domain Distinguished Name cannot be null or empty."));
                }
                if (string.IsNullOrEmpty(serverName))
                {
                    throw (new Exception("Server Name cannot be null or empty."));
                }
                // The port number is not matched against UseSsl, so SSL on port 389 is accepted
                // here.
                if (serverPort <= 0 || serverPort > 65535)
                {
                    throw (new Exception("Server Port must be a valid port number."));
                }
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
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ActiveDirectoryDataSourceProvider: ", EventSeverity.Error);
                throw;
            }
        }
        #endregion

        #region Public Members
        #region Properties
        /// <summary>
        /// Domain Name of the Active Directory domain that is the target of the search query.
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// Domain Distinguished Name of the Active Directory domain that is the target of the search query.
        /// </summary>
        public string DomainDn { get; set; }

        /// <summary>
        /// The hostname or IP address of the Active Directory endpoint that is the target of the search query.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// The port on which the Active Directory endpoints is listening on. i.e. 389
        /// </summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// Determines if the connection to the active directory endpoint should use SSL or not. if set to true the server port should have been set to 636
        /// </summary>
        public bool UseSsl { get; set; }

        /// <summary>
        /// The enumerator that defines the type of the data source provider. It is used to identify the desired search algorithm to Figure out the signature
        /// </summary>
        public DataSourceProviderType ProviderType { get; set; }

        /// <summary>
        /// This property is used to store the username and password that are used to connect to an Active Directory end point. i.e. administrator / *******
        /// </summary>
        public NetworkCredential ProviderCredentials
        {
            get
            {
                //remove domain from username, if any
                //LdapConnection will take care of adding the domain back if value from Domain property is not null or empty
                //This is done because some users are logging logging into the UI using DOMAIN\username
                _providerCredentials.UserName = _providerCredentials.UserName.Substring(_providerCredentials.UserName.IndexOf('\\') + 1);
                return _providerCredentials;
            }
            set
            {
                _providerCredentials = value;
            }
        }

        /// <summary>
        /// Determines if the provider is connected to the data source
        /// </summary>
        public bool ProviderConnected { get; set; }

        ///<summary>
        /// Defines the query used to retrieve all users
        ///</summary>
        public string GetAllUsersCommand { get; set; }

        /// <summary>
        /// The attributes that are used to extract the value from a large scale user-based data source
        /// </summary>
        public DataSourceUserAttributes UserAttributes { get; set; }

        /// <summary>
        /// Enumerator for the User Account Control Active Directory flags. Values from Microsoft Docs.
        /// </summary>
        [Flags]
        public enum UserAccountControl
        {
            Script = 0x0001, // ADS_UF_SCRIPT
            AccountDisabled = 0x0002, // ADS_UF_ACCOUNTDISABLE
            HomeDirRequired = 0x0008, // ADS_UF_HOMEDIR_REQUIRED
            Lockout = 0x0010, // ADS_UF_LOCKOUT
            PasswordNotRequired = 0x0020, // ADS_UF_PASSWD_NOTREQD
            PasswordCantChange = 0x0040, // ADS_UF_PASSWD_CANT_CHANGE
            EncryptedTextPasswordAllowed = 0x0080, // ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED
            TempDuplicateAccount = 0x0100, // ADS_UF_TEMP_DUPLICATE_ACCOUNT
            NormalAccount = 0x0200, // ADS_UF_NORMAL_ACCOUNT
            InterDomainTrustAccount = 0x0800, // ADS_UF_INTERDOMAIN_TRUST_ACCOUNT
            WorkstationTrustAccount = 0x1000, // ADS_UF_WORKSTATION_TRUST_ACCOUNT
            ServerTrustAccount = 0x2000, // ADS_UF_SERVER_TRUST_ACCOUNT
            DontExpirePassword = 0x10000, // ADS_UF_DONT_EXPIRE_PASSWD
            MnsLogonAccount = 0x20000, // ADS_UF_MNS_LOGON_ACCOUNT
            SmartcardRequired = 0x40000, // ADS_UF_SMARTCARD_REQUIRED
            TrustedForDelegation = 0x80000, // ADS_UF_TRUSTED_FOR_DELEGATION
            Delegated = 0x100000, // ADS_UF_NOT_DELEGATED
            UseDesKeyOnly = 0x200000, // ADS_UF_USE_DES_KEY_ONLY 
            DontReqPreauth = 0x400000, // ADS_UF_DONT_REQUIRE_PREAUTH 
            PasswordExpired = 0x800000, // ADS_UF_PASSWORD_EXPIRED 
            TrustedToAuthForDelegation = 0x1000000, // ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION
        }
        #endregion

        #region Methods

        #region IDataSourceProvider Members

        /// <summary>
        /// Used to establish a connection to the Active Directory end point.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void Connect(string userName, string password)
        {
            // No directory traffic happens here. The method only stores the credentials and sets
            // the flag, and bad credentials first surface on the next query.
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }
                // The setter goes through the ProviderCredentials getter, which strips any domain
                // still held from an earlier user name before the new one is written.
                ProviderCredentials.UserName = userName;
                ProviderCredentials.Password = password;
                // The flag is set before anything has been checked against the server. Every query
                // method requires it to be true.
                ProviderConnected = true;
            }
            catch (Exception ex)
            {
                ProviderConnected = false;
                Logger.Instance.WriteException(ex, "Connect: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Used to close a connection to the Active Directory end point.
        /// To be re-activated when needed to avoid unnecessary connections to AD end points.
        /// </summary>
        public void Disconnect()
        {
            ProviderConnected = false;
        }

        /// <summary>
        /// Used to determine if a user exists on an Active Directory end point or not.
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
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                var resultCollection = GetDsResult(userIdentifier, null);
                // Both no match and the size limit of 1 yield false, so a user who cannot be
                // uniquely identified is reported as missing.
                if (resultCollection == null || resultCollection.Count != 1)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0} User {1} was not found.", "UserExists: ", userIdentifier), EventSeverity.Warning);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UserExists: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Used to determine if a user account is disabled or not on the target Active Directory endpoint.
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
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                var resultCollection = GetDsResult(userIdentifier, new[] { UacProperty });
                if (resultCollection == null || resultCollection.Count != 1)
                {
                    // A user who is not found is reported as not disabled rather than as an error.
                    // Callers must check UserExists separately.
                    Logger.Instance.WriteToLogFile(string.Format("{0} User was not found.", "IsUserDisabled: "), EventSeverity.Warning);
                    return false;
                }
                if (resultCollection[0].Attributes[UacProperty] != null && resultCollection[0].Attributes[UacProperty].Count > 0)
                {
                    // Bit 0x0002 of userAccountControl is the disabled flag, which is
                    // UserAccountControl.AccountDisabled. The value can be 514, for example, which
                    // is 0x0202: a normal account (0x0200) with the disabled bit (0x0002) set, so
                    // the method returns true.
                    return ((Int64.Parse(resultCollection[0].Attributes[UacProperty][0].ToString()) & 0x0002) == 0x0002);
                }
                Logger.Instance.WriteToLogFile(
                    string.Format("{0} Property '{1}' does not exist for the requested user in the Active Directory Provider.", "IsUserDisabled: ", UacProperty)
                    , EventSeverity.Warning
                );
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsUserDisabled: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Used to determine if a user account has been locked out on the target Active Directory end point.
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
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                var resultCollection = GetDsResult(userIdentifier, new[] { LockoutPorperty });
                if (resultCollection == null || resultCollection.Count != 1)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0} User was not found.", "IsAccountLocked: "), EventSeverity.Warning);
                    return false;
                }
                if (resultCollection[0].Attributes[LockoutPorperty] != null && resultCollection[0].Attributes[LockoutPorperty].Count > 0)
                {
                    // lockoutTime holds the time of the lockout as a file time, and 0 once the
                    // account is unlocked. Any positive value is therefore treated as locked,
                    // whether or not the lockout duration has already run out.
                    return (Int64.Parse(resultCollection[0].Attributes[LockoutPorperty][0].ToString()) >= 1);
                }
                Logger.Instance.WriteToLogFile(
                    string.Format("{0} Property '{1}' does not exist for the requested user in the Active Directory Provider.", "IsAccountLocked: ", LockoutPorperty)
                    , EventSeverity.Warning
                );
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsAccountLocked: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Used to determine if a user account has expired on the target Active Directory end point.
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <returns></returns>
        public bool IsAccountExpired(string userIdentifier)
        {
            try
            {
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                var resultCollection = GetDsResult(userIdentifier, new[] { ExpiredProperty });
                if (resultCollection == null || resultCollection.Count != 1)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0} User was not found.", "IsAccountExpired: "), EventSeverity.Warning);
                    return false;
                }
                if (resultCollection[0].Attributes[ExpiredProperty] != null && resultCollection[0].Attributes[ExpiredProperty].Count > 0)
                {
                    var ticks = Int64.Parse(resultCollection[0].Attributes[ExpiredProperty][0].ToString());
                    //'never expires' translates to Int64.MaxValue
                    if (ticks == 0 || ticks == Int64.MaxValue)
                    {
                        return false;
                    }
                    // accountExpires counts 100-nanosecond intervals since 1601-01-01 UTC.
                    // FromFileTime turns that count into local time, so it is compared with
                    // DateTime.Now rather than UtcNow.
                    return (DateTime.FromFileTime(ticks) < DateTime.Now);
                }
                Logger.Instance.WriteToLogFile(
                    string.Format("{0} Property '{1}' does not exist for the requested user in the Active Directory Provider.", "IsAccountExpired: ", ExpiredProperty)
                    , EventSeverity.Warning
                );
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsAccountExpired: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Used to determine if a user belongs to an Active Directory Security group. 
        /// The users group list is evaluated by UserPrincipal.GetAuthorizationGroups().
        /// </summary>
        /// <param name="userIdentifier"></param>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        public bool IsMemberOf(string userIdentifier, string groupIdentifier)
        {
            // The context is built in its own try block so that a construction failure is logged
            // with the connection settings. Failures during the lookup are logged separately
            // below.
            PrincipalContext ldapConnection;
            try
            {
                #region Validate parameters
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }
                if (string.IsNullOrEmpty(groupIdentifier))
                {
                    throw new DataSourceProviderInvalidGroupIdentifierException();
                }
                if (string.IsNullOrEmpty(DomainName))
                {
                    throw new Exception("Domain Distinguished Name cannot be null or empty.");
                }
                if (string.IsNullOrEmpty(DomainDn))
                {
                    throw new Exception("Domain Distinguished Name cannot be null or empty.");
                }
                if (string.IsNullOrEmpty(ServerName))
                {
                    throw new Exception("Server Name cannot be null or empty.");
                }
                if (ServerPort <= 0 || ServerPort > 65535)
                {
                    throw new Exception("Server Port must be a valid port number.");
                }
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                // if server name and port are not null or empty we create a principal context that connections to the defined endpoint
                if (!string.IsNullOrEmpty(ServerName) && ServerPort > 0)
                {
                    //there's no need to use SSL if the user is logging in under the same domain as the one we check group membership in
                    //when the connections are across forrests - SSL port 636 is required

                    if (UseSsl)
                    {
                        //UseSsl = true -> UserName / Password -> the connection should be made as the user logging into the UI
                        if (!string.IsNullOrEmpty(ProviderCredentials.UserName))
                        {
                            // An empty user name means the context binds as the identity the
                            // process runs under.
                            ldapConnection = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password);
                        }
                        //UseSsl = true -> No UserName / Password -> the connection should be made as the authentication user
                        else
                        {
                            ldapConnection = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ProviderCredentials.UserName))
                        {
                            ldapConnection = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate, ProviderCredentials.UserName, ProviderCredentials.Password);
                        }
                        else
                        {
                            ldapConnection = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate);
                        }
                    }
                }
                else
                {
                    if (UseSsl)
                    {
                        //UseSsl = true -> UserName / Password -> the connection should be made as the user logging into the UI
                        if (!string.IsNullOrEmpty(ProviderCredentials.UserName))
                        {
                            ldapConnection = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password);
                        }
                        //UseSsl = true -> No UserName / Password -> the connection should be made as the authentication user
                        else
                        {
                            ldapConnection = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer);
                        }
                    }
                    else
                    {
                        // This context uses the current process's domain and identity, and ignores
                        // DomainName, DomainDn and the stored credentials.
                        ldapConnection = new PrincipalContext(ContextType.Domain);

                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}\r\nCould not create an LDAP connection using the configured settings: {1} {2} {3} {4} {5}", ex.Message, DomainName, DomainDn, ServerName, ServerPort, UseSsl), EventSeverity.Critical);
                throw;
            }

            try
            {
                #region Search for the user and then determine group membership

                // find the user in ad, by searching each on of the below attributes until a match is found
                var userPrincipal = UserPrincipal.FindByIdentity(ldapConnection, IdentityType.SamAccountName, userIdentifier);//sAMAccountName
                if (userPrincipal == null)
                {
                    userPrincipal = UserPrincipal.FindByIdentity(ldapConnection, IdentityType.UserPrincipalName, userIdentifier); //userPrincipalName
                }
                if (userPrincipal == null)
                {
                    userPrincipal = UserPrincipal.FindByIdentity(ldapConnection, IdentityType.Name, userIdentifier); //displayName
                }
                if (userPrincipal == null)
                {
                    userPrincipal = UserPrincipal.FindByIdentity(ldapConnection, IdentityType.DistinguishedName, userIdentifier); //dn
                }
                Guid parsedGuid;
                if (userPrincipal == null && Guid.TryParse(userIdentifier, out parsedGuid))
                {
                    userPrincipal = UserPrincipal.FindByIdentity(ldapConnection, IdentityType.Guid, userIdentifier); //objectGUID
                }

                if (userPrincipal == null && IsSidString(userIdentifier))
                {
                    userPrincipal = UserPrincipal.FindByIdentity(ldapConnection, IdentityType.Sid, userIdentifier); //objectSid
                }

                if (userPrincipal == null)
                {
                    //still couldn't find the user, we can give up
                    return false;
                }

                using (userPrincipal)
                using (var groups = userPrincipal.GetAuthorizationGroups())
                {
                    //linq that iterates through all the groups and gops out as soon as the result is positive
                    var resultCollection = from p in groups where string.CompareOrdinal(p.Name, groupIdentifier) == 0 || string.CompareOrdinal(p.DisplayName, groupIdentifier) == 0 || string.CompareOrdinal(p.DistinguishedName, groupIdentifier) == 0 || string.CompareOrdinal(p.SamAccountName, groupIdentifier) == 0 || string.CompareOrdinal(p.Sid.ToString(), groupIdentifier) == 0 || string.CompareOrdinal(p.UserPrincipalName, groupIdentifier) == 0 select p;
                    return resultCollection.Any();
                }
                #endregion
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsMemberOf: ", EventSeverity.Error);
                throw;
            }
            finally
            {
                ldapConnection.Dispose();
            }
        }

        /// <summary>
        /// Used to extract attribute values from an Active Directory end point. If the attribute does not exist a null object is returned.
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
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                var resultCollection = GetDsResult(userIdentifier, new[] { propertyName });
                // A missing user and a missing attribute both return null, so the two cases cannot
                // be told apart from the result.
                if (resultCollection == null || resultCollection.Count != 1)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0} User was not found.", "GetUserProperty: "), EventSeverity.Warning);
                    return null;
                }
                //method may return null if property does not exist
                //return attribute value on index 0 - there can only be one matching property
                return resultCollection[0].Attributes[propertyName] != null && resultCollection[0].Attributes[propertyName].Count > 0 ? resultCollection[0].Attributes[propertyName][0].ToString() : null;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetUserProperty: ", EventSeverity.Error);
                throw;
            }
        }

        public Dictionary<string, DataSourceUserAttributes> GetAllUsers()
        {
            var result = new Dictionary<string, DataSourceUserAttributes>();
            var stopWatch = new Stopwatch();
            try
            {
                stopWatch.Start();
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // UserAttributes must be set, because the constructor allows it to be null and a
                // null value throws here. The primary key is the attribute name whose first value
                // becomes the dictionary key.
                var primaryKey = UserAttributes.ExtractPrimaryKey().Value;

                // Only these comma-separated attribute names are requested from the server. Any
                // attribute that is not listed here arrives missing, and its field is left empty.
                var ldapAttributes = UserAttributes.ConvertDataSourceUserAttributesToString().Split(',');

                if (!ldapAttributes.Any()) return result;

                Logger.Instance.WriteToLogFile(string.Format("{0}: Extract users with properties - {1}", "GetAllUsers", string.Join(",", ldapAttributes)),
                    EventSeverity.Information);

                var resultCollection = GetDsResult(null, ldapAttributes, GetAllUsersCommand);
                if (resultCollection == null || resultCollection.Count == 0)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}:  Users were not found.", "GetAllUsers"), EventSeverity.Warning);
                    return result;
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}: Loaded {1} users (not filtered).", "GetAllUsers", resultCollection.Count),
                    EventSeverity.Information);

                foreach (SearchResultEntry searchResultEntry in resultCollection)
                {
                    // An entry is skipped if it lacks the primary-key attribute. When the
                    // attribute is present, it always carries at least one value, so index 0 is
                    // safe.
                    if (searchResultEntry.Attributes[primaryKey] == null || searchResultEntry.Attributes[primaryKey][0] == null)
                    {
                        Logger.Instance.WriteToLogFile(
                            string.Format("{0}:  Detected a user without primary key. DistinguishedName: {1} Skipping...", "GetAllUsers",
                                searchResultEntry.DistinguishedName), EventSeverity.Warning);
                        continue;
                    }

                    //IMPORTANT: THIS PROVIDER HANDLES USERS WITH THE SAME PRIMARY KEY BY ADDING ONLY THE USER IT FINDS FIRST 
                    //AND IGNORES ANY USERS WITH THE SAME PRIMARY KEY THAT ARE FOUND AFTER THAT. 
                    //IT IS EXPECTED THAT ALWAYS THE CORRECT USER IS FOUND FIRST, OTHERWISE THE FUNCTION WILL HAVE TO BE MODIFIED

                    if (result.ContainsKey(searchResultEntry.Attributes[primaryKey][0].ToString().ToLower()))
                    {
                        Logger.Instance.WriteToLogFile(
                            string.Format(
                                "{0}:  Detected a user that was already added with the same primary key.  DistinguishedName: {1} Primary Key: {2}. Skipping...",
                                "GetAllUsers", searchResultEntry.DistinguishedName, searchResultEntry.Attributes[primaryKey][0]),
                            EventSeverity.Debug);
                        continue;
                    }

                    var isUserCompliant = true;
                    var userProperCollection = new DataSourceUserAttributes();
                    foreach (var userProperty in UserAttributes)
                    {
                        var defaultValue = string.Empty;
                        // An attribute that is missing or null leaves the value empty. Only the
                        // first value of a multi-valued attribute is kept.
                        if (searchResultEntry.Attributes[userProperty.Value.PlaceHolderValue] != null && searchResultEntry.Attributes[userProperty.Value.PlaceHolderValue][0] != null)
                        {
                            defaultValue = searchResultEntry.Attributes[userProperty.Value.PlaceHolderValue][0].ToString();
                        }
                        // All settings are copied into a new PlaceHolderDictionaryValue per user.
                        // The shared UserAttributes template is never modified, so every user gets
                        // an independent copy.
                        var userAttribute = new KeyValuePair<string, PlaceHolderDictionaryValue>(userProperty.Key, new PlaceHolderDictionaryValue());
                        userAttribute.Value.PlaceHolderIsMandatory = userProperty.Value.PlaceHolderIsMandatory;
                        userAttribute.Value.PlaceHolderIsPrimary = userProperty.Value.PlaceHolderIsPrimary;
                        userAttribute.Value.PlaceHolderIsReadOnly = userProperty.Value.PlaceHolderIsReadOnly;
                        userAttribute.Value.PlaceHolderOrder = userProperty.Value.PlaceHolderOrder;
                        userAttribute.Value.PlaceHolderPrefix = userProperty.Value.PlaceHolderPrefix;
                        userAttribute.Value.PlaceHolderPrefixTextDirection = userProperty.Value.PlaceHolderPrefixTextDirection;
                        userAttribute.Value.PlaceHolderSeparator = userProperty.Value.PlaceHolderSeparator;
                        userAttribute.Value.PlaceHolderSeparatorTextDirection = userProperty.Value.PlaceHolderSeparatorTextDirection;
                        userAttribute.Value.PlaceHolderType = userProperty.Value.PlaceHolderType;
                        userAttribute.Value.PlaceHolderValue = userProperty.Value.PlaceHolderValue;
                        userAttribute.Value.PlaceHolderValueTextDirection = userProperty.Value.PlaceHolderValueTextDirection;
                        // A value made only of whitespace is stored as empty. This means that, for
                        // example, "   " counts as missing for a mandatory field.
                        if (string.IsNullOrEmpty(defaultValue) || defaultValue.Trim() == string.Empty)
                        {
                            userAttribute.Value.PlaceHolderDefaultValue = string.Empty;
                        }
                        else
                        {
                            userAttribute.Value.PlaceHolderDefaultValue = defaultValue;
                        }
                        if (userAttribute.Value.PlaceHolderIsMandatory && string.IsNullOrEmpty(userAttribute.Value.PlaceHolderDefaultValue))
                        {
                            Logger.Instance.WriteToLogFile(string.Format("{0} The user {1} has missing mandatory field: {2}", "GetAllUsers",
                                searchResultEntry.Attributes[primaryKey][0], userProperty.Key), EventSeverity.Warning);
                            // The loop continues after the first missing field so that every
                            // missing mandatory field gets logged. The user is dropped only after
                            // all fields have been checked.
                            isUserCompliant = false;
                        }
                        userProperCollection.Add(userAttribute.Key, userAttribute.Value);
                    }

                    if (!isUserCompliant)
                    {
                        Logger.Instance.WriteToLogFile(
                            string.Format("{0} The user {1} has missing mandatory field(s). Skipping",
                                "GetAllUsers", searchResultEntry.Attributes[primaryKey][0]), EventSeverity.Warning);
                        continue;
                    }

                    // Only entries that have a key, are not duplicates, and are complete for every
                    // mandatory field reach the result.
                    result.Add(searchResultEntry.Attributes[primaryKey][0].ToString().ToLower(), userProperCollection);
                }
                stopWatch.Stop();
                Logger.Instance.WriteToLogFile(
                    string.Format("{0}: Execution time {1}(ms), Result count #{2}", "GetAllUsers", stopWatch.ElapsedMilliseconds,
                        result.Count), EventSeverity.Information);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetAllUsers", EventSeverity.Error);
                throw;
            }
        }
        #endregion

        #region Others
        /// <summary>
        /// Used to establish a connection to the Active Directory end point.
        /// </summary>
        /// <param name="activeDirectoryCredentials"></param>
        public void Connect(NetworkCredential activeDirectoryCredentials)
        {
            try
            {
                if (activeDirectoryCredentials == null)
                {
                    throw new DataSourceProviderInvalidNetworkCredentialsException();
                }

                // The domain is required here, unlike in the two-argument overload. It is passed
                // on to the three-argument overload, which checks it as well.
                if (string.IsNullOrEmpty(activeDirectoryCredentials.Domain))
                {
                    throw (new Exception("NetworkCredentials must contain a valid domain."));
                }

                if (string.IsNullOrEmpty(activeDirectoryCredentials.UserName))
                {
                    throw (new Exception("NetworkCredentials must contain a valid username."));
                }

                Connect(activeDirectoryCredentials.UserName, activeDirectoryCredentials.Password, activeDirectoryCredentials.Domain);
            }
            catch (Exception ex)
            {
                ProviderConnected = false;
                Logger.Instance.WriteException(ex, "Connect: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Used to establish a connection to the Active Directory end point.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="domainName"></param>
        public void Connect(string userName, string password, string domainName)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }
                if (string.IsNullOrEmpty(domainName))
                {
                    throw (new Exception("Domain Name cannot be null or empty."));
                }
                // The domain set here is later replaced by DomainName in GetDsResult, which runs
                // before each search.
                ProviderCredentials.Domain = domainName;
                Connect(userName, password);
            }
            catch (Exception ex)
            {
                ProviderConnected = false;
                Logger.Instance.WriteException(ex, "Connect: ", EventSeverity.Error);
                throw;
            }
        }

        #endregion
        #endregion
        #endregion
        private List<SearchResultEntry> GetDsResult(string userIdentifier, string[] attributesToLoad, string queryToRun = "")
        {
            LdapConnection ldapConnection;
            PrincipalContext ldapContext;
            try
            {
                // A user identifier is needed only for single-user lookups. The bulk load passes
                // null and a non-empty queryToRun instead.
                if (string.IsNullOrEmpty(userIdentifier) && string.IsNullOrEmpty(queryToRun))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }
                if (string.IsNullOrEmpty(DomainName))
                {
                    throw new Exception("Domain Distinguished Name cannot be null or empty.");
                }
                if (string.IsNullOrEmpty(DomainDn))
                {
                    throw new Exception("Domain Distinguished Name cannot be null or empty.");
                }
                if (string.IsNullOrEmpty(ServerName))
                {
                    throw new Exception("Server Name cannot be null or empty.");
                }
                if (ServerPort <= 0 || ServerPort > 65535)
                {
                    throw new Exception("Server Port must be a valid port number.");
                }
                if (!ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }
                // if server name and port are not null or empty we create a ldap connection that connections to the defined endpoint
                if (!string.IsNullOrEmpty(ServerName) && ServerPort > 0)
                {
                    ldapConnection = new LdapConnection(string.Format("{0}:{1}", ServerName, ServerPort));
                    if (UseSsl)
                    {
                        // The PrincipalContext is used for the UserPrincipal lookups and for
                        // choosing the search base. The actual search runs over ldapConnection.
                        // The plain branch uses Signing so that the context binds with integrity
                        // protection.
                        ldapContext = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password);
                    }
                    else
                    {
                        ldapContext = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.Signing, ProviderCredentials.UserName, ProviderCredentials.Password);
                    }
                }
                else
                {
                    //we always pass in a server and port value, we never rely on PrincipalContext for this
                    if (UseSsl)
                    {
                        ldapContext = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, ProviderCredentials.UserName, ProviderCredentials.Password);
                    }
                    else
                    {
                        ldapContext = new PrincipalContext(ContextType.Domain, DomainName, DomainDn, ContextOptions.Negotiate | ContextOptions.Signing, ProviderCredentials.UserName, ProviderCredentials.Password);
                    }
                    // This branch has no configured server, so the search goes to whichever server
                    // the PrincipalContext connected to, on the standard LDAP port 389.
                    ldapConnection = new LdapConnection(string.Format("{0}:{1}", ldapContext.ConnectedServer, 389));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}\r\nCould not create an LDAP connection using the configured settings: {1} {2} {3} {4} {5}", ex.Message, DomainName, DomainDn, ServerName, ServerPort, UseSsl), EventSeverity.Critical);
                throw;
            }
            //configure the ldap connection
            ldapConnection.AutoBind = true;
            // The configured domain overwrites whatever domain the caller passed to Connect. The
            // getter has already removed any "DOMAIN\" prefix from the user name, so the domain is
            // supplied only through this field.
            ProviderCredentials.Domain = DomainName;
            ldapConnection.AuthType = AuthType.Negotiate;
            ldapConnection.Credential = ProviderCredentials;
            // Version 3 of the LDAP protocol is set explicitly before the connection binds.
            // AutoBind binds on the first SendRequest, using the Negotiate credentials set above.
            ldapConnection.SessionOptions.ProtocolVersion = 3; //we need v3
            if (UseSsl)
            {
                // When SSL is used, the server certificate is accepted only if
                // X509Certificate2.Verify succeeds and the certificate is issued for ServerName.
                // Verify checks the certificate chain and
                // revocation against the local machine's policy, so an untrusted or self-signed
                // server certificate makes the request fail.
                ldapConnection.SessionOptions.VerifyServerCertificate = (con, cer) =>
                {
                    var certificate = new X509Certificate2(cer);
                    return certificate.Verify() && CertificateMatchesServerName(certificate);
                };
                // When SSL is on, TLS already protects the traffic, so Negotiate sealing and
                // signing are turned off. Turning them on together with SSL can make the bind
                // fail.
                ldapConnection.SessionOptions.Sealing = false;
                ldapConnection.SessionOptions.Signing = false;
                ldapConnection.SessionOptions.SecureSocketLayer = true;
            }
            else
            {
                // Without SSL, Negotiate sealing and signing encrypt and sign the session. This
                // keeps the credentials and the results off the wire in clear text.
                ldapConnection.SessionOptions.Sealing = true;
                ldapConnection.SessionOptions.Signing = true;
                ldapConnection.SessionOptions.SecureSocketLayer = false;
            }

            //using is used to make sure that we are disposing the connection variables at the end of the method regardless of what happened during execution
            using (ldapContext)
            {
                using (ldapConnection)
                {
                    //instantiate the request we are going to send
                    var searchRequest = new SearchRequest();

                    //type of search  
                    if (!string.IsNullOrEmpty(ldapContext.Container))
                    {
                        searchRequest.DistinguishedName = ldapContext.Container;
                    }
                    else
                    {
                        //this search works in all domains downwards - if root domain is selected parent of chile domains will also be searched
                        searchRequest.DistinguishedName = DomainDn;
                    }
                    var userPrincipalName = string.Empty;
                    var pageRequest = new PageResultRequestControl(1000);

                    searchRequest.Scope = SearchScope.Subtree;
                    try
                    {
                        if (string.IsNullOrEmpty(queryToRun))
                        {
                            //we would prefer a match on userPrincipalName hence we get the userPrincipalName, which in most cases is the email address, from the server if possible
                            var userPrincipal = UserPrincipal.FindByIdentity(ldapContext, IdentityType.UserPrincipalName, userIdentifier);
                            if (userPrincipal == null)
                            {
                                userPrincipal = UserPrincipal.FindByIdentity(ldapContext, IdentityType.SamAccountName, userIdentifier);
                            }
                            if (userPrincipal != null)
                            {
                                userPrincipalName = userPrincipal.UserPrincipalName;
                            }
                            // The filter matches userPrincipalName, sAMAccountName or mail against
                            // a single value. Escaping keeps characters such as '*' or '(' in the
                            // identifier from changing the structure of the filter.
                            searchRequest.Filter = string.Format(AdSearchFormat, EscapeLdapFilterValue(!string.IsNullOrEmpty(userPrincipalName) ? userPrincipalName : userIdentifier));
                            // Only one entry is requested. Callers treat any count other than
                            // exactly 1 as "not found", so a second match must never be returned.
                            searchRequest.SizeLimit = 1;
                        }
                        else
                        {
                            // GetAllUsersCommand has no {0} item, so queryToRun is never inserted
                            // into the filter. It only has to be non-empty to select this branch,
                            // and the filter sent is GetAllUsersCommand itself. A command that
                            // contains braces would be read by string.Format as format items and
                            // could throw FormatException.
                            searchRequest.Filter = string.Format(GetAllUsersCommand, queryToRun);
                            // The size limit is raised so that the bulk load is not cut to one
                            // entry. The server's own limit is kept off by reading in pages.
                            searchRequest.SizeLimit = Int32.MaxValue;
                            searchRequest.Controls.Add(pageRequest);
                        }
                        // attributes to be loaded from ad
                        if (attributesToLoad != null)
                        {
                            searchRequest.Attributes.AddRange(attributesToLoad);
                        }
                        // send the request and get the response
                        //Microsoft example: http://msdn.microsoft.com/en-us/library/bb332056.aspx sending the search last
                        // A paged search is sent again with each page's cookie until the server returns an empty one.
                        var entries = new List<SearchResultEntry>();
                        do
                        {
                            var response = ldapConnection.SendRequest(searchRequest);
                            if (response == null)
                            {
                                return null;
                            }
                            var searchResponse = response as SearchResponse;
                            if (searchResponse == null || searchResponse.Entries == null)
                            {
                                return null;
                            }
                            entries.AddRange(searchResponse.Entries.Cast<SearchResultEntry>());
                            pageRequest.Cookie = searchResponse.Controls.OfType<PageResultResponseControl>().Select(c => c.Cookie).FirstOrDefault() ?? new byte[0];
                        } while (pageRequest.Cookie.Length > 0);
                        return entries;
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.WriteToLogFile(string.Format("{0}\r\nCould not connect to Active Directory using the configured settings: {1} {2} {3} {4} {5}", ex.Message, DomainName, DomainDn, ServerName, ServerPort, UseSsl), EventSeverity.Critical);
                        throw;
                    }
                    finally
                    {
                        // Both objects are disposed here on every exit, even if SendRequest
                        // throws. Disposing them again in the enclosing using blocks has no
                        // further effect.
                        ldapContext.Dispose();
                        ldapConnection.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            var builder = new StringBuilder();
            foreach (var character in value)
            {
                switch (character)
                {
                    case '\\':
                        builder.Append("\\5c");
                        break;
                    case '*':
                        builder.Append("\\2a");
                        break;
                    case '(':
                        builder.Append("\\28");
                        break;
                    case ')':
                        builder.Append("\\29");
                        break;
                    case '\0':
                        builder.Append("\\00");
                        break;
                    default:
                        builder.Append(character);
                        break;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Determines whether the value is a security identifier in SDDL form.
        /// </summary>
        private static bool IsSidString(string value)
        {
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
        /// Determines whether the certificate names the configured server.
        /// </summary>
        private bool CertificateMatchesServerName(X509Certificate2 certificate)
        {
            var names = new List<string> { certificate.GetNameInfo(X509NameType.DnsName, false) };
            var alternativeNames = certificate.Extensions["2.5.29.17"];
            if (alternativeNames != null)
            {
                foreach (var entry in alternativeNames.Format(false).Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    names.Add(entry.Substring(entry.LastIndexOf('=') + 1).Trim());
                }
            }
            var serverName = ServerName.TrimEnd('.');
            var dotIndex = serverName.IndexOf('.');
            return names.Any(name => !string.IsNullOrEmpty(name) &&
                (string.Equals(name, serverName, StringComparison.OrdinalIgnoreCase) ||
                 (name.StartsWith("*.") && dotIndex > 0 && string.Equals(name.Substring(2), serverName.Substring(dotIndex + 1), StringComparison.OrdinalIgnoreCase))));
        }

        /// <summary>
        /// Returns the description of the provider type.
        /// </summary>
        public override string ToString()
        {
            // The value is formatted through its enum description rather than through its member
            // name.
            return ((DataSourceProviderType)ProviderType).GetEnumDescription();
        }

        public int CountActiveUsers()
        {
            // This runs the full directory load and filtering on every call. The count covers only
            // users that have a primary key, are unique and are complete, not every enabled
            // account.
            return GetAllUsers().Count();
        }
    }
}
