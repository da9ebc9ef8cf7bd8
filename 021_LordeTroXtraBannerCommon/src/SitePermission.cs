/*
 * Enumerates site-level permissions; Connect is 0 and each later member is one higher, so
 * DeleteSignatureRule is 12.
 */
namespace LordeTro.XtraBanner.Common
{
    public enum SitePermission
    {
        Connect = 0,
        ShowRulesList,
        AddRule,
        ModifyRule,
        DeleteRule,
        ShowConnections,
        ShowSiteConfig,
        ModifySiteConfig,
        ModifyPermissions,
        ShowSignatureRules,
        CreateSignatureRule,
        ModifySignatureRule, 
        DeleteSignatureRule
    }
}
