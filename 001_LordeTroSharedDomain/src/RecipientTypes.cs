/*
 * RecipientType is the coarse classification returned by AdFunctions.GetObjectTypeByEmailAddress,
 * and RecipientTypeDetails is a finer list. Both start with Unknown at 0, so a default value means
 * unclassified. Values are implicit, so inserting a member in the middle shifts every later number
 * and changes any stored or cast integer.
 */
namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Exchange system defined recipient (object) types
    /// </summary>
    public enum RecipientType
    {
        Unknown,
        UserMailbox,
        MailUser,
        MailContact,
        MailUniversalDistributionGroup,
        MailUniversalSecurityGroup,
        DynamicDistributionGroup,
        NonExchangeUser,
        NonExchangeContact,
        NonExchangeGroup,
        MailNonUniversalGroup,
        Computer,
        AdditionalServiceAccount
    }

    /// <summary>
    /// Exchange defined recipient (object) types
    /// </summary>
    /// <remarks>Microsoft.RecipientManagement.Common.RecipientTypeDetails</remarks>
    public enum RecipientTypeDetails
    {
        /// <summary>
        /// The first seven members match RecipientType by both name and number (0 to 6), but later
        /// ones diverge. For example, NonExchangeUser is 16 here but 7 in RecipientType, so
        /// converting between the two enums must go by name, not by integer cast.
        /// </summary>
        Unknown,
        UserMailbox,
        MailUser,
        MailContact,
        MailUniversalDistributionGroup,
        MailUniversalSecurityGroup,
        DynamicDistributionGroup,
        RoomMailbox,
        SharedMailbox,
        EquipmentMailbox,
        DiscoveryMailbox,
        RemoteUserMailbox,
        RemoteRoomMailbox,
        RemoteEquipmentMailbox,
        RemoteSharedMailbox,
        LegacyMailbox,
        NonExchangeUser,
        NonExchangeContact,
        NonExchangeGroup,
        LinkedMailbox,
        DisabledUser,
        LinkedUser,
        SystemMailbox,
        SystemAttendantMailbox,
        PublicFolder,
        TeamMailbox,
        GroupMailbox,
        RoomList,
        SchedulingMailbox,
        Computer,
        RemoteDiscoveryMailbox
    }
}
