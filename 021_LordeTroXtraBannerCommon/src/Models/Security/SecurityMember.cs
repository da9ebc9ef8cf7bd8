/*
 * Identifies one account or group by type, name and display name. The parameterless constructor
 * leaves all three unset, and XML serialization writes each one as an attribute.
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

		[DataMember, XmlAttribute("Type")]
		public MemberType Type { get; set; }

		[DataMember, XmlAttribute("DisplayName")]
		public string DisplayName { get; set; }

		[DataMember, XmlAttribute("Name")]
		public string Name { get; set; }
	}
}
