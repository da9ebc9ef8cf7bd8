/*
 * A named site security group that pairs members with site permissions. Both constructors start
 * with empty, non-null lists, and XML output writes Name as an attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{

    [DataContract]
    public class SiteSecurityGroup
    {
        public SiteSecurityGroup()
        {
            Members = new List<SecurityMember>();
            Permissions = new List<SitePermission>();
        }

        public SiteSecurityGroup(string name)
            : this()
        {
            Name = name;
        }

        [DataMember]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [DataMember]
        public List<SecurityMember> Members { get; set; }

        [DataMember]
        public List<SitePermission> Permissions { get; set; }
    }

}
