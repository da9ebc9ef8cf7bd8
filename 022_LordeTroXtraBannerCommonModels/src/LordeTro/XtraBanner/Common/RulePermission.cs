namespace LordeTro.XtraBanner.Common
{
    public enum RulePermission
    {
        /// <summary>
        /// Granted per rule through RuleSecurityGroup.
        /// </summary>
        ModifyRule = 0,
        RemoveRule
    }
}
