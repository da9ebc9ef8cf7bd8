using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Portal.Models.Utilities
{
    /// <summary>
    /// Finds directory groups (with their members) by sAMAccountName, on the directory server the
    /// signature service is configured with.
    /// </summary>
    internal static class AdGroupsManager
    {
        /// <summary>
        /// Groups whose sAMAccountName matches <paramref name="samAccountNameFilter"/>, in which "*" is
        /// a wildcard (for example "*sales*"); an empty list when none matches.
        /// </summary>
        public static List<EMailSignatureGroup> GetEMailSignatureGroups(string samAccountNameFilter)
        {
            var configuration = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceConfiguration();
            var path = string.Format("LDAP://{0}:{1}/{2}", configuration.ActiveDirectoryServerFqdn, configuration.ActiveDirectoryLdapPort, configuration.ActiveDirectoryDomainDn);
            using (var searchRoot = string.IsNullOrEmpty(configuration.DataSourceUser)
                       ? new DirectoryEntry(path)
                       : new DirectoryEntry(path, AccountDn(configuration), configuration.DataSourcePassword,
                           configuration.ActiveDirectoryUseSsl ? AuthenticationTypes.SecureSocketsLayer : AuthenticationTypes.Secure))
            using (var searcher = new DirectorySearcher(searchRoot, string.Format("(&(objectClass=group)(sAMAccountName={0}))", EscapeFilterValue(samAccountNameFilter))))
            {
                var results = searcher.FindAll();
                if (results.Count == 0)
                {
                    results.Dispose();
                    return new List<EMailSignatureGroup>();
                }

                return results.ToEMailSignatureGroupsAndMembers();
            }
        }

        /// <summary>
        /// The configured account as a distinguished name: Mono's DirectoryEntry binds with the user
        /// name as it is given (an LDAP simple bind takes a DN), where Windows also takes the account
        /// name; the account is found as the data source provider finds it.
        /// </summary>
        private static string AccountDn(UnifiedSignatureServiceConfiguration configuration)
        {
            if (configuration.DataSourceUser.Contains("=")) return configuration.DataSourceUser;
            var options = configuration.ActiveDirectoryUseSsl ? ContextOptions.Negotiate | ContextOptions.SecureSocketLayer : ContextOptions.Negotiate;
            using (var context = new PrincipalContext(ContextType.Domain, configuration.ActiveDirectoryDomainName, configuration.ActiveDirectoryDomainDn, options, configuration.DataSourceUser, configuration.DataSourcePassword))
            using (var user = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, configuration.DataSourceUser))
                return user?.DistinguishedName ?? configuration.DataSourceUser;
        }

        /// <summary>Escapes the characters that would change the LDAP filter, keeping "*" as the wildcard.</summary>
        private static string EscapeFilterValue(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }
    }
}
