using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using LordeTro.Signatures.Common.Interfaces;
using DataSourceUserAttributesClass = LordeTro.Signatures.Common.Classes.DataSourceUserAttributes;
using IDataSourceProviderInterface = LordeTro.Signatures.Common.Interfaces.IDataSourceProvider;
using PlaceHolderDictionaryValueClass = LordeTro.Signatures.Common.Models.PlaceHolderDictionaryValue;
using SqlDataSourceProviderClass = LordeTro.Signatures.Common.Classes.DatabaseDataSourceProvider;
using Logger = LordeTro.Shared.Infrastructure.Logger;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Stands in for a real data source when user details come from a fixed key-value set. Every
    /// user is treated as existing, enabled, unlocked and unexpired, and the same values are
    /// returned whatever the user identifier.
    /// </summary>
    public class CustomDictionaryDataSourceProvider : IDataSourceProvider
    {
            /// <summary>
            /// The class constructor.
            /// </summary>
            public CustomDictionaryDataSourceProvider(Dictionary<string, string> customDictionary)
            {
                try
                {
                    
                    // An empty or null set is rejected here, so a constructed provider always
                    // starts with at least one key.
                    if (customDictionary == null || customDictionary.Count == 0)
                    {
                        throw new DataSourceProviderCustomDictionaryException("N/A");
                    }

                    CustomDictionary = customDictionary;
                    ProviderType = DataSourceProviderType.CustomDictionary;
                    // Connect ignores these credentials. An empty instance is kept so that callers
                    // can read ProviderCredentials without a null check.
                    ProviderCredentials = new NetworkCredential();
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "CustomDictionaryDataSourceProvider: ");
                    throw;
                }
            }

            /// <summary>
            /// The custom dictionary holding the user properties
            /// </summary>
            public Dictionary<string, string> CustomDictionary { get; private set; }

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
            /// Mark the data source as connected
            /// </summary>
            public void Connect(string userName, string password)
            {
                // No real connection exists, so this only sets the flag that GetUserProperty
                // checks. The user name and password are ignored.
                ProviderConnected = true;
            }

            /// <summary>
            /// Mark the data source as disconnected
            /// </summary>
            public void Disconnect()
            {
                ProviderConnected = false;
            }

            /// <summary>
            /// Every user is considered to exist
            /// </summary>
            public bool UserExists(string userIdentifier)
            {
                // With no user store, every identifier, including null or empty, counts as
                // existing.
                return true;
            }

            /// <summary>
            /// Sature: Check whether the user is disabled
            /// </summary>
            public bool IsUserDisabled(string userIdentifier)
            {
                return false;
            }

            /// <summary>
            /// Sature: Check whether the user account is locked
            /// </summary>
            public bool IsAccountLocked(string userIdentifier)
            {
                return false;
            }

            /// <summary>
            /// Sature: Check whether the user account is expired
            /// </summary>
            public bool IsAccountExpired(string userIdentifier)
            {
                return false;
            }

            /// <summary>
            /// Sature: Check whether the user is a member of a certain active directory group
            /// </summary>
            public bool IsMemberOf(string userIdentifier, string groupIdentifier)
            {
                return true;
            }

            /// <summary>
            /// Returns the requested property from the custom dictionary
            /// </summary>
            public string GetUserProperty(string userIdentifier, string propertyName)
            {
                try
                {
                    if (string.IsNullOrEmpty(propertyName))
                    {
                        throw new DataSourceProviderInvalidPropertyNameException();
                    }

                    // The connected flag is still enforced, so callers must call Connect first,
                    // the same as with the database provider.
                    if (!ProviderConnected)
                    {
                        throw new DataSourceProviderNotConnectedException();
                    }

                    // The property has a public getter, so the contents can still be cleared
                    // through the returned reference after construction. This check catches that
                    // case.
                    if (CustomDictionary == null || CustomDictionary.Count == 0)
                    {
                        throw new DataSourceProviderCustomDictionaryException($"userIdentifier: {userIdentifier}, propertyName: {propertyName}");
                    }

                    // Key lookup uses the comparer of the supplied dictionary, so case sensitivity
                    // depends on how the caller built it. The user identifier plays no part in the
                    // lookup.
                    if (!CustomDictionary.ContainsKey(propertyName))
                    {
                        throw new Exception("The provided custom dictionary does not contain the requested key.");
                    }

                    return CustomDictionary[propertyName];
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "GetUserProperty: ");
                    throw;
                }          
            }

            /// <summary>
            /// Get all users - not supported by the custom dictionary provider
            /// </summary>
            /// <returns></returns>
            public Dictionary<string, DataSourceUserAttributesClass> GetAllUsers()
            {
                // This provider has no list of users to enumerate.
                throw new NotSupportedException();
            }

            /// <summary>
            /// return the provider type as a string
            /// </summary>
            public override string ToString()
            {
                return ((DataSourceProviderType)ProviderType).GetEnumDescription();
            }

            public int CountActiveUsers()
            {
                // Zero is returned rather than a count of dictionary entries, because the entries
                // are properties, not users.
                return 0;
            }
        }
}
