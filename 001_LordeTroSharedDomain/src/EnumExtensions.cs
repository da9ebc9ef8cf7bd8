using LordeTro.Shared.Domain.Properties;

namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Provides extension methods for enumeration.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts a specified <see cref="ObjectClasses"/> enumeration value to its
        /// LDAP name counterpart.
        /// </summary>
        /// <param name="objectClass">
        /// The <see cref="ObjectClasses"/> enumeration value.
        /// </param>
        /// <returns>
        /// A <see cref="string"/> containing the LDAP name of <paramref name="objectClass"/>;
        /// otherwise, an empty string.
        /// </returns>
        public static string ToClassName(this ObjectClasses objectClass)
        {
            // Each case here needs a matching case in ToObjectClass(string) so that converting to
            // a name and back returns the starting value. For example, Domain gives "domainDNS",
            // which gives Domain again.
            switch (objectClass)
            {
                case (ObjectClasses.Computer):
                    return "computer";

                case (ObjectClasses.DynamicDistributionList):
                    return "msExchDynamicDistributionList";

                case (ObjectClasses.Contact):
                    return "contact";

                case (ObjectClasses.User):
                    return "user";

                case (ObjectClasses.Group):
                    return "group";

                case (ObjectClasses.BuiltIn):
                    return "builtinDomain";

                case (ObjectClasses.Domain):
                    return "domainDNS";

                case (ObjectClasses.OrganizationUnit):
                    return "organizationalUnit";

                case (ObjectClasses.Container):
                    return "container";

                // Unknown and any integer cast to ObjectClasses that has no case here return an
                // empty string, not an exception.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a specified LDAP name to its <see cref="ObjectClasses"/> enumeration
        /// value counterpart.
        /// </summary>
        /// <param name="objectClass">
        /// The LDAP name.
        /// </param>
        /// <returns>
        /// A <see cref="ObjectClasses"/> enumeration value of <paramref name="objectClass"/>; otherwise,
        /// <see cref="ObjectClasses.Unknown"/>.
        /// </returns>
        public static ObjectClasses ToObjectClass(this string objectClass)
        {
            // The match is ordinal and case-sensitive. A null string falls through to the default
            // branch instead of throwing, so null yields Unknown.
            switch (objectClass)
            {
                case "computer":
                    return ObjectClasses.Computer;

                case "msExchDynamicDistributionList":
                    return ObjectClasses.DynamicDistributionList;

                case "contact":
                    return ObjectClasses.Contact;

                // Only the class name for users is also accepted with a capital first letter.
                // Every other name must match exactly, so "Computer" or "GROUP" gives Unknown.
                case "user":
                case "User":
                    return ObjectClasses.User;

                case "group":
                    return ObjectClasses.Group;

                case "builtinDomain":
                    return ObjectClasses.BuiltIn;

                case "domainDNS":
                    return ObjectClasses.Domain;

                case "organizationalUnit":
                    return ObjectClasses.OrganizationUnit;

                case "container":
                    return ObjectClasses.Container;

                // Unknown is also the result for an empty string and for any class name not listed
                // above.
                default:
                    return ObjectClasses.Unknown;
            }
        }

        /// <summary>
        /// Converts a specified <see cref="RecipientType"/> enumeration value
        /// to its <see cref="ObjectClasses"/> enumeration value counterpart.
        /// </summary>
        /// <param name="recipientType">
        /// The <see cref="RecipientType"/> enumeration value.
        /// </param>
        /// <returns>
        /// A <see cref="ObjectClasses"/> enumeration value of <paramref name="recipientType"/>; otherwise,
        /// <see cref="ObjectClasses.Unknown"/>.
        /// </returns>
        public static ObjectClasses ToObjectClass(this RecipientType recipientType)
        {
            // NonExchangeUser, NonExchangeContact and NonExchangeGroup are mapped here.
            // ToRecipientTypeString and ToRecipientType have no case for them.
            switch (recipientType)
            {
                case RecipientType.UserMailbox:
                case RecipientType.MailUser:
                case RecipientType.NonExchangeUser:
                    return ObjectClasses.User;

                case RecipientType.MailContact:
                case RecipientType.NonExchangeContact:
                    return ObjectClasses.Contact;

                case RecipientType.MailUniversalDistributionGroup:
                case RecipientType.MailUniversalSecurityGroup:
                // A dynamic distribution group maps to Group, not to DynamicDistributionList.
                // Feeding the result to ToClassName gives "group", never
                // "msExchDynamicDistributionList".
                case RecipientType.DynamicDistributionGroup:
                case RecipientType.NonExchangeGroup:
                    return ObjectClasses.Group;

                // Unknown and any undefined value cast to RecipientType end here.
                default:
                    return ObjectClasses.Unknown;
            }
        }

        /// <summary>
        /// Converts a specified <see cref="RecipientType"/> enumeration value to its
        /// string counterpart.
        /// </summary>
        /// <param name="recipientType">
        /// The <see cref="RecipientType"/> enumeration value.
        /// </param>
        /// <returns>
        /// A <see cref="string"/> containing the name of <paramref name="recipientType"/>;
        /// otherwise, an empty string.
        /// </returns>
        public static string ToRecipientTypeString(this RecipientType recipientType)
        {
            // Only the six mail-enabled kinds have a text name. The NonExchange kinds and Unknown
            // fall to the default branch. Converting a NonExchange value to text and back gives
            // Unknown, not the value it started from.
            switch (recipientType)
            {
                case RecipientType.UserMailbox:
                    return "UserMailbox";

                case RecipientType.MailUser:
                    return "MailUser";

                case RecipientType.MailContact:
                    return "MailContact";

                case RecipientType.MailUniversalDistributionGroup:
                    return "MailUniversalDistributionGroup";

                case RecipientType.MailUniversalSecurityGroup:
                    return "MailUniversalSecurityGroup";

                case RecipientType.DynamicDistributionGroup:
                    return "DynamicDistributionGroup";

                // Callers get an empty string rather than null, so they can test with
                // string.IsNullOrEmpty and not risk a NullReferenceException.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a specified recipient type string to its <see cref="RecipientType"/>
        /// enumeration value counterpart.
        /// </summary>
        /// <param name="recipientType">
        /// The recipient type string.
        /// </param>
        /// <returns>
        /// A <see cref="RecipientType"/> enumeration value of <paramref name="recipientType"/>; otherwise,
        /// <see cref="RecipientType.Unknown"/>.
        /// </returns>
        public static RecipientType ToRecipientType(this string recipientType)
        {
            // This is the inverse of ToRecipientTypeString. A name added there needs a matching
            // case here, or converting to text and back returns Unknown. Matching is
            // case-sensitive, and null yields Unknown.
            switch (recipientType)
            {
                case "UserMailbox":
                    return RecipientType.UserMailbox;

                case "MailUser":
                    return RecipientType.MailUser;

                case "MailContact":
                    return RecipientType.MailContact;

                case "MailUniversalDistributionGroup":
                    return RecipientType.MailUniversalDistributionGroup;

                case "MailUniversalSecurityGroup":
                    return RecipientType.MailUniversalSecurityGroup;

                case "DynamicDistributionGroup":
                    return RecipientType.DynamicDistributionGroup;

                default:
                    return RecipientType.Unknown;
            }
        }

        /// <summary>
        /// Converts a specified <see cref="RecipientTypeDetails"/> enumeration value to its
        /// string counterpart.
        /// </summary>
        /// <param name="recipientType">
        /// The <see cref="RecipientTypeDetails"/> enumeration value.
        /// </param>
        /// <returns>
        /// A <see cref="string"/> containing the name of <paramref name="recipientType"/>;
        /// otherwise, an empty string.
        /// </returns>
        public static string ToRecipientTypeDetailsString(this RecipientTypeDetails recipientType)
        {
            // Each returned text equals the enum member's name. The strings are literals, so
            // renaming a member does not change its text.
            switch (recipientType)
            {
                case RecipientTypeDetails.UserMailbox:
                    return "UserMailbox";

                case RecipientTypeDetails.MailUser:
                    return "MailUser";

                case RecipientTypeDetails.MailContact:
                    return "MailContact";

                case RecipientTypeDetails.MailUniversalDistributionGroup:
                    return "MailUniversalDistributionGroup";

                case RecipientTypeDetails.MailUniversalSecurityGroup:
                    return "MailUniversalSecurityGroup";

                case RecipientTypeDetails.DynamicDistributionGroup:
                    return "DynamicDistributionGroup";

                case RecipientTypeDetails.RoomMailbox:
                    return "RoomMailbox";

                case RecipientTypeDetails.SharedMailbox:
                    return "SharedMailbox";

                case RecipientTypeDetails.EquipmentMailbox:
                    return "EquipmentMailbox";

                case RecipientTypeDetails.DiscoveryMailbox:
                    return "DiscoveryMailbox";

                case RecipientTypeDetails.RemoteUserMailbox:
                    return "RemoteUserMailbox";

                case RecipientTypeDetails.RemoteRoomMailbox:
                    return "RemoteRoomMailbox";

                case RecipientTypeDetails.RemoteEquipmentMailbox:
                    return "RemoteEquipmentMailbox";

                case RecipientTypeDetails.RemoteSharedMailbox:
                    return "RemoteSharedMailbox";

                case RecipientTypeDetails.LegacyMailbox:
                    return "LegacyMailbox";

                // Unknown and undefined values return an empty string.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a specified recipient type string to its <see cref="RecipientTypeDetails"/>
        /// enumeration value counterpart.
        /// </summary>
        /// <param name="recipientType">
        /// The recipient type string.
        /// </param>
        /// <returns>
        /// A <see cref="RecipientTypeDetails"/> enumeration value of <paramref name="recipientType"/>; otherwise,
        /// <see cref="RecipientTypeDetails.Unknown"/>.
        /// </returns>
        public static RecipientTypeDetails ToRecipientTypeDetails(this string recipientType)
        {
            // This is the inverse of ToRecipientTypeDetailsString, covering the same fifteen
            // names. Both lists have to change together.
            switch (recipientType)
            {
                case "UserMailbox":
                    return RecipientTypeDetails.UserMailbox;

                case "MailUser":
                    return RecipientTypeDetails.MailUser;

                case "MailContact":
                    return RecipientTypeDetails.MailContact;

                case "MailUniversalDistributionGroup":
                    return RecipientTypeDetails.MailUniversalDistributionGroup;

                case "MailUniversalSecurityGroup":
                    return RecipientTypeDetails.MailUniversalSecurityGroup;

                case "DynamicDistributionGroup":
                    return RecipientTypeDetails.DynamicDistributionGroup;

                case "RoomMailbox":
                    return RecipientTypeDetails.RoomMailbox;

                case "SharedMailbox":
                    return RecipientTypeDetails.SharedMailbox;

                case "EquipmentMailbox":
                    return RecipientTypeDetails.EquipmentMailbox;

                case "DiscoveryMailbox":
                    return RecipientTypeDetails.DiscoveryMailbox;

                case "RemoteUserMailbox":
                    return RecipientTypeDetails.RemoteUserMailbox;

                case "RemoteRoomMailbox":
                    return RecipientTypeDetails.RemoteRoomMailbox;

                case "RemoteEquipmentMailbox":
                    return RecipientTypeDetails.RemoteEquipmentMailbox;

                case "RemoteSharedMailbox":
                    return RecipientTypeDetails.RemoteSharedMailbox;

                case "LegacyMailbox":
                    return RecipientTypeDetails.LegacyMailbox;

                // Any unmatched name, including null and the empty string, yields Unknown.
                default:
                    return RecipientTypeDetails.Unknown;
            }
        }
    }
}
