/*
 * The forms in which an object's unique identifier can be expressed.
 */
namespace LordeTro.Shared.Domain
{
    public enum UniqueIdFormat
    {
        DistinguishedName,
        LoginName,
        DomainBackSlashLoginName,
        SmtpAddress,
        ObjectGuid
    }
}
