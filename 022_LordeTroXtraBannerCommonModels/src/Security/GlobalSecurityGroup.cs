/*
 * A named global security group that pairs members with global permissions. Both constructors
 * start with empty, non-null Members and Permissions lists, and XML output writes Name as an
 * attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{

    [DataContract]
    public class GlobalSecurityGroup
    {
        public GlobalSecurityGroup()
        {
            Members = new List<SecurityMember>();
            Permissions = new List<GlobalPermission>();
        }

        public GlobalSecurityGroup(string name)
            : this()
        {
            Name = name;
        }

        [XmlAttribute("Name")]
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<SecurityMember> Members { get; set; }

        [DataMember]
        public List<GlobalPermission> Permissions { get; set; }
    }

}
