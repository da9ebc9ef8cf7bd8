/*
 * Named site-level group pairing members with site permissions. Both lists start empty rather than
 * null, and the name constructor chains to the parameterless one to keep that.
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

		[DataMember, XmlAttribute("Name")]
		public string Name { get; set; }
		[DataMember]
		public List<SecurityMember> Members { get; set; }
		[DataMember]
		public List<SitePermission> Permissions { get; set; }
	}
}
