/*
 * A dialog for editing a global security configuration: a grid of groups on top, and tabs below
 * for the selected group's members and permissions. Selecting a group rebinds the member grid and
 * rebuilds the permission checklist from that group. Checking or unchecking a permission writes
 * straight into the group's permission set, and can cascade to related permissions by re-checking
 * other items. Add and remove buttons edit both lists through their binding sources, so every
 * change lands in the shared SecurityConfig. Reset swaps in a fresh configuration, and callers
 * read SecurityConfig once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Forms;
using LordeTro.Mmc;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.Forms.Forms;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;
using LordeTro.XtraBanner.MMC.ViewModels;

namespace App
{
    internal class SecurityPermissionsForm : Form
    {
        /// <summary>
        /// Owns both binding sources, which are created with this container, so they are released
        /// through Dispose.
        /// </summary>
        private IContainer components;
        private TabControl tabControl;
        private TabPage tabPageMembers;
        private Panel panelButtons;
        private Button buttonCancel;
        private Button buttonOK;
        private TabPage tabPagePermissions;
        private Panel panelMemberButtons;
        private Button buttonRemoveMember;
        private Button buttonAddMember;
        private TabControl tabControlGroups;
        private TabPage tabPageGroups;
        private Panel panelGroupButtons;
        private Button buttonRemove;
        private Button buttonAdd;
        /// <summary>
        /// Lists the groups through bindingSource1, and its single selected row drives every other
        /// panel.
        /// </summary>
        private DataGridView dataGridViewTestMembers;
        /// <summary>
        /// Lists the members of the selected group through validationPoliciesBindingSource.
        /// </summary>
        private DataGridView dataGridViewTestDetails;
        /// <summary>
        /// One item per GlobalPermission value, rebuilt on each group selection change.
        /// </summary>
        private CheckedListBox listBoxValidations;
        private BindingSource bindingSource1;
        /// <summary>
        /// Its DataSource is reassigned to the selected group, so adds and removes through it
        /// change that group's member list.
        /// </summary>
        private BindingSource validationPoliciesBindingSource;
        private DataGridViewImageColumn columnGroupImage;
        private DataGridViewTextBoxColumn columnGroupName;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private SplitContainer splitContainer;
        private DataGridViewImageColumn columnMemberImage;
        private DataGridViewTextBoxColumn columnMemberDisplayName;
        private DataGridViewTextBoxColumn columnMemberName;
        private Button buttonReset;
        /// <summary>
        /// Rebound in DataGridViewTestMembers_SelectionChanged rather than in the designer.
        /// </summary>
        private CheckBox checkBoxPropagate;

        /// <summary>
        /// Font is set before InitializeComponent, so the designer's sizes and auto-scaling are
        /// computed against the message box font. In read-only mode, SetReadOnly runs first, and
        /// then each of the six buttons takes its Enabled state from a stored flag.
        /// </summary>
        internal SecurityPermissionsForm(GlobalSecurityConfiguration inModel, bool readOnly)
        {
            Font = SystemFonts.MessageBoxFont;
            InitializeComponent();

            Text = Resources.SecurityPermissionsTitle;

            HelpRequested += new HelpEventHandler(OnHelpRequested);

            SecurityConfig = inModel;
            bindingSource1.DataSource = SecurityConfig;

            if (readOnly)
            {
                this.SetReadOnly();
                buttonAdd.Enabled = EmbeddedBinaryReader.ReadInt32(3744) != 0;
                buttonRemove.Enabled = EmbeddedBinaryReader.ReadInt32(3748) != 0;
                buttonAddMember.Enabled = EmbeddedBinaryReader.ReadInt32(3752) != 0;
                buttonRemoveMember.Enabled = EmbeddedBinaryReader.ReadInt32(3756) != 0;
                buttonOK.Enabled = EmbeddedBinaryReader.ReadInt32(3760) != 0;
                buttonReset.Enabled = EmbeddedBinaryReader.ReadInt32(3764) != 0;
            }
        }

        /// <summary>
        /// The object the dialog edits in place. ButtonReset_Click replaces it with a new instance,
        /// so holding an earlier reference would miss a reset.
        /// </summary>
        internal GlobalSecurityConfiguration SecurityConfig { get; private set; }

        void DataGridViewTestMembers_SelectionChanged(object sender, EventArgs e)
        {
            // The handler is detached while the list is rebuilt, because Items.Add with a checked
            // state would otherwise run ListBox_ItemCheck and write the initial states back into
            // the group.
            listBoxValidations.ItemCheck -= new ItemCheckEventHandler(this.ListBox_ItemCheck);
            listBoxValidations.Items.Clear();

            // Any selection count other than the stored one leaves the list empty and detached
            // from the handler.
            if (dataGridViewTestMembers.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(2436))
                return;

            var group = dataGridViewTestMembers.SelectedRows[EmbeddedBinaryReader.ReadInt32(2440)].DataBoundItem as GlobalSecurityGroup;

            validationPoliciesBindingSource.DataSource = group;
            listBoxValidations.Items.Clear();

            // Each item starts checked exactly when the group already holds that permission.
            foreach (GlobalPermission value in Enum.GetValues(typeof(GlobalPermission)))
            {
                listBoxValidations.Items.Add(new GlobalPermissionViewModel(value), group.Permissions.Contains(value));
            }

            listBoxValidations.DisplayMember = EmbeddedStringReader.ReadInternedString(18331);
            // Existing bindings are cleared first, because DataBindings.Add throws if the same
            // property is already bound.
            checkBoxPropagate.DataBindings.Clear();
            checkBoxPropagate.DataBindings.Add(EmbeddedStringReader.ReadInternedString(18354), SecurityConfig, EmbeddedStringReader.ReadInternedString(18369));
            // Re-attached only after the list is rebuilt, so only user changes (and the cascades
            // below) reach the group.
            listBoxValidations.ItemCheck += new ItemCheckEventHandler(this.ListBox_ItemCheck);
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so e.NewValue is the state being
        /// applied. The group's permission set is updated to match it.
        /// </summary>
        void ListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (dataGridViewTestMembers.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(2444))
                return;

            var group = dataGridViewTestMembers.SelectedRows[EmbeddedBinaryReader.ReadInt32(2448)].DataBoundItem as GlobalSecurityGroup;

            if (group == null)
                return;

            var permission = ((GlobalPermissionViewModel)listBoxValidations.Items[e.Index]).Permission;

            // The default permission cannot be toggled: its new state is forced back to a stored
            // value.
            if (permission == default(GlobalPermission))
            {
                e.NewValue = (CheckState)EmbeddedBinaryReader.ReadInt32(2452);
                return;
            }

            else if ((int)e.NewValue == EmbeddedBinaryReader.ReadInt32(2456))
            {
                if (!(group.Permissions.Contains(permission)))
                {
                    group.Permissions.Add(permission);
                }

                // For three specific permissions, checking one also checks a prerequisite
                // permission when the group lacks it. SetValidationPolicies calls SetItemChecked,
                // which raises ItemCheck again, and that nested call adds the prerequisite to the
                // group.
                if ((int)permission == EmbeddedBinaryReader.ReadInt32(2460) || (int)permission == EmbeddedBinaryReader.ReadInt32(2464) || (int)permission == EmbeddedBinaryReader.ReadInt32(2468))
                {
                    if (!(group.Permissions.Contains((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2472))))
                    {
                        SetValidationPolicies((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2476), EmbeddedBinaryReader.ReadInt32(2480) != 0);
                        return;
                    }
                }
            }
            else
            {
                if (group.Permissions.Contains(permission))
                {
                    group.Permissions.Remove(permission);
                }

                // Unchecking this one permission cascades to three others. Each
                // SetValidationPolicies call re-enters this handler, which then removes or adds
                // the permission for that item.
                if ((int)permission == EmbeddedBinaryReader.ReadInt32(2484))
                {
                    SetValidationPolicies((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2488), EmbeddedBinaryReader.ReadInt32(2492) != 0);
                    SetValidationPolicies((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2496), EmbeddedBinaryReader.ReadInt32(2500) != 0);
                    SetValidationPolicies((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2504), EmbeddedBinaryReader.ReadInt32(2508) != 0);
                }
            }
        }

        /// <summary>
        /// Finds the first list item for the given permission and sets its check state. It does
        /// nothing when the state already matches, so no redundant ItemCheck fires and cascades
        /// cannot loop on unchanged items.
        /// </summary>
        void SetValidationPolicies(GlobalPermission validationPermission, bool checkedValue)
        {
            for (int i = EmbeddedBinaryReader.ReadInt32(2512); i < listBoxValidations.Items.Count; i += EmbeddedBinaryReader.ReadInt32(2516))
            {
                var permissionViewModel = listBoxValidations.Items[i] as GlobalPermissionViewModel;

                if (permissionViewModel != null && permissionViewModel.Permission == validationPermission)
                {
                    if (listBoxValidations.GetItemChecked(i) != checkedValue)
                    {
                        listBoxValidations.SetItemChecked(i, checkedValue);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Removing through bindingSource1 deletes the group from the configuration's list that
        /// bindingSource1 is bound to.
        /// </summary>
        void ButtonRemoveGroup_Click(object sender, EventArgs e)
        {
            if (dataGridViewTestMembers.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(2520))
                return;

            var group = dataGridViewTestMembers.SelectedRows[EmbeddedBinaryReader.ReadInt32(2524)].DataBoundItem as GlobalSecurityGroup;

            if (group == null)
                return;

            bindingSource1.Remove(group);
        }

        /// <summary>
        /// Creates a group with a stored default name and two starting permissions. Adding it to
        /// the binding source raises RowsAdded, which sets the new row's selection.
        /// </summary>
        void Button2_Click(object sender, EventArgs e)
        {
            var group = new GlobalSecurityGroup(EmbeddedStringReader.ReadInternedString(18404));
            group.Permissions.Add((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2528));
            group.Permissions.Add((GlobalPermission)EmbeddedBinaryReader.ReadInt32(2532));

            bindingSource1.Add(group);
        }

        /// <summary>
        /// Selecting the new row fires SelectionChanged, which rebinds the member grid and
        /// permission list to the new group.
        /// </summary>
        void DataGridViewTestMembers_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            dataGridViewTestMembers.Rows[e.RowIndex].Selected = EmbeddedBinaryReader.ReadInt32(2536) != 0;
        }

        void ButtonRemoveMember_Click(object sender, EventArgs e)
        {
            // Both a group and a member must be selected, each with the stored count, before
            // anything is removed.
            if (dataGridViewTestMembers.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(2540) || dataGridViewTestDetails.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(2544))
                return;

            var member = dataGridViewTestDetails.SelectedRows[EmbeddedBinaryReader.ReadInt32(2548)].DataBoundItem as SecurityMember;

            if (member == null)
                return;

            validationPoliciesBindingSource.Remove(member);
        }

        /// <summary>
        /// Opens an object search, then adds each chosen result as a member of the selected group.
        /// </summary>
        void ButtonAddMember_Click(object sender, EventArgs e)
        {
            if (dataGridViewTestMembers.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(2552))
                return;

            var group = dataGridViewTestMembers.SelectedRows[EmbeddedBinaryReader.ReadInt32(2556)].DataBoundItem as GlobalSecurityGroup;

            if (group == null)
                return;

            try
            {
                IEnumerable<string> attributes = ConfigurationPointProxy.ClientProxy.GetSearchScopes("");
                IObjectSearcher searcher = new RemoteObjectSearcher(EmbeddedBinaryReader.ReadInt32(2560) != 0, "", (UniqueIdFormat)EmbeddedBinaryReader.ReadInt32(2564), null, "", EmbeddedBinaryReader.ReadInt32(2568));

                foreach (IObjectSearchResult result in ObjectSearchForm.GetObjects(this, searcher, EmbeddedBinaryReader.ReadInt32(2572) != 0, attributes))
                {
                    string name = result.DisplayName;
                    string uniqueId = result.Id;

                    // Results with an empty display name are skipped. Results whose display name
                    // matches an existing member's Name are also skipped, so picking the same
                    // object twice adds it once.
                    if (name != string.Empty)
                    {
                        if (!group.Members.Any(m => m.Name == name))
                        {
                            MemberType memberType;

                            // Two specific result types map to their own member types, and every
                            // other type falls back to a third.
                            if ((int)result.Type == EmbeddedBinaryReader.ReadInt32(2576))
                            {
                                memberType = (MemberType)EmbeddedBinaryReader.ReadInt32(2580);
                            }
                            else if ((int)result.Type == EmbeddedBinaryReader.ReadInt32(2584))
                            {
                                memberType = (MemberType)EmbeddedBinaryReader.ReadInt32(2588);
                            }
                            else
                            {
                                memberType = (MemberType)EmbeddedBinaryReader.ReadInt32(2592);
                            }

                            var member = new SecurityMember(memberType, name, uniqueId);
                            validationPoliciesBindingSource.Add(member);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, EmbeddedStringReader.ReadInternedString(18421), (EventSeverity)EmbeddedBinaryReader.ReadInt32(2596));
                MessageBox.Show(ex.Message, EmbeddedStringReader.ReadInternedString(18500), (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(2600), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(2604));
            }
        }

        /// <summary>
        /// The image column has no data property, so its cell value is supplied here from the bound
        /// SecurityMember.
        /// </summary>
        void DataGridViewTestDetails_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= EmbeddedBinaryReader.ReadInt32(2608))
            {
                if (e.ColumnIndex == columnMemberImage.Index)
                {
                    var member = dataGridViewTestDetails.Rows[e.RowIndex].DataBoundItem as SecurityMember;

                    e.Value = MemberImages.GetImage(member);
                }
            }
        }

        /// <summary>
        /// Only the confirming button result replaces the configuration. Rebinding bindingSource1
        /// refreshes the group grid from the new object.
        /// </summary>
        void ButtonReset_Click(object sender, EventArgs e)
        {
            if ((int)MessageBox.Show(
                Resources.ResetSecurityConfirmation,
                this.Text,
                (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(2612),
                (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(2616),
                (MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(2620)) == EmbeddedBinaryReader.ReadInt32(2624))
            {
                SecurityConfig = new GlobalSecurityConfiguration(EmbeddedBinaryReader.ReadInt32(2628) != 0);
                bindingSource1.DataSource = SecurityConfig;
            }
        }

        /// <summary>
        /// Disposing components also releases the binding sources it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended and BeginInit is called on the grids and binding sources before any
        /// property is set, so DataSource, DataMember and column settings take effect together at
        /// EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tabControl = new TabControl();
            this.tabPageMembers = new TabPage();
            this.dataGridViewTestDetails = new DataGridView();
            this.columnMemberImage = new DataGridViewImageColumn();
            this.columnMemberDisplayName = new DataGridViewTextBoxColumn();
            this.columnMemberName = new DataGridViewTextBoxColumn();
            this.validationPoliciesBindingSource = new BindingSource(this.components);
            this.panelMemberButtons = new Panel();
            this.buttonRemoveMember = new Button();
            this.buttonAddMember = new Button();
            this.tabPagePermissions = new TabPage();
            this.listBoxValidations = new CheckedListBox();
            this.panelButtons = new Panel();
            this.buttonReset = new Button();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.tabControlGroups = new TabControl();
            this.tabPageGroups = new TabPage();
            this.dataGridViewTestMembers = new DataGridView();
            this.columnGroupImage = new DataGridViewImageColumn();
            this.columnGroupName = new DataGridViewTextBoxColumn();
            this.bindingSource1 = new BindingSource(this.components);
            this.panelGroupButtons = new Panel();
            this.buttonRemove = new Button();
            this.buttonAdd = new Button();
            this.splitContainer = new SplitContainer();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.checkBoxPropagate = new CheckBox();
            this.tabControl.SuspendLayout();
            this.tabPageMembers.SuspendLayout();
            ((ISupportInitialize)(this.dataGridViewTestDetails)).BeginInit();
            ((ISupportInitialize)(this.validationPoliciesBindingSource)).BeginInit();
            this.panelMemberButtons.SuspendLayout();
            this.tabPagePermissions.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.tabControlGroups.SuspendLayout();
            this.tabPageGroups.SuspendLayout();
            ((ISupportInitialize)(this.dataGridViewTestMembers)).BeginInit();
            ((ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.panelGroupButtons.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageMembers);
            this.tabControl.Controls.Add(this.tabPagePermissions);
            this.tabControl.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(2632);
            this.tabControl.Location = new Point(EmbeddedBinaryReader.ReadInt32(2636), EmbeddedBinaryReader.ReadInt32(2640));
            this.tabControl.Name = EmbeddedStringReader.ReadInternedString(18541);
            this.tabControl.SelectedIndex = EmbeddedBinaryReader.ReadInt32(2644);
            this.tabControl.Size = new Size(EmbeddedBinaryReader.ReadInt32(2648), EmbeddedBinaryReader.ReadInt32(2652));
            this.tabControl.TabIndex = EmbeddedBinaryReader.ReadInt32(2656);
            // 
            // tabPageMembers
            // 
            this.tabPageMembers.Controls.Add(this.dataGridViewTestDetails);
            this.tabPageMembers.Controls.Add(this.panelMemberButtons);
            this.tabPageMembers.Location = new Point(EmbeddedBinaryReader.ReadInt32(2660), EmbeddedBinaryReader.ReadInt32(2664));
            this.tabPageMembers.Name = EmbeddedStringReader.ReadInternedString(18564);
            this.tabPageMembers.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(2668));
            this.tabPageMembers.Size = new Size(EmbeddedBinaryReader.ReadInt32(2672), EmbeddedBinaryReader.ReadInt32(2676));
            this.tabPageMembers.TabIndex = EmbeddedBinaryReader.ReadInt32(2680);
            this.tabPageMembers.Text = EmbeddedStringReader.ReadInternedString(18593);
            this.tabPageMembers.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(2684) != 0;
            // 
            // dataGridViewTestDetails
            // 
            this.dataGridViewTestDetails.AllowUserToAddRows = EmbeddedBinaryReader.ReadInt32(2688) != 0;
            this.dataGridViewTestDetails.AllowUserToDeleteRows = EmbeddedBinaryReader.ReadInt32(2692) != 0;
            this.dataGridViewTestDetails.AllowUserToResizeColumns = EmbeddedBinaryReader.ReadInt32(2696) != 0;
            this.dataGridViewTestDetails.AllowUserToResizeRows = EmbeddedBinaryReader.ReadInt32(2700) != 0;
            this.dataGridViewTestDetails.AutoSizeColumnsMode = (DataGridViewAutoSizeColumnsMode)EmbeddedBinaryReader.ReadInt32(2704);
            this.dataGridViewTestDetails.BackgroundColor = SystemColors.Window;
            this.dataGridViewTestDetails.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(2708);
            this.dataGridViewTestDetails.ColumnHeadersHeightSizeMode = (DataGridViewColumnHeadersHeightSizeMode)EmbeddedBinaryReader.ReadInt32(2712);
            this.dataGridViewTestDetails.Columns.AddRange(new DataGridViewColumn[] {
                this.columnMemberImage,
                this.columnMemberDisplayName,
                this.columnMemberName});
            this.dataGridViewTestDetails.DataSource = this.validationPoliciesBindingSource;
            this.dataGridViewTestDetails.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(2732);
            this.dataGridViewTestDetails.EditMode = (DataGridViewEditMode)EmbeddedBinaryReader.ReadInt32(2736);
            this.dataGridViewTestDetails.Location = new Point(EmbeddedBinaryReader.ReadInt32(2740), EmbeddedBinaryReader.ReadInt32(2744));
            this.dataGridViewTestDetails.MultiSelect = EmbeddedBinaryReader.ReadInt32(2748) != 0;
            this.dataGridViewTestDetails.Name = EmbeddedStringReader.ReadInternedString(18608);
            this.dataGridViewTestDetails.ReadOnly = EmbeddedBinaryReader.ReadInt32(2752) != 0;
            this.dataGridViewTestDetails.RowHeadersVisible = EmbeddedBinaryReader.ReadInt32(2756) != 0;
            this.dataGridViewTestDetails.RowHeadersWidthSizeMode = (DataGridViewRowHeadersWidthSizeMode)EmbeddedBinaryReader.ReadInt32(2760);
            this.dataGridViewTestDetails.ScrollBars = (ScrollBars)EmbeddedBinaryReader.ReadInt32(2764);
            this.dataGridViewTestDetails.SelectionMode = (DataGridViewSelectionMode)EmbeddedBinaryReader.ReadInt32(2768);
            this.dataGridViewTestDetails.Size = new Size(EmbeddedBinaryReader.ReadInt32(2772), EmbeddedBinaryReader.ReadInt32(2776));
            this.dataGridViewTestDetails.TabIndex = EmbeddedBinaryReader.ReadInt32(2780);
            this.dataGridViewTestDetails.VirtualMode = EmbeddedBinaryReader.ReadInt32(2784) != 0;
            this.dataGridViewTestDetails.CellValueNeeded += new DataGridViewCellValueEventHandler(this.DataGridViewTestDetails_CellValueNeeded);
            // 
            // columnMemberImage
            // 
            this.columnMemberImage.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(2788);
            this.columnMemberImage.FillWeight = EmbeddedBinaryReader.ReadSingle(2792);
            this.columnMemberImage.HeaderText = "";
            this.columnMemberImage.MinimumWidth = EmbeddedBinaryReader.ReadInt32(2796);
            this.columnMemberImage.Name = EmbeddedStringReader.ReadInternedString(18647);
            this.columnMemberImage.ReadOnly = EmbeddedBinaryReader.ReadInt32(2800) != 0;
            this.columnMemberImage.Resizable = (DataGridViewTriState)EmbeddedBinaryReader.ReadInt32(2804);
            this.columnMemberImage.Width = EmbeddedBinaryReader.ReadInt32(2808);
            // 
            // columnMemberDisplayName
            // 
            this.columnMemberDisplayName.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(2812);
            this.columnMemberDisplayName.DataPropertyName = EmbeddedStringReader.ReadInternedString(18331);
            this.columnMemberDisplayName.FillWeight = EmbeddedBinaryReader.ReadSingle(2816);
            this.columnMemberDisplayName.HeaderText = EmbeddedStringReader.ReadInternedString(18680);
            this.columnMemberDisplayName.MinimumWidth = EmbeddedBinaryReader.ReadInt32(2820);
            this.columnMemberDisplayName.Name = EmbeddedStringReader.ReadInternedString(18705);
            this.columnMemberDisplayName.ReadOnly = EmbeddedBinaryReader.ReadInt32(2824) != 0;
            // 
            // columnMemberName
            // 
            this.columnMemberName.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(2828);
            this.columnMemberName.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            this.columnMemberName.FillWeight = EmbeddedBinaryReader.ReadSingle(2832);
            this.columnMemberName.HeaderText = EmbeddedStringReader.ReadInternedString(18761);
            this.columnMemberName.MinimumWidth = EmbeddedBinaryReader.ReadInt32(2836);
            this.columnMemberName.Name = EmbeddedStringReader.ReadInternedString(18776);
            this.columnMemberName.ReadOnly = EmbeddedBinaryReader.ReadInt32(2840) != 0;
            this.columnMemberName.Width = EmbeddedBinaryReader.ReadInt32(2844);
            // 
            // validationPoliciesBindingSource
            // 
            this.validationPoliciesBindingSource.DataMember = EmbeddedStringReader.ReadInternedString(18593);
            // 
            // panelMemberButtons
            // 
            this.panelMemberButtons.BackColor = SystemColors.Window;
            this.panelMemberButtons.Controls.Add(this.buttonRemoveMember);
            this.panelMemberButtons.Controls.Add(this.buttonAddMember);
            this.panelMemberButtons.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(2848);
            this.panelMemberButtons.Location = new Point(EmbeddedBinaryReader.ReadInt32(2852), EmbeddedBinaryReader.ReadInt32(2856));
            this.panelMemberButtons.Name = EmbeddedStringReader.ReadInternedString(18811);
            this.panelMemberButtons.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(2860), EmbeddedBinaryReader.ReadInt32(2864), EmbeddedBinaryReader.ReadInt32(2868), EmbeddedBinaryReader.ReadInt32(2872));
            this.panelMemberButtons.Size = new Size(EmbeddedBinaryReader.ReadInt32(2876), EmbeddedBinaryReader.ReadInt32(2880));
            this.panelMemberButtons.TabIndex = EmbeddedBinaryReader.ReadInt32(2884);
            // 
            // buttonRemoveMember
            // 
            this.buttonRemoveMember.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(2888);
            this.buttonRemoveMember.Image = Resources.Delete;
            this.buttonRemoveMember.ImageAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(2892);
            this.buttonRemoveMember.Location = new Point(EmbeddedBinaryReader.ReadInt32(2896), EmbeddedBinaryReader.ReadInt32(2900));
            this.buttonRemoveMember.Name = EmbeddedStringReader.ReadInternedString(18824);
            this.buttonRemoveMember.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(2904), EmbeddedBinaryReader.ReadInt32(2908), EmbeddedBinaryReader.ReadInt32(2912), EmbeddedBinaryReader.ReadInt32(2916));
            this.buttonRemoveMember.Size = new Size(EmbeddedBinaryReader.ReadInt32(2920), EmbeddedBinaryReader.ReadInt32(2924));
            this.buttonRemoveMember.TabIndex = EmbeddedBinaryReader.ReadInt32(2928);
            this.buttonRemoveMember.Text = EmbeddedStringReader.ReadInternedString(8368);
            this.buttonRemoveMember.TextAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(2932);
            this.buttonRemoveMember.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(2936) != 0;
            this.buttonRemoveMember.Click += new EventHandler(this.ButtonRemoveMember_Click);
            // 
            // buttonAddMember
            // 
            this.buttonAddMember.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(2940);
            this.buttonAddMember.Image = Resources.Add;
            this.buttonAddMember.ImageAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(2944);
            this.buttonAddMember.Location = new Point(EmbeddedBinaryReader.ReadInt32(2948), EmbeddedBinaryReader.ReadInt32(2952));
            this.buttonAddMember.Name = EmbeddedStringReader.ReadInternedString(18861);
            this.buttonAddMember.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(2956), EmbeddedBinaryReader.ReadInt32(2960), EmbeddedBinaryReader.ReadInt32(2964), EmbeddedBinaryReader.ReadInt32(2968));
            this.buttonAddMember.Size = new Size(EmbeddedBinaryReader.ReadInt32(2972), EmbeddedBinaryReader.ReadInt32(2976));
            this.buttonAddMember.TabIndex = EmbeddedBinaryReader.ReadInt32(2980);
            this.buttonAddMember.Text = EmbeddedStringReader.ReadInternedString(1149);
            this.buttonAddMember.TextAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(2984);
            this.buttonAddMember.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(2988) != 0;
            this.buttonAddMember.Click += new EventHandler(this.ButtonAddMember_Click);
            // 
            // tabPagePermissions
            // 
            this.tabPagePermissions.Controls.Add(this.listBoxValidations);
            this.tabPagePermissions.Location = new Point(EmbeddedBinaryReader.ReadInt32(2992), EmbeddedBinaryReader.ReadInt32(2996));
            this.tabPagePermissions.Name = EmbeddedStringReader.ReadInternedString(18892);
            this.tabPagePermissions.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3000));
            this.tabPagePermissions.Size = new Size(EmbeddedBinaryReader.ReadInt32(3004), EmbeddedBinaryReader.ReadInt32(3008));
            this.tabPagePermissions.TabIndex = EmbeddedBinaryReader.ReadInt32(3012);
            this.tabPagePermissions.Text = EmbeddedStringReader.ReadInternedString(18929);
            this.tabPagePermissions.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3016) != 0;
            // 
            // listBoxValidations
            // 
            this.listBoxValidations.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3020);
            this.listBoxValidations.FormattingEnabled = EmbeddedBinaryReader.ReadInt32(3024) != 0;
            this.listBoxValidations.Location = new Point(EmbeddedBinaryReader.ReadInt32(3028), EmbeddedBinaryReader.ReadInt32(3032));
            this.listBoxValidations.Name = EmbeddedStringReader.ReadInternedString(18952);
            this.listBoxValidations.Size = new Size(EmbeddedBinaryReader.ReadInt32(3036), EmbeddedBinaryReader.ReadInt32(3040));
            this.listBoxValidations.TabIndex = EmbeddedBinaryReader.ReadInt32(3044);
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = EmbeddedBinaryReader.ReadInt32(3048) != 0;
            this.panelButtons.Controls.Add(this.checkBoxPropagate);
            this.panelButtons.Controls.Add(this.buttonReset);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3052);
            this.panelButtons.Location = new Point(EmbeddedBinaryReader.ReadInt32(3056), EmbeddedBinaryReader.ReadInt32(3060));
            this.panelButtons.Name = EmbeddedStringReader.ReadInternedString(19003);
            this.panelButtons.Size = new Size(EmbeddedBinaryReader.ReadInt32(3064), EmbeddedBinaryReader.ReadInt32(3068));
            this.panelButtons.TabIndex = EmbeddedBinaryReader.ReadInt32(3072);
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(3076);
            this.buttonReset.Location = new Point(EmbeddedBinaryReader.ReadInt32(3080), EmbeddedBinaryReader.ReadInt32(3084));
            this.buttonReset.Margin = new Padding(EmbeddedBinaryReader.ReadInt32(3088));
            this.buttonReset.Name = EmbeddedStringReader.ReadInternedString(19016);
            this.buttonReset.Size = new Size(EmbeddedBinaryReader.ReadInt32(3092), EmbeddedBinaryReader.ReadInt32(3096));
            this.buttonReset.TabIndex = EmbeddedBinaryReader.ReadInt32(3100);
            this.buttonReset.Text = EmbeddedStringReader.ReadInternedString(19043);
            this.buttonReset.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3104) != 0;
            this.buttonReset.Click += new EventHandler(this.ButtonReset_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(3108);
            this.buttonCancel.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(3112);
            this.buttonCancel.Location = new Point(EmbeddedBinaryReader.ReadInt32(3116), EmbeddedBinaryReader.ReadInt32(3120));
            this.buttonCancel.Name = EmbeddedStringReader.ReadInternedString(17270);
            this.buttonCancel.Size = new Size(EmbeddedBinaryReader.ReadInt32(3124), EmbeddedBinaryReader.ReadInt32(3128));
            this.buttonCancel.TabIndex = EmbeddedBinaryReader.ReadInt32(3132);
            this.buttonCancel.Text = Resources.CancelButtonText;
            this.buttonCancel.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3136) != 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(3140);
            this.buttonOK.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(3144);
            this.buttonOK.Location = new Point(EmbeddedBinaryReader.ReadInt32(3148), EmbeddedBinaryReader.ReadInt32(3152));
            this.buttonOK.Name = EmbeddedStringReader.ReadInternedString(17253);
            this.buttonOK.Size = new Size(EmbeddedBinaryReader.ReadInt32(3156), EmbeddedBinaryReader.ReadInt32(3160));
            this.buttonOK.TabIndex = EmbeddedBinaryReader.ReadInt32(3164);
            this.buttonOK.Text = Resources.OkButtonText;
            this.buttonOK.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3168) != 0;
            // 
            // tabControlGroups
            // 
            this.tabControlGroups.Controls.Add(this.tabPageGroups);
            this.tabControlGroups.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3172);
            this.tabControlGroups.Location = new Point(EmbeddedBinaryReader.ReadInt32(3176), EmbeddedBinaryReader.ReadInt32(3180));
            this.tabControlGroups.Name = EmbeddedStringReader.ReadInternedString(19074);
            this.tabControlGroups.SelectedIndex = EmbeddedBinaryReader.ReadInt32(3184);
            this.tabControlGroups.Size = new Size(EmbeddedBinaryReader.ReadInt32(3188), EmbeddedBinaryReader.ReadInt32(3192));
            this.tabControlGroups.TabIndex = EmbeddedBinaryReader.ReadInt32(3196);
            // 
            // tabPageGroups
            // 
            this.tabPageGroups.Controls.Add(this.dataGridViewTestMembers);
            this.tabPageGroups.Controls.Add(this.panelGroupButtons);
            this.tabPageGroups.Location = new Point(EmbeddedBinaryReader.ReadInt32(3200), EmbeddedBinaryReader.ReadInt32(3204));
            this.tabPageGroups.Name = EmbeddedStringReader.ReadInternedString(19097);
            this.tabPageGroups.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3208));
            this.tabPageGroups.Size = new Size(EmbeddedBinaryReader.ReadInt32(3212), EmbeddedBinaryReader.ReadInt32(3216));
            this.tabPageGroups.TabIndex = EmbeddedBinaryReader.ReadInt32(3220);
            this.tabPageGroups.Text = EmbeddedStringReader.ReadInternedString(19114);
            this.tabPageGroups.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3224) != 0;
            // 
            // dataGridViewTestMembers
            // 
            this.dataGridViewTestMembers.AllowUserToAddRows = EmbeddedBinaryReader.ReadInt32(3228) != 0;
            this.dataGridViewTestMembers.AllowUserToDeleteRows = EmbeddedBinaryReader.ReadInt32(3232) != 0;
            this.dataGridViewTestMembers.AllowUserToResizeColumns = EmbeddedBinaryReader.ReadInt32(3236) != 0;
            this.dataGridViewTestMembers.AllowUserToResizeRows = EmbeddedBinaryReader.ReadInt32(3240) != 0;
            this.dataGridViewTestMembers.AutoSizeColumnsMode = (DataGridViewAutoSizeColumnsMode)EmbeddedBinaryReader.ReadInt32(3244);
            this.dataGridViewTestMembers.BackgroundColor = SystemColors.Window;
            this.dataGridViewTestMembers.BorderStyle = (BorderStyle)EmbeddedBinaryReader.ReadInt32(3248);
            this.dataGridViewTestMembers.ColumnHeadersHeightSizeMode = (DataGridViewColumnHeadersHeightSizeMode)EmbeddedBinaryReader.ReadInt32(3252);
            this.dataGridViewTestMembers.Columns.AddRange(new DataGridViewColumn[] {
                this.columnGroupImage,
                this.columnGroupName});
            this.dataGridViewTestMembers.DataSource = this.bindingSource1;
            this.dataGridViewTestMembers.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3268);
            this.dataGridViewTestMembers.Location = new Point(EmbeddedBinaryReader.ReadInt32(3272), EmbeddedBinaryReader.ReadInt32(3276));
            this.dataGridViewTestMembers.MultiSelect = EmbeddedBinaryReader.ReadInt32(3280) != 0;
            this.dataGridViewTestMembers.Name = EmbeddedStringReader.ReadInternedString(19149);
            this.dataGridViewTestMembers.RowHeadersVisible = EmbeddedBinaryReader.ReadInt32(3284) != 0;
            this.dataGridViewTestMembers.RowHeadersWidthSizeMode = (DataGridViewRowHeadersWidthSizeMode)EmbeddedBinaryReader.ReadInt32(3288);
            this.dataGridViewTestMembers.ScrollBars = (ScrollBars)EmbeddedBinaryReader.ReadInt32(3292);
            this.dataGridViewTestMembers.SelectionMode = (DataGridViewSelectionMode)EmbeddedBinaryReader.ReadInt32(3296);
            this.dataGridViewTestMembers.Size = new Size(EmbeddedBinaryReader.ReadInt32(3300), EmbeddedBinaryReader.ReadInt32(3304));
            this.dataGridViewTestMembers.TabIndex = EmbeddedBinaryReader.ReadInt32(3308);
            this.dataGridViewTestMembers.RowsAdded += new DataGridViewRowsAddedEventHandler(this.DataGridViewTestMembers_RowsAdded);
            this.dataGridViewTestMembers.SelectionChanged += new EventHandler(this.DataGridViewTestMembers_SelectionChanged);
            // 
            // columnGroupImage
            // 
            this.columnGroupImage.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(3312);
            this.columnGroupImage.FillWeight = EmbeddedBinaryReader.ReadSingle(3316);
            this.columnGroupImage.HeaderText = "";
            this.columnGroupImage.Image = Resources.Group;
            this.columnGroupImage.Name = EmbeddedStringReader.ReadInternedString(19184);
            this.columnGroupImage.ReadOnly = EmbeddedBinaryReader.ReadInt32(3320) != 0;
            this.columnGroupImage.Resizable = (DataGridViewTriState)EmbeddedBinaryReader.ReadInt32(3324);
            this.columnGroupImage.Width = EmbeddedBinaryReader.ReadInt32(3328);
            // 
            // columnGroupName
            // 
            this.columnGroupName.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(3332);
            this.columnGroupName.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            this.columnGroupName.FillWeight = EmbeddedBinaryReader.ReadSingle(3336);
            this.columnGroupName.HeaderText = EmbeddedStringReader.ReadInternedString(18752);
            this.columnGroupName.MinimumWidth = EmbeddedBinaryReader.ReadInt32(3340);
            this.columnGroupName.Name = EmbeddedStringReader.ReadInternedString(19213);
            // 
            // bindingSource1
            // 
            this.bindingSource1.DataMember = EmbeddedStringReader.ReadInternedString(19242);
            // 
            // panelGroupButtons
            // 
            this.panelGroupButtons.BackColor = SystemColors.Window;
            this.panelGroupButtons.Controls.Add(this.buttonRemove);
            this.panelGroupButtons.Controls.Add(this.buttonAdd);
            this.panelGroupButtons.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3344);
            this.panelGroupButtons.Location = new Point(EmbeddedBinaryReader.ReadInt32(3348), EmbeddedBinaryReader.ReadInt32(3352));
            this.panelGroupButtons.Name = EmbeddedStringReader.ReadInternedString(19255);
            this.panelGroupButtons.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3356), EmbeddedBinaryReader.ReadInt32(3360), EmbeddedBinaryReader.ReadInt32(3364), EmbeddedBinaryReader.ReadInt32(3368));
            this.panelGroupButtons.Size = new Size(EmbeddedBinaryReader.ReadInt32(3372), EmbeddedBinaryReader.ReadInt32(3376));
            this.panelGroupButtons.TabIndex = EmbeddedBinaryReader.ReadInt32(3380);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3384);
            this.buttonRemove.Image = Resources.Delete;
            this.buttonRemove.ImageAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(3388);
            this.buttonRemove.Location = new Point(EmbeddedBinaryReader.ReadInt32(3392), EmbeddedBinaryReader.ReadInt32(3396));
            this.buttonRemove.Name = EmbeddedStringReader.ReadInternedString(19268);
            this.buttonRemove.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3400), EmbeddedBinaryReader.ReadInt32(3404), EmbeddedBinaryReader.ReadInt32(3408), EmbeddedBinaryReader.ReadInt32(3412));
            this.buttonRemove.Size = new Size(EmbeddedBinaryReader.ReadInt32(3416), EmbeddedBinaryReader.ReadInt32(3420));
            this.buttonRemove.TabIndex = EmbeddedBinaryReader.ReadInt32(3424);
            this.buttonRemove.Text = EmbeddedStringReader.ReadInternedString(8368);
            this.buttonRemove.TextAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(3428);
            this.buttonRemove.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3432) != 0;
            this.buttonRemove.Click += new EventHandler(this.ButtonRemoveGroup_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3436);
            this.buttonAdd.Image = Resources.Add;
            this.buttonAdd.ImageAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(3440);
            this.buttonAdd.Location = new Point(EmbeddedBinaryReader.ReadInt32(3444), EmbeddedBinaryReader.ReadInt32(3448));
            this.buttonAdd.Name = EmbeddedStringReader.ReadInternedString(19301);
            this.buttonAdd.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3452), EmbeddedBinaryReader.ReadInt32(3456), EmbeddedBinaryReader.ReadInt32(3460), EmbeddedBinaryReader.ReadInt32(3464));
            this.buttonAdd.Size = new Size(EmbeddedBinaryReader.ReadInt32(3468), EmbeddedBinaryReader.ReadInt32(3472));
            this.buttonAdd.TabIndex = EmbeddedBinaryReader.ReadInt32(3476);
            this.buttonAdd.Text = EmbeddedStringReader.ReadInternedString(1149);
            this.buttonAdd.TextAlign = (ContentAlignment)EmbeddedBinaryReader.ReadInt32(3480);
            this.buttonAdd.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3484) != 0;
            this.buttonAdd.Click += new EventHandler(this.Button2_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = (DockStyle)EmbeddedBinaryReader.ReadInt32(3488);
            this.splitContainer.Location = new Point(EmbeddedBinaryReader.ReadInt32(3492), EmbeddedBinaryReader.ReadInt32(3496));
            this.splitContainer.Name = EmbeddedStringReader.ReadInternedString(19328);
            this.splitContainer.Orientation = (Orientation)EmbeddedBinaryReader.ReadInt32(3500);
            this.splitContainer.Panel1.Controls.Add(this.tabControlGroups);
            this.splitContainer.Panel1.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3504), EmbeddedBinaryReader.ReadInt32(3508), EmbeddedBinaryReader.ReadInt32(3512), EmbeddedBinaryReader.ReadInt32(3516));
            this.splitContainer.Panel1MinSize = EmbeddedBinaryReader.ReadInt32(3520);
            this.splitContainer.Panel2.Controls.Add(this.tabControl);
            this.splitContainer.Panel2.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3524), EmbeddedBinaryReader.ReadInt32(3528), EmbeddedBinaryReader.ReadInt32(3532), EmbeddedBinaryReader.ReadInt32(3536));
            this.splitContainer.Panel2MinSize = EmbeddedBinaryReader.ReadInt32(3540);
            this.splitContainer.Size = new Size(EmbeddedBinaryReader.ReadInt32(3544), EmbeddedBinaryReader.ReadInt32(3548));
            this.splitContainer.SplitterDistance = EmbeddedBinaryReader.ReadInt32(3552);
            this.splitContainer.SplitterWidth = EmbeddedBinaryReader.ReadInt32(3556);
            this.splitContainer.TabIndex = EmbeddedBinaryReader.ReadInt32(3560);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(3564);
            this.dataGridViewTextBoxColumn1.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            this.dataGridViewTextBoxColumn1.FillWeight = EmbeddedBinaryReader.ReadSingle(3568);
            this.dataGridViewTextBoxColumn1.HeaderText = EmbeddedStringReader.ReadInternedString(18752);
            this.dataGridViewTextBoxColumn1.MinimumWidth = EmbeddedBinaryReader.ReadInt32(3572);
            this.dataGridViewTextBoxColumn1.Name = EmbeddedStringReader.ReadInternedString(19357);
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(3576);
            this.dataGridViewTextBoxColumn2.DataPropertyName = EmbeddedStringReader.ReadInternedString(18331);
            this.dataGridViewTextBoxColumn2.FillWeight = EmbeddedBinaryReader.ReadSingle(3580);
            this.dataGridViewTextBoxColumn2.HeaderText = EmbeddedStringReader.ReadInternedString(18680);
            this.dataGridViewTextBoxColumn2.MinimumWidth = EmbeddedBinaryReader.ReadInt32(3584);
            this.dataGridViewTextBoxColumn2.Name = EmbeddedStringReader.ReadInternedString(19410);
            this.dataGridViewTextBoxColumn2.ReadOnly = EmbeddedBinaryReader.ReadInt32(3588) != 0;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = (DataGridViewAutoSizeColumnMode)EmbeddedBinaryReader.ReadInt32(3592);
            this.dataGridViewTextBoxColumn3.DataPropertyName = EmbeddedStringReader.ReadInternedString(18752);
            this.dataGridViewTextBoxColumn3.FillWeight = EmbeddedBinaryReader.ReadSingle(3596);
            this.dataGridViewTextBoxColumn3.HeaderText = EmbeddedStringReader.ReadInternedString(18761);
            this.dataGridViewTextBoxColumn3.MinimumWidth = EmbeddedBinaryReader.ReadInt32(3600);
            this.dataGridViewTextBoxColumn3.Name = EmbeddedStringReader.ReadInternedString(19463);
            this.dataGridViewTextBoxColumn3.ReadOnly = EmbeddedBinaryReader.ReadInt32(3604) != 0;
            this.dataGridViewTextBoxColumn3.Width = EmbeddedBinaryReader.ReadInt32(3608);
            // 
            // checkBoxPropagate
            // 
            this.checkBoxPropagate.AutoSize = EmbeddedBinaryReader.ReadInt32(3612) != 0;
            this.checkBoxPropagate.Location = new Point(EmbeddedBinaryReader.ReadInt32(3616), EmbeddedBinaryReader.ReadInt32(3620));
            this.checkBoxPropagate.Name = EmbeddedStringReader.ReadInternedString(19516);
            this.checkBoxPropagate.Size = new Size(EmbeddedBinaryReader.ReadInt32(3624), EmbeddedBinaryReader.ReadInt32(3628));
            this.checkBoxPropagate.TabIndex = EmbeddedBinaryReader.ReadInt32(3632);
            this.checkBoxPropagate.Text = EmbeddedStringReader.ReadInternedString(19565);
            this.checkBoxPropagate.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(3636) != 0;
            // 
            // SecurityPermissionsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(EmbeddedBinaryReader.ReadSingle(3640), EmbeddedBinaryReader.ReadSingle(3644));
            this.AutoScaleMode = (AutoScaleMode)EmbeddedBinaryReader.ReadInt32(3648);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(EmbeddedBinaryReader.ReadInt32(3652), EmbeddedBinaryReader.ReadInt32(3656));
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelButtons);
            this.HelpButton = EmbeddedBinaryReader.ReadInt32(3660) != 0;
            this.MaximizeBox = EmbeddedBinaryReader.ReadInt32(3664) != 0;
            this.MinimizeBox = EmbeddedBinaryReader.ReadInt32(3668) != 0;
            this.MinimumSize = new Size(EmbeddedBinaryReader.ReadInt32(3672), EmbeddedBinaryReader.ReadInt32(3676));
            this.Name = EmbeddedStringReader.ReadInternedString(19626);
            this.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(3680));
            this.Text = EmbeddedStringReader.ReadInternedString(19663);
            this.tabControl.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3684) != 0);
            this.tabPageMembers.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3688) != 0);
            ((ISupportInitialize)(this.dataGridViewTestDetails)).EndInit();
            ((ISupportInitialize)(this.validationPoliciesBindingSource)).EndInit();
            this.panelMemberButtons.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3692) != 0);
            this.tabPagePermissions.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3696) != 0);
            this.panelButtons.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3700) != 0);
            this.panelButtons.PerformLayout();
            this.tabControlGroups.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3704) != 0);
            this.tabPageGroups.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3708) != 0);
            ((ISupportInitialize)(this.dataGridViewTestMembers)).EndInit();
            ((ISupportInitialize)(this.bindingSource1)).EndInit();
            this.panelGroupButtons.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3712) != 0);
            this.splitContainer.Panel1.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3716) != 0);
            this.splitContainer.Panel2.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3720) != 0);
            this.splitContainer.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3724) != 0);
            this.ResumeLayout(EmbeddedBinaryReader.ReadInt32(3728) != 0);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds a help topic name and appends a suffix when a particular tab is selected. It then
        /// opens help for this form and marks the event handled, which stops the event from going
        /// to parent controls.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            string helpString = EmbeddedStringReader.ReadInternedString(19704);

            if (tabControl.SelectedIndex == EmbeddedBinaryReader.ReadInt32(3732))
            {
                helpString = string.Concat(helpString, EmbeddedStringReader.ReadInternedString(19761));
            }

            Help.ShowHelp(this, EmbeddedStringReader.ReadInternedString(19786), (HelpNavigator)EmbeddedBinaryReader.ReadInt32(3736), helpString);
            e.Handled = EmbeddedBinaryReader.ReadInt32(3740) != 0;
        }
    }
}
