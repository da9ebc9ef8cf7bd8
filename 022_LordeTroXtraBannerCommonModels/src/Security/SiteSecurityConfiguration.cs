/*
 * Holds a site's security groups and its per-rule groups. The parameterless constructor leaves
 * Groups empty, while passing true seeds defaults: an Administrators group with every site
 * permission, plus manager and viewer groups for banner rules and for signature rules.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{

    [DataContract]
    public class SiteSecurityConfiguration
    {
        public SiteSecurityConfiguration()
            : this(false)
        {
        }

        public SiteSecurityConfiguration(bool useDefaultValues)
        {
            if (useDefaultValues)
            {

                var allSitePermissions = new List<SitePermission>();
                // Admins receive every SitePermission value, so a permission added to the enum is
                // granted to them without changing this code.
                foreach (SitePermission p in Enum.GetValues(typeof(SitePermission)))
                    allSitePermissions.Add(p);

                SiteSecurityGroup admins = new SiteSecurityGroup
                {
                    Name = "Administrators",
                    Members = new List<SecurityMember>
                    {
                        new SecurityMember {Name = "ADMINS", DisplayName = @"BUILTIN\Administrators", Type = MemberType.BuiltInGroup},
                    },
                    Permissions = allSitePermissions
                };

                // Starts with no members. Its permissions allow connecting, listing banner rules,
                // and creating, changing or deleting them.
                SiteSecurityGroup campaignMgrs = new SiteSecurityGroup
                {
                    Name = "Campaign Managers",
                    Members = new List<SecurityMember>
                    {
                    },
                    Permissions = new List<SitePermission>
                    {
                        SitePermission.Connect,
                        SitePermission.ShowRulesList,
                        SitePermission.AddRule,
                        SitePermission.ModifyRule,
                        SitePermission.DeleteRule,
                    }
                };

                // Read-only counterpart of the campaign managers: it can only connect and list
                // banner rules.
                SiteSecurityGroup campaignReadOnly = new SiteSecurityGroup
                {
                    Name = "Campaign Viewers",
                    Members = new List<SecurityMember>
                    {
                    },
                    Permissions = new List<SitePermission>
                    {
                        SitePermission.Connect,
                        SitePermission.ShowRulesList,
                    }
                };

                // Mirrors the campaign managers for signature rules and has no banner-rule
                // permissions.
                SiteSecurityGroup sigMgrs = new SiteSecurityGroup
                {
                    Name = "Signature Managers",
                    Members = new List<SecurityMember>
                    {
                    },
                    Permissions = new List<SitePermission>
                    {
                        SitePermission.Connect,
                        SitePermission.ShowSignatureRules,
                        SitePermission.CreateSignatureRule,
                        SitePermission.ModifySignatureRule,
                        SitePermission.DeleteSignatureRule,
                    }
                };

                SiteSecurityGroup sigReadOnly = new SiteSecurityGroup
                {
                    Name = "Signature Viewers",
                    Members = new List<SecurityMember>
                    {
                    },
                    Permissions = new List<SitePermission>
                    {
                        SitePermission.Connect,
                        SitePermission.ShowSignatureRules,
                    }
                };

                // The list order differs from the construction order: both manager groups come
                // before both viewer groups.
                Groups = new List<SiteSecurityGroup> { admins, campaignMgrs, sigMgrs, campaignReadOnly, sigReadOnly };
            }
            else
            {
                Groups = new List<SiteSecurityGroup>();
            }
        }

        [DataMember]
        public List<SiteSecurityGroup> Groups { get; set; }

        [DataMember]
        public List<RuleSecurityGroup> RuleGroups { get; set; }
    }

}
