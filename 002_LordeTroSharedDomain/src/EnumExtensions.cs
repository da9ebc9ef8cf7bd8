/*
 * Converts the domain enums ObjectClasses, RecipientType and RecipientTypeDetails to and from
 * their text names, using hand-written switch tables. Each enum has a pair of methods that work as
 * inverses for the values both tables list. Any value without a case becomes string.Empty on the
 * way out and the enum's Unknown member on the way back, so those values do not survive a round
 * trip. ToObjectClass(RecipientType) is the only conversion between enums: it folds many recipient
 * kinds into three object classes. All string matching is exact and case-sensitive, with the
 * single exception of "User".
 */
using System.Linq.Expressions;
using LordeTro.Shared.Domain.Enums;

namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Stateless extension methods, so callers write value.ToClassName() or text.ToObjectClass()
    /// directly on enum values and strings.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the class-name string for a known object class, for example
        /// ObjectClasses.OrganizationUnit gives "organizationalUnit"; ToObjectClass(string) parses
        /// these same strings back.
        /// </summary>
        public static string ToClassName(this ObjectClasses objectClass)
        {
            string result = string.Empty;
            switch (objectClass)
            {
                case ObjectClasses.Computer:
                    result = "computer";
                    break;
                case ObjectClasses.DynamicDistributionList:
                    result = "msExchDynamicDistributionList";
                    break;
                case ObjectClasses.Contact:
                    result = "contact";
                    break;
                case ObjectClasses.User:
                    result = "user";
                    break;
                case ObjectClasses.Group:
                    result = "group";
                    break;
                case ObjectClasses.BuiltIn:
                    result = "builtinDomain";
                    break;
                case ObjectClasses.Domain:
                    result = "domainDNS";
                    break;
                case ObjectClasses.OrganizationUnit:
                    result = "organizationalUnit";
                    break;
                case ObjectClasses.Container:
                    result = "container";
                    break;
                // ObjectClasses.Unknown and any member without a case land here, so callers must
                // treat an empty result as "no class name" and not pass it on as a real name.
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Parses a class-name string into ObjectClasses by exact, case-sensitive comparison, so
        /// "Computer" or "computer " with a trailing space give Unknown; a null string also falls
        /// through to the default branch.
        /// </summary>
        public static ObjectClasses ToObjectClass(this string objectClass)
        {
            ObjectClasses result = ObjectClasses.Unknown;
            switch (objectClass)
            {
                case "computer":
                    result = ObjectClasses.Computer;
                    break;
                case "msExchDynamicDistributionList":
                    result = ObjectClasses.DynamicDistributionList;
                    break;
                case "contact":
                    result = ObjectClasses.Contact;
                    break;
                // Both spellings map to User, so ObjectClasses.User.ToClassName() turns "User"
                // into "user": parsing and then formatting normalises the casing for this one
                // value only.
                case "user":
                case "User":
                    result = ObjectClasses.User;
                    break;
                case "group":
                    result = ObjectClasses.Group;
                    break;
                case "builtinDomain":
                    result = ObjectClasses.BuiltIn;
                    break;
                case "domainDNS":
                    result = ObjectClasses.Domain;
                    break;
                case "organizationalUnit":
                    result = ObjectClasses.OrganizationUnit;
                    break;
                case "container":
                    result = ObjectClasses.Container;
                    break;
                // Any other text, including "" and null, gives Unknown rather than throwing, so
                // callers should check for Unknown before relying on the result.
                default:
                    result = ObjectClasses.Unknown;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reduces a recipient kind to its broad object class, which makes this a lossy one-way
        /// mapping with no inverse: UserMailbox and MailUser both become User, for example.
        /// </summary>
        public static ObjectClasses ToObjectClass(this RecipientType recipientType)
        {
            ObjectClasses result = ObjectClasses.Unknown;
            switch (recipientType)
            {
                // All three user-like recipient types share one branch, including NonExchangeUser,
                // which ToRecipientTypeString has no case for.
                case RecipientType.UserMailbox:
                case RecipientType.MailUser:
                case RecipientType.NonExchangeUser:
                    result = ObjectClasses.User;
                    break;
                case RecipientType.MailContact:
                case RecipientType.NonExchangeContact:
                    result = ObjectClasses.Contact;
                    break;
                case RecipientType.MailUniversalDistributionGroup:
                case RecipientType.MailUniversalSecurityGroup:
                // DynamicDistributionGroup maps to Group here, not to
                // ObjectClasses.DynamicDistributionList, so a dynamic group taken through this
                // path has ToClassName() "group" rather than "msExchDynamicDistributionList".
                case RecipientType.DynamicDistributionGroup:
                case RecipientType.NonExchangeGroup:
                    result = ObjectClasses.Group;
                    break;
                // Unknown and every recipient type not named above fall back to
                // ObjectClasses.Unknown, and ToClassName then turns that into an empty string.
                default:
                    result = ObjectClasses.Unknown;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the name of a RecipientType as text, covering six members; ToRecipientType
        /// parses exactly these six strings back to the same values.
        /// </summary>
        public static string ToRecipientTypeString(this RecipientType recipientType)
        {
            string result = string.Empty;
            switch (recipientType)
            {
                case RecipientType.UserMailbox:
                    result = "UserMailbox";
                    break;
                case RecipientType.MailUser:
                    result = "MailUser";
                    break;
                case RecipientType.MailContact:
                    result = "MailContact";
                    break;
                case RecipientType.MailUniversalDistributionGroup:
                    result = "MailUniversalDistributionGroup";
                    break;
                case RecipientType.MailUniversalSecurityGroup:
                    result = "MailUniversalSecurityGroup";
                    break;
                case RecipientType.DynamicDistributionGroup:
                    result = "DynamicDistributionGroup";
                    break;
                // The NonExchange* members fall through to this branch, as does Unknown.
                // RecipientType.NonExchangeGroup therefore gives "", and "".ToRecipientType()
                // gives Unknown, so such a value does not round-trip, even though ToObjectClass
                // still maps it to Group.
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Parses text into RecipientType using the same six names as ToRecipientTypeString, with
        /// exact case-sensitive matching; any other input, null included, yields Unknown.
        /// </summary>
        public static RecipientType ToRecipientType(this string recipientType)
        {
            RecipientType result = RecipientType.Unknown;
            switch (recipientType)
            {
                case "UserMailbox":
                    result = RecipientType.UserMailbox;
                    break;
                case "MailUser":
                    result = RecipientType.MailUser;
                    break;
                case "MailContact":
                    result = RecipientType.MailContact;
                    break;
                case "MailUniversalDistributionGroup":
                    result = RecipientType.MailUniversalDistributionGroup;
                    break;
                case "MailUniversalSecurityGroup":
                    result = RecipientType.MailUniversalSecurityGroup;
                    break;
                case "DynamicDistributionGroup":
                    result = RecipientType.DynamicDistributionGroup;
                    break;
                // Detail-level names are not recognised here: "SharedMailbox".ToRecipientType() is
                // Unknown, while "SharedMailbox".ToRecipientTypeDetails() gives SharedMailbox. Use
                // the details parser when the input may hold the finer-grained names.
                default:
                    result = RecipientType.Unknown;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the name of a RecipientTypeDetails value as text. The first six names are the
        /// same strings that ToRecipientTypeString produces, and the remaining nine cover mailbox
        /// variants that only this enum has.
        /// </summary>
        public static string ToRecipientTypeDetailsString(this RecipientTypeDetails recipientType)
        {
            string result = string.Empty;
            switch (recipientType)
            {
                case RecipientTypeDetails.UserMailbox:
                    result = "UserMailbox";
                    break;
                case RecipientTypeDetails.MailUser:
                    result = "MailUser";
                    break;
                case RecipientTypeDetails.MailContact:
                    result = "MailContact";
                    break;
                case RecipientTypeDetails.MailUniversalDistributionGroup:
                    result = "MailUniversalDistributionGroup";
                    break;
                case RecipientTypeDetails.MailUniversalSecurityGroup:
                    result = "MailUniversalSecurityGroup";
                    break;
                case RecipientTypeDetails.DynamicDistributionGroup:
                    result = "DynamicDistributionGroup";
                    break;
                case RecipientTypeDetails.RoomMailbox:
                    result = "RoomMailbox";
                    break;
                case RecipientTypeDetails.SharedMailbox:
                    result = "SharedMailbox";
                    break;
                case RecipientTypeDetails.EquipmentMailbox:
                    result = "EquipmentMailbox";
                    break;
                case RecipientTypeDetails.DiscoveryMailbox:
                    result = "DiscoveryMailbox";
                    break;
                case RecipientTypeDetails.RemoteUserMailbox:
                    result = "RemoteUserMailbox";
                    break;
                case RecipientTypeDetails.RemoteRoomMailbox:
                    result = "RemoteRoomMailbox";
                    break;
                case RecipientTypeDetails.RemoteEquipmentMailbox:
                    result = "RemoteEquipmentMailbox";
                    break;
                case RecipientTypeDetails.RemoteSharedMailbox:
                    result = "RemoteSharedMailbox";
                    break;
                case RecipientTypeDetails.LegacyMailbox:
                    result = "LegacyMailbox";
                    break;
                // Unknown and any member without a case give an empty string, mirroring the other
                // formatting methods, so an empty result means "unmapped" rather than a real name.
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Parses text into RecipientTypeDetails using exactly the fifteen names that
        /// ToRecipientTypeDetailsString emits, so every value that method formats comes back
        /// unchanged.
        /// </summary>
        public static RecipientTypeDetails ToRecipientTypeDetails(this string recipientType)
        {
            RecipientTypeDetails result = RecipientTypeDetails.Unknown;
            // The match is exact and case-sensitive: "RoomMailbox" gives RoomMailbox, while
            // "roommailbox" goes to the default branch.
            switch (recipientType)
            {
                case "UserMailbox":
                    result = RecipientTypeDetails.UserMailbox;
                    break;
                case "MailUser":
                    result = RecipientTypeDetails.MailUser;
                    break;
                case "MailContact":
                    result = RecipientTypeDetails.MailContact;
                    break;
                case "MailUniversalDistributionGroup":
                    result = RecipientTypeDetails.MailUniversalDistributionGroup;
                    break;
                case "MailUniversalSecurityGroup":
                    result = RecipientTypeDetails.MailUniversalSecurityGroup;
                    break;
                case "DynamicDistributionGroup":
                    result = RecipientTypeDetails.DynamicDistributionGroup;
                    break;
                case "RoomMailbox":
                    result = RecipientTypeDetails.RoomMailbox;
                    break;
                case "SharedMailbox":
                    result = RecipientTypeDetails.SharedMailbox;
                    break;
                case "EquipmentMailbox":
                    result = RecipientTypeDetails.EquipmentMailbox;
                    break;
                case "DiscoveryMailbox":
                    result = RecipientTypeDetails.DiscoveryMailbox;
                    break;
                case "RemoteUserMailbox":
                    result = RecipientTypeDetails.RemoteUserMailbox;
                    break;
                case "RemoteRoomMailbox":
                    result = RecipientTypeDetails.RemoteRoomMailbox;
                    break;
                case "RemoteEquipmentMailbox":
                    result = RecipientTypeDetails.RemoteEquipmentMailbox;
                    break;
                case "RemoteSharedMailbox":
                    result = RecipientTypeDetails.RemoteSharedMailbox;
                    break;
                case "LegacyMailbox":
                    result = RecipientTypeDetails.LegacyMailbox;
                    break;
                // Unrecognised text, including "" and null, gives Unknown, so an empty string
                // produced by ToRecipientTypeDetailsString for an unmapped member parses back to
                // Unknown here.
                default:
                    result = RecipientTypeDetails.Unknown;
                    break;
            }
            return result;
        }
    }
}
