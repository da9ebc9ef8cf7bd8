using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Forms.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    /// <summary>
    /// Dialog to edit the recipients of a rule.
    /// </summary>
    internal sealed partial class RecipientEditorForm : Form, IRuleElementEditor
    {
        /// <summary>
        /// Caption text for the recipients list.
        /// </summary>
        private const string RecipientsText = "Recipients:";

        /// <summary>
        /// Field to store whether searching for recipients is allowed.
        /// </summary>
        private readonly bool allowSearch;

        /// <summary>
        /// Stores the name of the table in which the rule has been stored.
        /// </summary>
        private readonly string tableName;

        /// <summary>
        /// Field to record whether a recipient label is currently being edited.
        /// </summary>
        private bool isEditingLabel;

        /// <summary>
        /// Field to record whether a paste is in progress, suppressing status updates.
        /// </summary>
        private bool isPasting;

        /// <summary>
        /// Field to record whether the information can be changed or is read-only.
        /// </summary>
        private bool isReadOnly;

        /// <summary>
        /// Field to record which types of recipients should be searched for and added to the rule.
        /// </summary>
        private IEnumerable<RecipientType> recipientTypes;

        /// <summary>
        /// Field to record the objects returned by a search on the server.
        /// </summary>
        private List<IObjectSearchResult> searchResults;

        /// <summary>
        /// Holds the collection of recipients that are being edited within the dialog;
        /// this will be populated when the form is first displayed.
        /// </summary>
        private List<Recipient> recipients;

        #region Form Control Declarations
        /// <summary>
        /// Field to hold the components owned by this form.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Defines the Recipient column.
        /// </summary>
        private System.Windows.Forms.ColumnHeader recipientColumnHeader;

        /// <summary>
        /// Displays the list of recipients in the rule and their status.
        /// </summary>
        internal System.Windows.Forms.ListView RecipientsListView;

        /// <summary>
        /// Hosts the controls used to manipulate the recipients list.
        /// </summary>
        private System.Windows.Forms.GroupBox recipientsGroupBox;

        /// <summary>
        /// Clicking removes the selected recipients.
        /// </summary>
        private System.Windows.Forms.Button removeButton;

        /// <summary>
        /// Clicking starts editing the label of the selected recipient.
        /// </summary>
        private System.Windows.Forms.Button renameButton;

        /// <summary>
        /// Clicking adds a new user recipient.
        /// </summary>
        private System.Windows.Forms.Button addUserButton;

        /// <summary>
        /// Clicking accepts the changes to the list and closes the form.
        /// </summary>
        private System.Windows.Forms.Button okButton;

        /// <summary>
        /// Clicking cancels the changes and closes the form.
        /// </summary>
        private System.Windows.Forms.Button cancelButton;

        /// <summary>
        /// Clicking adds a new group recipient.
        /// </summary>
        private System.Windows.Forms.Button addGroupButton;

        /// <summary>
        /// Clicking searches the server for recipients to add.
        /// </summary>
        private System.Windows.Forms.Button searchButton;

        /// <summary>
        /// Defines the Status column.
        /// </summary>
        private System.Windows.Forms.ColumnHeader statusColumnHeader;

        /// <summary>
        /// Provides the clipboard functions for the recipients list.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip recipientsContextMenuStrip;

        /// <summary>
        /// Provides a menu option to copy the selected recipients.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem copyMenuItem;

        /// <summary>
        /// Provides a menu option to paste recipients from the clipboard.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem pasteMenuItem;

        /// <summary>
        /// Provides a menu option to cut the selected recipients.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem cutMenuItem;

        /// <summary>
        /// Displays the number of recipients currently selected.
        /// </summary>
        private System.Windows.Forms.Label statusLabel;

        /// <summary>
        /// Provides some separation between the clipboard functions and the selection.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator menuSeparator;

        /// <summary>
        /// Provides a menu option to select all recipients in the list.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem selectAllMenuItem;

        /// <summary>
        /// Provides a menu option to delete the selected recipients.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
        #endregion

        /// <summary>
        /// Initialises a new instance of the <see cref="RecipientEditorForm"/>
        /// class, setting the initial state of the properties.
        /// </summary>
        /// <param name="tableName">Source of the rule.</param>
        /// <param name="allowSearch">
        /// If <c>true</c>, recipients may be searched for on the server.
        /// </param>
        /// <param name="recipientTypes">
        /// The collection of recipient types that are to be searched for.
        /// </param>
        internal RecipientEditorForm(string tableName, bool allowSearch, IEnumerable<RecipientType> recipientTypes)
        {
            this.InitializeComponent();

            // Create state-maintaining fields and assign their values.
            this.recipientTypes = recipientTypes;
            this.tableName = tableName;
            this.allowSearch = allowSearch;

            ImageList recipientImages = new ImageList();
            recipientImages.Images.AddStrip(Resources.RecipientTypeImages);
            this.RecipientsListView.SmallImageList = recipientImages;
        }

        /// <summary>
        /// Asks the user to edit the object references supplied as the first parameter to the method and returns them after they have been edited. 
        /// </summary>
        /// <param name="data">The object to edit.</param>
        /// <param name="title">The title of the edit.</param>
        /// <param name="readOnly">If the data cannot be changed then true.</param>
        /// <returns>The object after editing.</returns>
        public object Edit(object data, string title, bool readOnly)
        {
            // Set the form fields.
            this.Text = title;
            this.isReadOnly = readOnly;

            // In read-only mode the search button follows its own setting rather than allowSearch,
            // so allowSearch only takes effect for editable rules.
            if (readOnly)
            {
                this.searchButton.Enabled = EmbeddedBinaryReader.ReadInt32(17136) != 0;
                this.addGroupButton.Enabled = EmbeddedBinaryReader.ReadInt32(17140) != 0;
                this.renameButton.Enabled = EmbeddedBinaryReader.ReadInt32(17144) != 0;
                this.removeButton.Enabled = EmbeddedBinaryReader.ReadInt32(17148) != 0;
                this.okButton.Enabled = EmbeddedBinaryReader.ReadInt32(17152) != 0;
                this.addUserButton.Enabled = EmbeddedBinaryReader.ReadInt32(17156) != 0;
                this.RecipientsListView.LabelEdit = EmbeddedBinaryReader.ReadInt32(17160) != 0;
            }
            else
            {
                this.searchButton.Enabled = this.allowSearch;
                this.addGroupButton.Enabled = EmbeddedBinaryReader.ReadInt32(17164) != 0;
                this.renameButton.Enabled = EmbeddedBinaryReader.ReadInt32(17168) != 0;
                this.removeButton.Enabled = EmbeddedBinaryReader.ReadInt32(17172) != 0;
                this.okButton.Enabled = EmbeddedBinaryReader.ReadInt32(17176) != 0;
                this.addUserButton.Enabled = EmbeddedBinaryReader.ReadInt32(17180) != 0;
                this.RecipientsListView.LabelEdit = EmbeddedBinaryReader.ReadInt32(17184) != 0;
            }

            // Check to see if the data is a recipient list.
            var recipients = data as List<Recipient>;

            if (recipients == null)
            {
                return data;
            }

            // The caller's list is kept here. On OK it is replaced by a newly built list, so the
            // original list object is never modified.
            this.recipients = recipients;

            // Load the recipients into the form.
            this.LoadRecipients();

            // Make sure the status is set properly.
            this.UpdateStatus();

            // Only an accepted dialog returns the edited list. Cancel or closing the window
            // returns the original data.
            if (this.ShowDialog() == DialogResult.OK)
            {
                return this.recipients;
            }

            return data;
        }

        /// <summary>
        /// Adds a new recipient to the recipients list.
        /// </summary>
        /// <param name="userType">The type of recipient to add.</param>
        /// <param name="name">The label of the new recipient.</param>
        /// <param name="raiseAfterLabelEdit">
        /// If <c>true</c>, the label is processed at once as if it had been edited;
        /// otherwise the label is opened for editing by the user.
        /// </param>
        private void AddRecipient(UserType userType, string name, bool raiseAfterLabelEdit = false)
        {
            try
            {
                // The selection is cleared first so that the new item is the only one affected by
                // the following label edit or selection actions.
                this.RecipientsListView.SelectedItems.Clear();

                int imageIndex = userType != UserType.MailUser ? EmbeddedBinaryReader.ReadInt32(17196) : EmbeddedBinaryReader.ReadInt32(17200);

                // Create the list view item.
                var lvi = new ListViewItem();
                lvi.Text = name;
                lvi.ImageIndex = imageIndex;
                lvi.Tag = userType;

                // New entries start as resolved. Their status is only changed by the label edit
                // handler.
                lvi.SubItems.Add(Resources.ResolvedStatus);

                // Add the item to the recipients list.
                this.RecipientsListView.Items.Add(lvi);

                if (raiseAfterLabelEdit)
                {
                    // Calls the label edit handler directly so the name is checked the same way a
                    // typed name would be.
                    this.RecipientsListView_AfterLabelEdit(EmbeddedStringReader.ReadInternedString(41431), new LabelEditEventArgs(lvi.Index, lvi.Text));
                }
                else
                {
                    // Opening the editor makes the user confirm or change the default name
                    // straight away.
                    this.RecipientsListView.Items[lvi.Index].BeginEdit();
                    this.UpdateStatus();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a bad entry never closes the dialog or
                // reaches the caller.
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(41434), EventSeverity.Error);
            }
        }

        /// <summary>
        /// Adds a new user recipient and lets the user enter its label.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void AddUserButton_Click(object sender, EventArgs e)
        {
            this.AddRecipient(UserType.MailUser, Resources.NewUserName, EmbeddedBinaryReader.ReadInt32(17212) != 0);
        }

        /// <summary>
        /// Adds a new group recipient and lets the user enter its label.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void AddGroupButton_Click(object sender, EventArgs e)
        {
            this.AddRecipient(UserType.Group, Resources.NewGroupName, EmbeddedBinaryReader.ReadInt32(17220) != 0);
        }

        /// <summary>
        /// Starts editing the label of the selected recipient.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void RenameButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.RecipientsListView.SelectedItems.Count == EmbeddedBinaryReader.ReadInt32(17224))
                {
                    this.RecipientsListView.SelectedItems[EmbeddedBinaryReader.ReadInt32(17228)].BeginEdit();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(41509), EventSeverity.Error);
            }
        }

        /// <summary>
        /// Removes the selected recipients.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.CanDelete())
                {
                    return;
                }

                foreach (ListViewItem lvi in this.RecipientsListView.SelectedItems)
                {
                    lvi.Remove();
                }

                this.UpdateStatus();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(41574), EventSeverity.Error);
            }
        }

        /// <summary>
        /// Checks the recipients, stores them and closes the dialog.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                bool needsConfirmation = EmbeddedBinaryReader.ReadInt32(17240) != 0;

                // See if any of the recipients are unresolved or in error.
                foreach (ListViewItem lvi in this.RecipientsListView.Items)
                {
                    // Unresolved entries are allowed but require confirmation. Any status other
                    // than resolved or unresolved is treated as an error, and the message shown is
                    // the status text itself.
                    if (lvi.SubItems[EmbeddedBinaryReader.ReadInt32(17244)].Text == Resources.UnresolvedStatus)
                    {
                        needsConfirmation = EmbeddedBinaryReader.ReadInt32(17248) != 0;
                    }
                    else if (lvi.SubItems[EmbeddedBinaryReader.ReadInt32(17252)].Text != Resources.ResolvedStatus)
                    {
                        MessageBox.Show(this, lvi.SubItems[EmbeddedBinaryReader.ReadInt32(17256)].Text, Resources.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                        // Keep the dialog open.
                        this.DialogResult = DialogResult.None;

                        lvi.Selected = EmbeddedBinaryReader.ReadInt32(17276) != 0;
                        // The first error stops validation, so only one problem is reported per OK
                        // click.
                        return;
                    }
                }

                if (needsConfirmation)
                {
                    if (MessageBox.Show(this, Resources.ConfirmUnresolvedRecipients, Resources.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.OK)
                    {
                        // Keep the dialog open.
                        this.DialogResult = DialogResult.None;

                        // After the user declines, the selection is moved to the first entry not
                        // marked resolved so they can see what caused the prompt.
                        this.RecipientsListView.SelectedItems.Clear();

                        // Select the first recipient that is not resolved.
                        foreach (ListViewItem lvi in this.RecipientsListView.Items)
                        {
                            if (lvi != null)
                            {
                                // Guards against items that lack a status sub-item, so the index
                                // below cannot go out of range.
                                if (lvi.SubItems.Count > EmbeddedBinaryReader.ReadInt32(17300))
                                {
                                    if (lvi.SubItems[EmbeddedBinaryReader.ReadInt32(17304)].Text != Resources.ResolvedStatus)
                                    {
                                        lvi.Selected = EmbeddedBinaryReader.ReadInt32(17308) != 0;
                                        lvi.EnsureVisible();
                                        break;
                                    }
                                }
                            }
                        }

                        return;
                    }
                }

                // The result is rebuilt from the list view, which is the only authority after
                // editing. Item order follows the view's ascending sort, not the caller's original
                // order.
                this.recipients = new List<Recipient>();

                // Cycle around the recipients in the list.
                foreach (ListViewItem lvi in this.RecipientsListView.Items)
                {
                    // Items without a UserType tag fall back to User rather than failing the whole
                    // save.
                    UserType userType = lvi.Tag is UserType ? (UserType)lvi.Tag : UserType.MailUser;
                    var recipient = new Recipient();
                    recipient.Address = lvi.Text;
                    recipient.Type = userType;

                    this.recipients.Add(recipient);
                }

                // Set explicitly because the early returns above may have reset it to None.
                this.DialogResult = DialogResult.OK;

                this.Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(41643), EventSeverity.Error);
            }
        }

        /// <summary>
        /// Updates the status and the buttons that depend on the selection.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void RecipientsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateStatus();

            // Return if the form is read-only.
            if (this.isReadOnly)
            {
                return;
            }

            try
            {
                this.renameButton.Enabled = this.RecipientsListView.SelectedItems.Count == EmbeddedBinaryReader.ReadInt32(17324);
                this.removeButton.Enabled = (this.RecipientsListView.SelectedItems.Count < EmbeddedBinaryReader.ReadInt32(17328)) == (EmbeddedBinaryReader.ReadInt32(17332) != 0);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(41704), EventSeverity.Error);
            }
        }

        /// <summary>
        /// Records that a recipient label is being edited and hides the context menu meanwhile.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void RecipientsListView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            this.isEditingLabel = EmbeddedBinaryReader.ReadInt32(17340) != 0;
            // Removing the context menu while editing keeps its shortcut keys, such as Delete and
            // Ctrl+C, from acting on the list instead of the edit box.
            this.RecipientsListView.ContextMenuStrip = null;
        }

        /// <summary>
        /// Gives the focus to the add user button when the form is shown.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void RecipientEditorForm_Shown(object sender, EventArgs e)
        {
            // The form is focused before the button so the button's focus is not lost when the
            // dialog first activates.
            this.Focus();
            this.addUserButton.Focus();
        }

        /// <summary>
        /// Searches the server for recipients and adds them to the recipients list.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            // Results are reset on every search so entries from an earlier search are not added
            // again.
            this.searchResults = new List<IObjectSearchResult>();
            try
            {
                // The directory scopes of the site the search may run in.
                IEnumerable<string> existingNames = ConfigurationPointProxy.ClientProxy.GetSearchScopes(this.tableName);

                var searcher = new RemoteObjectSearcher(EmbeddedBinaryReader.ReadInt32(17436) != 0, this.tableName, UniqueIdFormat.SmtpAddress, this.recipientTypes, string.Empty, EmbeddedBinaryReader.ReadInt32(17444));

                this.searchResults.AddRange(ObjectSearchForm.GetObjects(this, searcher, EmbeddedBinaryReader.ReadInt32(17448) != 0, existingNames));

                foreach (IObjectSearchResult searchResult in this.searchResults)
                {
                    // Each result's object class decides the recipient type and its icon.
                    UserType userType = UserTypeMapper.FromObjectClass(searchResult.Type);
                    var lvi = new ListViewItem();
                    lvi.Text = searchResult.DisplayName;
                    lvi.Tag = userType;
                    lvi.ImageIndex = RecipientImages.GetImageIndex(userType);

                    lvi.SubItems.Add(Resources.ResolvedStatus);

                    if (!BannerTransportHelper.ContainsDuplicateItem(this.RecipientsListView, lvi))
                    {
                        this.RecipientsListView.Items.Add(lvi);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(41923), EventSeverity.Error);
            }
        }

        /// <summary>
        /// Fills the recipients list view with the recipients being edited.
        /// </summary>
        private void LoadRecipients()
        {
            // Clear the list!
            this.RecipientsListView.Items.Clear();

            // Cycle around the recipients and add them to the list.
            foreach (Recipient r in this.recipients)
            {
                var lvi = new ListViewItem();
                lvi.Text = r.Address;
                lvi.ImageIndex = RecipientImages.GetImageIndex(r.Type);
                lvi.Tag = r.Type;

                lvi.SubItems.Add(Resources.ResolvedStatus);

                this.RecipientsListView.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Copies the selected recipients to the clipboard and removes them from the list.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void CutMenuItem_Click(object sender, EventArgs e)
        {
            // Cutting also requires the form to be editable, because it removes items.
            if (!this.CanCut())
            {
                return;
            }

            this.CopySelectedToClipboard(EmbeddedBinaryReader.ReadInt32(17456) != 0);
        }

        /// <summary>
        /// Copies the selected recipients to the clipboard.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.CanCopy())
            {
                return;
            }

            this.CopySelectedToClipboard(EmbeddedBinaryReader.ReadInt32(17460) != 0);
        }

        /// <summary>
        /// Adds the recipients held on the clipboard to the recipients list.
        /// </summary>
        /// <param name="sender">The information relating to the event.</param>
        /// <param name="e">The description of the event that has taken place.</param>
        private void PasteMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.CanPaste())
            {
                return;
            }

            // Paste only accepts text carrying the same header that CopySelectedToClipboard writes
            // first. That header is stripped here so it never becomes a recipient.
            string t = Clipboard.GetText().Replace(EmbeddedStringReader.ReadInternedString(41998), "");
            var splitter = new char[] { (char)EmbeddedBinaryReader.ReadInt32(17472), (char)EmbeddedBinaryReader.ReadInt32(17480) };
            // Splitting on both separator characters means line breaks from any source give
            // separate entries. Blank pieces are skipped below.
            string[] items = t.Split(splitter);
            int pastedCount = EmbeddedBinaryReader.ReadInt32(17484);
            // The item count is taken before pasting so the final status can compare how many
            // entries the list gained with how many non-empty lines were read.
            int countBeforePaste = this.RecipientsListView.Items.Count;
            // While this flag is set, UpdateStatus does nothing, so the per-item updates from
            // AddRecipient cannot overwrite the pasting message.
            this.isPasting = EmbeddedBinaryReader.ReadInt32(17488) != 0;
            this.statusLabel.Text = Resources.PastingStatus;
            // Lets the status label repaint before the list is locked for the bulk insert.
            Application.DoEvents();
            // Suspends list drawing until EndUpdate below, so a large paste does not redraw once
            // per added item.
            this.RecipientsListView.BeginUpdate();

            foreach (string item in items)
            {
                string fItem = item.Trim();

                if (!string.IsNullOrEmpty(fItem))
                {
                    pastedCount += EmbeddedBinaryReader.ReadInt32(17496);
                    // The pasted text is processed at once as a finished label edit rather than
                    // opening an editor for each line. Every pasted line is added as a user.
                    this.AddRecipient(UserType.MailUser, fItem, EmbeddedBinaryReader.ReadInt32(17504) != 0);
                }
            }

            this.RecipientsListView.EndUpdate();

            // The flag must be cleared only after the loop. Otherwise the final status text would
            // be replaced by the selection count.
            this.isPasting = EmbeddedBinaryReader.ReadInt32(17512) != 0;
            // The first number comes from the list itself and the second from the lines read. A
            // line that AddRecipient fails to add, where the exception is logged and swallowed,
            // makes them differ.
            this.statusLabel.Text = string.Format(Resources.PastedStatusFormat, this.RecipientsListView.Items.Count - countBeforePaste, pastedCount);
        }

        /// <summary>
        /// Shows which context menu options are available.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void RecipientsContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            this.copyMenuItem.ForeColor = this.CanCopy() ? SystemColors.ControlText : SystemColors.GrayText;
            this.pasteMenuItem.ForeColor = this.CanPaste() ? SystemColors.ControlText : SystemColors.GrayText;
            this.cutMenuItem.ForeColor = this.CanCut() ? SystemColors.ControlText : SystemColors.GrayText;
            this.deleteMenuItem.ForeColor = this.CanDelete() ? SystemColors.ControlText : SystemColors.GrayText;
        }

        /// <summary>
        /// Puts the labels of the selected recipients on to the system clipboard.
        /// </summary>
        /// <param name="removeItems">
        /// If <c>true</c> the recipients copied to the clipboard are removed from the list.
        /// </param>
        private void CopySelectedToClipboard(bool removeItems)
        {
            // The header written first is the marker that CanPaste looks for and
            // PasteMenuItem_Click removes. Changing it here requires the same change there.
            System.Text.StringBuilder code = new StringBuilder(EmbeddedStringReader.ReadInternedString(41998));
            code.AppendLine();

            foreach (ListViewItem lvi in this.RecipientsListView.SelectedItems)
            {
                if (lvi != null)
                {
                    if (!string.IsNullOrEmpty(lvi.Text))
                    {
                        code.AppendLine(lvi.Text);

                        if (removeItems)
                        {
                            lvi.Remove();
                        }
                    }
                }
            }

            // Clipboard.SetText requires an STA thread, which the Windows Forms message loop
            // provides.
            Clipboard.SetText(code.ToString());

            // The status only changes on a cut, because a copy leaves the list and selection as
            // they were.
            if (removeItems)
            {
                this.UpdateStatus();
            }
        }

        private bool CanCut()
        {
            if (!this.isReadOnly)
            {
                return this.CanCopy();
            }

            return EmbeddedBinaryReader.ReadInt32(17516) != 0;
        }

        private bool CanCopy()
        {
            if (!this.isEditingLabel)
            {
                return this.RecipientsListView.SelectedItems.Count > EmbeddedBinaryReader.ReadInt32(17520);
            }

            return EmbeddedBinaryReader.ReadInt32(17524) != 0;
        }

        private bool CanPaste()
        {
            // No paste is possible while a label is open for editing or while the rule is
            // read-only.
            if (this.isEditingLabel || this.isReadOnly)
            {
                return EmbeddedBinaryReader.ReadInt32(17528) != 0;
            }

            if (!Clipboard.ContainsText(TextDataFormat.Text))
            {
                if (!Clipboard.ContainsText(TextDataFormat.UnicodeText))
                {
                    return EmbeddedBinaryReader.ReadInt32(17540) != 0;
                }
            }

            // The clipboard must hold text in either format, and that text must contain the copy
            // header. Plain text copied from elsewhere is therefore not pasteable.
            return Clipboard.GetText().Contains(EmbeddedStringReader.ReadInternedString(41998));
        }

        private bool CanDelete()
        {
            // Deleting follows the same rules as pasting: it is blocked during label editing and
            // in read-only mode.
            if (this.isEditingLabel || this.isReadOnly)
            {
                return EmbeddedBinaryReader.ReadInt32(17544) != 0;
            }

            return this.RecipientsListView.SelectedItems.Count > EmbeddedBinaryReader.ReadInt32(17548);
        }

        private void RecipientsListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Both selection events refresh the status so it stays current however the selection
            // changes.
            this.UpdateStatus();
        }

        /// <summary>
        /// Shows the number of selected recipients and the total number of recipients.
        /// </summary>
        private void UpdateStatus()
        {
            // Skipped during a paste so the pasting message stays visible until the paste
            // finishes.
            if (this.isPasting)
            {
                return;
            }

            this.statusLabel.Text = string.Format(Resources.SelectionStatusFormat, this.RecipientsListView.SelectedItems.Count, this.RecipientsListView.Items.Count);
        }

        /// <summary>
        /// Selects all the recipients in the list.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            // Selecting each item raises selection events, so the status is updated item by item.
            foreach (ListViewItem lvi in this.RecipientsListView.Items)
            {
                lvi.Selected = EmbeddedBinaryReader.ReadInt32(17552) != 0;
            }
        }

        /// <summary>
        /// Checks whether a provided string has the form of an address rather than a name.
        /// </summary>
        /// <param name="value">String to be examined.</param>
        /// <returns>The result of the check.</returns>
        private bool IsAddress(string value)
        {
            // Rules are checked in order and the first match decides the result.
            if (value.Any(c => !char.IsDigit(c)
                                   ? EmbeddedStringReader.ReadInternedString(43238).Contains(c) == (EmbeddedBinaryReader.ReadInt32(18916) != 0)
                                   : EmbeddedBinaryReader.ReadInt32(18920) != 0))
            {
                return EmbeddedBinaryReader.ReadInt32(17556) != 0;
            }

            if (value == EmbeddedStringReader.ReadInternedString(41815) || value == EmbeddedStringReader.ReadInternedString(42021) || value == EmbeddedStringReader.ReadInternedString(42028) || value == EmbeddedStringReader.ReadInternedString(42033))
            {
                return EmbeddedBinaryReader.ReadInt32(17560) != 0;
            }

            if (value.StartsWith(EmbeddedStringReader.ReadInternedString(42038)))
            {
                return EmbeddedBinaryReader.ReadInt32(17564) != 0;
            }

            if (value.TakeWhile(c => c == EmbeddedBinaryReader.ReadInt32(18924)).Count() > EmbeddedBinaryReader.ReadInt32(17568))
            {
                return EmbeddedBinaryReader.ReadInt32(17572) != 0;
            }

            return EmbeddedBinaryReader.ReadInt32(17576) != 0;
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when called from Dispose. The finalizer path
            // leaves them alone.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize and construct the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.RecipientsListView = new ListView();
            this.recipientColumnHeader = new ColumnHeader();
            this.statusColumnHeader = new ColumnHeader();
            this.recipientsContextMenuStrip = new ContextMenuStrip(this.components);
            this.cutMenuItem = new ToolStripMenuItem();
            this.copyMenuItem = new ToolStripMenuItem();
            this.pasteMenuItem = new ToolStripMenuItem();
            this.menuSeparator = new ToolStripSeparator();
            this.selectAllMenuItem = new ToolStripMenuItem();
            this.recipientsGroupBox = new GroupBox();
            this.searchButton = new Button();
            this.addGroupButton = new Button();
            this.removeButton = new Button();
            this.renameButton = new Button();
            this.addUserButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.statusLabel = new Label();
            this.deleteMenuItem = new ToolStripMenuItem();
            this.recipientsContextMenuStrip.SuspendLayout();
            this.recipientsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // RecipientsListView
            // 
            this.RecipientsListView.AllowColumnReorder = EmbeddedBinaryReader.ReadInt32(17580) != 0;
            this.RecipientsListView.Columns.AddRange(new ColumnHeader[] {
            this.recipientColumnHeader,
            this.statusColumnHeader});
            this.RecipientsListView.ContextMenuStrip = this.recipientsContextMenuStrip;
            this.RecipientsListView.FullRowSelect = EmbeddedBinaryReader.ReadInt32(17596) != 0;
            this.RecipientsListView.GridLines = EmbeddedBinaryReader.ReadInt32(17600) != 0;
            this.RecipientsListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.RecipientsListView.HideSelection = EmbeddedBinaryReader.ReadInt32(17608) != 0;
            this.RecipientsListView.LabelEdit = EmbeddedBinaryReader.ReadInt32(17612) != 0;
            this.RecipientsListView.LabelWrap = EmbeddedBinaryReader.ReadInt32(17616) != 0;
            this.RecipientsListView.Location = new Point(EmbeddedBinaryReader.ReadInt32(17620), EmbeddedBinaryReader.ReadInt32(17624));
            this.RecipientsListView.Name = EmbeddedStringReader.ReadInternedString(42043);
            this.RecipientsListView.ShowItemToolTips = EmbeddedBinaryReader.ReadInt32(17628) != 0;
            this.RecipientsListView.Size = new Size(EmbeddedBinaryReader.ReadInt32(17632), EmbeddedBinaryReader.ReadInt32(17636));
            this.RecipientsListView.Sorting = SortOrder.Ascending;
            this.RecipientsListView.TabIndex = EmbeddedBinaryReader.ReadInt32(17644);
            this.RecipientsListView.UseCompatibleStateImageBehavior = EmbeddedBinaryReader.ReadInt32(17648) != 0;
            this.RecipientsListView.View = View.Details;
            this.RecipientsListView.AfterLabelEdit += this.RecipientsListView_AfterLabelEdit;
            this.RecipientsListView.BeforeLabelEdit += this.RecipientsListView_BeforeLabelEdit;
            this.RecipientsListView.ItemSelectionChanged += this.RecipientsListView_ItemSelectionChanged;
            this.RecipientsListView.SelectedIndexChanged += this.RecipientsListView_SelectedIndexChanged;
            // 
            // recipientColumnHeader
            // 
            this.recipientColumnHeader.Text = EmbeddedStringReader.ReadInternedString(42080);
            this.recipientColumnHeader.Width = EmbeddedBinaryReader.ReadInt32(17656);
            // 
            // statusColumnHeader
            // 
            this.statusColumnHeader.Text = EmbeddedStringReader.ReadInternedString(28170);
            this.statusColumnHeader.Width = EmbeddedBinaryReader.ReadInt32(17660);
            // 
            // recipientsContextMenuStrip
            // 
            this.recipientsContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.cutMenuItem,
            this.copyMenuItem,
            this.pasteMenuItem,
            this.deleteMenuItem,
            this.menuSeparator,
            this.selectAllMenuItem});
            this.recipientsContextMenuStrip.Name = EmbeddedStringReader.ReadInternedString(42119);
            this.recipientsContextMenuStrip.Size = new Size(EmbeddedBinaryReader.ReadInt32(17692), EmbeddedBinaryReader.ReadInt32(17696));
            this.recipientsContextMenuStrip.Opening += this.RecipientsContextMenuStrip_Opening;
            // 
            // cutMenuItem
            // 
            this.cutMenuItem.Name = EmbeddedStringReader.ReadInternedString(42152);
            this.cutMenuItem.ShortcutKeys = Keys.Control | Keys.X;
            this.cutMenuItem.ShowShortcutKeys = EmbeddedBinaryReader.ReadInt32(17704) != 0;
            this.cutMenuItem.Size = new Size(EmbeddedBinaryReader.ReadInt32(17708), EmbeddedBinaryReader.ReadInt32(17712));
            this.cutMenuItem.Text = EmbeddedStringReader.ReadInternedString(42175);
            this.cutMenuItem.Click += this.CutMenuItem_Click;
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Name = EmbeddedStringReader.ReadInternedString(42184);
            this.copyMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            this.copyMenuItem.ShowShortcutKeys = EmbeddedBinaryReader.ReadInt32(17720) != 0;
            this.copyMenuItem.Size = new Size(EmbeddedBinaryReader.ReadInt32(17724), EmbeddedBinaryReader.ReadInt32(17728));
            this.copyMenuItem.Text = EmbeddedStringReader.ReadInternedString(42209);
            this.copyMenuItem.Click += this.CopyMenuItem_Click;
            // 
            // pasteMenuItem
            // 
            this.pasteMenuItem.Name = EmbeddedStringReader.ReadInternedString(42220);
            this.pasteMenuItem.ShortcutKeys = Keys.Control | Keys.V;
            this.pasteMenuItem.ShowShortcutKeys = EmbeddedBinaryReader.ReadInt32(17736) != 0;
            this.pasteMenuItem.Size = new Size(EmbeddedBinaryReader.ReadInt32(17740), EmbeddedBinaryReader.ReadInt32(17744));
            this.pasteMenuItem.Text = EmbeddedStringReader.ReadInternedString(42247);
            this.pasteMenuItem.Click += this.PasteMenuItem_Click;
            // 
            // menuSeparator
            // 
            this.menuSeparator.Name = EmbeddedStringReader.ReadInternedString(42260);
            this.menuSeparator.Size = new Size(EmbeddedBinaryReader.ReadInt32(17748), EmbeddedBinaryReader.ReadInt32(17752));
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.Name = EmbeddedStringReader.ReadInternedString(42299);
            this.selectAllMenuItem.ShortcutKeys = Keys.Control | Keys.A;
            this.selectAllMenuItem.ShowShortcutKeys = EmbeddedBinaryReader.ReadInt32(17760) != 0;
            this.selectAllMenuItem.Size = new Size(EmbeddedBinaryReader.ReadInt32(17764), EmbeddedBinaryReader.ReadInt32(17768));
            this.selectAllMenuItem.Text = EmbeddedStringReader.ReadInternedString(42334);
            this.selectAllMenuItem.Click += this.SelectAllMenuItem_Click;
            // 
            // recipientsGroupBox
            // 
            this.recipientsGroupBox.Controls.Add(this.searchButton);
            this.recipientsGroupBox.Controls.Add(this.addGroupButton);
            this.recipientsGroupBox.Controls.Add(this.removeButton);
            this.recipientsGroupBox.Controls.Add(this.renameButton);
            this.recipientsGroupBox.Controls.Add(this.addUserButton);
            this.recipientsGroupBox.Controls.Add(this.RecipientsListView);
            this.recipientsGroupBox.Dock = DockStyle.Top;
            this.recipientsGroupBox.Location = new Point(EmbeddedBinaryReader.ReadInt32(17776), EmbeddedBinaryReader.ReadInt32(17780));
            this.recipientsGroupBox.Name = EmbeddedStringReader.ReadInternedString(32652);
            this.recipientsGroupBox.Size = new Size(EmbeddedBinaryReader.ReadInt32(17784), EmbeddedBinaryReader.ReadInt32(17788));
            this.recipientsGroupBox.TabIndex = EmbeddedBinaryReader.ReadInt32(17792);
            this.recipientsGroupBox.TabStop = EmbeddedBinaryReader.ReadInt32(17796) != 0;
            // 
            // searchButton
            // 
            this.searchButton.FlatStyle = FlatStyle.System;
            this.searchButton.Image = Resources.AddRecipientImage;
            this.searchButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.searchButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(17808), EmbeddedBinaryReader.ReadInt32(17812));
            this.searchButton.Name = EmbeddedStringReader.ReadInternedString(42357);
            this.searchButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(17816), EmbeddedBinaryReader.ReadInt32(17820));
            this.searchButton.TabIndex = EmbeddedBinaryReader.ReadInt32(17824);
            this.searchButton.Text = EmbeddedStringReader.ReadInternedString(42388);
            this.searchButton.TextAlign = ContentAlignment.MiddleRight;
            this.searchButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(17832) != 0;
            this.searchButton.Click += this.SearchButton_Click;
            // 
            // addGroupButton
            // 
            this.addGroupButton.FlatStyle = FlatStyle.System;
            this.addGroupButton.Image = Resources.AddRecipientImage;
            this.addGroupButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.addGroupButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(17844), EmbeddedBinaryReader.ReadInt32(17848));
            this.addGroupButton.Name = EmbeddedStringReader.ReadInternedString(42433);
            this.addGroupButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(17852), EmbeddedBinaryReader.ReadInt32(17856));
            this.addGroupButton.TabIndex = EmbeddedBinaryReader.ReadInt32(17860);
            this.addGroupButton.Text = EmbeddedStringReader.ReadInternedString(42464);
            this.addGroupButton.TextAlign = ContentAlignment.MiddleRight;
            this.addGroupButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(17868) != 0;
            this.addGroupButton.Click += this.AddGroupButton_Click;
            // 
            // removeButton
            // 
            this.removeButton.Enabled = EmbeddedBinaryReader.ReadInt32(17872) != 0;
            this.removeButton.FlatStyle = FlatStyle.System;
            this.removeButton.Image = Resources.RemoveImage;
            this.removeButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(17880), EmbeddedBinaryReader.ReadInt32(17884));
            this.removeButton.Name = EmbeddedStringReader.ReadInternedString(39042);
            this.removeButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(17888), EmbeddedBinaryReader.ReadInt32(17892));
            this.removeButton.TabIndex = EmbeddedBinaryReader.ReadInt32(17896);
            this.removeButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(17900) != 0;
            this.removeButton.Click += this.RemoveButton_Click;
            // 
            // renameButton
            // 
            this.renameButton.Enabled = EmbeddedBinaryReader.ReadInt32(17904) != 0;
            this.renameButton.FlatStyle = FlatStyle.System;
            this.renameButton.Image = Resources.RenameImage;
            this.renameButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.renameButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(17916), EmbeddedBinaryReader.ReadInt32(17920));
            this.renameButton.Name = EmbeddedStringReader.ReadInternedString(39082);
            this.renameButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(17924), EmbeddedBinaryReader.ReadInt32(17928));
            this.renameButton.TabIndex = EmbeddedBinaryReader.ReadInt32(17932);
            this.renameButton.Text = Resources.RenameButtonText;
            this.renameButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(17936) != 0;
            this.renameButton.Click += this.RenameButton_Click;
            // 
            // addUserButton
            // 
            this.addUserButton.FlatStyle = FlatStyle.System;
            this.addUserButton.Image = Resources.AddRecipientImage;
            this.addUserButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.addUserButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(17948), EmbeddedBinaryReader.ReadInt32(17952));
            this.addUserButton.Name = EmbeddedStringReader.ReadInternedString(42493);
            this.addUserButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(17956), EmbeddedBinaryReader.ReadInt32(17960));
            this.addUserButton.TabIndex = EmbeddedBinaryReader.ReadInt32(17964);
            this.addUserButton.Text = EmbeddedStringReader.ReadInternedString(42518);
            this.addUserButton.TextAlign = ContentAlignment.MiddleRight;
            this.addUserButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(17972) != 0;
            this.addUserButton.Click += this.AddUserButton_Click;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(17984), EmbeddedBinaryReader.ReadInt32(17988));
            this.okButton.Name = EmbeddedStringReader.ReadInternedString(17253);
            this.okButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(17992), EmbeddedBinaryReader.ReadInt32(17996));
            this.okButton.TabIndex = EmbeddedBinaryReader.ReadInt32(18000);
            this.okButton.Text = Resources.OkButtonText;
            this.okButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(18004) != 0;
            this.okButton.Click += this.OkButton_Click;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(EmbeddedBinaryReader.ReadInt32(18016), EmbeddedBinaryReader.ReadInt32(18020));
            this.cancelButton.Name = EmbeddedStringReader.ReadInternedString(17270);
            this.cancelButton.Size = new Size(EmbeddedBinaryReader.ReadInt32(18024), EmbeddedBinaryReader.ReadInt32(18028));
            this.cancelButton.TabIndex = EmbeddedBinaryReader.ReadInt32(18032);
            this.cancelButton.Text = Resources.CancelButtonText;
            this.cancelButton.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(18036) != 0;
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.statusLabel.AutoSize = EmbeddedBinaryReader.ReadInt32(18044) != 0;
            this.statusLabel.Location = new Point(EmbeddedBinaryReader.ReadInt32(18048), EmbeddedBinaryReader.ReadInt32(18052));
            this.statusLabel.Name = EmbeddedStringReader.ReadInternedString(42553);
            this.statusLabel.Size = new Size(EmbeddedBinaryReader.ReadInt32(18056), EmbeddedBinaryReader.ReadInt32(18060));
            this.statusLabel.TabIndex = EmbeddedBinaryReader.ReadInt32(18064);
            this.statusLabel.Text = EmbeddedStringReader.ReadInternedString(13561);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = EmbeddedStringReader.ReadInternedString(42576);
            this.deleteMenuItem.ShortcutKeys = Keys.Delete;
            this.deleteMenuItem.ShowShortcutKeys = EmbeddedBinaryReader.ReadInt32(18072) != 0;
            this.deleteMenuItem.Size = new Size(EmbeddedBinaryReader.ReadInt32(18076), EmbeddedBinaryReader.ReadInt32(18080));
            this.deleteMenuItem.Text = EmbeddedStringReader.ReadInternedString(39067);
            this.deleteMenuItem.Click += this.RemoveButton_Click;
            // 
            // RecipientEditorForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(EmbeddedBinaryReader.ReadSingle(18084), EmbeddedBinaryReader.ReadSingle(18088));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(EmbeddedBinaryReader.ReadInt32(18096), EmbeddedBinaryReader.ReadInt32(18100));
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.recipientsGroupBox);
            this.Controls.Add(this.statusLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = EmbeddedBinaryReader.ReadInt32(18108) != 0;
            this.MinimizeBox = EmbeddedBinaryReader.ReadInt32(18112) != 0;
            this.Name = EmbeddedStringReader.ReadInternedString(42605);
            this.ShowInTaskbar = EmbeddedBinaryReader.ReadInt32(18116) != 0;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = EmbeddedStringReader.ReadInternedString(40946);
            this.Shown += this.RecipientEditorForm_Shown;
            this.recipientsContextMenuStrip.ResumeLayout(EmbeddedBinaryReader.ReadInt32(18128) != 0);
            this.recipientsGroupBox.ResumeLayout(EmbeddedBinaryReader.ReadInt32(18132) != 0);
            this.ResumeLayout(EmbeddedBinaryReader.ReadInt32(18136) != 0);
        }
        #endregion
    }
}
