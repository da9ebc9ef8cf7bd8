/*
 * Enumerates user entry kinds; MailUser is the zero default, and None is 4.
 */
namespace LordeTro.XtraBanner.Common
{
    public enum UserType
    {
        MailUser = 0,
        Group,
        Contact,
        Domain,
        None,
        WildCard
    }
}
