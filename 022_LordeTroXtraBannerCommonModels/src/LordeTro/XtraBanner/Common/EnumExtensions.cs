/*
 * Extension methods that turn product enums into display text: a beta-status warning, readable
 * names for site and global permissions, and the Description attribute text of any enum value.
 * Each switch returns a fixed result for values it does not list, so adding an enum member without
 * a matching case still yields text.
 */
using System.ComponentModel;

namespace LordeTro.XtraBanner.Common
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Only the two beta states produce a message, and each one embeds Globals.BetaExpiration.
        /// Any other status, such as NonBeta, falls through to the empty string.
        /// </summary>
        public static string GetMessage(this BetaStatus betaStatus)
        {
            switch (betaStatus)
            {
                case BetaStatus.FunctionalBeta:
                    return string.Format
                        (
                            "Beta product will expire on {0}. E-mails will not be processed after this date.",
                            Globals.BetaExpiration
                            );
                case BetaStatus.ExpiredBeta:
                    return string.Format
                        (
                            "Beta product was expired on {0}. E-mails will not be processed.",
                            Globals.BetaExpiration
                            );
            }

            return "";
        }

        /// <summary>
        /// Maps each site permission to the label shown to users. Connect and ShowConnections use
        /// the same wording as their global counterparts.
        /// </summary>
        public static string FriendlyName(this SitePermission permission)
        {
            switch (permission)
            {
                case SitePermission.Connect:
                    return "Connect to Configuration Point";
                case SitePermission.ShowRulesList:
                    return "Show Banner Rules";
                case SitePermission.AddRule:
                    return "Create Banner Rule";
                case SitePermission.ModifyRule:
                    return "Modify Banner Rule";
                case SitePermission.DeleteRule:
                    return "Delete Banner Rule";
                case SitePermission.ShowSiteConfig:
                    return "Show Site Configuration and Security";
                case SitePermission.ModifySiteConfig:
                    return "Modify Site Configuration";
                case SitePermission.ShowConnections:
                    return "Show Connected Clients";
                case SitePermission.ModifyPermissions:
                    return "Modify Site Security";
                case SitePermission.ShowSignatureRules:
                    return "Show Signature Rules";
                case SitePermission.CreateSignatureRule:
                    return "Create Signature Rule";
                case SitePermission.ModifySignatureRule:
                    return "Modify Signature Rule";
                case SitePermission.DeleteSignatureRule:
                    return "Delete Signature Rule";
            }
            // A value without a case comes back as its enum name in brackets, so a member Foo
            // yields "[Foo]" instead of a blank label.
            return string.Format("[{0}]", permission);
        }

        /// <summary>
        /// Global counterpart of the site-permission labels. ModifyPermissions reads "Modify Global
        /// Security" here, against "Modify Site Security" for sites.
        /// </summary>
        public static string FriendlyName(this GlobalPermission permission)
        {
            switch (permission)
            {
                case GlobalPermission.Connect:
                    return "Connect to Configuration Point";

                case GlobalPermission.ShowConnections:
                    return "Show Connected Clients";

                case GlobalPermission.SetLicense:
                    return "Set Application License";

                case GlobalPermission.ShowGlobalConfig:
                    return "Show Global Configuration and Security";

                case GlobalPermission.ModifyGlobalConfig:
                    return "Modify Global Configuration";

                case GlobalPermission.ModifyPermissions:
                    return "Modify Global Security";

                case GlobalPermission.GetAgentData:
                    return "Get Agent Configuration and Data";

                case GlobalPermission.GetAgentDataAllSites:
                    return "Get Agent Configuration for All Sites";

                case GlobalPermission.ManageAllSites:
                    return "Manage All Sites";
            }
            return string.Format("[{0}]", permission);
        }

        /// <summary>
        /// Uses reflection to find the enum field named by value.ToString() and returns the text of
        /// its first DescriptionAttribute, or the plain name when there is none. Inherited
        /// attributes are not searched.
        /// </summary>
        public static string GetEnumDescription(
            this System.Enum value)
        {
            var da =
                (DescriptionAttribute[])(value.GetType().GetField(value.ToString()))
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            return da.Length > 0 ? da[0].Description : value.ToString();
        }
    }
}
