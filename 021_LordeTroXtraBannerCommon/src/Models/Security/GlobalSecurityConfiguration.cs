/*
 * Serializable global security settings: a list of named groups, each pairing members with global
 * permissions, and a flag for agent authentication. The parameterless constructor gives an empty
 * group list; passing true seeds three default groups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{
	[DataContract]
	public class GlobalSecurityConfiguration
	{
		public GlobalSecurityConfiguration() : this(false)
		{ }

		/// <summary>
		/// With defaults, admins get every GlobalPermission and users get only Connect. The
		/// transport agent group gets the agent data rights but no members, so it grants nothing
		/// until an account is added.
		/// </summary>
		public GlobalSecurityConfiguration(bool useDefaultValues)
		{
			if (useDefaultValues)
			{
			    var permissions = new List<GlobalPermission>();
                // Because the list is built from the enum, any value added to GlobalPermission is
                // granted to admins without editing this list.
                foreach (GlobalPermission gp in Enum.GetValues(typeof(GlobalPermission)))
			    {
                    permissions.Add(gp);
                }
				var adminsGroup = new GlobalSecurityGroup
				{
					Name = "Global Admins",
					Members = new List<SecurityMember>
					{
						new SecurityMember(MemberType.BuiltInGroup, "ADMINS", @"BUILTIN\Administrators")
					},
					Permissions = permissions
				};

				var usersGroup = new GlobalSecurityGroup
				{
					Name = "Global Users",
					Members = new List<SecurityMember>
					{
						new SecurityMember(MemberType.BuiltInGroup, "USERS", @"BUILTIN\Users")
					},
					Permissions = new List<GlobalPermission>
					{
						GlobalPermission.Connect,
					}
				};

				var transportAgentsGroup = new GlobalSecurityGroup
				{
					Name = "Exchange Transport Agents",
					Permissions = new List<GlobalPermission>
					{
						GlobalPermission.Connect,
						GlobalPermission.GetAgentData,
						GlobalPermission.GetAgentDataAllSites
					}
				};


				Groups = new List<GlobalSecurityGroup> { adminsGroup, usersGroup, transportAgentsGroup };
			}
			else
			{
				Groups = new List<GlobalSecurityGroup>();
			}
		}

		[DataMember]
		public List<GlobalSecurityGroup> Groups { get; set; }
		[DataMember]
		public bool RequireAgentsAuth { get; set; }
	}
}
