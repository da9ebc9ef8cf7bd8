/*
 * Contract a data source implements so PlaceHolderModifer can connect with credentials, check a
 * user's account state, read one user property by name, and list or count users.
 */
using System.Collections.Generic;
using System.Net;
using LordeTro.Signatures.Common.Classes;

#region IDataSourceProvider

namespace LordeTro.Signatures.Common.Interfaces
{
    public interface IDataSourceProvider
    {
		DataSourceProviderType ProviderType { get; set; }

        NetworkCredential ProviderCredentials { get; set; }

		/// <summary>
		/// PlaceHolderModifer requires this to be true, together with its own IsDataSourceConnected
		/// flag, before it reads any user data.
		/// </summary>
		bool ProviderConnected { get; set; }

        string GetAllUsersCommand { get; set; }

		DataSourceUserAttributes UserAttributes { get; set; }

        void Connect(string userName, string password);

        void Disconnect();

        bool UserExists(string userIdentifier);

		bool IsUserDisabled(string userIdentifier);

		bool IsAccountLocked(string userIdentifier);

		bool IsAccountExpired(string userIdentifier);

		bool IsMemberOf(string userIdentifier, string groupIdentifier);

		string GetUserProperty(string userIdentifier, string propertyName);

        Dictionary<string, DataSourceUserAttributes> GetAllUsers();

        int CountActiveUsers();
    }
}

#endregion
