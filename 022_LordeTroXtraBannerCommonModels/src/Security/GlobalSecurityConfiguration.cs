/*
 * Holds the global security groups and the agent-authentication switch. The parameterless
 * constructor starts with no groups, while passing true seeds three built-in groups instead.
 * Neither constructor sets RequireAgentsAuth, so it stays false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{

    [DataContract]
    public class GlobalSecurityConfiguration
    {
        public GlobalSecurityConfiguration()
            : this(false)
        {
        }

        public GlobalSecurityConfiguration(bool useDefaultValues)
        {
            if (useDefaultValues)
            {
                var globalAdminsPermissions = new List<GlobalPermission>();
                // Enumerating every GlobalPermission value means the admin group gets each
                // permission the enum defines, including any that are added to it.
                foreach (GlobalPermission p in Enum.GetValues(typeof (GlobalPermission)))
                    globalAdminsPermissions.Add(p);

                GlobalSecurityGroup globalAdmins = new GlobalSecurityGroup
                {
                    Name = "Global Admins",
                    Members = new List<SecurityMember>
                    {
                        new SecurityMember {Name = "ADMINS", DisplayName = @"BUILTIN\Administrators", Type = MemberType.BuiltInGroup}
                    },
                    Permissions = globalAdminsPermissions
                };

                // Built-in Users receive only Connect.
                GlobalSecurityGroup globalUsers = new GlobalSecurityGroup
                {
                    Name = "Global Users",
                    Members = new List<SecurityMember>
                    {
                        new SecurityMember {Name = "USERS", DisplayName = @"BUILTIN\Users", Type = MemberType.BuiltInGroup}
                    },
                    Permissions = new List<GlobalPermission>
                    {
                        GlobalPermission.Connect
                    }
                };

                // No member list is given, so this group keeps the empty list from
                // GlobalSecurityGroup's constructor. Its three permissions cover connecting and
                // reading agent data, including data for all sites.
                GlobalSecurityGroup agents = new GlobalSecurityGroup
                {
                    Name = "Exchange Transport Agents",
                    Permissions = new List<GlobalPermission>
                    {
                        GlobalPermission.Connect,
                        GlobalPermission.GetAgentData,
                        GlobalPermission.GetAgentDataAllSites
                    }
                };

                Groups = new List<GlobalSecurityGroup> { globalAdmins, globalUsers, agents };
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
