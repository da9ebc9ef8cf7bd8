/*
 * Defines a rule condition whose value is a comma-joined list edited through a
 * DynamicConditionValues dialog; Clone copies the format, default text and current value into a
 * new instance.
 */
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    public sealed class DynamicGroupRulesCollections : DynamicGroupRuleCondition
    {
        public DynamicGroupRulesCollections(string textFormat, string defaultValueText, string defaultValue)
        {
            DefaultValueText = defaultValueText;
            TextFormat = textFormat;
            Value = defaultValue;
        }

        public override bool UpdateValue(object sender, IUserInteraction userInteraction)
        {
            using (var dynamicConditionValues = new DynamicConditionValues(userInteraction))
            {
                // The stored value is split on commas to prefill the list, so an item that itself
                // contains a comma comes back as two entries.
                if (HasValue)
                {
                    foreach (string item in Value.Split(','))
                    {
                        dynamicConditionValues.listViewParameters.Items.Add(item, 0);
                    }
                }

                dynamicConditionValues.Text = DefaultValueText;
                dynamicConditionValues.labelTitle.Text = DefaultValueText;

                // The sender must be an IWin32Window to own the dialog; any other sender makes the
                // cast throw InvalidCastException.
                if (dynamicConditionValues.ShowDialog((IWin32Window)sender) == DialogResult.OK)
                {
                    Value = string.Empty;

                    if (dynamicConditionValues.Value.Length > 0)
                    {
                        // Appends each item followed by a comma, then drops the trailing comma:
                        // {"a","b"} becomes "a,b," and then "a,b".
                        foreach (string item in dynamicConditionValues.Value)
                        {
                            Value += item + ",";
                        }
                        Value = Value.Substring(0, Value.Length - 1);

                        return true;
                    }

                    // OK with nothing selected stores the default text as the value and still
                    // reports a change.
                    Value = DefaultValueText;

                    return true;
                }

                // Cancel, or any result other than OK, leaves Value untouched.
                return false;
            }
        }

        public override object Clone()
        {
            return new DynamicGroupRulesCollections(TextFormat, DefaultValueText, Value);
        }
    }
}
