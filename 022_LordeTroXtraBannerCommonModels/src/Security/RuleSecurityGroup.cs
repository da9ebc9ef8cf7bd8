/*
 * A security group scoped to one rule by RuleId that pairs members with rule permissions and can
 * check its own completeness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{

    [DataContract]
    public class RuleSecurityGroup
    {
        public RuleSecurityGroup()
        {
            Members = new List<SecurityMember>();
            Permissions = new List<RulePermission>();
        }

        public RuleSecurityGroup(string name, Guid ruleId)
            : this()
        {
            Name = name;
            RuleId = ruleId;
        }

        [XmlAttribute("RuleId")]
        [DataMember]
        public Guid RuleId { get; set; }

        [XmlAttribute("Name")]
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<SecurityMember> Members { get; set; }

        [DataMember]
        public List<RulePermission> Permissions { get; set; }

        /// <summary>
        /// Adds one line for each missing part (empty Name, no Members, no Permissions) and returns
        /// true only when none are missing. Members and Permissions must not be null here. An
        /// unnamed group with no members puts two lines into errors.
        /// </summary>
        public bool IsValid(out string errors)
        {
            StringBuilder eList = new StringBuilder();
            if (String.IsNullOrEmpty(Name))
                eList.AppendLine("Role must have name");
            if (!Members.Any())
                eList.AppendLine("Role must have members");
            if (!Permissions.Any())
                eList.AppendLine("Role must have permissions");
            errors = eList.ToString();
            return string.IsNullOrEmpty(errors.ToString());
        }
    }

}
