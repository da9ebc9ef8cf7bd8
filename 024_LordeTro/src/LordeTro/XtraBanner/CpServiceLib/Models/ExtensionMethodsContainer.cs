#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using LordeTro.XtraBanner.Common.Models.Rules;

#endregion

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
    /// <summary>
    /// Class implements the Extension methods for XmlConfigStore class
    /// </summary>
    public static class ExtensionMethodsContainer
    {
        /// <summary>
        /// Extension method implementation to Order given list of rules by their priority
        /// </summary>
        /// <param name="rules">Collection of rules to be ordered by priority</param>
        /// <returns>Collection of rules ordered by priority</returns>
        public static List<Rule> OrderByPriority(this List<Rule> rules)
        {
            // Returns a new list, so callers must assign the result back; the original list is not
            // reordered.
            return rules.OrderBy(p => p.Priority).ToList();
        }

        /// <summary>
        /// Extension method implementation to Reassign priorities to collection of rules
        /// </summary>
        /// <param name="rules">Collection of rules whose priorities need to be reassigned</param>
        public static void ReAssignPriorities(this List<Rule> rules)
        {
            // Priorities are numbered from 1 separately within each RuleType, in current list
            // order; e.g. types A,B,A become 1,1,2.
            foreach (IGrouping<Common.RuleType, Rule> g in rules.GroupBy(t => t.RuleType))
            {
                int typePriority = 0;
                foreach (Rule r in g)
                {
                    typePriority++;
                    r.Priority = typePriority;
                }
            }
        }

        /// <summary>
        /// Decreases the priority value of the rule matched by the Rule ID
        /// </summary>
        /// <param name="rules">Collection of rules to be searched</param>
        /// <param name="ruleId">ID of the rule whose priority needs to be increased</param>
        public static void DecreasePriorityValue(this List<Rule> rules, Guid ruleId)
        {
            if (rules == null || rules.Count < 1)
                return;
            Rule wantedRule = rules.FirstOrDefault(r => r.RuleId == ruleId);
            if (wantedRule == null)
                return;
            // Reassigning the parameter reorders a new list only; the caller's list keeps its
            // order but shares the Rule objects, whose Priority values change.
            rules = rules.Where(r => r.RuleType == wantedRule.RuleType).ToList().OrderByPriority();
            int index = rules.IndexOf(wantedRule);
            // A rule already first cannot move up further.
            if (index == 0)
                return;
            rules.Remove(wantedRule);
            rules.Insert(index - 1, wantedRule);
            rules.ReAssignPriorities();
        }

        /// <summary>
        /// Increases the priority value of the rule matched by the Rule ID
        /// </summary>
        /// <param name="rules">Collection of rules to be searched</param>
        /// <param name="ruleId">ID of the rule whose priority needs to be decreased</param>
        public static void IncreasePriorityValue(this List<Rule> rules, Guid ruleId)
        {
            if (rules == null || rules.Count < 1)
                return;
            Rule wantedRule = rules.FirstOrDefault(r => r.RuleId == ruleId);
            if (wantedRule == null)
                return;
            rules = rules.Where(r => r.RuleType == wantedRule.RuleType).ToList().OrderByPriority();
            int index = rules.IndexOf(wantedRule);
            // A rule already last cannot move down further.
            if (index == (rules.Count - 1))
                return;
            rules.Remove(wantedRule);
            // Swaps with the next rule of the same RuleType before renumbering.
            rules.Insert(index + 1, wantedRule);
            rules.ReAssignPriorities();
        }
    }
}
