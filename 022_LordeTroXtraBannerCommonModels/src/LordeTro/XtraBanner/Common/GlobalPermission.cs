namespace LordeTro.XtraBanner.Common
{
    public enum GlobalPermission
    {
        /// <summary>
        /// Stored and sent by name; EnumExtensions.FriendlyName gives the display text of each.
        /// </summary>
        Connect = 0,
        ShowConnections,
        SetLicense,
        ShowGlobalConfig,
        ModifyGlobalConfig,
        ModifyPermissions,
        GetAgentData,
        GetAgentDataAllSites,
        ManageAllSites
    }
}
