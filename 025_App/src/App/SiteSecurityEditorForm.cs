/*
 * Dialog for editing one site's security configuration: a list of groups on the left, and the
 * selected group's members and permissions on the right. The constructor binds GroupsBindingSource
 * to the configuration. Selecting a group rebinds MembersBindingSource to that group and rebuilds
 * the permission checklist from its Permissions. Ticking or unticking a box writes straight into
 * that list, and dependent permissions follow because SetPermissionChecked re-enters the ItemCheck
 * handler. Edits change the bound objects directly, and Defaults swaps in a new configuration, so
 * callers read the result from SecurityConfig rather than from the object they passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Mmc;
using LordeTro.Forms;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.MMC.ViewModels;
using LordeTro.Forms.Forms;
using LordeTro.XtraBanner.MMC.Models;
using Properties = LordeTro.XtraBanner.MMC.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Infrastructure;

namespace App
{
    internal class SiteSecurityEditorForm : Form
    {
        #region Fields
        /// <summary>
        /// Site id for this dialog; it fills the title and is passed to the search-scope lookup and
        /// the member searcher.
        /// </summary>
        private readonly string _uniqueId;
        #endregion

        #region  Constructors
        internal SiteSecurityEditorForm(SiteSecurityConfiguration mySecurityConfig, string uniqueId, bool readOnly)
        {
            InitializeComponent();

            Text = string.Format(StringResources.Sites_SitePermissions_Title, uniqueId);
            _uniqueId = uniqueId;
            HelpRequested +=
                new HelpEventHandler(SitePermissions_HelpRequested);
            // The grid binds only once DataSource is set here, because the designer leaves it
            // empty; with DataMember "Groups" it shows SecurityConfig.Groups.
            SecurityConfig = mySecurityConfig;
            GroupsBindingSource.DataSource = SecurityConfig;

            // Read-only mode disables every editing control, OK included, so the dialog can then
            // only be left with Cancel or by closing it; dgvMembers is already read-only from the
            // designer.
            if (readOnly)
            {
                cmdAddGroup.Enabled = false;
                cmdDeleteGroup.Enabled = false;
                cmdAddMembers.Enabled = false;
                cmdDeleteMembers.Enabled = false;
                cmdOk.Enabled = false;
                cmdDefaults.Enabled = false;
                dgvGroups.ReadOnly = true;
                clbPermissions.Enabled = false;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter is private because only the Defaults button replaces the instance.
        /// </summary>
        internal SiteSecurityConfiguration SecurityConfig { get; private set; }
        #endregion

        #region  Events & Event Handlers

        private void dgvGroups_SelectionChanged(object sender, EventArgs e)
        {
            // Detach the handler while the list is refilled. Adding items with a checked state
            // would otherwise raise ItemCheck and write back into the group's Permissions.
            this.clbPermissions.ItemCheck -= this.clbPermissions_ItemCheck;

            clbPermissions.Items.Clear();
            // With no group selected, or more than one, the checklist stays empty and the members
            // grid keeps its previous source.
            if (dgvGroups.SelectedRows.Count != 1)
                return;

            var group = dgvGroups.SelectedRows[0].DataBoundItem as SiteSecurityGroup;
            // MembersBindingSource has DataMember "Members", so pointing it at the group shows
            // group.Members in dgvMembers.
            MembersBindingSource.DataSource = group;
            clbPermissions.Items.Clear();
            // Adds one item per enum value in declaration order, each checked when the group
            // already holds it. Item indices therefore match enum order, and the ItemCheck handler
            // relies on that when it reads e.Index.
            foreach (SitePermission permission in Enum.GetValues(typeof(SitePermission)))
            {
                clbPermissions.Items.Add(new SitePermissionViewModel(permission), group.Permissions.Contains(permission));
            }
            // DisplayName on SitePermissionViewModel supplies the text shown for each item.
            clbPermissions.DisplayMember = "DisplayName";

            this.clbPermissions.ItemCheck += this.clbPermissions_ItemCheck;
        }

        /// <summary>
        /// ItemCheck fires before the box changes, so e.NewValue is the state being applied. Calls
        /// to SetPermissionChecked re-enter this handler for each dependent permission, which keeps
        /// Permissions and the boxes in step.
        /// </summary>
        private void clbPermissions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (dgvGroups.SelectedRows.Count != 1)
                return;

            var group = dgvGroups.SelectedRows[0].DataBoundItem as SiteSecurityGroup;
            if (group == null)
                return;

            // The item's view model gives the permission being changed; the group's list has not
            // been updated yet at this point.
            var permit = ((SitePermissionViewModel) clbPermissions.Items[e.Index]).Permission;
            if (permit == SitePermission.Connect)
            {
                // Connect can never be unticked. Forcing NewValue keeps it checked whatever the
                // user does.
                e.NewValue = CheckState.Checked;

                return;
            }

            if (e.NewValue == CheckState.Checked)
            {
                if (!group.Permissions.Contains(permit))
                    group.Permissions.Add(permit);

                // Each of these needs both rule lists. Ticking one ticks ShowRulesList and
                // ShowSignatureRules through the handler.
                if (permit == SitePermission.ShowSiteConfig ||
                    permit == SitePermission.ModifySiteConfig ||
                    permit == SitePermission.ModifyPermissions ||
                    permit == SitePermission.ShowConnections ||
                    permit == SitePermission.ModifyRule ||
                    permit == SitePermission.DeleteRule)
                {
                    if (!group.Permissions.Contains(SitePermission.ShowRulesList))
                        SetPermissionChecked(SitePermission.ShowRulesList, true);

                    if (!group.Permissions.Contains(SitePermission.ShowSignatureRules))
                        SetPermissionChecked(SitePermission.ShowSignatureRules, true);
                }
                // Modifying the configuration or the security also needs ShowSiteConfig. For
                // example, ticking ModifySiteConfig ticks the two rule lists first, then ShowSiteConfig.
                if (permit == SitePermission.ModifySiteConfig ||
                    permit == SitePermission.ModifyPermissions)
                {
                    if (!group.Permissions.Contains(SitePermission.ShowSiteConfig))
                    {
                        SetPermissionChecked(SitePermission.ShowSiteConfig, true);
                        return;
                    }
                }
            }
            else
            {
                // The permission is removed only if present, so unticking a permission the group
                // never held changes nothing in the list.
                if (group.Permissions.Contains(permit))
                {
                    group.Permissions.Remove(permit);
                }

                // Unticking either browse permission unticks everything that depends on it. Each
                // SetPermissionChecked call re-enters the handler, so the cascades below run again for
                // every item.
                if (permit == SitePermission.ShowRulesList ||
                    permit == SitePermission.ShowSignatureRules)
                {
                    SetPermissionChecked(SitePermission.ShowSiteConfig, false);
                    SetPermissionChecked(SitePermission.ModifySiteConfig, false);
                    SetPermissionChecked(SitePermission.ModifyPermissions, false);
                    SetPermissionChecked(SitePermission.ShowConnections, false);
                    SetPermissionChecked(SitePermission.ModifyRule, false);
                    SetPermissionChecked(SitePermission.DeleteRule, false);
                }
                // Unticking ShowSiteConfig unticks the two that need it, the reverse of the rule above.
                if (permit == SitePermission.ShowSiteConfig)
                {
                    SetPermissionChecked(SitePermission.ModifySiteConfig, false);
                    SetPermissionChecked(SitePermission.ModifyPermissions, false);
                }
            }
        }

        /// <summary>
        /// Sets the box for one permission, and through ItemCheck its entry in the group's Permissions.
        /// An item already in the wanted state is left alone, which ends the recursion. A
        /// permission with no item is ignored.
        /// </summary>
        private void SetPermissionChecked(SitePermission permission, bool isChecked)
        {
            // Scans the list in order and stops at the first item for the permission: break when
            // it is already in the wanted state, return after setting it.
            var idx = 0;
            while (idx < clbPermissions.Items.Count)
            {
                var viewModel = clbPermissions.Items[idx] as SitePermissionViewModel;
                if (viewModel != null)
                {
                    if (viewModel.Permission == permission)
                    {
                        if (clbPermissions.GetItemChecked(idx) == isChecked)
                            break;

                        // SetItemChecked raises ItemCheck, and that handler, not this method, adds
                        // or removes the permission in the group's list and runs any further
                        // cascade.
                        clbPermissions.SetItemChecked(idx, isChecked);
                        return;
                    }
                }
                idx += 1;
            }
        }

        private void cmdDeleteGroup_Click(object sender, EventArgs e)
        {
            if (dgvGroups.SelectedRows.Count != 1)
            {
                return;
            }

            var group = dgvGroups.SelectedRows[0].DataBoundItem as SiteSecurityGroup;
            if (group == null)
            {
                return;
            }

            // Removing through the binding source takes the group out of SecurityConfig.Groups.
            // The grid's selection then moves, and SelectionChanged refreshes the right-hand side.
            GroupsBindingSource.Remove(group);
        }

        private void cmdAddGroup_Click(object sender, EventArgs e)
        {
            var group = new SiteSecurityGroup(StringResources.Sites_SitePermissions_NewGroup);
            // These three are added straight to the list, so no ItemCheck cascade runs for them;
            // the boxes show them when the row is selected.
            group.Permissions.Add(SitePermission.ShowRulesList);
            group.Permissions.Add(SitePermission.ShowSignatureRules);
            group.Permissions.Add(SitePermission.ModifySiteConfig);
            GroupsBindingSource.Add(group);
        }

        private void dgvGroups_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Selecting the first row of each added batch makes a newly added group the current
            // one, which raises SelectionChanged and fills its checklist.
            dgvGroups.Rows[e.RowIndex].Selected = true;
        }

        #region  dgvMembers
        private void cmdDeleteMembers_Click(object sender, EventArgs e)
        {
            // A group must be selected as well, since the members grid shows the selected group's
            // list.
            if (dgvGroups.SelectedRows.Count != 1 || dgvMembers.SelectedRows.Count != 1)
                return;

            var member = dgvMembers.SelectedRows[0].DataBoundItem as SecurityMember;
            if (member == null)
                return;

            // The binding source is bound to the group's Members, so this removes the member from
            // that group.
            MembersBindingSource.Remove(member);
        }

        private void cmdAddMembers_Click(object sender, EventArgs e)
        {
            if (dgvGroups.SelectedRows.Count != 1)
                return;

            var group = dgvGroups.SelectedRows[0].DataBoundItem as SiteSecurityGroup;
            if (group == null)
                return;

            try
            {
                // The search scopes offered in the picker come from the site identified by
                // _uniqueId.
                IEnumerable<string> names = ConfigurationPointProxy.ClientProxy.GetSearchScopes(this._uniqueId);
                IObjectSearcher uniqueIdSearcher = new RemoteObjectSearcher(false, this._uniqueId, UniqueIdFormat.DomainBackSlashLoginName, null, "", 0);
                // GetObjects opens the search dialog owned by this form; each returned item
                // becomes a member unless one of the checks below skips it.
                foreach (var item in ObjectSearchForm.GetObjects(this, uniqueIdSearcher, true, names))
                {
                    var model = new
                    {
                        UniqueId = item.DisplayName,
                        AdUri = item.Id
                    };
                    // Results with an empty display name are skipped.
                    if (model.UniqueId == string.Empty)
                        continue;
                    // Duplicates are matched on Name. For example, when a group already has a
                    // member named X, a result whose DisplayName is X is not added again.
                    if (group.Members.Any(m => m.Name == model.UniqueId))
                        continue;
                    MemberType memberType;
                    // Any result type other than user or group is stored as a user.
                    if (item.Type == ObjectClasses.User)
                        memberType = MemberType.User;
                    else if (item.Type == ObjectClasses.Group)
                        memberType = MemberType.Group;
                    else
                        memberType = MemberType.User;

                    var newMember = new SecurityMember(memberType, model.UniqueId, model.AdUri);
                    // Adding through MembersBindingSource appends to the selected group's Members
                    // list.
                    MembersBindingSource.Add(newMember);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup, the dialog or the adding is logged and shown. Members
                // added before the failure stay in the group.
                Logger.Instance.WriteException(ex, StringResources.Sites_SitePermissions_CommittingWPacks,
                    EventSeverity.Error);
                MessageBox.Show(ex.Message, StringResources.Sites_SitePermissions_CommittingWPacks,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The members grid runs in virtual mode. Only the image column is computed here, from the
        /// bound SecurityMember; the two text columns come from DataPropertyName binding.
        /// </summary>
        private void dgvMembers_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Negative row indices are header cells and get no value.
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex == colMemberImage.Index)
                {
                    var member = dgvMembers.Rows[e.RowIndex].DataBoundItem as SecurityMember;
                    e.Value = MemberImages.GetImage(member);
                }
            }
        }

        #endregion

        private void cmdDefaults_Click(object sender, EventArgs e)
        {
            // The second button, No, is the default, so pressing Enter keeps the current
            // configuration.
            if (MessageBox.Show(StringResources.Sites_SitePermissions_ResetDefaults, Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // SiteSecurityConfiguration(true) builds a fresh configuration, and rebinding the
                // groups grid to it drops every edit made so far, including edits already in the
                // caller's original object.
                SecurityConfig = new SiteSecurityConfiguration(true);
                GroupsBindingSource.DataSource = SecurityConfig;
            }
        }

        private void SitePermissions_HelpRequested(object sender
            , HelpEventArgs hlpevent)
        {

            var topic = StringResources.Help_TopicFile;
            // Index 1 is the Permissions tab. It appends a topic to the base topic file name;
            // every other tab opens the base topic alone.
            if (tabControl1.SelectedIndex == 1)
            {
                topic = topic + StringResources.Help_HelpTopic_Security_Permissions;
            }

            Help.ShowHelp(this, StringResources.Help_HelpFile, HelpNavigator.Topic, topic);
            // Marking the event handled stops the request from being passed on to parent controls.
            hlpevent.Handled = true;
        }

        #endregion

        #region Designer

        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabMembers;
        private Panel pnlButtons;
        private Button cmdCancel;
        private Button cmdOk;
        private TabPage tabPermissions;
        private Panel pnlMemberButtons;
        private Button cmdDeleteMembers;
        private Button cmdAddMembers;
        private TabControl tabControlGroups;
        private TabPage tabGroups;
        private Panel pnlGroupButtons;
        private Button cmdDeleteGroup;
        private Button cmdAddGroup;
        private DataGridView dgvGroups;
        private DataGridView dgvMembers;
        private CheckedListBox clbPermissions;
        /// <summary>
        /// DataMember "Groups" from the designer means any object assigned as DataSource must
        /// expose a Groups list.
        /// </summary>
        private BindingSource GroupsBindingSource;
        /// <summary>
        /// DataMember "Members" from the designer means the DataSource must be a group exposing a
        /// Members list.
        /// </summary>
        private BindingSource MembersBindingSource;
        private DataGridViewImageColumn colGroupImage;
        private DataGridViewTextBoxColumn colGroupName;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private SplitContainer splitContainer1;
        /// <summary>
        /// The column has no DataPropertyName; its images come only from
        /// dgvMembers_CellValueNeeded.
        /// </summary>
        private DataGridViewImageColumn colMemberImage;
        private DataGridViewTextBoxColumn colMemberDisplayName;
        private DataGridViewTextBoxColumn colMemberName;
        private Button cmdDefaults;

        /// <summary>
        /// The container also holds both binding sources, so disposing it releases them with the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. A split container holds the groups tab on the left and the Members
        /// and Permissions tabs on the right, with the OK, Cancel and Defaults buttons in a bottom
        /// panel. It also wires the grid and button events that the handlers above rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tabControl1 = new TabControl();
            this.tabMembers = new TabPage();
            this.dgvMembers = new DataGridView();
            this.colMemberImage = new DataGridViewImageColumn();
            this.colMemberDisplayName = new DataGridViewTextBoxColumn();
            this.colMemberName = new DataGridViewTextBoxColumn();
            this.MembersBindingSource = new BindingSource(this.components);
            this.pnlMemberButtons = new Panel();
            this.cmdDeleteMembers = new Button();
            this.cmdAddMembers = new Button();
            this.tabPermissions = new TabPage();
            this.clbPermissions = new CheckedListBox();
            this.pnlButtons = new Panel();
            this.cmdDefaults = new Button();
            this.cmdCancel = new Button();
            this.cmdOk = new Button();
            this.tabControlGroups = new TabControl();
            this.tabGroups = new TabPage();
            this.dgvGroups = new DataGridView();
            this.colGroupImage = new DataGridViewImageColumn();
            this.colGroupName = new DataGridViewTextBoxColumn();
            this.GroupsBindingSource = new BindingSource(this.components);
            this.pnlGroupButtons = new Panel();
            this.cmdDeleteGroup = new Button();
            this.cmdAddGroup = new Button();
            this.splitContainer1 = new SplitContainer();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.tabControl1.SuspendLayout();
            this.tabMembers.SuspendLayout();
            ((ISupportInitialize)(this.dgvMembers)).BeginInit();
            ((ISupportInitialize)(this.MembersBindingSource)).BeginInit();
            this.pnlMemberButtons.SuspendLayout();
            this.tabPermissions.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.tabControlGroups.SuspendLayout();
            this.tabGroups.SuspendLayout();
            ((ISupportInitialize)(this.dgvGroups)).BeginInit();
            ((ISupportInitialize)(this.GroupsBindingSource)).BeginInit();
            this.pnlGroupButtons.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabMembers);
            this.tabControl1.Controls.Add(this.tabPermissions);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(452, 415);
            this.tabControl1.TabIndex = 0;
            // 
            // tabMembers
            // 
            this.tabMembers.Controls.Add(this.dgvMembers);
            this.tabMembers.Controls.Add(this.pnlMemberButtons);
            this.tabMembers.Location = new Point(4, 22);
            this.tabMembers.Name = "tabMembers";
            this.tabMembers.Padding = new Padding(3);
            this.tabMembers.Size = new Size(444, 389);
            this.tabMembers.TabIndex = 0;
            this.tabMembers.Text = "Members";
            this.tabMembers.UseVisualStyleBackColor = true;
            // 
            // dgvMembers
            // 
            this.dgvMembers.AllowUserToAddRows = false;
            this.dgvMembers.AllowUserToDeleteRows = false;
            this.dgvMembers.AllowUserToResizeColumns = false;
            this.dgvMembers.AllowUserToResizeRows = false;
            this.dgvMembers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvMembers.BackgroundColor = SystemColors.Window;
            this.dgvMembers.BorderStyle = BorderStyle.None;
            this.dgvMembers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMembers.Columns.AddRange(new DataGridViewColumn[] {
                this.colMemberImage,
                this.colMemberDisplayName,
                this.colMemberName});
            this.dgvMembers.DataSource = this.MembersBindingSource;
            this.dgvMembers.Dock = DockStyle.Fill;
            this.dgvMembers.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgvMembers.Location = new Point(3, 3);
            this.dgvMembers.MultiSelect = false;
            this.dgvMembers.Name = "dgvMembers";
            this.dgvMembers.ReadOnly = true;
            this.dgvMembers.RowHeadersVisible = false;
            this.dgvMembers.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvMembers.ScrollBars = ScrollBars.Vertical;
            this.dgvMembers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvMembers.Size = new Size(438, 353);
            this.dgvMembers.TabIndex = 0;
            this.dgvMembers.VirtualMode = true;
            this.dgvMembers.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dgvMembers_CellValueNeeded);
            // 
            // colMemberImage
            // 
            this.colMemberImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.colMemberImage.FillWeight = 20F;
            this.colMemberImage.HeaderText = "";
            this.colMemberImage.MinimumWidth = 20;
            this.colMemberImage.Name = "colMemberImage";
            this.colMemberImage.ReadOnly = true;
            this.colMemberImage.Resizable = DataGridViewTriState.False;
            this.colMemberImage.Width = 20;
            // 
            // colMemberDisplayName
            // 
            this.colMemberDisplayName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colMemberDisplayName.DataPropertyName = "DisplayName";
            this.colMemberDisplayName.FillWeight = 100F;
            this.colMemberDisplayName.HeaderText = "Display Name";
            this.colMemberDisplayName.MinimumWidth = 100;
            this.colMemberDisplayName.Name = "colMemberDisplayName";
            this.colMemberDisplayName.ReadOnly = true;
            // 
            // colMemberName
            // 
            this.colMemberName.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.colMemberName.DataPropertyName = "Name";
            this.colMemberName.FillWeight = 60F;
            this.colMemberName.HeaderText = "Account";
            this.colMemberName.MinimumWidth = 80;
            this.colMemberName.Name = "colMemberName";
            this.colMemberName.ReadOnly = true;
            this.colMemberName.Width = 150;
            // 
            // MembersBindingSource
            // 
            this.MembersBindingSource.DataMember = "Members";
            // 
            // pnlMemberButtons
            // 
            this.pnlMemberButtons.BackColor = SystemColors.Window;
            this.pnlMemberButtons.Controls.Add(this.cmdDeleteMembers);
            this.pnlMemberButtons.Controls.Add(this.cmdAddMembers);
            this.pnlMemberButtons.Dock = DockStyle.Bottom;
            this.pnlMemberButtons.Location = new Point(3, 356);
            this.pnlMemberButtons.Name = "pnlMemberButtons";
            this.pnlMemberButtons.Padding = new Padding(0, 4, 0, 0);
            this.pnlMemberButtons.Size = new Size(438, 30);
            this.pnlMemberButtons.TabIndex = 1;
            // 
            // cmdDeleteMembers
            // 
            this.cmdDeleteMembers.Dock = DockStyle.Right;
            this.cmdDeleteMembers.Image = Properties.Resources.Delete16;
            this.cmdDeleteMembers.ImageAlign = ContentAlignment.MiddleLeft;
            this.cmdDeleteMembers.Location = new Point(363, 4);
            this.cmdDeleteMembers.Name = "cmdDeleteMembers";
            this.cmdDeleteMembers.Padding = new Padding(2, 0, 2, 0);
            this.cmdDeleteMembers.Size = new Size(75, 26);
            this.cmdDeleteMembers.TabIndex = 1;
            this.cmdDeleteMembers.Text = "Remove";
            this.cmdDeleteMembers.TextAlign = ContentAlignment.MiddleRight;
            this.cmdDeleteMembers.UseVisualStyleBackColor = true;
            this.cmdDeleteMembers.Click += new EventHandler(this.cmdDeleteMembers_Click);
            // 
            // cmdAddMembers
            // 
            this.cmdAddMembers.Dock = DockStyle.Left;
            this.cmdAddMembers.Image = Properties.Resources.Add16;
            this.cmdAddMembers.ImageAlign = ContentAlignment.MiddleLeft;
            this.cmdAddMembers.Location = new Point(0, 4);
            this.cmdAddMembers.Name = "cmdAddMembers";
            this.cmdAddMembers.Padding = new Padding(2, 0, 2, 0);
            this.cmdAddMembers.Size = new Size(75, 26);
            this.cmdAddMembers.TabIndex = 0;
            this.cmdAddMembers.Text = "Add...";
            this.cmdAddMembers.TextAlign = ContentAlignment.MiddleRight;
            this.cmdAddMembers.UseVisualStyleBackColor = true;
            this.cmdAddMembers.Click += new EventHandler(this.cmdAddMembers_Click);
            // 
            // tabPermissions
            // 
            this.tabPermissions.Controls.Add(this.clbPermissions);
            this.tabPermissions.Location = new Point(4, 22);
            this.tabPermissions.Name = "tabPermissions";
            this.tabPermissions.Padding = new Padding(3);
            this.tabPermissions.Size = new Size(444, 389);
            this.tabPermissions.TabIndex = 1;
            this.tabPermissions.Text = "Permissions";
            this.tabPermissions.UseVisualStyleBackColor = true;
            // 
            // clbPermissions
            // 
            this.clbPermissions.Dock = DockStyle.Fill;
            this.clbPermissions.FormattingEnabled = true;
            this.clbPermissions.Location = new Point(3, 3);
            this.clbPermissions.Name = "clbPermissions";
            this.clbPermissions.Size = new Size(438, 383);
            this.clbPermissions.TabIndex = 0;
            // 
            // pnlButtons
            // 
            this.pnlButtons.AutoSize = true;
            this.pnlButtons.Controls.Add(this.cmdDefaults);
            this.pnlButtons.Controls.Add(this.cmdCancel);
            this.pnlButtons.Controls.Add(this.cmdOk);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Location = new Point(0, 421);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new Size(684, 40);
            this.pnlButtons.TabIndex = 1;
            // 
            // cmdDefaults
            // 
            this.cmdDefaults.Location = new Point(12, 8);
            this.cmdDefaults.Margin = new Padding(3);
            this.cmdDefaults.Name = "cmdDefaults";
            this.cmdDefaults.Size = new Size(90, 25);
            this.cmdDefaults.TabIndex = 0;
            this.cmdDefaults.Text = "Defaults";
            this.cmdDefaults.UseVisualStyleBackColor = true;
            this.cmdDefaults.Click += new EventHandler(this.cmdDefaults_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Location = new Point(597, 8);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new Size(75, 25);
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.Text = StringResources.Common_Cancel;
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // cmdOk
            // 
            this.cmdOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.cmdOk.DialogResult = DialogResult.OK;
            this.cmdOk.Location = new Point(516, 8);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new Size(75, 25);
            this.cmdOk.TabIndex = 1;
            this.cmdOk.Text = StringResources.Common_Ok;
            this.cmdOk.UseVisualStyleBackColor = true;
            // 
            // tabControlGroups
            // 
            this.tabControlGroups.Controls.Add(this.tabGroups);
            this.tabControlGroups.Dock = DockStyle.Fill;
            this.tabControlGroups.Location = new Point(6, 6);
            this.tabControlGroups.Name = "tabControlGroups";
            this.tabControlGroups.SelectedIndex = 0;
            this.tabControlGroups.Size = new Size(214, 415);
            this.tabControlGroups.TabIndex = 0;
            // 
            // tabGroups
            // 
            this.tabGroups.Controls.Add(this.dgvGroups);
            this.tabGroups.Controls.Add(this.pnlGroupButtons);
            this.tabGroups.Location = new Point(4, 22);
            this.tabGroups.Name = "tabGroups";
            this.tabGroups.Padding = new Padding(3);
            this.tabGroups.Size = new Size(206, 389);
            this.tabGroups.TabIndex = 0;
            this.tabGroups.Text = "Groups";
            this.tabGroups.UseVisualStyleBackColor = true;
            // 
            // dgvGroups
            // 
            this.dgvGroups.AllowUserToAddRows = false;
            this.dgvGroups.AllowUserToDeleteRows = false;
            this.dgvGroups.AllowUserToResizeColumns = false;
            this.dgvGroups.AllowUserToResizeRows = false;
            this.dgvGroups.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvGroups.BackgroundColor = SystemColors.Window;
            this.dgvGroups.BorderStyle = BorderStyle.None;
            this.dgvGroups.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvGroups.Columns.AddRange(new DataGridViewColumn[] {
                this.colGroupImage,
                this.colGroupName});
            this.dgvGroups.DataSource = this.GroupsBindingSource;
            this.dgvGroups.Dock = DockStyle.Fill;
            this.dgvGroups.Location = new Point(3, 3);
            this.dgvGroups.MultiSelect = false;
            this.dgvGroups.Name = "dgvGroups";
            this.dgvGroups.RowHeadersVisible = false;
            this.dgvGroups.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvGroups.ScrollBars = ScrollBars.Vertical;
            this.dgvGroups.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvGroups.Size = new Size(200, 353);
            this.dgvGroups.TabIndex = 0;
            this.dgvGroups.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dgvGroups_RowsAdded);
            this.dgvGroups.SelectionChanged += new EventHandler(this.dgvGroups_SelectionChanged);
            // 
            // colGroupImage
            // 
            this.colGroupImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.colGroupImage.FillWeight = 20F;
            this.colGroupImage.HeaderText = "";
            this.colGroupImage.Image = Properties.Resources.Group16;
            this.colGroupImage.Name = "colGroupImage";
            this.colGroupImage.ReadOnly = true;
            this.colGroupImage.Resizable = DataGridViewTriState.False;
            this.colGroupImage.Width = 20;
            // 
            // colGroupName
            // 
            this.colGroupName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colGroupName.DataPropertyName = "Name";
            this.colGroupName.FillWeight = 100F;
            this.colGroupName.HeaderText = "Name";
            this.colGroupName.MinimumWidth = 100;
            this.colGroupName.Name = "colGroupName";
            // 
            // GroupsBindingSource
            // 
            this.GroupsBindingSource.DataMember = "Groups";
            // 
            // pnlGroupButtons
            // 
            this.pnlGroupButtons.BackColor = SystemColors.Window;
            this.pnlGroupButtons.Controls.Add(this.cmdDeleteGroup);
            this.pnlGroupButtons.Controls.Add(this.cmdAddGroup);
            this.pnlGroupButtons.Dock = DockStyle.Bottom;
            this.pnlGroupButtons.Location = new Point(3, 356);
            this.pnlGroupButtons.Name = "pnlGroupButtons";
            this.pnlGroupButtons.Padding = new Padding(0, 4, 0, 0);
            this.pnlGroupButtons.Size = new Size(200, 30);
            this.pnlGroupButtons.TabIndex = 1;
            // 
            // cmdDeleteGroup
            // 
            this.cmdDeleteGroup.Dock = DockStyle.Right;
            this.cmdDeleteGroup.Image = Properties.Resources.Delete16;
            this.cmdDeleteGroup.ImageAlign = ContentAlignment.MiddleLeft;
            this.cmdDeleteGroup.Location = new Point(125, 4);
            this.cmdDeleteGroup.Name = "cmdDeleteGroup";
            this.cmdDeleteGroup.Padding = new Padding(2, 0, 2, 0);
            this.cmdDeleteGroup.Size = new Size(75, 26);
            this.cmdDeleteGroup.TabIndex = 1;
            this.cmdDeleteGroup.Text = "Remove";
            this.cmdDeleteGroup.TextAlign = ContentAlignment.MiddleRight;
            this.cmdDeleteGroup.UseVisualStyleBackColor = true;
            this.cmdDeleteGroup.Click += new EventHandler(this.cmdDeleteGroup_Click);
            // 
            // cmdAddGroup
            // 
            this.cmdAddGroup.Dock = DockStyle.Left;
            this.cmdAddGroup.Image = Properties.Resources.Add16;
            this.cmdAddGroup.ImageAlign = ContentAlignment.MiddleLeft;
            this.cmdAddGroup.Location = new Point(0, 4);
            this.cmdAddGroup.Name = "cmdAddGroup";
            this.cmdAddGroup.Padding = new Padding(2, 0, 2, 0);
            this.cmdAddGroup.Size = new Size(75, 26);
            this.cmdAddGroup.TabIndex = 0;
            this.cmdAddGroup.Text = "Add...";
            this.cmdAddGroup.TextAlign = ContentAlignment.MiddleRight;
            this.cmdAddGroup.UseVisualStyleBackColor = true;
            this.cmdAddGroup.Click += new EventHandler(this.cmdAddGroup_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Vertical;
            this.splitContainer1.Panel1.Controls.Add(this.tabControlGroups);
            this.splitContainer1.Panel1.Padding = new Padding(6, 6, 0, 0);
            this.splitContainer1.Panel1MinSize = 150;
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Padding = new Padding(0, 6, 6, 0);
            this.splitContainer1.Panel2MinSize = 250;
            this.splitContainer1.Size = new Size(684, 421);
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn1.FillWeight = 100F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Name";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 100;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "DisplayName";
            this.dataGridViewTextBoxColumn2.FillWeight = 100F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Display Name";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 100;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn3.FillWeight = 60F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Account";
            this.dataGridViewTextBoxColumn3.MinimumWidth = 80;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 150;
            // 
            // SiteSecurityEditorForm
            // 
            this.AcceptButton = this.cmdOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new Size(684, 461);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.pnlButtons);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(500, 400);
            this.Name = "SiteSecurityEditorForm";
            this.Padding = new Padding(0);
            this.Text = "Site Permissions";
            this.tabControl1.ResumeLayout(false);
            this.tabMembers.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvMembers)).EndInit();
            ((ISupportInitialize)(this.MembersBindingSource)).EndInit();
            this.pnlMemberButtons.ResumeLayout(false);
            this.tabPermissions.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.tabControlGroups.ResumeLayout(false);
            this.tabGroups.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvGroups)).EndInit();
            ((ISupportInitialize)(this.GroupsBindingSource)).EndInit();
            this.pnlGroupButtons.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
