/*
 * Identifies one member of a security group by type, name and display name, such as
 * BUILTIN\Administrators in the default configurations. The parameterless constructor serves
 * serializers and object initializers.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Security
{

    [DataContract]
    public class SecurityMember
    {
        public SecurityMember()
        {
        }

        public SecurityMember(MemberType memberType, string name, string displayName)
        {
            Type = memberType;
            Name = name;
            DisplayName = displayName;
        }

        [DataMember]
        [XmlAttribute("Type")]
        public MemberType Type { get; set; }

        [XmlAttribute("DisplayName")]
        [DataMember]
        public string DisplayName { get; set; }

        [XmlAttribute("Name")]
        [DataMember]
        public string Name { get; set; }
    }
}
