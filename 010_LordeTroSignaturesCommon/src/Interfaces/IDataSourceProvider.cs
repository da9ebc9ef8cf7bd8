using System.Collections.Generic;
using System.Net;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.Signatures.Common.Interfaces
{
    /// <summary>
    /// Interface that encloses a data source provider.
    /// </summary>
    public interface IDataSourceProvider
    {
        /// <summary>
        /// Contains the provider type.
        /// </summary>
        DataSourceProviderType ProviderType { get; set; }

        /// <summary>
        /// Contains the provider credentials.
        /// </summary>
        NetworkCredential ProviderCredentials { get; set; }

        /// <summary>
        /// Indicates whether the provider is connected.
        /// </summary>
        bool ProviderConnected { get; set; }

        /// <summary>
        /// Contains the command that will be used to fetch all the users.
        /// </summary>
        string GetAllUsersCommand { get; set; }

        /// <summary>
        /// Contains a <see cref="LordeTro.Signatures.Common.Classes.DataSourceUserAttributes"/> dictionary object.
        /// </summary>
        DataSourceUserAttributes UserAttributes { get; set; }

        /// <summary>
        /// Connects to the configured data source.
        /// </summary>
        /// <param name="userName">The user name to use.</param>
        /// <param name="password">The password of the specified user.</param>
        void Connect(string userName, string password);

        /// <summary>
        /// Disconnects from the configured data source.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Returns a value indicating whether the specified user exists in the data source.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns>A valid <see cref="bool"/> object.</returns>
        bool UserExists(string userIdentifier);

        /// <summary>
        /// Returns a value indicating whether the specified user is disabled in the data source.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns>A valid <see cref="bool"/> object.</returns>
        bool IsUserDisabled(string userIdentifier);

        /// <summary>
        /// Returns a value indicating whether the specified user account is locked in the data source.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns>A valid <see cref="bool"/> object.</returns>
        bool IsAccountLocked(string userIdentifier);

        /// <summary>
        /// Returns a value indicating whether the specified user account is expired in the data source.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <returns>A valid <see cref="bool"/> object.</returns>
        bool IsAccountExpired(string userIdentifier);

        /// <summary>
        /// Returns a value indicating whether the specified user is a member of the specified group.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="groupIdentifier">The group identifier.</param>
        /// <returns>A valid <see cref="bool"/> object.</returns>
        bool IsMemberOf(string userIdentifier, string groupIdentifier);

        /// <summary>
        /// Returns a valid <see cref="string"/> object with the requested extended property.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="propertyName">The property name to return.</param>
        /// <returns>A valid <see cref="System.String"/> object.</returns>
        string GetUserProperty(string userIdentifier, string propertyName);

        /// <summary>
        /// Gets all the users from the configured data source.
        /// </summary>
        /// <returns>A valid dictionary with <see cref="LordeTro.Signatures.Common.Classes.DataSourceUserAttributes"/> for each user found.</returns>
        Dictionary<string, DataSourceUserAttributes> GetAllUsers();

        /// <summary>
        /// Counts the active users in the data source.
        /// </summary>
        /// <returns>A valid <see cref="System.Int32"/> object.</returns>
        int CountActiveUsers();

    }
}
