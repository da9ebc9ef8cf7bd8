/*
 * Sets up a Windows Forms rule editor for a default or destination rule and refreshes its rules
 * grid with a caption based on the row count. ApplyRuleType sets per-type captions and grid column
 * visibility, fixes cell value types, wires the rules editor to the form's list boxes and button
 * panel, and registers condition types, each paired with an editor instance and an enabled flag.
 * The sender and recipient editors are built from separate lists of allowed recipient types.
 * BindRulesGrid swaps the grid's data source out and back to force a rebind, then builds the
 * editor caption from the resulting row count.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using LordeTro.Shared.Domain;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.MMC.Forms.Editors;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    internal sealed partial class RuleEditorForm : Form
    {
        /// <summary>
        /// Strings and integers come from embedded readers keyed by numeric offsets, and each
        /// integer flag counts as true when it is nonzero. For a ruleType that is neither Default
        /// nor Destination, the captions, column visibility and icon stay unchanged, but the shared
        /// setup below still runs.
        /// </summary>
        private void ApplyRuleType(RuleType ruleType, bool isAdvanced)
        {
            if (ruleType == RuleType.Default)
            {
                descriptionLabel.Text = EmbeddedStringReader.ReadInternedString(34777);
                infoLabel.Text = EmbeddedStringReader.ReadInternedString(34834);
                labelSubtitle.Text = EmbeddedStringReader.ReadInternedString(35140);
                enabledCheckBox.Text = EmbeddedStringReader.ReadInternedString(35179);
                Text = EmbeddedStringReader.ReadInternedString(34777);
                // Each line reads a column index and then a visibility flag; an index outside the
                // grid's column collection would throw.
                campaignGrid.Columns[EmbeddedBinaryReader.ReadInt32(14484)].Visible = EmbeddedBinaryReader.ReadInt32(14488) != 0;
                campaignGrid.Columns[EmbeddedBinaryReader.ReadInt32(14492)].Visible = EmbeddedBinaryReader.ReadInt32(14496) != 0;
                campaignGrid.Columns[EmbeddedBinaryReader.ReadInt32(14500)].Visible = EmbeddedBinaryReader.ReadInt32(14504) != 0;
                campaignGrid.Columns[EmbeddedBinaryReader.ReadInt32(14508)].Visible = EmbeddedBinaryReader.ReadInt32(14512) != 0;
            }
            else if (ruleType == RuleType.Destination)
            {
                descriptionLabel.Text = EmbeddedStringReader.ReadInternedString(35232);
                infoLabel.Text = EmbeddedStringReader.ReadInternedString(35283);
                labelSubtitle.Text = EmbeddedStringReader.ReadInternedString(35623);
                enabledCheckBox.Text = EmbeddedStringReader.ReadInternedString(35656);
                Text = EmbeddedStringReader.ReadInternedString(35232);
                campaignGrid.Columns[EmbeddedBinaryReader.ReadInt32(14516)].Visible = EmbeddedBinaryReader.ReadInt32(14520) != 0;
                campaignGrid.Columns[EmbeddedBinaryReader.ReadInt32(14524)].Visible = EmbeddedBinaryReader.ReadInt32(14528) != 0;
            }

            campaignGrid.AllowUserToAddRows = EmbeddedBinaryReader.ReadInt32(14532) != 0;

            // The nullable types let count and date cells hold no value, where plain int or
            // DateTimeOffset cells could not.
            columnCount.ValueType =
                typeof(int?);
            columnMessage.ValueType =
                typeof(System.DateTimeOffset?);
            columnKeyword.ValueType =
                columnResponse.ValueType =
                columnSubject.ValueType =
                columnSender.ValueType = typeof(string);
            enabledColumn.ValueType = typeof(bool);

            rulesEditor.SenderListBox = channelList;
            rulesEditor.RecipientListBox = checkedListRecipients;
            rulesEditor.ButtonPanel = buttonPanel;
            rulesEditor.ConditionsTitle = EmbeddedStringReader.ReadInternedString(35703);
            rulesEditor.ExceptionsTitle = EmbeddedStringReader.ReadInternedString(35768);

            // The sender list takes four types and the recipient list six; each
            // RecipientEditorForm gets its own list together with contextName and isReadOnly.
            List<RecipientType> senderTypes = new List<RecipientType>();
            senderTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14536));
            senderTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14540));
            senderTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14544));
            senderTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14548));
            RecipientEditorForm senderEditor = new RecipientEditorForm(contextName, isReadOnly, senderTypes);

            List<RecipientType> recipientTypes = new List<RecipientType>();
            recipientTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14552));
            recipientTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14556));
            recipientTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14560));
            recipientTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14564));
            recipientTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14568));
            recipientTypes.Add((RecipientType)EmbeddedBinaryReader.ReadInt32(14572));
            RecipientEditorForm recipientEditor = new RecipientEditorForm(contextName, isReadOnly, recipientTypes);

            KeywordListEditorForm keywordEditor = new KeywordListEditorForm();
            MessageTypeEditor messageTypeEditor = new MessageTypeEditor();
            ResponseTypeEditor responseTypeEditor = new ResponseTypeEditor();
            MessageFormatEditor messageFormatEditor = new MessageFormatEditor();

            // Editor instances are shared across registrations: for example, keywordEditor serves
            // SubjectKeywordCondition twice and also RemovableSubjectKeywordCondition. The first
            // six calls and the last seven repeat the same condition types with their own flags,
            // and only the second run adds the removable keyword entry.
            AddCondition<SenderCondition>(EmbeddedBinaryReader.ReadInt32(14576) != 0, senderEditor);
            AddCondition<RecipientCondition>(EmbeddedBinaryReader.ReadInt32(14580) != 0, recipientEditor);
            AddCondition<SubjectKeywordCondition>(EmbeddedBinaryReader.ReadInt32(14584) != 0, keywordEditor);
            AddCondition<MessageTypeCondition>(EmbeddedBinaryReader.ReadInt32(14588) != 0, messageTypeEditor);
            AddCondition<ResponseTypeCondition>(EmbeddedBinaryReader.ReadInt32(14592) != 0, responseTypeEditor);
            AddCondition<MessageFormatCondition>(EmbeddedBinaryReader.ReadInt32(14596) != 0, messageFormatEditor);
            AddCondition<SenderCondition>(EmbeddedBinaryReader.ReadInt32(14600) != 0, senderEditor);
            AddCondition<RecipientCondition>(EmbeddedBinaryReader.ReadInt32(14604) != 0, recipientEditor);
            AddCondition<SubjectKeywordCondition>(EmbeddedBinaryReader.ReadInt32(14608) != 0, keywordEditor);
            AddCondition<RemovableSubjectKeywordCondition>(EmbeddedBinaryReader.ReadInt32(14612) != 0, keywordEditor);
            AddCondition<MessageTypeCondition>(EmbeddedBinaryReader.ReadInt32(14616) != 0, messageTypeEditor);
            AddCondition<ResponseTypeCondition>(EmbeddedBinaryReader.ReadInt32(14620) != 0, responseTypeEditor);
            AddCondition<MessageFormatCondition>(EmbeddedBinaryReader.ReadInt32(14624) != 0, messageFormatEditor);

            // The icon and the date trimming apply only to the non-advanced view.
            if (!isAdvanced)
            {
                if (ruleType == RuleType.Default)
                {
                    Icon = Resources.DefaultRuleIcon;
                }
                else if (ruleType == RuleType.Destination)
                {
                    Icon = Resources.DestinationRuleIcon;
                }

                // Subtracting the current Second component drops the seconds, so 10:15:42 becomes
                // 10:15:00; milliseconds are left as they are.
                startDatePicker.Value = startDatePicker.Value.AddSeconds(-startDatePicker.Value.Second);
                endDatePicker.Value = endDatePicker.Value.AddSeconds(-endDatePicker.Value.Second);
            }
        }

        private void BindRulesGrid()
        {
            // Assigning an empty List<Rule> and then restoring the saved source makes the grid
            // rebind, so its rows reflect changes inside the same source object. Reassigning the
            // same reference on its own would not change DataSource.
            object dataSource = campaignGrid.DataSource;
            campaignGrid.DataSource = new List<Rule>();
            campaignGrid.DataSource = dataSource;
            // With AllowUserToAddRows on, Rows.Count includes the new-row placeholder, so the
            // count can be one more than the number of rules.
            int count = campaignGrid.Rows.Count;
            string message;
            // Zero, one and more rows each pick their own string; with 5 rows, the third string is
            // formatted with 5 as its argument.
            if (count <= 0)
            {
                message = EmbeddedStringReader.ReadInternedString(35841);
            }
            else if (count == 1)
            {
                message = EmbeddedStringReader.ReadInternedString(35886);
            }
            else
            {
                message = string.Format(EmbeddedStringReader.ReadInternedString(35937), count);
            }
            // The caption is set before Reset is called on the rules editor.
            rulesEditor.Text = message + EmbeddedStringReader.ReadInternedString(36014);
            rulesEditor.Reset();
        }
    }
}
