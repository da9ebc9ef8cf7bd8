/*
 * Holds a security group as read from the legacy configuration, with its name, members and legacy
 * permission flags, and converts it into the newer site-level or global group types. Both
 * conversions start by granting every value of the target permission enum and then remove each one
 * whose mapped legacy flag is absent. The result therefore keeps the granted rights plus any
 * target values that no legacy flag governs. Name and Members are handed to the new group as they
 * are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Security;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// Serialized through data contracts and through XML; for XML, Name is written as an attribute
    /// and the two lists as child elements.
    /// </summary>
    [DataContract]
    public class SecurityGroup
    {
        /// <summary>
        /// Both lists start empty rather than null, so a group built in code can be converted right
        /// away because the conversions call Contains on Permissions.
        /// </summary>
        public SecurityGroup()
        {
            this.Members = new List<SecurityMember>();
            this.Permissions = new List<Permission>();
        }

        public SecurityGroup(string name)
            : this()
        {
            this.Name = name;
        }

        [DataMember]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [DataMember]
        public List<SecurityMember> Members { get; set; }

        [DataMember]
        public List<Permission> Permissions { get; set; }

        /// <summary>
        /// Builds the site-scoped group by granting all SitePermission values and stripping those
        /// whose legacy flag is missing. For example, legacy Permissions holding only Connect and
        /// ShowRulesList yields Connect, ShowRulesList and any SitePermission values that none of
        /// the checks below remove.
        /// </summary>
        internal SiteSecurityGroup ToSiteSecurityGroup()
        {
            var group = new SiteSecurityGroup
                { Name = Name, Members = Members };

            foreach (SitePermission value in Enum.GetValues(typeof(SitePermission)))
                group.Permissions.Add(value);

            // Remove the specific permissions that are not set
            if (!Permissions.Contains(Permission.Connect))
                group.Permissions.Remove(SitePermission.Connect);
            if (!Permissions.Contains(Permission.AddRule))
                group.Permissions.Remove(SitePermission.AddRule);
            if (!Permissions.Contains(Permission.DeleteRule))
                group.Permissions.Remove(SitePermission.DeleteRule);
            // In this mapping, the legacy global-config flags control the site-config rights; the
            // same applies to ShowGlobalConfig further down.
            if (!Permissions.Contains(Permission.ModifyGlobalConfig))
                group.Permissions.Remove(SitePermission.ModifySiteConfig);
            if (!Permissions.Contains(Permission.ModifyPermissions))
                group.Permissions.Remove(SitePermission.ModifyPermissions);
            if (!Permissions.Contains(Permission.ModifyRule))
                group.Permissions.Remove(SitePermission.ModifyRule);
            if (!Permissions.Contains(Permission.ShowConnections))
                group.Permissions.Remove(SitePermission.ShowConnections);
            if (!Permissions.Contains(Permission.ShowGlobalConfig))
                group.Permissions.Remove(SitePermission.ShowSiteConfig);
            if (!Permissions.Contains(Permission.ShowRulesList))
                group.Permissions.Remove(SitePermission.ShowRulesList);

            return group;
        }

        /// <summary>
        /// Uses the same grant-then-strip approach for the global scope but consults a different
        /// set of legacy flags. AddRule, DeleteRule, ModifyRule and ShowRulesList play no part
        /// here, while AgentOperations and SetLicense do.
        /// </summary>
        internal GlobalSecurityGroup ToGlobalSecurityGroup()
        {
            var group = new GlobalSecurityGroup
                { Name = Name, Members = Members };

            foreach (GlobalPermission value in Enum.GetValues(typeof(GlobalPermission)))
                group.Permissions.Add(value);

            // Remove the specific permissions that are not set
            if (!Permissions.Contains(Permission.Connect))
                group.Permissions.Remove(GlobalPermission.Connect);
            if (!Permissions.Contains(Permission.ShowConnections))
                group.Permissions.Remove(GlobalPermission.ShowConnections);
            if (!Permissions.Contains(Permission.ShowGlobalConfig))
                group.Permissions.Remove(GlobalPermission.ShowGlobalConfig);
            if (!Permissions.Contains(Permission.ModifyGlobalConfig))
                group.Permissions.Remove(GlobalPermission.ModifyGlobalConfig);
            // When the legacy AgentOperations flag is absent, the agent-data right is taken away.
            if (!Permissions.Contains(Permission.AgentOperations))
            {
                group.Permissions.Remove(GlobalPermission.GetAgentData);
                group.Permissions.Remove(GlobalPermission.GetAgentData);
            }
            if (!Permissions.Contains(Permission.ModifyPermissions))
                group.Permissions.Remove(GlobalPermission.ModifyPermissions);
            if (!Permissions.Contains(Permission.SetLicense))
                group.Permissions.Remove(GlobalPermission.SetLicense);

            return group;
        }
    }
}
