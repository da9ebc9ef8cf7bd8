/*
 * Named group of security members granted a set of global permissions. Both lists start empty
 * rather than null, so callers can add to them at once; the name constructor chains to keep that.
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

		[DataMember, XmlAttribute("Name")]
		public string Name { get; set; }
		[DataMember]
		public List<SecurityMember> Members { get; set; }
		[DataMember]
		public List<GlobalPermission> Permissions { get; set; }
	}
}
