namespace LordeTro.XtraBanner.Common
{
    public enum DirectoryType
    {
        /// <summary>
        /// Where group membership is read from: nowhere, Active Directory, or the fetched online
        /// (Msol) directory.
        /// </summary>
        None = 0,
        ActiveDirectory,
        Msol
    }
}
