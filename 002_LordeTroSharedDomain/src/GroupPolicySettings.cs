/*
 * Three-way group policy state; NotConfigured is kept apart from Disabled.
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
