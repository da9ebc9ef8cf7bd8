/*
 * Serializable per-site security settings: site-wide groups that pair members with site
 * permissions, plus a separate list of per-rule groups. The parameterless constructor gives an
 * empty group list; passing true seeds five default groups. Neither constructor sets RuleGroups,
 * so it stays null until assigned or deserialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{
	[DataContract]
	public class SiteSecurityConfiguration
	{
		public SiteSecurityConfiguration() : this(false)
		{ }

		/// <summary>
		/// Only Administrators gets a member, the built-in Administrators group, and it holds every
		/// SitePermission. The four manager and viewer groups start with no members, so they grant
		/// nothing until accounts are added.
		/// </summary>
		public SiteSecurityConfiguration(bool useDefaultValues)
		{
		    if (useDefaultValues)
		    {
                var permissions = new List<SitePermission>();
                // Because the list is built from the enum, any value added to SitePermission is
                // granted to administrators without editing this method.
                foreach (SitePermission sp in System.Enum.GetValues(typeof(SitePermission)))
                {
                    permissions.Add(sp);
                }

			    var administratorsGroup = new SiteSecurityGroup
				{
					Name = "Administrators",
					Members = new List<SecurityMember>
					{
						new SecurityMember(MemberType.BuiltInGroup, "ADMINS", @"BUILTIN\Administrators")
					},
					Permissions = permissions
				};

				// Managers get Connect plus the listing, create, modify and delete rights for
				// their area; viewers get only Connect and listing. Campaign groups cover banner
				// rules, and signature groups cover signature rules.
				var campaignManagers = new SiteSecurityGroup
				{
					Name = "Campaign Managers",
					Members = new List<SecurityMember>(),
					Permissions = new List<SitePermission>
					{
                        SitePermission.Connect,
                        SitePermission.ShowRulesList,
                        SitePermission.AddRule,
                        SitePermission.ModifyRule,
                        SitePermission.DeleteRule
					}
				};
				var campaignViewers = new SiteSecurityGroup
				{
					Name = "Campaign Viewers",
					Members = new List<SecurityMember>(),
					Permissions = new List<SitePermission>
					{
                        SitePermission.Connect,
                        SitePermission.ShowRulesList,
					}
				};

				var signatureManagers = new SiteSecurityGroup
				{
					Name = "Signature Managers",
					Members = new List<SecurityMember>(),
					Permissions = new List<SitePermission>
					{
                        SitePermission.Connect,
                        SitePermission.ShowSignatureRules,
                        SitePermission.CreateSignatureRule,
                        SitePermission.ModifySignatureRule,
                        SitePermission.DeleteSignatureRule,
					}
				};
			    var signatureViewers = new SiteSecurityGroup
			    {
			        Name = "Signature Viewers",
			        Members = new List<SecurityMember>(),
			        Permissions = new List<SitePermission>
			        {
			            SitePermission.Connect,
			            SitePermission.ShowSignatureRules,
			        }
			    };

			    // Groups are listed administrators first, then both manager groups, then both
			    // viewer groups.
			    Groups = new List<SiteSecurityGroup>
			    {
			        administratorsGroup, campaignManagers, signatureManagers, campaignViewers,  signatureViewers
			    };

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
