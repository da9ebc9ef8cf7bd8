/*
 * Typed list of conditions whose Clone builds a new list holding a clone of each condition, so
 * edits to the copy leave the original's conditions untouched.
 */
namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    public sealed class DynamicGroupRuleConditions : 
        DynamicGroupRuleParts<DynamicGroupRuleCondition>
    {
        public override object Clone()
        {
            DynamicGroupRuleConditions conditions = new DynamicGroupRuleConditions();

            foreach (DynamicGroupRuleCondition condition in this)
            {
                conditions.Add((DynamicGroupRuleCondition)condition.Clone());
            }

            return conditions;
        }
    }
}
