/*
 * Base for a rule part shown as a sentence: TextFormat holds a {0} slot, which is filled by Value
 * when one is set and by DefaultValueText otherwise.
 */
namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    using System;
    using LordeTro.Shared.Infrastructure.Interfaces;

    public abstract class DynamicGroupRulePart : ICloneable
    {
        public string TextFormat;
        public string DefaultValueText;
        public string Value;

        public bool HasValue
        {
            get
            {
                // A Value equal to the default placeholder counts as unset. For example, format
                // "is {0}" with default "<x>" and an empty Value gives the Text "is <x>".
                return !string.IsNullOrEmpty(Value) && (Value != DefaultValueText);
            }
        }

        public string ValueText
        {
            get
            {
                return HasValue ? Value : DefaultValueText;
            }
        }

        public string Text
        {
            get
            {
                return string.Format(TextFormat, ValueText);
            }
        }

        public int ValueStart
        {
            get
            {
                // Index where the slot starts, for example 3 for "is {0}", or -1 if the format has
                // no slot.
                return TextFormat.IndexOf("{0}");
            }
        }

        public virtual bool UpdateValue(object sender, IUserInteraction userInteraction)
        {
            return false;
        }

        public abstract object Clone();
    }
}
