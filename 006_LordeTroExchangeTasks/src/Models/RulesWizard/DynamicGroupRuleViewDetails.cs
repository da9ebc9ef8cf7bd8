using System.Drawing;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Models.RulesWizard
{
    /// <summary>
    /// Shows the conditions of a rule in a panel, one line each joined by "and", with the value
    /// as a link; clicking a value lets the condition edit it and shows the rule again.
    /// </summary>
    public sealed class DynamicGroupRuleViewDetails
    {
        private readonly Control _owner;
        private readonly IUserInteraction _userInteraction;
        private readonly Panel _panel;

        public DynamicGroupRuleViewDetails(Control owner, IUserInteraction userInteraction, Panel panel)
        {
            _owner = owner;
            _userInteraction = userInteraction;
            _panel = panel;
        }

        public void Display(DynamicGroupRule rule)
        {
            _panel.SuspendLayout();
            foreach (Control control in _panel.Controls)
            {
                control.Dispose();
            }
            _panel.Controls.Clear();

            var top = 3;
            for (var i = 0; i < rule.Conditions.Count; i++)
            {
                var condition = rule.Conditions[i];
                var prefix = i == 0 ? string.Empty : Resources.DYNAMIC_GROUP_RULE_AND + " ";
                var link = new LinkLabel
                {
                    AutoSize = true,
                    Location = new Point(3, top),
                    Text = prefix + condition.Text,
                    LinkArea = new LinkArea(prefix.Length + condition.ValueStart, condition.ValueText.Length),
                    Tag = condition
                };
                link.LinkClicked += (sender, e) =>
                {
                    if (condition.UpdateValue(_owner, _userInteraction))
                    {
                        Display(rule);
                    }
                };
                _panel.Controls.Add(link);
                top += link.PreferredHeight + 2;
            }
            _panel.ResumeLayout(true);
        }
    }
}
