/*
 * A modal dialog for editing a list of role security groups. The upper grid lists the groups, and
 * the lower tabs show the selected group's members and a permission check list. Selecting a role
 * rebinds the member grid and rebuilds the check list. Check events then write straight into that
 * group's Permissions, and the add and remove buttons change groups and members through the two
 * binding sources. ShowRuleDialog opens the form and returns RuleConfig only when it closes with
 * OK, after FormClosing has run IsValid on each group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.Exceptions;
using LordeTro.Mmc;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.Forms.Forms;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;
using LordeTro.XtraBanner.MMC.ViewModels;

using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Infrastructure;

namespace App {
    /// <summary>
    /// 配置角色的权限
    /// </summary>
    internal class RulePermissionForm : Form {
        /// <summary>
        /// The list handed in by the caller; ShowRuleDialog returns this same reference on OK, so
        /// the caller receives the edited group objects.
        /// </summary>
        private List<RuleSecurityGroup> _ruleConfig;
        /// <summary>
        /// Passed to both the search-scope lookup and the remote object searcher when members are
        /// added.
        /// </summary>
        private readonly string _realm;
        /// <summary>
        /// 权限桩ID
        /// </summary>
        private readonly Guid _resourceId;
        /// <summary>
        /// Appended to the dialog title and to the name of each role created by the Add button.
        /// </summary>
        private readonly string _cloudId;

        /// <summary>
        /// Owns the two binding sources and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private TabControl tabControlMembers;
        private TabPage tabPageUsers;
        private Panel panelButtons;
        private Button buttonCancel;
        private Button buttonOk;
        private TabPage tabPagePermissions;
        private Panel panelUserButtons;
        private Button buttonRemoveUser;
        private Button buttonAddUser;
        private TabControl tabControlRules;
        private TabPage tabPageRules;
        private Panel panelRuleButtons;
        private Button buttonRemoveRole;
        private Button buttonAddRole;
        private DataGridView dataGridViewRules;
        private DataGridView dataGridViewUsers;
        private CheckedListBox cbPermissions;
        private BindingSource rulePermissionBindingSource;
        private BindingSource securityMemberBindingSource;
        private DataGridViewImageColumn ruleImageColumn;
        private DataGridViewTextBoxColumn ruleNameColumn;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn displayNameColumn;
        private DataGridViewTextBoxColumn accountColumn;
        private SplitContainer splitContainer;
        private DataGridViewImageColumn userImageColumn;
        private DataGridViewTextBoxColumn userDisplayNameColumn;
        private DataGridViewTextBoxColumn userNameColumn;

        internal RulePermissionForm( List<RuleSecurityGroup> rule, string realm, Guid resourceId, string cloudId, bool isReadOnly){
            // Must run first, since every control and binding source field is null until it has
            // run.
            InitializeComponent();
            Text = Resources.RulePermissionTitle + cloudId;
            _realm = realm;
            _resourceId = resourceId;
            _cloudId = cloudId;
            HelpRequested += RuleAuthorizeHelpRequested;
            // The grid is bound only after InitializeComponent, so the designer settings are in
            // place before rows appear.
            RuleConfig = rule;
            rulePermissionBindingSource.DataSource = RuleConfig;
            // 防止修改每个角色的权限配置,默认情况下是不可以写入权限的,只有是自己创建的角色才能有写权限
            if (isReadOnly) {
                // Besides whatever SetReadOnly does, the five buttons are disabled; with OK
                // disabled the dialog cannot be confirmed, so ShowRuleDialog gives null.
                this.SetReadOnly();
                buttonAddRole.Enabled = false;
                buttonRemoveRole.Enabled = false;
                buttonAddUser.Enabled = false;
                buttonRemoveUser.Enabled = false;
                buttonOk.Enabled = false;
            }
        }

        internal List<RuleSecurityGroup> RuleConfig {
            get { return _ruleConfig; }
            private set { _ruleConfig = value; }
        }

        /// <summary>
        /// Returns null for Cancel, for any other result that is not OK, and for an exception,
        /// which is logged; callers must treat null as no change. The using block disposes the form
        /// only after RuleConfig has been read.
        /// </summary>
        internal static List<RuleSecurityGroup> ShowRuleDialog( IWin32Window owner, List<RuleSecurityGroup> ruleConfig, string realm, Guid resourceId, string cloudId, bool isReadOnly) {
            try {
                using (var f = new RulePermissionForm(ruleConfig, realm, resourceId, cloudId ,isReadOnly)) {
                    if (f.ShowDialog(owner) == DialogResult.OK) {
                        return f.RuleConfig;
                    }
                    return null;
                }
            } catch (Exception ex) {
                Logger.Instance.WriteException(ex, Resources.RuleDescriptionLoadingError);
                return null;
            }
        }

        private void DataGridViewRulesSelectionChanged(object sender, EventArgs e) {
            // The handler is detached while the items are rebuilt so that filling the list does
            // not run the edit logic; it is attached again at the end.
            cbPermissions.ItemCheck -= CheckedListBoxPermissionsItemCheck;
            cbPermissions.Items.Clear();
            // With zero or several rows selected the check list stays empty, and the member grid
            // keeps its previous source.
            if (dataGridViewRules.SelectedRows.Count != 1) {
                return;
            }
            var ruleSecurityGroup =
                dataGridViewRules.SelectedRows[0].DataBoundItem as RuleSecurityGroup;
            securityMemberBindingSource.DataSource = ruleSecurityGroup;
            cbPermissions.Items.Clear();
            // One entry is added per enum value, checked when the group already holds it; a group
            // holding two permissions shows every value with just those two ticked.
            foreach (RulePermission rulePermission in Enum.GetValues(typeof (RulePermission))) {
                int index = cbPermissions.Items.Add(new RulePermissionViewModel(rulePermission), ruleSecurityGroup.Permissions.Contains(rulePermission));
            }
            cbPermissions.DisplayMember = EmbeddedStringReader.ReadInternedString(18331);

            cbPermissions.ItemCheck += CheckedListBoxPermissionsItemCheck;
        }

        /// <summary>
        /// ItemCheck is raised before the check state changes, so NewValue is the state being
        /// applied. The Contains guards keep Permissions free of duplicates when the same value is
        /// checked twice.
        /// </summary>
        private void CheckedListBoxPermissionsItemCheck(object sender, ItemCheckEventArgs e) {
            if (dataGridViewRules.SelectedRows.Count != 1) {
                return;
            }
            var ruleSecurityGroup = dataGridViewRules.SelectedRows[0].DataBoundItem as RuleSecurityGroup;
            if (ruleSecurityGroup == null) {
                return;
            }
            RulePermission rulePermission = ((RulePermissionViewModel) cbPermissions.Items[e.Index]).Permission;
            if (e.NewValue == CheckState.Checked) {
                if (!ruleSecurityGroup.Permissions.Contains(rulePermission)) {
                    ruleSecurityGroup.Permissions.Add(rulePermission);
                }
            }
            else if(ruleSecurityGroup.Permissions.Contains(rulePermission)) {
                bool isSuccess = ruleSecurityGroup.Permissions.Remove(rulePermission);
            }
        }

        /// <summary>
        /// Removing through the binding source updates the grid; the change of selection that
        /// follows rebinds the member and permission views.
        /// </summary>
        private void ButtonRemoveRoleClick(object sender, EventArgs e) {
            if (dataGridViewRules.SelectedRows.Count != 1) {
                return;
            }
            var ruleSecurityGroup = dataGridViewRules.SelectedRows[0].DataBoundItem as RuleSecurityGroup;
            if (ruleSecurityGroup == null) {
                return;
            }
            rulePermissionBindingSource.Remove(ruleSecurityGroup);
        }

        private void ButtonAddRoleClick(object sender, EventArgs e) {
            // Each click adds a group with the same name prefix plus the cloud id, tied to
            // _resourceId; names are not checked for uniqueness.
            var ruleSecurityGroup = new RuleSecurityGroup(EmbeddedStringReader.ReadInternedString(28580) + _cloudId, _resourceId);
            int index = rulePermissionBindingSource.Add(ruleSecurityGroup);
        }

        private void DataGridViewRulesRowsAdded(object sender, DataGridViewRowsAddedEventArgs e) {
            // Deselects every row as it is added, so a new role does not take over the selection;
            // the user must click it before its members or permissions can be edited.
            dataGridViewRules.Rows[e.RowIndex].Selected = false;
        }

        private void ButtonRemoveUserClick(object sender, EventArgs e) {
            // Needs exactly one role and one member selected; the member binding source is bound
            // to the selected group, so removal affects only that group.
            if (dataGridViewRules.SelectedRows.Count != 1 || dataGridViewUsers.SelectedRows.Count != 1) {
                return;
            }
            var securityMember = dataGridViewUsers.SelectedRows[0].DataBoundItem as SecurityMember;
            if (securityMember == null) {
                return;
            }
            securityMemberBindingSource.Remove(securityMember);
        }

        /// <summary>
        /// Gets search scopes for the realm, lets the user pick directory objects, and turns each
        /// result into a SecurityMember of the selected group. Any exception from the lookup or
        /// search is logged and shown in a message box, and members added before it remain.
        /// </summary>
        private void ButtonAddUserClick(object sender, EventArgs e) {
            if (dataGridViewRules.SelectedRows.Count != 1) {
                return;
            }
            var ruleSecurityGroup = dataGridViewRules.SelectedRows[0].DataBoundItem as RuleSecurityGroup;
            if (ruleSecurityGroup == null) {
                return;
            }
            try {
                IEnumerable<string> realms = ConfigurationPointProxy.ClientProxy.GetSearchScopes(_realm);
                IObjectSearcher searcher = new RemoteObjectSearcher(true, _realm, UniqueIdFormat.DomainBackSlashLoginName, null, "", 0);
                foreach (IObjectSearchResult r in ObjectSearchForm.GetObjects(this, searcher, true, realms))
                {
                    string memberEntryId = r.Id;
                    string accountName = r.DisplayName;
                    // Results with an empty Id are skipped.
                    if (memberEntryId == string.Empty) {
                        continue;
                    }
                    // A result is skipped when an existing member's Name equals its Id, so picking
                    // the same object twice adds it once.
                    if (ruleSecurityGroup.Members.Any(x=> x.Name == memberEntryId)) {
                        continue;
                    }
                    // An organization unit maps to DirectoryGroup and a group maps to Group; any
                    // other object class becomes User.
                    MemberType memberType;
                    if (r.Type == ObjectClasses.OrganizationUnit)
                        memberType = MemberType.DirectoryGroup;
                    else if (r.Type == ObjectClasses.Group)
                        memberType = MemberType.Group;
                    else
                        memberType = MemberType.User;
                    var securityMember =
                        new SecurityMember(memberType, memberEntryId, accountName);
                    securityMemberBindingSource.Add(securityMember);
                }
            } catch (Exception ex) {
                Logger.Instance.WriteException(ex, Resources.SelectUsersLoadError, EventSeverity.Error);
                DialogResult dialogResult = MessageBox.Show(ex.Message, Resources.SelectUsersError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The users grid runs in virtual mode and only the image column has no data property, so
        /// its image is supplied here from the row's member. Header rows, whose index is negative,
        /// are skipped.
        /// </summary>
        private void DataGridViewUsersCellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            if (e.RowIndex < 0) {
                return;
            }
            if (e.ColumnIndex == userImageColumn.Index) {
                var securityMember = dataGridViewUsers.Rows[e.RowIndex].DataBoundItem as SecurityMember;
                e.Value = MemberImages.GetImage(securityMember);
            }
        }

        /// <summary>
        /// Stops at the first group that fails IsValid, shows that group's message and returns
        /// true; an empty list returns false.
        /// </summary>
        private bool ConfigHasEmpty() {
            List<RuleSecurityGroup> rules = RuleConfig;
            string emptyString = string.Empty;
            foreach (RuleSecurityGroup r in rules) {
                if (!r.IsValid(out emptyString)) {
                    DialogResult dialogResult = MessageBox.Show(this, emptyString, Resources.ValidatableMsg,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return true;
                }
            }
            return false;
        }

        private void RulePermissionFormFormClosing(object sender, FormClosingEventArgs e) {
            // A title-bar close or the Cancel button gives DialogResult.Cancel and skips
            // validation. An OK close is cancelled when validation fails, which keeps the dialog
            // open for correction.
            if (sender is RulePermissionForm && DialogResult != DialogResult.Cancel) {
                if (ConfigHasEmpty()) {
                    e.Cancel = true;
                }
            }
        }

        private void RuleAuthorizeHelpRequested(object sender, HelpEventArgs hlpevent) {
            string topic = EmbeddedStringReader.ReadInternedString(28688);
            // Index 1 is the permissions tab, which appends a suffix to the base help topic;
            // setting Handled stops the default help.
            if (tabControlMembers.SelectedIndex == 1) {
                topic = topic + EmbeddedStringReader.ReadInternedString(19761);
            }
            Help.ShowHelp(this, EmbeddedStringReader.ReadInternedString(19786), HelpNavigator.Topic, topic);
            hlpevent.Handled = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split, with the role grid on top and the members and permissions
        /// tabs below. OK and Cancel set DialogResult and act as the accept and cancel buttons. The
        /// users grid is read-only, while the role name column can be edited in place.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            tabControlMembers = new TabControl();
            tabPageUsers = new TabPage();
            dataGridViewUsers = new DataGridView();
            userImageColumn = new DataGridViewImageColumn();
            userDisplayNameColumn = new DataGridViewTextBoxColumn();
            userNameColumn = new DataGridViewTextBoxColumn();
            securityMemberBindingSource = new BindingSource(components);
            panelUserButtons = new Panel();
            buttonRemoveUser = new Button();
            buttonAddUser = new Button();
            tabPagePermissions = new TabPage();
            cbPermissions = new CheckedListBox();
            panelButtons = new Panel();
            buttonCancel = new Button();
            buttonOk = new Button();
            tabControlRules = new TabControl();
            tabPageRules = new TabPage();
            dataGridViewRules = new DataGridView();
            ruleImageColumn = new DataGridViewImageColumn();
            ruleNameColumn = new DataGridViewTextBoxColumn();
            rulePermissionBindingSource = new BindingSource(components);
            panelRuleButtons = new Panel();
            buttonRemoveRole = new Button();
            buttonAddRole = new Button();
            splitContainer = new SplitContainer();
            nameColumn = new DataGridViewTextBoxColumn();
            displayNameColumn = new DataGridViewTextBoxColumn();
            accountColumn = new DataGridViewTextBoxColumn();
            tabControlMembers.SuspendLayout();
            tabPageUsers.SuspendLayout();
            ((ISupportInitialize) dataGridViewUsers).BeginInit();
            ((ISupportInitialize) securityMemberBindingSource).BeginInit();
            panelUserButtons.SuspendLayout();
            tabPagePermissions.SuspendLayout();
            panelButtons.SuspendLayout();
            tabControlRules.SuspendLayout();
            tabPageRules.SuspendLayout();
            ((ISupportInitialize) dataGridViewRules).BeginInit();
            ((ISupportInitialize) rulePermissionBindingSource).BeginInit();
            panelRuleButtons.SuspendLayout();
            ((ISupportInitialize) splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // tabControlMembers
            // 
            tabControlMembers.Controls.Add(tabPageUsers);
            tabControlMembers.Controls.Add(tabPagePermissions);
            tabControlMembers.Dock = DockStyle.Fill;
            tabControlMembers.Location = new Point(6, 0);
            tabControlMembers.Name = EmbeddedStringReader.ReadInternedString(18541);
            tabControlMembers.SelectedIndex = 0;
            tabControlMembers.Size = new Size(612, 215);
            tabControlMembers.TabIndex = 0;
            // 
            // tabPageUsers
            // 
            tabPageUsers.Controls.Add(dataGridViewUsers);
            tabPageUsers.Controls.Add(panelUserButtons);
            tabPageUsers.Location = new Point(4, 22);
            tabPageUsers.Name = EmbeddedStringReader.ReadInternedString(18564);
            tabPageUsers.Padding = new Padding(3);
            tabPageUsers.Size = new Size(604, 189);
            tabPageUsers.TabIndex = 0;
            tabPageUsers.Text = EmbeddedStringReader.ReadInternedString(18593);
            tabPageUsers.UseVisualStyleBackColor = true;
            // 
            // dataGridViewUsers
            // 
            dataGridViewUsers.AllowUserToAddRows = false;
            dataGridViewUsers.AllowUserToDeleteRows = false;
            dataGridViewUsers.AllowUserToResizeColumns = false;
            dataGridViewUsers.AllowUserToResizeRows = false;
            dataGridViewUsers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewUsers.BackgroundColor = SystemColors.Window;
            dataGridViewUsers.BorderStyle = BorderStyle.None;
            dataGridViewUsers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewUsers.Columns.AddRange(new DataGridViewColumn[] {
                userImageColumn,
                userDisplayNameColumn,
                userNameColumn});
            dataGridViewUsers.DataSource = securityMemberBindingSource;
            dataGridViewUsers.Dock = DockStyle.Fill;
            dataGridViewUsers.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridViewUsers.Location = new Point(3, 3);
            dataGridViewUsers.MultiSelect = false;
            dataGridViewUsers.Name = EmbeddedStringReader.ReadInternedString(18608);
            dataGridViewUsers.ReadOnly = true;
            dataGridViewUsers.RowHeadersVisible = false;
            dataGridViewUsers.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewUsers.ScrollBars = ScrollBars.Vertical;
            dataGridViewUsers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewUsers.Size = new Size(504, 183);
            dataGridViewUsers.TabIndex = 0;
            dataGridViewUsers.VirtualMode = true;
            dataGridViewUsers.CellValueNeeded += DataGridViewUsersCellValueNeeded;
            // 
            // userImageColumn
            // 
            userImageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            userImageColumn.FillWeight = 20F;
            userImageColumn.HeaderText = "";
            userImageColumn.MinimumWidth = 24;
            userImageColumn.Name = EmbeddedStringReader.ReadInternedString(18647);
            userImageColumn.ReadOnly = true;
            userImageColumn.Resizable = DataGridViewTriState.False;
            userImageColumn.Width = 24;
            // 
            // userDisplayNameColumn
            // 
            userDisplayNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            userDisplayNameColumn.DataPropertyName = EmbeddedStringReader.ReadInternedString(18331);
            userDisplayNameColumn.FillWeight = 60F;
            userDisplayNameColumn.HeaderText = EmbeddedStringReader.ReadInternedString(18680);
            userDisplayNameColumn.MinimumWidth = 100;
            userDisplayNameColumn.Name = EmbeddedStringReader.ReadInternedString(18705);
            userDisplayNameColumn.ReadOnly = true;
            // 
            // userNameColumn
            // 
            userNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            userNameColumn.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            userNameColumn.FillWeight = 20F;
            userNameColumn.HeaderText = EmbeddedStringReader.ReadInternedString(18761);
            userNameColumn.MinimumWidth = 60;
            userNameColumn.Name = EmbeddedStringReader.ReadInternedString(18776);
            userNameColumn.ReadOnly = true;
            userNameColumn.Width = 100;
            // 
            // securityMemberBindingSource
            // 
            securityMemberBindingSource.DataMember = EmbeddedStringReader.ReadInternedString(18593);
            // 
            // panelUserButtons
            // 
            panelUserButtons.BackColor = SystemColors.Window;
            panelUserButtons.Controls.Add(buttonRemoveUser);
            panelUserButtons.Controls.Add(buttonAddUser);
            panelUserButtons.Dock = DockStyle.Right;
            panelUserButtons.Location = new Point(507, 3);
            panelUserButtons.Name = EmbeddedStringReader.ReadInternedString(18811);
            panelUserButtons.Padding = new Padding(6, 0, 0, 0);
            panelUserButtons.Size = new Size(94, 183);
            panelUserButtons.TabIndex = 1;
            // 
            // buttonRemoveUser
            // 
            buttonRemoveUser.Dock = DockStyle.Top;
            buttonRemoveUser.Image = Resources.RemoveIcon;
            buttonRemoveUser.ImageAlign = ContentAlignment.MiddleLeft;
            buttonRemoveUser.Location = new Point(6, 30);
            buttonRemoveUser.Name = EmbeddedStringReader.ReadInternedString(18824);
            buttonRemoveUser.Padding = new Padding(4, 0, 0, 0);
            buttonRemoveUser.Size = new Size(88, 30);
            buttonRemoveUser.TabIndex = 1;
            buttonRemoveUser.Text = EmbeddedStringReader.ReadInternedString(8368);
            buttonRemoveUser.TextAlign = ContentAlignment.MiddleRight;
            buttonRemoveUser.UseVisualStyleBackColor = true;
            buttonRemoveUser.Click += ButtonRemoveUserClick;
            // 
            // buttonAddUser
            // 
            buttonAddUser.Dock = DockStyle.Top;
            buttonAddUser.Image = Resources.AddIcon;
            buttonAddUser.ImageAlign = ContentAlignment.MiddleLeft;
            buttonAddUser.Location = new Point(6, 0);
            buttonAddUser.Name = EmbeddedStringReader.ReadInternedString(18861);
            buttonAddUser.Padding = new Padding(4, 0, 0, 0);
            buttonAddUser.Size = new Size(88, 30);
            buttonAddUser.TabIndex = 0;
            buttonAddUser.Text = EmbeddedStringReader.ReadInternedString(1149);
            buttonAddUser.TextAlign = ContentAlignment.MiddleRight;
            buttonAddUser.UseVisualStyleBackColor = true;
            buttonAddUser.Click += ButtonAddUserClick;
            // 
            // tabPagePermissions
            // 
            tabPagePermissions.Controls.Add(cbPermissions);
            tabPagePermissions.Location = new Point(4, 22);
            tabPagePermissions.Name = EmbeddedStringReader.ReadInternedString(18892);
            tabPagePermissions.Padding = new Padding(3);
            tabPagePermissions.Size = new Size(604, 189);
            tabPagePermissions.TabIndex = 1;
            tabPagePermissions.Text = EmbeddedStringReader.ReadInternedString(18929);
            tabPagePermissions.UseVisualStyleBackColor = true;
            // 
            // cbPermissions
            // 
            cbPermissions.Dock = DockStyle.Fill;
            cbPermissions.FormattingEnabled = true;
            cbPermissions.Location = new Point(3, 3);
            cbPermissions.Name = EmbeddedStringReader.ReadInternedString(18952);
            cbPermissions.Size = new Size(598, 183);
            cbPermissions.TabIndex = 0;
            // 
            // panelButtons
            // 
            panelButtons.CausesValidation = false;
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Location = new Point(0, 401);
            panelButtons.Name = EmbeddedStringReader.ReadInternedString(19003);
            panelButtons.Size = new Size(624, 40);
            panelButtons.TabIndex = 1;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(537, 9);
            buttonCancel.Name = EmbeddedStringReader.ReadInternedString(17270);
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = Resources.CancelText;
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Location = new Point(456, 9);
            buttonOk.Name = EmbeddedStringReader.ReadInternedString(17253);
            buttonOk.Size = new Size(75, 23);
            buttonOk.TabIndex = 0;
            buttonOk.Text = Resources.OkText;
            buttonOk.UseVisualStyleBackColor = true;
            // 
            // tabControlRules
            // 
            tabControlRules.Controls.Add(tabPageRules);
            tabControlRules.Dock = DockStyle.Fill;
            tabControlRules.Location = new Point(6, 6);
            tabControlRules.Name = EmbeddedStringReader.ReadInternedString(19074);
            tabControlRules.SelectedIndex = 0;
            tabControlRules.Size = new Size(612, 174);
            tabControlRules.TabIndex = 0;
            // 
            // tabPageRules
            // 
            tabPageRules.Controls.Add(dataGridViewRules);
            tabPageRules.Controls.Add(panelRuleButtons);
            tabPageRules.Location = new Point(4, 22);
            tabPageRules.Name = EmbeddedStringReader.ReadInternedString(19097);
            tabPageRules.Padding = new Padding(3);
            tabPageRules.Size = new Size(604, 148);
            tabPageRules.TabIndex = 0;
            tabPageRules.Text = EmbeddedStringReader.ReadInternedString(28607);
            tabPageRules.UseVisualStyleBackColor = true;
            // 
            // dataGridViewRules
            // 
            dataGridViewRules.AllowUserToAddRows = false;
            dataGridViewRules.AllowUserToDeleteRows = false;
            dataGridViewRules.AllowUserToResizeColumns = false;
            dataGridViewRules.AllowUserToResizeRows = false;
            dataGridViewRules.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewRules.BackgroundColor = SystemColors.Window;
            dataGridViewRules.BorderStyle = BorderStyle.None;
            dataGridViewRules.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewRules.Columns.AddRange(new DataGridViewColumn[] {
                ruleImageColumn,
                ruleNameColumn});
            dataGridViewRules.DataSource = rulePermissionBindingSource;
            dataGridViewRules.Dock = DockStyle.Fill;
            dataGridViewRules.Location = new Point(3, 3);
            dataGridViewRules.MultiSelect = false;
            dataGridViewRules.Name = EmbeddedStringReader.ReadInternedString(19149);
            dataGridViewRules.RowHeadersVisible = false;
            dataGridViewRules.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewRules.ScrollBars = ScrollBars.Vertical;
            dataGridViewRules.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewRules.Size = new Size(504, 142);
            dataGridViewRules.TabIndex = 0;
            dataGridViewRules.RowsAdded += DataGridViewRulesRowsAdded;
            dataGridViewRules.SelectionChanged += DataGridViewRulesSelectionChanged;
            // 
            // ruleImageColumn
            // 
            ruleImageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ruleImageColumn.FillWeight = 20F;
            ruleImageColumn.HeaderText = "";
            ruleImageColumn.Image = Resources.RuleIcon;
            ruleImageColumn.Name = EmbeddedStringReader.ReadInternedString(19184);
            ruleImageColumn.ReadOnly = true;
            ruleImageColumn.Resizable = DataGridViewTriState.False;
            ruleImageColumn.Width = 24;
            // 
            // ruleNameColumn
            // 
            ruleNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ruleNameColumn.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            ruleNameColumn.FillWeight = 80F;
            ruleNameColumn.HeaderText = EmbeddedStringReader.ReadInternedString(18752);
            ruleNameColumn.MinimumWidth = 100;
            ruleNameColumn.Name = EmbeddedStringReader.ReadInternedString(19213);
            // 
            // rulePermissionBindingSource
            // 
            rulePermissionBindingSource.DataMember = EmbeddedStringReader.ReadInternedString(19242);
            // 
            // panelRuleButtons
            // 
            panelRuleButtons.BackColor = SystemColors.Window;
            panelRuleButtons.Controls.Add(buttonRemoveRole);
            panelRuleButtons.Controls.Add(buttonAddRole);
            panelRuleButtons.Dock = DockStyle.Right;
            panelRuleButtons.Location = new Point(507, 3);
            panelRuleButtons.Name = EmbeddedStringReader.ReadInternedString(19255);
            panelRuleButtons.Padding = new Padding(6, 0, 0, 0);
            panelRuleButtons.Size = new Size(94, 142);
            panelRuleButtons.TabIndex = 1;
            // 
            // buttonRemoveRole
            // 
            buttonRemoveRole.Dock = DockStyle.Top;
            buttonRemoveRole.Image = Resources.RemoveIcon;
            buttonRemoveRole.ImageAlign = ContentAlignment.MiddleLeft;
            buttonRemoveRole.Location = new Point(6, 30);
            buttonRemoveRole.Name = EmbeddedStringReader.ReadInternedString(19268);
            buttonRemoveRole.Padding = new Padding(4, 0, 0, 0);
            buttonRemoveRole.Size = new Size(88, 30);
            buttonRemoveRole.TabIndex = 1;
            buttonRemoveRole.Text = EmbeddedStringReader.ReadInternedString(8368);
            buttonRemoveRole.TextAlign = ContentAlignment.MiddleRight;
            buttonRemoveRole.UseVisualStyleBackColor = true;
            buttonRemoveRole.Click += ButtonRemoveRoleClick;
            // 
            // buttonAddRole
            // 
            buttonAddRole.Dock = DockStyle.Top;
            buttonAddRole.Image = Resources.AddIcon;
            buttonAddRole.ImageAlign = ContentAlignment.MiddleLeft;
            buttonAddRole.Location = new Point(6, 0);
            buttonAddRole.Name = EmbeddedStringReader.ReadInternedString(19301);
            buttonAddRole.Padding = new Padding(4, 0, 0, 0);
            buttonAddRole.Size = new Size(88, 30);
            buttonAddRole.TabIndex = 0;
            buttonAddRole.Text = EmbeddedStringReader.ReadInternedString(1149);
            buttonAddRole.TextAlign = ContentAlignment.MiddleRight;
            buttonAddRole.UseVisualStyleBackColor = true;
            buttonAddRole.Click += ButtonAddRoleClick;
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Name = EmbeddedStringReader.ReadInternedString(19328);
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(tabControlRules);
            splitContainer.Panel1.Padding = new Padding(6, 6, 6, 0);
            splitContainer.Panel1MinSize = 100;
            splitContainer.Panel2.Controls.Add(tabControlMembers);
            splitContainer.Panel2.Padding = new Padding(6, 0, 6, 0);
            splitContainer.Panel2MinSize = 100;
            splitContainer.Size = new Size(624, 401);
            splitContainer.SplitterDistance = 180;
            splitContainer.SplitterWidth = 6;
            splitContainer.TabIndex = 0;
            // 
            // nameColumn
            // 
            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameColumn.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            nameColumn.FillWeight = 80F;
            nameColumn.HeaderText = EmbeddedStringReader.ReadInternedString(18752);
            nameColumn.MinimumWidth = 100;
            nameColumn.Name = EmbeddedStringReader.ReadInternedString(19357);
            // 
            // displayNameColumn
            // 
            displayNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            displayNameColumn.DataPropertyName = EmbeddedStringReader.ReadInternedString(18331);
            displayNameColumn.FillWeight = 60F;
            displayNameColumn.HeaderText = EmbeddedStringReader.ReadInternedString(18680);
            displayNameColumn.MinimumWidth = 100;
            displayNameColumn.Name = EmbeddedStringReader.ReadInternedString(19410);
            displayNameColumn.ReadOnly = true;
            // 
            // accountColumn
            // 
            accountColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            accountColumn.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            accountColumn.FillWeight = 20F;
            accountColumn.HeaderText = EmbeddedStringReader.ReadInternedString(18761);
            accountColumn.MinimumWidth = 60;
            accountColumn.Name = EmbeddedStringReader.ReadInternedString(19463);
            accountColumn.ReadOnly = true;
            accountColumn.Width = 100;
            // 
            // RulePermissionForm
            // 
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(624, 441);
            Controls.Add(splitContainer);
            Controls.Add(panelButtons);
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(640, 480);
            Name = EmbeddedStringReader.ReadInternedString(28628);
            Padding = new Padding(3);
            Text = EmbeddedStringReader.ReadInternedString(28661);
            FormClosing += RulePermissionFormFormClosing;
            tabControlMembers.ResumeLayout(false);
            tabPageUsers.ResumeLayout(false);
            ((ISupportInitialize) dataGridViewUsers).EndInit();
            ((ISupportInitialize) securityMemberBindingSource).EndInit();
            panelUserButtons.ResumeLayout(false);
            tabPagePermissions.ResumeLayout(false);
            panelButtons.ResumeLayout(false);
            tabControlRules.ResumeLayout(false);
            tabPageRules.ResumeLayout(false);
            ((ISupportInitialize) dataGridViewRules).EndInit();
            ((ISupportInitialize) rulePermissionBindingSource).EndInit();
            panelRuleButtons.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize) splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
