/*
 * Models a dynamic-group rule as a name, which defaults to a localized resource string, and an
 * editable list of conditions; Clone copies the name and deep-copies the list by cloning each
 * condition.
 */
namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    using LordeTro.Shared.Infrastructure.Interfaces;

    public sealed class DynamicGroupRule
    {
        private static readonly string NewRule = Properties.Resources.DYNAMIC_GROUP_NEW_RULE;

        private string _name;
        private DynamicGroupRuleConditions _conditions;

        public DynamicGroupRule()
            : this(NewRule)
        {
        }

        private DynamicGroupRule(string name)
        {
            _name = name;
            _conditions = new DynamicGroupRuleConditions();
        }

        public DynamicGroupRuleConditions Conditions
        {
            get { return _conditions; }
            set { _conditions = value; }
        }

        /// <summary>
        /// The object initializer runs after the public constructor, so it overwrites that
        /// constructor's default name and empty list; Conditions must not be null at this point.
        /// </summary>
        public object Clone()
        {
            return new DynamicGroupRule
                       {
                           _conditions = (DynamicGroupRuleConditions)_conditions.Clone(),
                           _name = _name
                       };
        }
    }
}
