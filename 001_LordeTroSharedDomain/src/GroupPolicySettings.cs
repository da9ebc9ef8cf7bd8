/*
 * Three policy states, with Disabled as the default zero value.
 */
namespace LordeTro.Shared.Domain
{
    public enum GroupPolicySettings
    {
        Disabled,
        Enabled,
        NotConfigured
    }
}
