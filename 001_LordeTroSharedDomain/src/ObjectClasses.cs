/*
 * Directory object kinds known to the domain layer. Unknown is 0, so an unset field reads as
 * Unknown, and the values are implicit, so their order fixes their numbers.
 */
namespace LordeTro.Shared.Domain
{
    /// <summary>
    /// Recognized Object Classes
    /// </summary>
    public enum ObjectClasses
    {
        Unknown,
        User,
        Group,
        Contact,
        Computer,
        DynamicDistributionList,
        OrganizationUnit,
        Container,
        Domain,
        BuiltIn,
        Policy,
        Team,
        Site,
        Channel,
        Plan
    }
}
