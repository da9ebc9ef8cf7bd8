using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using LordeTro.Shared.Infrastructure;

using LordeTro.Signatures.Common.Interfaces;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Serves users from a table supplied at construction; there is no remote session, so Connect
    /// and Disconnect only toggle ProviderConnected, which UserExists and GetUserProperty require.
    /// </summary>
    public class InMemoryDataSourceProvider : IDataSourceProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InMemoryDataSourceProvider" /> class.
        /// </summary>
        /// <param name="inMemoryDictionary">The in memory dictionary.</param>
        /// <exception cref="System.Exception"></exception>
        public InMemoryDataSourceProvider(Dictionary<string, DataSourceUserAttributes> inMemoryDictionary)
        {
            try
            {
                // The dictionary is stored as given, not copied, so later changes the caller makes
                // to it are seen by every lookup and by GetAllUsers.
                this.InMemoryDictionary = inMemoryDictionary;
                this.ProviderType = DataSourceProviderType.InMemory;
                this.ProviderCredentials = new NetworkCredential();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "InMemoryDataSourceProvider: ");
                throw;
            }
        }

        /// <summary>
        /// Gets the in memory dictionary.
        /// </summary>
        /// <value>
        /// The in memory dictionary.
        /// </value>
        public Dictionary<string, DataSourceUserAttributes> InMemoryDictionary { get; private set; }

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
        /// Connects the specified user name.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        public void Connect(string userName, string password)
        {
            // Credentials are ignored here; any call, even with null or empty arguments, marks the
            // provider connected.
            this.ProviderConnected = true;
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            this.ProviderConnected = false;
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
                // The identifier is checked before the connection state, so an empty identifier
                // reports an invalid identifier even when not connected.
                if (string.IsNullOrEmpty(userIdentifier))
                {
                    throw new DataSourceProviderInvalidUserIdentifierException();
                }

                if (!this.ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // Lookup uses the dictionary's own key comparer, so case sensitivity depends on
                // how the caller built the table.
                return this.InMemoryDictionary.ContainsKey(userIdentifier);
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
        public bool IsUserDisabled(string userIdentifier)
        {
            // The table carries no account state, so disabled, locked and expired always answer
            // false and every group check answers true.
            return false;
        }

        /// <summary>
        /// Determines whether [is account locked] [the specified user identifier].
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns></returns>
        public bool IsAccountLocked(string userIdentifier)
        {
            return false;
        }

        /// <summary>
        /// Determines whether [is account expired] [the specified user identifier].
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns></returns>
        public bool IsAccountExpired(string userIdentifier)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the specified user identifier is member of.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="groupIdentifier">The group identifier.</param>
        /// <returns></returns>
        public bool IsMemberOf(string userIdentifier, string groupIdentifier)
        {
            return true;
        }

        /// <summary>
        /// Gets the user property.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">The provided custom dictionary does not contain the requested key.</exception>
        public string GetUserProperty(string userIdentifier, string propertyName)
        {
            try
            {
                // The user identifier is not validated here; a null identifier fails at the
                // dictionary indexer below instead of raising the invalid identifier exception.
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new DataSourceProviderInvalidPropertyNameException();
                }

                if (!this.ProviderConnected)
                {
                    throw new DataSourceProviderNotConnectedException();
                }

                // A null or empty table fails with the custom dictionary exception before any
                // lookup.
                if (this.InMemoryDictionary == null || this.InMemoryDictionary.Count == 0)
                {
                    throw new DataSourceProviderCustomDictionaryException($"userIdentifier: {userIdentifier}, propertyName: {propertyName}");
                }

                // The property is matched against each entry's PlaceHolderValue, not the entry
                // key, and the first match wins. An unknown user throws KeyNotFoundException from
                // the indexer rather than the message below.
                var phDictionaryValue = this.InMemoryDictionary[userIdentifier].Values
                    .FirstOrDefault(a => a.PlaceHolderValue == propertyName);

                if (phDictionaryValue == null)
                {
                    throw new Exception("The provided custom dictionary does not contain the requested key.");
                }

                // Returns the entry's default value, which serves as the user's actual value in
                // this table.
                return phDictionaryValue.PlaceHolderDefaultValue;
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
        public Dictionary<string, DataSourceUserAttributes> GetAllUsers()
        {
            // Returns the live table with no connection check; a null table makes CountActiveUsers
            // throw.
            return this.InMemoryDictionary;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.ProviderType.GetEnumDescription();
        }

        /// <summary>
        /// Counts the active users.
        /// </summary>
        /// <returns></returns>
        public int CountActiveUsers()
        {
            return this.GetAllUsers().Count;
        }
    }
}
