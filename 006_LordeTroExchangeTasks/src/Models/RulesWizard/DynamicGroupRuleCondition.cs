/*
 * Abstract base for rule parts that act as conditions; it adds no members of its own.
 */
namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    public abstract class DynamicGroupRuleCondition : DynamicGroupRulePart
    {
        protected DynamicGroupRuleCondition()
        {
        }
    }
}
