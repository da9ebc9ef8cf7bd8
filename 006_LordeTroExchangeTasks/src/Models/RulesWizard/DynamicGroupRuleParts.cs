/*
 * Generic list base for rule parts that adds lookup by format and leaves Clone to each subclass.
 */
namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    using System;
    using System.Collections.Generic;

    public abstract class DynamicGroupRuleParts<T> : List<T>, ICloneable
        where T : DynamicGroupRulePart
    {
        /// <summary>
        /// Scans the list in order for an exact, case-sensitive format match and returns the first
        /// one found, or null if there is none.
        /// </summary>
        public T FindByFormat(string textFormat)
        {
            foreach (T condition in this)
            {
                if (condition.TextFormat == textFormat)
                {
                    return condition;
                }
            }

            return null;
        }

        public abstract object Clone();
    }
}
