/*
 * RecipientType is the coarse result that AdFunctions.GetObjectTypeByEmailAddress returns, with
 * Unknown as its fallback. RecipientTypeDetails adds the room, shared, equipment, discovery,
 * remote and legacy mailbox kinds.
 */
namespace LordeTro.Shared.Domain
{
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
        NonExchangeGroup
    }

    public enum RecipientTypeDetails
    {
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
        NonExchangeGroup
    }
}
