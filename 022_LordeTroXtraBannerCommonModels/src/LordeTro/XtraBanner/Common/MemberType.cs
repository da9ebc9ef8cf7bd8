namespace LordeTro.XtraBanner.Common
{
    public enum MemberType
    {
        /// <summary>
        /// How SecurityMember.Name is matched: a user or group account name, or ADMINS/USERS for
        /// the built-in Administrators and Users groups.
        /// </summary>
        User = 0,
        Group,
        DirectoryGroup,
        BuiltInGroup
    }
}
