/*
 * Extension methods that turn enum values into display text: fixed English labels for beta status
 * and for the site and global permission enums, plus a general lookup of a member's Description
 * attribute. Values without a case fall back to a bracketed or plain name, so they still render as
 * text.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using LordeTro.XtraBanner.Common.Interfaces;

namespace LordeTro.XtraBanner.Common
{
	public static class EnumExtensions
	{
		/// <summary>
		/// Both messages embed Globals.BetaExpiration; any other status, NonBeta included, yields
		/// an empty string.
		/// </summary>
		public static string GetMessage(this BetaStatus betaStatus)
		{
			switch (betaStatus)
			{
				case BetaStatus.ExpiredBeta:
					return string.Format("Beta product was expired on {0}. E-mails will not be processed.", Globals.BetaExpiration);
				case BetaStatus.FunctionalBeta:
					return string.Format("Beta product will expire on {0}. E-mails will not be processed after this date.", Globals.BetaExpiration);
				default:
					return "";
			}
		}

		/// <summary>
		/// A permission without a case here is shown as its enum name in square brackets, so a
		/// SitePermission value that has no label stands out in lists.
		/// </summary>
		public static string FriendlyName(this SitePermission permission)
		{
			switch (permission)
			{
				case SitePermission.Connect:
					return "Connect to Configuration Point";
				case SitePermission.ShowRulesList:
					return "Show Banner Rules";
				case SitePermission.AddRule:
					return "Create Banner Rule";
				case SitePermission.ModifyRule:
					return "Modify Banner Rule";
				case SitePermission.DeleteRule:
					return "Delete Banner Rule";
				case SitePermission.ShowSiteConfig:
					return "Show Site Configuration and Security";
				case SitePermission.ModifySiteConfig:
					return "Modify Site Configuration";
				case SitePermission.ShowConnections:
					return "Show Connected Clients";
				case SitePermission.ModifyPermissions:
					return "Modify Site Security";

				case SitePermission.ShowSignatureRules:
					return "Show Signature Rules";
				case SitePermission.CreateSignatureRule:
					return "Create Signature Rule";
				case SitePermission.ModifySignatureRule:
					return "Modify Signature Rule";
				case SitePermission.DeleteSignatureRule:
					return "Delete Signature Rule";

				default:
					return "[" + permission + "]";
			}
		}

		/// <summary>
		/// Uses the same bracketed fallback as the site version. Connect, ShowConnections and
		/// ModifyPermissions share wording with their site counterparts, but they belong to a
		/// separate enum type.
		/// </summary>
		public static string FriendlyName(this GlobalPermission permission)
		{
			switch (permission)
			{
				case GlobalPermission.Connect:
					return "Connect to Configuration Point";
				case GlobalPermission.ShowConnections:
					return "Show Connected Clients";
				case GlobalPermission.SetLicense:
					return "Set Application License";
				case GlobalPermission.ShowGlobalConfig:
					return "Show Global Configuration and Security";
				case GlobalPermission.ModifyGlobalConfig:
					return "Modify Global Configuration";
				case GlobalPermission.ModifyPermissions:
					return "Modify Global Security";
				case GlobalPermission.GetAgentData:
					return "Get Agent Configuration and Data";
				case GlobalPermission.GetAgentDataAllSites:
					return "Get Agent Configuration for All Sites";
				case GlobalPermission.ManageAllSites:
					return "Manage All Sites";
				default:
					return "[" + permission + "]";
			}
		}

		/// <summary>
		/// Looks up the field whose name is the value's ToString text, so the value must match a
		/// single declared member. That field's DescriptionAttribute supplies the text.
		/// </summary>
		public static string GetEnumDescription(this Enum value)
		{
			FieldInfo fi = value.GetType().GetField(value.ToString());

			var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

			// A member declared without a Description falls back to its declared name.
			if (attributes.Length == 0)
			{
				return value.ToString();
			}

			return attributes[0].Description;
		}
	}
}
