/*
 * Runs a modal dialog that collects mailbox-permission grants. The user adds accounts to a list
 * view through a search dialog, ticks access rights, picks one inheritance option and can tick
 * Deny. Checkbox and radio handlers update _mailboxPermissions and _mailboxInheritance on every
 * change, so both fields match the controls when the dialog closes. The static
 * GetMailboxPermissionsAdd builds and shows the form. On OK it turns each listed account into a
 * PermissionViewModel that carries the same rights, inheritance and Deny flag. OK is accepted only
 * when CheckCmdletParams finds at least one right and one account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.ExchangeTasks.ViewModels;
using LordeTro.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Forms
{
   public sealed class MailboxPermissionsAdd : Form
   {
      /// <summary>
      /// Not readonly because GetMailboxPermissionsAdd assigns it in an object initializer, which
      /// runs after the constructor. ButtonAddUserClick needs it before it can search.
      /// </summary>
      private IExchangeConnection _exchangeConnection;
      private readonly IUserInteraction _ui;

      private IContainer components;
      private Label labelUsers;
      private Label labelTitle;
      private Button buttonOK;
      private GroupBox groupBoxMain;
      private Button buttonAddUser;
      private Button buttonRemoveUser;
      private ListView listViewUsers;
      private Label labelLine1;
      private Label labelLine2;
      private Label labelPermissions;
      private ColumnHeader columnHeaderName;
      private CheckBox checkBoxFullAccess;
      private Button buttonCancel;
      private Label label1;
      private Label labelInheritance;
      private CheckBox checkBoxChangeOwner;
      private CheckBox checkBoxChangePermission;
      private CheckBox checkBoxReadPermission;
      private CheckBox checkBoxDeleteItem;
      private CheckBox checkBoxDeny;
      private Label labelLine3;
      private RadioButton radioButtonSelfAndChildren;
      private RadioButton radioButtonChildren;
      private RadioButton radioButtonAll;
      private RadioButton radioButtonNone;
      private PictureBox pictureBoxTargetAccount;
      private PictureBox pictureBoxPermissions;
      private Label labelADPermission;

      // radioButtonAll starts checked before its handler is attached, so its value is set here.
      private string _mailboxInheritance = "All";
      /// <summary>
      /// Holds the rights strings in the order their boxes were checked. A box adds its string when
      /// checked and removes it when unchecked.
      /// </summary>
      private readonly List<string> _mailboxPermissions = new List<string>();

      /// <summary>
      /// Private, so the form is created only through GetMailboxPermissionsAdd. The image list is
      /// assigned after InitializeComponent because listViewUsers does not exist before it. The
      /// caption set here replaces the designer's Text.
      /// </summary>
      private MailboxPermissionsAdd(IUserInteraction userInteraction)
      {
         Icon = LordeTro.Forms.Properties.Resources.LordeTroIcon;
         InitializeComponent();

         listViewUsers.SmallImageList = ObjectClassImageList.GetImageList();

         _ui = userInteraction;

         Text = Resources.PARAMETERS_MAILBOX_PERMISSIONS;
      }

      /// <summary>
      /// Only appends to the caller's collection, and only on OK. Example: two accounts are listed,
      /// FullAccess then ReadPermission is ticked, and Children is chosen. The result is two
      /// models, each with AccessRights {FullAccess, ReadPermission}, Inheritance "Children" and
      /// Deny "False".
      /// </summary>
      public static DialogResult GetMailboxPermissionsAdd(IWin32Window sender,
                                                          ICollection<PermissionViewModel> permissions,
                                                          IExchangeConnection exchangeConnection,
                                                          IUserInteraction userInteraction)
      {
         // The form's fields are read inside the using block, before the form is disposed.
         using (var mailboxPermissionForm = new MailboxPermissionsAdd(userInteraction)
                                               {_exchangeConnection = exchangeConnection})
         {
            var dr = mailboxPermissionForm.ShowDialog(sender);

            if (dr == DialogResult.OK)
            {
               foreach (ListViewItem listViewItem in mailboxPermissionForm.listViewUsers.Items)
               {
                  // Rows whose Tag text is empty are skipped and produce no permission.
                  if (listViewItem != null && !string.IsNullOrEmpty(listViewItem.Tag.ToString()))
                  {
                     var permission = new PermissionViewModel
                                         {
                                            IsAdded = true,
                                            Id = listViewItem.Tag.ToString(),
                                            UserOrGroup = listViewItem.Text,
                                            AccessRights = mailboxPermissionForm._mailboxPermissions.ToArray(),
                                            Inheritance = mailboxPermissionForm._mailboxInheritance,
                                            IsInherited = null,
                                            Deny = mailboxPermissionForm.checkBoxDeny.Checked.ToString()
                                         };

                     permissions.Add(permission);
                  }
               }
            }

            return dr;
         }
      }

      private void ButtonRemoveUserClick(object sender, EventArgs e)
      {
         // The remove button is normally enabled only while rows are selected (see
         // ListViewUsersSelectedIndexChanged), so this guard handles an empty selection.
         if (listViewUsers.SelectedItems.Count <= 0)
         {
            return;
         }

         foreach (ListViewItem lvi in listViewUsers.SelectedItems)
         {
            lvi.Remove();
         }
      }

      private void ButtonAddUserClick(object sender, EventArgs e)
      {
         // Disabled while the search dialog runs, so the add action cannot start again until the
         // search returns.
         buttonAddUser.Enabled = false;

         // Limits the search to user mailboxes and to non-Exchange users and groups.
         var objTypes = new List<RecipientType>{RecipientType.UserMailbox, 
                                                RecipientType.NonExchangeGroup, 
                                                RecipientType.NonExchangeUser};

         var searcher = _exchangeConnection.GetSearcherExchangeObjectTypes(objTypes);

         var searchResults = ObjectSearchForm.GetObjects(this, searcher, false, _exchangeConnection.DomainsList);

         if (searchResults.Any())
         {
            foreach (var objSearchResult in searchResults)
            {
               if (objSearchResult != null)
               {
                  // The numeric value of the result's type is used as the row's image index in the
                  // list set up by the constructor.
                  var senderImageIndex = (int)objSearchResult.Type;

                  listViewUsers.Items.AddIfNotExists(objSearchResult.AdditionalDisplayInfo,
                                                     objSearchResult.Id,
                                                     senderImageIndex);
               }
            }
         
            if (listViewUsers.Items.Count > 0)
            {
               // The column header is hidden, so the only column is sized to its widest entry
               // instead.
               listViewUsers.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
         }

         buttonAddUser.Enabled = true;
            }

      private void ListViewUsersSelectedIndexChanged(object sender, EventArgs e)
         {
         buttonRemoveUser.Enabled = listViewUsers.SelectedItems.Count > 0;
         }

      /// <summary>
      /// Shared by all four inheritance radio buttons. Both the button being cleared and the button
      /// being set raise the event, so the Checked test lets only the newly chosen one update the
      /// field.
      /// </summary>
      private void RadioButtonInheritanceCheckedChanged(object sender, EventArgs e)
      {
         var rBtn = sender as RadioButton;
         if (rBtn == null) return;

         if (!rBtn.Checked) return;

         // The cases match on control Name. Renaming a control in the designer would silently stop
         // its case from matching.
         switch (rBtn.Name)
            {
            case "radioButtonNone":
               _mailboxInheritance = "None";
               break;

            case "radioButtonAll":
               _mailboxInheritance = "All";
               break;

            case "radioButtonChildren":
               _mailboxInheritance = "Children";
               break;

            case "radioButtonSelfAndChildren":
               _mailboxInheritance = "SelfAndChildren";
               break;
            }
         }

      /// <summary>
      /// Shared by the five rights checkboxes. The Deny box is not wired here; its state is read
      /// directly when the dialog returns.
      /// </summary>
      private void CheckBoxPermissionsCheckedChanged(object sender, EventArgs e)
            {
         var chkBox = sender as CheckBox;
         if (chkBox == null) return;

         if (chkBox.Checked)
         {
            switch (chkBox.Name)
            {
               case "checkBoxFullAccess":
                  _mailboxPermissions.Add("FullAccess");
                  break;

               case "checkBoxDeleteItem":
                  _mailboxPermissions.Add("DeleteItem");
                  break;

               case "checkBoxChangePermission":
                  _mailboxPermissions.Add("ChangePermission");
                  break;

               case "checkBoxReadPermission":
                  _mailboxPermissions.Add("ReadPermission");
                  break;

               case "checkBoxChangeOwner":
                  _mailboxPermissions.Add("ChangeOwner");
                  break;
            }
         }
         else
         {
            switch (chkBox.Name)
            {
               case "checkBoxFullAccess":
                  _mailboxPermissions.Remove("FullAccess");
                  break;

               case "checkBoxDeleteItem":
                  _mailboxPermissions.Remove("DeleteItem");
                  break;

               case "checkBoxChangePermission":
                  _mailboxPermissions.Remove("ChangePermission");
                  break;

               case "checkBoxReadPermission":
                  _mailboxPermissions.Remove("ReadPermission");
                  break;

               case "checkBoxChangeOwner":
                  _mailboxPermissions.Remove("ChangeOwner");
                  break;
            }
         }
      }

      /// <summary>
      /// Both conditions are always evaluated, so both required markers are shown or hidden on
      /// every attempt. Example: rights are ticked but no account is listed; the account marker
      /// shows, the permissions marker hides, and the method returns false.
      /// </summary>
      private bool CheckCmdletParams()
      {
         var result = true;

         if (!checkBoxFullAccess.Checked && !checkBoxReadPermission.Checked && !checkBoxDeleteItem.Checked 
             && !checkBoxChangePermission.Checked && !checkBoxChangeOwner.Checked)
         {
            pictureBoxPermissions.Visible = true;
            result = false;
         }
         else
         {
            pictureBoxPermissions.Visible = false;
         }

         if (listViewUsers.Items.Count == 0)
         {
            pictureBoxTargetAccount.Visible = true;
            result = false;
         }
         else
         {
            pictureBoxTargetAccount.Visible = false;
         }

         return result;
         }

      private void ButtonOkClick(object sender, EventArgs e)
         {
         // buttonOK has no DialogResult of its own, so the dialog closes only when this method
         // sets OK.
         if (CheckCmdletParams())
            {
            DialogResult = DialogResult.OK;
            }
         else
            {
            _ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning, false);
            // Setting None keeps the dialog open after the warning, so the user can correct the
            // input.
            DialogResult = DialogResult.None;
         }
         }

      private void MailboxPermissionsAddFormClosing(object sender, FormClosingEventArgs e)
      {
         // Closing after a DialogResult has been set reports CloseReason.None (Mono reports
         // UserClosing and keeps the result set), so an accepted OK survives. Every other close, such
         // as the title-bar button, is forced to Cancel so the caller adds nothing.
         if (e.CloseReason != CloseReason.None && DialogResult == DialogResult.None)
         {
         DialogResult = DialogResult.Cancel;
      }
      }

      /// <summary>
      /// Disposes the designer's component container before the base form's resources.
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
      /// Each event handler is attached after the initial values of its own control are set.
      /// Setting radioButtonAll.Checked therefore does not reach
      /// RadioButtonInheritanceCheckedChanged, and _mailboxInheritance is initialized to match.
      /// </summary>
      private void InitializeComponent()
      {
         var resources = new ComponentResourceManager(typeof(MailboxPermissionsAdd));
         labelUsers = new Label();
         labelTitle = new Label();
         buttonOK = new Button();
         groupBoxMain = new GroupBox();
         pictureBoxPermissions = new PictureBox();
         pictureBoxTargetAccount = new PictureBox();
         radioButtonSelfAndChildren = new RadioButton();
         radioButtonChildren = new RadioButton();
         radioButtonAll = new RadioButton();
         radioButtonNone = new RadioButton();
         checkBoxDeny = new CheckBox();
         labelLine3 = new Label();
         label1 = new Label();
         labelInheritance = new Label();
         checkBoxChangeOwner = new CheckBox();
         checkBoxChangePermission = new CheckBox();
         checkBoxReadPermission = new CheckBox();
         checkBoxDeleteItem = new CheckBox();
         checkBoxFullAccess = new CheckBox();
         labelLine2 = new Label();
         labelPermissions = new Label();
         listViewUsers = new ListView();
         columnHeaderName = new ColumnHeader();
         labelLine1 = new Label();
         buttonRemoveUser = new Button();
         buttonAddUser = new Button();
         buttonCancel = new Button();
         labelADPermission = new Label();
         groupBoxMain.SuspendLayout();
         ((ISupportInitialize)pictureBoxPermissions).BeginInit();
         ((ISupportInitialize)pictureBoxTargetAccount).BeginInit();
         SuspendLayout();
         // 
         // labelUsers
         // 
         labelUsers.AutoSize = true;
         labelUsers.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(177)));
         labelUsers.Location = new Point(6, 12);
         labelUsers.Name = "labelUsers";
         labelUsers.Size = new Size(92, 13);
         labelUsers.TabIndex = 0;
         labelUsers.Tag = "";
         labelUsers.Text = "Users and Groups";
         // 
         // labelTitle
         // 
         labelTitle.AutoSize = true;
         labelTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
         labelTitle.Location = new Point(2, 9);
         labelTitle.Name = "labelTitle";
         labelTitle.Size = new Size(160, 13);
         labelTitle.TabIndex = 0;
         labelTitle.Text = "Select Mailbox Permissions";
         // 
         // buttonOK
         // 
         buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
         buttonOK.Location = new Point(343, 408);
         buttonOK.Name = "buttonOK";
         buttonOK.Size = new Size(102, 30);
         buttonOK.TabIndex = 3;
         buttonOK.Text = "&OK";
         buttonOK.UseVisualStyleBackColor = true;
         buttonOK.Click += ButtonOkClick;
         // 
         // groupBoxMain
         // 
         groupBoxMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         groupBoxMain.Controls.Add(pictureBoxPermissions);
         groupBoxMain.Controls.Add(pictureBoxTargetAccount);
         groupBoxMain.Controls.Add(radioButtonSelfAndChildren);
         groupBoxMain.Controls.Add(radioButtonChildren);
         groupBoxMain.Controls.Add(radioButtonAll);
         groupBoxMain.Controls.Add(radioButtonNone);
         groupBoxMain.Controls.Add(checkBoxDeny);
         groupBoxMain.Controls.Add(labelLine3);
         groupBoxMain.Controls.Add(label1);
         groupBoxMain.Controls.Add(labelInheritance);
         groupBoxMain.Controls.Add(checkBoxChangeOwner);
         groupBoxMain.Controls.Add(checkBoxChangePermission);
         groupBoxMain.Controls.Add(checkBoxReadPermission);
         groupBoxMain.Controls.Add(checkBoxDeleteItem);
         groupBoxMain.Controls.Add(checkBoxFullAccess);
         groupBoxMain.Controls.Add(labelLine2);
         groupBoxMain.Controls.Add(labelPermissions);
         groupBoxMain.Controls.Add(listViewUsers);
         groupBoxMain.Controls.Add(labelLine1);
         groupBoxMain.Controls.Add(buttonRemoveUser);
         groupBoxMain.Controls.Add(buttonAddUser);
         groupBoxMain.Controls.Add(labelUsers);
         groupBoxMain.Location = new Point(2, 77);
         groupBoxMain.Name = "groupBoxMain";
         groupBoxMain.Size = new Size(442, 325);
         groupBoxMain.TabIndex = 2;
         groupBoxMain.TabStop = false;
         // 
         // pictureBoxPermissions
         // 
         pictureBoxPermissions.Image = Resources.Required;
         pictureBoxPermissions.Location = new Point(418, 155);
         pictureBoxPermissions.Name = "pictureBoxPermissions";
         pictureBoxPermissions.Size = new Size(14, 14);
         pictureBoxPermissions.SizeMode = PictureBoxSizeMode.AutoSize;
         pictureBoxPermissions.TabIndex = 1127;
         pictureBoxPermissions.TabStop = false;
         pictureBoxPermissions.Tag = "Required";
         pictureBoxPermissions.Visible = false;
         // 
         // pictureBoxTargetAccount
         // 
         pictureBoxTargetAccount.Image = Resources.Required;
         pictureBoxTargetAccount.Location = new Point(418, 38);
         pictureBoxTargetAccount.Name = "pictureBoxTargetAccount";
         pictureBoxTargetAccount.Size = new Size(14, 14);
         pictureBoxTargetAccount.SizeMode = PictureBoxSizeMode.AutoSize;
         pictureBoxTargetAccount.TabIndex = 1110;
         pictureBoxTargetAccount.TabStop = false;
         pictureBoxTargetAccount.Tag = "Required";
         pictureBoxTargetAccount.Visible = false;
         // 
         // radioButtonSelfAndChildren
         // 
         radioButtonSelfAndChildren.AutoSize = true;
         radioButtonSelfAndChildren.Location = new Point(134, 265);
         radioButtonSelfAndChildren.Name = "radioButtonSelfAndChildren";
         radioButtonSelfAndChildren.Size = new Size(100, 17);
         radioButtonSelfAndChildren.TabIndex = 18;
         radioButtonSelfAndChildren.Text = "SelfAndChildren";
         radioButtonSelfAndChildren.UseVisualStyleBackColor = true;
         radioButtonSelfAndChildren.CheckedChanged += RadioButtonInheritanceCheckedChanged;
         // 
         // radioButtonChildren
         // 
         radioButtonChildren.AutoSize = true;
         radioButtonChildren.Location = new Point(134, 242);
         radioButtonChildren.Name = "radioButtonChildren";
         radioButtonChildren.Size = new Size(63, 17);
         radioButtonChildren.TabIndex = 17;
         radioButtonChildren.Text = "Children";
         radioButtonChildren.UseVisualStyleBackColor = true;
         radioButtonChildren.CheckedChanged += RadioButtonInheritanceCheckedChanged;
         // 
         // radioButtonAll
         // 
         radioButtonAll.AutoSize = true;
         radioButtonAll.Checked = true;
         radioButtonAll.Location = new Point(20, 265);
         radioButtonAll.Name = "radioButtonAll";
         radioButtonAll.Size = new Size(36, 17);
         radioButtonAll.TabIndex = 16;
         radioButtonAll.TabStop = true;
         radioButtonAll.Text = "All";
         radioButtonAll.UseVisualStyleBackColor = true;
         radioButtonAll.CheckedChanged += RadioButtonInheritanceCheckedChanged;
         // 
         // radioButtonNone
         // 
         radioButtonNone.AutoSize = true;
         radioButtonNone.Location = new Point(20, 242);
         radioButtonNone.Name = "radioButtonNone";
         radioButtonNone.Size = new Size(51, 17);
         radioButtonNone.TabIndex = 15;
         radioButtonNone.Text = "None";
         radioButtonNone.UseVisualStyleBackColor = true;
         radioButtonNone.CheckedChanged += RadioButtonInheritanceCheckedChanged;
         // 
         // checkBoxDeny
         // 
         checkBoxDeny.AutoSize = true;
         checkBoxDeny.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
         checkBoxDeny.Location = new Point(10, 294);
         checkBoxDeny.Name = "checkBoxDeny";
         checkBoxDeny.Size = new Size(55, 17);
         checkBoxDeny.TabIndex = 19;
         checkBoxDeny.Text = "Deny";
         checkBoxDeny.UseVisualStyleBackColor = true;
         // 
         // labelLine3
         // 
         labelLine3.BorderStyle = BorderStyle.Fixed3D;
         labelLine3.Location = new Point(67, 302);
         labelLine3.Name = "labelLine3";
         labelLine3.Size = new Size(362, 2);
         labelLine3.TabIndex = 20;
         // 
         // label1
         // 
         label1.BorderStyle = BorderStyle.Fixed3D;
         label1.Location = new Point(78, 229);
         label1.Name = "label1";
         label1.Size = new Size(352, 2);
         label1.TabIndex = 14;
         // 
         // labelInheritance
         // 
         labelInheritance.AutoSize = true;
         labelInheritance.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(177)));
         labelInheritance.Location = new Point(6, 222);
         labelInheritance.Name = "labelInheritance";
         labelInheritance.Size = new Size(60, 13);
         labelInheritance.TabIndex = 13;
         labelInheritance.Tag = "";
         labelInheritance.Text = "Inheritance";
         // 
         // checkBoxChangeOwner
         // 
         checkBoxChangeOwner.AutoSize = true;
         checkBoxChangeOwner.Location = new Point(151, 198);
         checkBoxChangeOwner.Name = "checkBoxChangeOwner";
         checkBoxChangeOwner.Size = new Size(94, 17);
         checkBoxChangeOwner.TabIndex = 12;
         checkBoxChangeOwner.Text = "ChangeOwner";
         checkBoxChangeOwner.UseVisualStyleBackColor = true;
         checkBoxChangeOwner.CheckedChanged += CheckBoxPermissionsCheckedChanged;
         // 
         // checkBoxChangePermission
         // 
         checkBoxChangePermission.AutoSize = true;
         checkBoxChangePermission.Location = new Point(290, 175);
         checkBoxChangePermission.Name = "checkBoxChangePermission";
         checkBoxChangePermission.Size = new Size(113, 17);
         checkBoxChangePermission.TabIndex = 11;
         checkBoxChangePermission.Text = "ChangePermission";
         checkBoxChangePermission.UseVisualStyleBackColor = true;
         checkBoxChangePermission.CheckedChanged += CheckBoxPermissionsCheckedChanged;
         // 
         // checkBoxReadPermission
         // 
         checkBoxReadPermission.AutoSize = true;
         checkBoxReadPermission.Location = new Point(20, 198);
         checkBoxReadPermission.Name = "checkBoxReadPermission";
         checkBoxReadPermission.Size = new Size(102, 17);
         checkBoxReadPermission.TabIndex = 10;
         checkBoxReadPermission.Text = "ReadPermission";
         checkBoxReadPermission.UseVisualStyleBackColor = true;
         checkBoxReadPermission.CheckedChanged += CheckBoxPermissionsCheckedChanged;
         // 
         // checkBoxDeleteItem
         // 
         checkBoxDeleteItem.AutoSize = true;
         checkBoxDeleteItem.Location = new Point(151, 175);
         checkBoxDeleteItem.Name = "checkBoxDeleteItem";
         checkBoxDeleteItem.Size = new Size(77, 17);
         checkBoxDeleteItem.TabIndex = 9;
         checkBoxDeleteItem.Text = "DeleteItem";
         checkBoxDeleteItem.UseVisualStyleBackColor = true;
         checkBoxDeleteItem.CheckedChanged += CheckBoxPermissionsCheckedChanged;
         // 
         // checkBoxFullAccess
         // 
         checkBoxFullAccess.AutoSize = true;
         checkBoxFullAccess.Location = new Point(20, 175);
         checkBoxFullAccess.Name = "checkBoxFullAccess";
         checkBoxFullAccess.Size = new Size(77, 17);
         checkBoxFullAccess.TabIndex = 7;
         checkBoxFullAccess.Text = "FullAccess";
         checkBoxFullAccess.UseVisualStyleBackColor = true;
         checkBoxFullAccess.CheckedChanged += CheckBoxPermissionsCheckedChanged;
         // 
         // labelLine2
         // 
         labelLine2.BorderStyle = BorderStyle.Fixed3D;
         labelLine2.Location = new Point(78, 161);
         labelLine2.Name = "labelLine2";
         labelLine2.Size = new Size(336, 2);
         labelLine2.TabIndex = 6;
         // 
         // labelPermissions
         // 
         labelPermissions.AutoSize = true;
         labelPermissions.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(177)));
         labelPermissions.Location = new Point(6, 154);
         labelPermissions.Name = "labelPermissions";
         labelPermissions.Size = new Size(62, 13);
         labelPermissions.TabIndex = 5;
         labelPermissions.Tag = "";
         labelPermissions.Text = "Permissions";
         // 
         // listViewUsers
         // 
         listViewUsers.Columns.AddRange(new[] {columnHeaderName});
         listViewUsers.FullRowSelect = true;
         listViewUsers.GridLines = true;
         listViewUsers.HeaderStyle = ColumnHeaderStyle.None;
         listViewUsers.Location = new Point(10, 57);
         listViewUsers.Name = "listViewUsers";
         listViewUsers.Size = new Size(423, 90);
         listViewUsers.TabIndex = 4;
         listViewUsers.UseCompatibleStateImageBehavior = false;
         listViewUsers.View = View.Details;
         listViewUsers.SelectedIndexChanged += ListViewUsersSelectedIndexChanged;
         // 
         // columnHeaderName
         // 
         columnHeaderName.Text = "Name";
         // 
         // labelLine1
         // 
         labelLine1.BorderStyle = BorderStyle.Fixed3D;
         labelLine1.Location = new Point(110, 18);
         labelLine1.Name = "labelLine1";
         labelLine1.Size = new Size(320, 2);
         labelLine1.TabIndex = 1;
         // 
         // buttonRemoveUser
         // 
         buttonRemoveUser.Enabled = false;
         buttonRemoveUser.FlatStyle = FlatStyle.Popup;
         buttonRemoveUser.Image = Resources.Remove;
         buttonRemoveUser.Location = new Point(106, 30);
         buttonRemoveUser.Name = "buttonRemoveUser";
         buttonRemoveUser.Size = new Size(23, 22);
         buttonRemoveUser.TabIndex = 3;
         buttonRemoveUser.UseVisualStyleBackColor = true;
         buttonRemoveUser.Click += ButtonRemoveUserClick;
         // 
         // buttonAddUser
         // 
         buttonAddUser.FlatStyle = FlatStyle.Popup;
         buttonAddUser.Image = Resources.Add;
         buttonAddUser.ImageAlign = ContentAlignment.MiddleLeft;
         buttonAddUser.Location = new Point(10, 30);
         buttonAddUser.Name = "buttonAddUser";
         buttonAddUser.Size = new Size(90, 22);
         buttonAddUser.TabIndex = 2;
         buttonAddUser.Text = "A&dd...";
         buttonAddUser.UseVisualStyleBackColor = true;
         buttonAddUser.Click += ButtonAddUserClick;
         // 
         // buttonCancel
         // 
         buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
         buttonCancel.DialogResult = DialogResult.Cancel;
         buttonCancel.Location = new Point(236, 408);
         buttonCancel.Name = "buttonCancel";
         buttonCancel.Size = new Size(102, 30);
         buttonCancel.TabIndex = 4;
         buttonCancel.Text = "&Cancel";
         buttonCancel.UseVisualStyleBackColor = true;
         // 
         // labelADPermission
         // 
         labelADPermission.Location = new Point(2, 27);
         labelADPermission.Name = "labelADPermission";
         labelADPermission.Size = new Size(442, 46);
         labelADPermission.TabIndex = 1;
         labelADPermission.Text = resources.GetString("labelADPermission.Text");
         // 
         // MailboxPermissionsAdd
         // 
         AcceptButton = buttonOK;
         AutoScaleDimensions = new SizeF(96F, 96F);
         AutoScaleMode = AutoScaleMode.Dpi;
         ClientSize = new Size(449, 441);
         Controls.Add(labelADPermission);
         Controls.Add(buttonCancel);
         Controls.Add(labelTitle);
         Controls.Add(buttonOK);
         Controls.Add(groupBoxMain);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         Name = "MailboxPermissionsAdd";
         ShowIcon = false;
         ShowInTaskbar = false;
         SizeGripStyle = SizeGripStyle.Hide;
         StartPosition = FormStartPosition.CenterParent;
         Text = "Exchange Tasks: Select Mailbox Permissions";
         FormClosing += MailboxPermissionsAddFormClosing;
         groupBoxMain.ResumeLayout(false);
         groupBoxMain.PerformLayout();
         ((ISupportInitialize)pictureBoxPermissions).EndInit();
         ((ISupportInitialize)pictureBoxTargetAccount).EndInit();
         ResumeLayout(false);
         PerformLayout();
      }
   }
}
