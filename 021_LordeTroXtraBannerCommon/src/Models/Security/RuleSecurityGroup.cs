/*
 * Group of members granted permissions on the single rule identified by RuleId, with a check that
 * reports every missing part at once.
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

	    [DataMember, XmlAttribute("RuleId")]
	    public Guid RuleId { get; set; }
		[DataMember, XmlAttribute("Name")]
		public string Name { get; set; }
		[DataMember]
		public List<SecurityMember> Members { get; set; }
		[DataMember]
		public List<RulePermission> Permissions { get; set; }

		/// <summary>
		/// Appends one line per failed check, so a group with no name, members or permissions
		/// yields three lines. It returns true only when no check failed, and errors is then empty.
		/// </summary>
		public bool IsValid(out string errors)
		{
			var errorList = new StringBuilder();
			if (string.IsNullOrEmpty(Name))
			{
				errorList.AppendLine("Role must have name");
			}
			if (!Members.Any())
			{
				errorList.AppendLine("Role must have members");
			}
			if (!Permissions.Any())
			{
				errorList.AppendLine("Role must have permissions");
			}
			errors = errorList.ToString();
			return string.IsNullOrEmpty(errors.ToString());
		}
	}
}
