/*
 * Edits one Exchange connection in a modal dialog. The constructor first applies group-policy
 * limits. When it is given existing ConnectionSettings, it then loads them into the controls. The
 * radio and check-box handlers keep the Office 365 group (groupBox3) and the on-premise group
 * (groupBox4) shown and enabled to match the chosen connection type and server mode. Clicking OK
 * runs CheckParams, and the dialog closes only when every check passes. The caller then reads
 * GetSettings, which builds a new ConnectionSettings from the controls and passes passwords
 * through CredManUtils encryption, the counterpart of the decryption used when loading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Models;
using LordeTro.Forms.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Forms
{
    /// <summary>
    /// ButtonOkClick steers closing through DialogResult, which closes the form only when it is
    /// shown with ShowDialog.
    /// </summary>
    public class ConnectionForm : Form
    {
        private readonly bool _isGpoLicensed;
        /// <summary>
        /// Used only to show the missing-module warning from the link label.
        /// </summary>
        private readonly IUserInteraction _ui;
        /// <summary>
        /// Null in Add mode. In Edit mode GetSettings reuses its Id so the edited connection keeps
        /// its identity.
        /// </summary>
        private readonly LordeTro.ExchangeTasks.Models.ConnectionSettings _connectionSettings;

        /// <summary>
        /// When non-null and non-empty, a Specific Server name must match one entry after trimming
        /// and lowercasing.
        /// </summary>
        private string[] _serversList;
        private string _serversAllowed;
        /// <summary>
        /// When non-null, the host of the lowercased Office 365 user name must equal one entry
        /// exactly; null turns the check off.
        /// </summary>
        private string[] _domainsList;
        private string _domainsAllowed;

        private System.ComponentModel.IContainer components;
        private Label labelConnectionName;
        private TextBox textBoxConnectionName;
        private Button buttonOK;
        private Button buttonCancel;
        private PictureBox pictureBoxConnection;
        protected GroupBox groupBox1;
        protected GroupBox groupBox2;
        private FlowLayoutPanel flowLayoutPanel1;
        private GroupBox groupBox4;
        private Label labelUserName1;
        private PictureBox pictureBox1;
        private CheckBox checkBoxSavePassword1;
        private PictureBox pictureBoxServerFqdn;
        private TextBox textBoxUserName1;
        private TextBox textBoxPassword1;
        private Label label2;
        private TextBox textBoxServer;
        private RadioButton radioButtonSpecific;
        private RadioButton radioButtonAuto;
        private CheckBox checkBoxAltCredentials;
        private PictureBox pictureBox2;
        private Label labelUserName;
        private PictureBox pictureBoxCredential;
        private CheckBox checkBoxSavePassword;
        private TextBox textBoxUserName;
        private TextBox textBoxPassword;
        private Label labelPassword;
        private Panel panelButtons;
        protected GroupBox groupBox3;
        private PictureBox pictureConnType;
        private RadioButton radioButtonDirSync;
        private RadioButton radioButtonOnPremise;
        private CheckBox checkBoxAutoConnect;
        private LinkLabel linkLabelMissingMsol;
        private RadioButton radioButtonHybrid;
        private RadioButton radioButtonDirSyncNoSchema;
        private RadioButton radioButtonOnline;

        public ConnectionForm(
            bool isGpoLicensed,
            IUserInteraction userInteraction,
            LordeTro.ExchangeTasks.Models.ConnectionSettings connectionSettings = null)
        {
            // Icon is set before InitializeComponent; the designer code does not assign Icon, so
            // this value is kept.
            Icon = Resources.LordeTroIcon;

            // Controls must exist before any line below touches them. This call also wires the
            // CheckedChanged handlers, so later Checked assignments run those handlers.
            InitializeComponent();

            _ui = userInteraction;
            _connectionSettings = connectionSettings;
            // The title uses the Add or the Edit word depending on whether settings were supplied.
            Text = string.Format(Properties.Resources.TITLE_EXCHANGE_CONNECTION, connectionSettings == null ? Properties.Resources.TITLE_ADD : Properties.Resources.TITLE_EDIT);

            _isGpoLicensed = isGpoLicensed;

            // check policy restrictions
            radioButtonOnPremise.Enabled = GroupPolicy.CheckPolicySetting(isGpoLicensed, "\\On Premise Connection", "Enable On Premise Connection") != GroupPolicySettings.Disabled;
            // Only a policy result of Disabled greys out a connection type; any other result
            // leaves it available.
            radioButtonOnline.Enabled = GroupPolicy.CheckPolicySetting(isGpoLicensed, "\\Online Connection", "Enable Online Connection") != GroupPolicySettings.Disabled;
            // This policy forces the Office 365 save-password box off and locks it. Later loads
            // AND the saved flag with Enabled, so a stored true cannot re-check it.
            var override_ = GroupPolicy.CheckPolicySetting(isGpoLicensed, "\\Online Connection", "Prevent saving password");
            if (override_ == GroupPolicySettings.Enabled)
            {
                checkBoxSavePassword.Enabled = false;
                checkBoxSavePassword.Checked = false;
            }
            // On a new form the designer checks radioButtonOnline, so Hybrid is unchecked here and
            // this move always runs before any Edit loading.
            if (!radioButtonHybrid.Checked)
            {
                groupBox4.Location = groupBox3.Location;
            }

            // Visibility and enablement are recomputed from the current radio state. With the
            // Online default, groupBox3 shows and groupBox4 is hidden.
            groupBox3.Visible = radioButtonOnline.Checked || radioButtonDirSync.Checked || radioButtonHybrid.Checked;
            groupBox4.Visible = radioButtonOnPremise.Checked || radioButtonHybrid.Checked;
            groupBox3.Enabled = radioButtonOnline.Enabled || radioButtonDirSync.Checked || radioButtonHybrid.Checked;
            groupBox4.Enabled = radioButtonOnPremise.Enabled || radioButtonHybrid.Checked;

            // When policy disables Online but allows on-premise, focus moves to the on-premise
            // option, since the designer default is then unusable.
            if (!radioButtonOnline.Enabled && radioButtonOnPremise.Enabled)
            {
                radioButtonOnPremise.Select();
            }

            // on Edit mode
            if (connectionSettings != null)
            {
                textBoxConnectionName.Text = connectionSettings.Name;
                // Checking a radio button here fires its CheckedChanged handler, which resets
                // visibility, the type picture and auto-connect before the values below load. The
                // native-schema type maps to radioButtonDirSyncNoSchema and the extended-schema
                // type maps to radioButtonDirSync.
                switch (connectionSettings.ConnectionType)
                {
                    case LordeTro.ExchangeTasks.ConnectionType.Online:
                        radioButtonOnline.Checked = true;
                        break;
                    case LordeTro.ExchangeTasks.ConnectionType.OnPremise:
                        radioButtonOnPremise.Checked = true;
                        break;
                    case LordeTro.ExchangeTasks.ConnectionType.Hybrid:
                        radioButtonHybrid.Checked = true;
                        break;
                    case LordeTro.ExchangeTasks.ConnectionType.DirSyncNativeSchema:
                        radioButtonDirSyncNoSchema.Checked = true;
                        break;
                    case LordeTro.ExchangeTasks.ConnectionType.DirSyncExtendedSchema:
                        radioButtonDirSync.Checked = true;
                        break;
                }

                // Only on-premise and hybrid types carry a server name into the box.
                textBoxServer.Text = radioButtonOnPremise.Checked || radioButtonHybrid.Checked ? connectionSettings.ServerName : String.Empty;

                // Online and both DirSync types fill the Office 365 fields. OnPremise fills the
                // on-premise fields from the primary credentials. Hybrid splits them: Secondary*
                // values go to the on-premise side and primary values to the Office 365 side.
                switch (connectionSettings.ConnectionType)
                {
                    case LordeTro.ExchangeTasks.ConnectionType.Online:
                    case LordeTro.ExchangeTasks.ConnectionType.DirSyncNativeSchema:
                    case LordeTro.ExchangeTasks.ConnectionType.DirSyncExtendedSchema:
                        textBoxUserName.Text = connectionSettings.UserName;
                        // An empty stored password stays empty instead of being passed to
                        // DecryptBytes.
                        textBoxPassword.Text = string.IsNullOrEmpty(connectionSettings.Password) ? string.Empty : CredManUtils.DecryptBytes(connectionSettings.Password);
                        checkBoxSavePassword.Checked = connectionSettings.SavePassword && checkBoxSavePassword.Enabled;
                        checkBoxAutoConnect.Checked = connectionSettings.AutoConnection;
                        break;
                    case LordeTro.ExchangeTasks.ConnectionType.OnPremise:
                        // Alternate credentials count as used whenever a user name was saved.
                        checkBoxAltCredentials.Checked = !string.IsNullOrEmpty(connectionSettings.UserName);
                        textBoxUserName1.Text = connectionSettings.UserName;
                        textBoxPassword1.Text = string.IsNullOrEmpty(connectionSettings.Password) ? string.Empty : CredManUtils.DecryptBytes(connectionSettings.Password);
                        checkBoxSavePassword1.Checked = connectionSettings.SavePassword && checkBoxSavePassword.Enabled;
                        // Auto-connect is forced on and locked for on-premise, matching what the
                        // radio handlers do.
                        checkBoxAutoConnect.Enabled = false;
                        checkBoxAutoConnect.Checked = true;
                        break;
                    case LordeTro.ExchangeTasks.ConnectionType.Hybrid:
                        checkBoxAltCredentials.Checked = !string.IsNullOrEmpty(connectionSettings.SecondaryUserName);
                        textBoxUserName1.Text = connectionSettings.SecondaryUserName;
                        textBoxPassword1.Text = string.IsNullOrEmpty(connectionSettings.SecondaryPassword) ? string.Empty : CredManUtils.DecryptBytes(connectionSettings.SecondaryPassword);
                        checkBoxSavePassword1.Checked = connectionSettings.SecondarySavePassword && checkBoxSavePassword1.Enabled;
                        checkBoxAutoConnect.Enabled = false;
                        checkBoxAutoConnect.Checked = true;

                        textBoxUserName.Text = connectionSettings.UserName;
                        textBoxPassword.Text = string.IsNullOrEmpty(connectionSettings.Password) ? string.Empty : CredManUtils.DecryptBytes(connectionSettings.Password);
                        checkBoxSavePassword.Checked = connectionSettings.SavePassword && checkBoxSavePassword.Enabled;
                        break;
                }
                // An empty stored server name means auto discovery. For Online and DirSync types
                // both buttons end unchecked, and EnableControls(false) disables the server and
                // credential fields. The explicit call covers the case where neither assignment
                // changed Checked, so no handler ran.
                radioButtonAuto.Checked = (radioButtonOnPremise.Checked || radioButtonHybrid.Checked) && string.IsNullOrEmpty(connectionSettings.ServerName);
                radioButtonSpecific.Checked = (radioButtonOnPremise.Checked || radioButtonHybrid.Checked) && !string.IsNullOrEmpty(connectionSettings.ServerName);
                EnableControls(radioButtonSpecific.Checked);

                UpdatePolicySettings();
            }
        }

        /// <summary>
        /// None keeps the dialog open so the user can correct the fields CheckParams flagged, and
        /// OK closes it. buttonOK has no DialogResult of its own in the designer, so this handler
        /// alone decides.
        /// </summary>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            if (!CheckParams())
            {
                DialogResult = DialogResult.None;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs every check without stopping at the first failure, so all required-field icons
        /// refresh in one pass. Returns true only when none failed.
        /// </summary>
        private bool CheckParams()
        {
            var validationResult = true;

            // name is required
            if (string.IsNullOrEmpty(textBoxConnectionName.Text))
            {
                pictureBoxConnection.Visible = true;
                validationResult = false;
            }
            else
            {
                pictureBoxConnection.Visible = false;
            }

            // These icons are hidden first and re-shown only by the checks below, so icons left
            // from an earlier attempt clear.
            pictureBoxServerFqdn.Visible = false;
            pictureBox1.Visible = false;
            pictureBox2.Visible = false;

            // These checks apply only to OnPremise with Specific Server; Hybrid and auto discovery
            // skip them. Alternate credentials need both a user name and a password.
            if (radioButtonOnPremise.Checked && radioButtonSpecific.Checked)
            {
                if (string.IsNullOrEmpty(textBoxServer.Text))
                {
                    pictureBoxServerFqdn.Visible = true;
                    validationResult = false;
                }
                if (checkBoxAltCredentials.Checked && string.IsNullOrEmpty(textBoxUserName1.Text))
                {
                    pictureBox1.Visible = true;
                    validationResult = false;
                }
                if (checkBoxAltCredentials.Checked && string.IsNullOrEmpty(textBoxPassword1.Text))
                {
                    pictureBox2.Visible = true;
                    validationResult = false;
                }
            }


            // The Office 365 user name is required only for the Online type, and its icon is
            // hidden for every other type.
            if (radioButtonOnline.Checked)
            {
                if (string.IsNullOrEmpty(textBoxUserName.Text))
                {
                    pictureBoxCredential.Visible = true;
                    validationResult = false;
                }
            }
            else
            {
                pictureBoxCredential.Visible = false;
            }

            // email address must be right
            if (radioButtonOnline.Checked && !string.IsNullOrEmpty((textBoxUserName.Text)))
            {
                System.Net.Mail.MailAddress address = null;
                try
                {
                    address = new System.Net.Mail.MailAddress(textBoxUserName.Text.Trim().ToLower());
                    if (_domainsList != null && !Array.Exists(_domainsList, s => s.Equals(address.Host)))
                    {
                        validationResult = false;
                    }
                }
                catch (FormatException ex)
                {
                    // A blank-only user name passes the emptiness test above but trims to an empty
                    // string, which MailAddress rejects with ArgumentException. A malformed one
                    // raises FormatException. Either case is logged and fails validation instead
                    // of escaping the click handler.
                    Logger.Instance.WriteException(ex, "ConnectionForm");
                    validationResult = false;
                }
                catch (ArgumentException ex)
                {
                    Logger.Instance.WriteException(ex, "ConnectionForm");
                    validationResult = false;
                }
            }

            // server must be right
            if (radioButtonOnPremise.Checked && radioButtonSpecific.Checked)
            {
                // A null or empty server list skips this check. Otherwise the trimmed, lowercased
                // name must match an entry; for example, "EX01.corp.local " is compared as
                // "ex01.corp.local".
                if (_serversList != null
                    && _serversList.Length > 0
                    && !string.IsNullOrEmpty(textBoxServer.Text)
                    && !Array.Exists(_serversList, s => s.Equals(textBoxServer.Text.Trim().ToLower())))
                {
                    validationResult = false;
                }
            }

            // MSOL module is required
            if (radioButtonDirSync.Checked && !ModuleDetect.IsMsolModuleInstalled())
            {
                // Extended-schema DirSync needs the MSOL module. No icon is set here; the cue is
                // the link label shown by RadioButtonOnlineCheckedChanged.
                validationResult = false;
            }

            return validationResult;
        }

        /// <summary>
        /// Shared by the Online button and both DirSync buttons. CheckedChanged fires for the
        /// button being cleared as well as the one being set, so the else-if chain acts only for
        /// whichever of the three is now checked. If none is, only groupBox3's visibility changes.
        /// </summary>
        private void RadioButtonOnlineCheckedChanged(object sender, EventArgs e)
        {
            groupBox3.Visible = radioButtonOnline.Checked || radioButtonDirSync.Checked || radioButtonDirSyncNoSchema.Checked;
            if (radioButtonOnline.Checked)
            {
                pictureConnType.Image = Properties.Resources.ConnectionOffice365;
                linkLabelMissingMsol.Visible = false;
                UpdatePolicySettings();
            }
            else if (radioButtonDirSync.Checked)
            {
                pictureConnType.Image = Properties.Resources.ConnectionDirSyncSchema;
                // The missing-module link appears for both DirSync types whenever ModuleDetect
                // reports no MSOL module.
                linkLabelMissingMsol.Visible = !ModuleDetect.IsMsolModuleInstalled();
            }
            else if (radioButtonDirSyncNoSchema.Checked)
            {
                pictureConnType.Image = Properties.Resources.ConnectionDirSync;
                linkLabelMissingMsol.Visible = !ModuleDetect.IsMsolModuleInstalled();
            }
        }

        /// <summary>
        /// On-premise field enablement follows Specific Server and alternate credentials, the same
        /// rule as EnableControls.
        /// </summary>
        private void RadioButtonOnPremiseCheckedChanged(object sender, EventArgs e)
        {
            linkLabelMissingMsol.Visible = false;
            groupBox4.Visible = radioButtonOnPremise.Checked;
            textBoxServer.Enabled = radioButtonSpecific.Checked;
            checkBoxAltCredentials.Enabled = radioButtonSpecific.Checked;
            textBoxUserName1.Enabled = radioButtonSpecific.Checked && checkBoxAltCredentials.Checked;
            textBoxPassword1.Enabled = radioButtonSpecific.Checked && checkBoxAltCredentials.Checked;
            labelUserName1.Enabled = radioButtonSpecific.Checked && checkBoxAltCredentials.Checked;
            label2.Enabled = radioButtonSpecific.Checked && checkBoxAltCredentials.Checked;
            checkBoxSavePassword1.Enabled = radioButtonSpecific.Checked && checkBoxAltCredentials.Checked;
            if (radioButtonOnPremise.Checked)
            {
                pictureConnType.Image = Properties.Resources.ConnectionExchangeServer;
                UpdatePolicySettings();
                // Choosing on-premise forces auto-connect on.
                checkBoxAutoConnect.Checked = true;
            }
            // This is computed from both radio states, so the result does not depend on which
            // handler runs last when switching between OnPremise and Hybrid.
            checkBoxAutoConnect.Enabled = !radioButtonOnPremise.Checked && !radioButtonHybrid.Checked;
        }

        private void RadioButtonHybridCheckedChanged(object sender, EventArgs e)
        {
            // Hybrid needs both credential groups, so both boxes show together.
            groupBox3.Visible = radioButtonHybrid.Checked;
            groupBox4.Visible = radioButtonHybrid.Checked;
            if (radioButtonHybrid.Checked)
            {
                pictureConnType.Image = Properties.Resources.ConnectionHybrid;
                linkLabelMissingMsol.Visible = !ModuleDetect.IsMsolModuleInstalled();
                checkBoxAutoConnect.Checked = true;
            }
            checkBoxAutoConnect.Enabled = !radioButtonOnPremise.Checked && !radioButtonHybrid.Checked;
        }

        private void UpdatePolicySettings()
        {
        }

        /// <summary>
        /// Only radioButtonAuto is wired, but choosing Specific Server clears Auto and fires this
        /// as well, so both directions refresh the on-premise fields.
        /// </summary>
        private void RadioButtonAutoCheckedChanged(object sender, EventArgs e)
        {
            EnableControls(radioButtonSpecific.Checked);
        }

        /// <summary>
        /// The server box and the alternate-credentials box follow enable. The credential fields
        /// also need that box checked. For example, with Specific checked and the box unchecked,
        /// textBoxServer and the box are enabled but the user name and password stay off.
        /// </summary>
        private void EnableControls(bool enable)
        {
            textBoxServer.Enabled = enable;
            checkBoxAltCredentials.Enabled = enable;
            labelUserName1.Enabled = enable && checkBoxAltCredentials.Checked;
            textBoxUserName1.Enabled = enable && checkBoxAltCredentials.Checked;
            label2.Enabled = enable && checkBoxAltCredentials.Checked;
            textBoxPassword1.Enabled = enable && checkBoxAltCredentials.Checked;
            checkBoxSavePassword1.Enabled = enable && checkBoxAltCredentials.Checked;
        }

        /// <summary>
        /// Toggles only the credential fields and does not consult Specific Server.
        /// </summary>
        private void CheckBoxAltCredentialsCheckedChanged(object sender, EventArgs e)
        {
            labelUserName1.Enabled = checkBoxAltCredentials.Checked;
            textBoxUserName1.Enabled = checkBoxAltCredentials.Checked;
            label2.Enabled = checkBoxAltCredentials.Checked;
            textBoxPassword1.Enabled = checkBoxAltCredentials.Checked;
            checkBoxSavePassword1.Enabled = checkBoxAltCredentials.Checked;
        }

        // public
        
        public LordeTro.ExchangeTasks.Models.ConnectionSettings GetSettings()
        {
            // Built new on each call. In Edit mode only the Id comes from the original object; any
            // property not set below keeps its default.
            var settings = new LordeTro.ExchangeTasks.Models.ConnectionSettings
            {
                Id = _connectionSettings == null ? Guid.NewGuid() : _connectionSettings.Id,
                Name = textBoxConnectionName.Text,
                AutoConnection = checkBoxAutoConnect.Checked
            };

            // common
            if (radioButtonOnline.Checked)
            {
                // The type comes from whichever type button is checked. The buttons share
                // groupBox2, so at most one of these ifs applies.
                settings.ConnectionType = ConnectionType.Online;
            }
            if (radioButtonOnPremise.Checked)
            {
                settings.ConnectionType = ConnectionType.OnPremise;
            }
            if (radioButtonDirSync.Checked)
            {
                settings.ConnectionType = ConnectionType.DirSyncExtendedSchema;
            }

            if (radioButtonDirSyncNoSchema.Checked)
            {
                settings.ConnectionType = ConnectionType.DirSyncNativeSchema;
            }

            if (radioButtonHybrid.Checked)
            {
                settings.ConnectionType = ConnectionType.Hybrid;
            }

            if (settings.ConnectionType == ConnectionType.OnPremise)
            {
                // Auto discovery clears the server name. Auto or unchecked alternate credentials
                // clear the user name and password: Auto with the box checked and user "svc" still
                // stores an empty UserName. SavePassword is copied from its box in every case.
                settings.ServerName = radioButtonAuto.Checked ? string.Empty : textBoxServer.Text;
                settings.UserName = radioButtonAuto.Checked || !checkBoxAltCredentials.Checked ? string.Empty : textBoxUserName1.Text;
                settings.Password = radioButtonAuto.Checked || !checkBoxAltCredentials.Checked ? string.Empty : string.IsNullOrEmpty(textBoxPassword1.Text) ? string.Empty : CredManUtils.EncryptString(textBoxPassword1.Text);
                settings.SavePassword = checkBoxSavePassword1.Checked;
            }
            else if (settings.ConnectionType == ConnectionType.Hybrid)
            {
                // On-premise values go to the Secondary* properties and Office 365 values to the
                // primary ones, mirroring how the constructor loads a Hybrid connection.
                settings.ServerName = radioButtonAuto.Checked ? string.Empty : textBoxServer.Text;
                settings.SecondaryUserName = radioButtonAuto.Checked || !checkBoxAltCredentials.Checked ? string.Empty : textBoxUserName1.Text;
                settings.SecondaryPassword = radioButtonAuto.Checked || !checkBoxAltCredentials.Checked ? string.Empty : string.IsNullOrEmpty(textBoxPassword1.Text) ? string.Empty : CredManUtils.EncryptString(textBoxPassword1.Text);
                settings.SecondarySavePassword = checkBoxSavePassword1.Checked;
                settings.UserName = textBoxUserName.Text;
                settings.Password = string.IsNullOrEmpty(textBoxPassword.Text) ? string.Empty : CredManUtils.EncryptString(textBoxPassword.Text);
                settings.SavePassword = checkBoxSavePassword.Checked;
            }
            else
            {
                // Online and DirSync types never keep a server name.
                settings.ServerName = string.Empty;
                settings.UserName = textBoxUserName.Text;
                // A blank password is stored as empty instead of being encrypted.
                settings.Password = string.IsNullOrEmpty(textBoxPassword.Text) ? string.Empty : CredManUtils.EncryptString(textBoxPassword.Text);
                settings.SavePassword = checkBoxSavePassword.Checked;
            }
            return settings;
        }

        /// <summary>
        /// Reached from the link that the type handlers show when ModuleDetect reports no MSOL
        /// module.
        /// </summary>
        private void linkLabelMissingMsol_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _ui.ShowMessage(null, Properties.Resources.MSOL_MODULE_MISSING, EventSeverity.Warning);
        }

        /// <summary>
        /// Releases the components container only on explicit disposal, then lets the base Form
        /// clean up.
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
        /// Lays out the four group boxes stacked in flowLayoutPanel1 above a bottom-docked button
        /// panel. Enter triggers buttonOK through AcceptButton, and Esc closes with Cancel through
        /// CancelButton. It also sets the defaults the constructor relies on: Online and Auto
        /// Discovery checked, both save-password boxes checked and required icons hidden. It wires
        /// every CheckedChanged handler as well.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelConnectionName = new Label();
            this.textBoxConnectionName = new TextBox();
            this.buttonOK = new Button();
            this.groupBox2 = new GroupBox();
            this.pictureConnType = new PictureBox();
            this.radioButtonDirSync = new RadioButton();
            this.radioButtonHybrid = new RadioButton();
            this.linkLabelMissingMsol = new LinkLabel();
            this.radioButtonOnPremise = new RadioButton();
            this.buttonCancel = new Button();
            this.pictureBoxConnection = new PictureBox();
            this.groupBox1 = new GroupBox();
            this.checkBoxAutoConnect = new CheckBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.groupBox3 = new GroupBox();
            this.labelUserName = new Label();
            this.pictureBoxCredential = new PictureBox();
            this.checkBoxSavePassword = new CheckBox();
            this.textBoxUserName = new TextBox();
            this.textBoxPassword = new TextBox();
            this.labelPassword = new Label();
            this.groupBox4 = new GroupBox();
            this.labelUserName1 = new Label();
            this.pictureBox2 = new PictureBox();
            this.checkBoxAltCredentials = new CheckBox();
            this.radioButtonSpecific = new RadioButton();
            this.radioButtonAuto = new RadioButton();
            this.pictureBox1 = new PictureBox();
            this.checkBoxSavePassword1 = new CheckBox();
            this.pictureBoxServerFqdn = new PictureBox();
            this.textBoxUserName1 = new TextBox();
            this.textBoxPassword1 = new TextBox();
            this.label2 = new Label();
            this.textBoxServer = new TextBox();
            this.panelButtons = new Panel();
            this.radioButtonDirSyncNoSchema = new RadioButton();
            this.radioButtonOnline = new RadioButton();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConnType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConnection)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCredential)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxServerFqdn)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelConnectionName
            // 
            this.labelConnectionName.AutoSize = true;
            this.labelConnectionName.Location = new Point(9, 23);
            this.labelConnectionName.Name = "labelConnectionName";
            this.labelConnectionName.Size = new Size(95, 13);
            this.labelConnectionName.TabIndex = 0;
            this.labelConnectionName.Text = "Connection Name:";
            // 
            // textBoxConnectionName
            // 
            this.textBoxConnectionName.Location = new Point(119, 18);
            this.textBoxConnectionName.Name = "textBoxConnectionName";
            this.textBoxConnectionName.Size = new Size(236, 20);
            this.textBoxConnectionName.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(210, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(98, 25);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOkClick);
            // 
            // groupBox2
            // 
            this.groupBox2.AutoSize = true;
            this.groupBox2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox2.Controls.Add(this.pictureConnType);
            this.groupBox2.Controls.Add(this.radioButtonOnline);
            this.groupBox2.Controls.Add(this.radioButtonDirSyncNoSchema);
            this.groupBox2.Controls.Add(this.radioButtonDirSync);
            this.groupBox2.Controls.Add(this.radioButtonHybrid);
            this.groupBox2.Controls.Add(this.linkLabelMissingMsol);
            this.groupBox2.Controls.Add(this.radioButtonOnPremise);
            this.groupBox2.Location = new Point(9, 89);
            this.groupBox2.Margin = new Padding(9, 5, 9, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(12, 3, 8, 0);
            this.groupBox2.Size = new Size(370, 129);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Connection Type";
            // 
            // pictureConnType
            // 
            this.pictureConnType.Image = Properties.Resources.ConnectionOffice365;
            this.pictureConnType.Location = new Point(298, 16);
            this.pictureConnType.Margin = new Padding(0);
            this.pictureConnType.Name = "pictureConnType";
            this.pictureConnType.Size = new Size(64, 64);
            this.pictureConnType.TabIndex = 1142;
            this.pictureConnType.TabStop = false;
            // 
            // radioButtonDirSync
            // 
            this.radioButtonDirSync.AutoSize = true;
            this.radioButtonDirSync.BackColor = Color.Transparent;
            this.radioButtonDirSync.Dock = DockStyle.Top;
            this.radioButtonDirSync.Location = new Point(12, 50);
            this.radioButtonDirSync.Name = "radioButtonDirSync";
            this.radioButtonDirSync.Size = new Size(350, 17);
            this.radioButtonDirSync.TabIndex = 1143;
            this.radioButtonDirSync.Text = "DirSync Only (With Exchange Schema Extensions)";
            this.radioButtonDirSync.UseVisualStyleBackColor = false;
            this.radioButtonDirSync.CheckedChanged += new EventHandler(this.RadioButtonOnlineCheckedChanged);
            // 
            // radioButtonHybrid
            // 
            this.radioButtonHybrid.AutoSize = true;
            this.radioButtonHybrid.BackColor = Color.Transparent;
            this.radioButtonHybrid.Dock = DockStyle.Top;
            this.radioButtonHybrid.Location = new Point(12, 33);
            this.radioButtonHybrid.Name = "radioButtonHybrid";
            this.radioButtonHybrid.Size = new Size(350, 17);
            this.radioButtonHybrid.TabIndex = 1145;
            this.radioButtonHybrid.Text = "Hybrid (Exchange on-premise + Office 365)";
            this.radioButtonHybrid.UseVisualStyleBackColor = false;
            this.radioButtonHybrid.CheckedChanged += new EventHandler(this.RadioButtonHybridCheckedChanged);
            // 
            // linkLabelMissingMsol
            // 
            this.linkLabelMissingMsol.AutoSize = true;
            this.linkLabelMissingMsol.Image = Properties.Resources.Required;
            this.linkLabelMissingMsol.ImageAlign = ContentAlignment.MiddleLeft;
            this.linkLabelMissingMsol.Location = new Point(9, 103);
            this.linkLabelMissingMsol.Name = "linkLabelMissingMsol";
            this.linkLabelMissingMsol.Padding = new Padding(16, 0, 0, 0);
            this.linkLabelMissingMsol.Size = new Size(254, 13);
            this.linkLabelMissingMsol.TabIndex = 1144;
            this.linkLabelMissingMsol.TabStop = true;
            this.linkLabelMissingMsol.Text = "A required component is missing. Click for details.";
            this.linkLabelMissingMsol.TextAlign = ContentAlignment.MiddleLeft;
            this.linkLabelMissingMsol.Visible = false;
            this.linkLabelMissingMsol.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelMissingMsol_LinkClicked);
            // 
            // radioButtonOnPremise
            // 
            this.radioButtonOnPremise.AutoSize = true;
            this.radioButtonOnPremise.BackColor = Color.Transparent;
            this.radioButtonOnPremise.Dock = DockStyle.Top;
            this.radioButtonOnPremise.Location = new Point(12, 16);
            this.radioButtonOnPremise.Name = "radioButtonOnPremise";
            this.radioButtonOnPremise.Size = new Size(350, 17);
            this.radioButtonOnPremise.TabIndex = 1;
            this.radioButtonOnPremise.Text = "Exchange On Premise (Standalone)";
            this.radioButtonOnPremise.UseVisualStyleBackColor = false;
            this.radioButtonOnPremise.CheckedChanged += new EventHandler(this.RadioButtonOnPremiseCheckedChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(314, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(91, 26);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // pictureBoxConnection
            // 
            this.pictureBoxConnection.BackColor = Color.Transparent;
            this.pictureBoxConnection.Image = Properties.Resources.Required;
            this.pictureBoxConnection.Location = new Point(338, 22);
            this.pictureBoxConnection.Name = "pictureBoxConnection";
            this.pictureBoxConnection.Size = new Size(14, 14);
            this.pictureBoxConnection.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxConnection.TabIndex = 1143;
            this.pictureBoxConnection.TabStop = false;
            this.pictureBoxConnection.Tag = "Required";
            this.pictureBoxConnection.Visible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this.pictureBoxConnection);
            this.groupBox1.Controls.Add(this.labelConnectionName);
            this.groupBox1.Controls.Add(this.textBoxConnectionName);
            this.groupBox1.Controls.Add(this.checkBoxAutoConnect);
            this.groupBox1.Location = new Point(9, 5);
            this.groupBox1.Margin = new Padding(9, 5, 9, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(12, 3, 12, 0);
            this.groupBox1.Size = new Size(370, 74);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // checkBoxAutoConnect
            // 
            this.checkBoxAutoConnect.AutoSize = true;
            this.checkBoxAutoConnect.Location = new Point(119, 44);
            this.checkBoxAutoConnect.Margin = new Padding(3, 3, 3, 0);
            this.checkBoxAutoConnect.Name = "checkBoxAutoConnect";
            this.checkBoxAutoConnect.Size = new Size(176, 17);
            this.checkBoxAutoConnect.TabIndex = 2;
            this.checkBoxAutoConnect.Text = "Connect on Application Strartup";
            this.checkBoxAutoConnect.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Controls.Add(this.groupBox2);
            this.flowLayoutPanel1.Controls.Add(this.groupBox3);
            this.flowLayoutPanel1.Controls.Add(this.groupBox4);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(408, 389);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox3.Controls.Add(this.labelUserName);
            this.groupBox3.Controls.Add(this.pictureBoxCredential);
            this.groupBox3.Controls.Add(this.checkBoxSavePassword);
            this.groupBox3.Controls.Add(this.textBoxUserName);
            this.groupBox3.Controls.Add(this.textBoxPassword);
            this.groupBox3.Controls.Add(this.labelPassword);
            this.groupBox3.Location = new Point(9, 228);
            this.groupBox3.Margin = new Padding(9, 5, 9, 5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new Padding(12, 3, 12, 0);
            this.groupBox3.Size = new Size(371, 92);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Office 365 Connection Options";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new Point(9, 20);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new Size(63, 13);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User Name:";
            // 
            // pictureBoxCredential
            // 
            this.pictureBoxCredential.BackColor = Color.Transparent;
            this.pictureBoxCredential.Image = Properties.Resources.Required;
            this.pictureBoxCredential.Location = new Point(338, 19);
            this.pictureBoxCredential.Name = "pictureBoxCredential";
            this.pictureBoxCredential.Size = new Size(14, 14);
            this.pictureBoxCredential.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxCredential.TabIndex = 1141;
            this.pictureBoxCredential.TabStop = false;
            this.pictureBoxCredential.Tag = "Required";
            this.pictureBoxCredential.Visible = false;
            // 
            // checkBoxSavePassword
            // 
            this.checkBoxSavePassword.AutoSize = true;
            this.checkBoxSavePassword.Checked = true;
            this.checkBoxSavePassword.CheckState = CheckState.Checked;
            this.checkBoxSavePassword.Location = new Point(119, 70);
            this.checkBoxSavePassword.Margin = new Padding(2);
            this.checkBoxSavePassword.Name = "checkBoxSavePassword";
            this.checkBoxSavePassword.Size = new Size(205, 17);
            this.checkBoxSavePassword.TabIndex = 4;
            this.checkBoxSavePassword.Text = "Save password in Credential Manager";
            this.checkBoxSavePassword.UseVisualStyleBackColor = true;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new Point(119, 17);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new Size(236, 20);
            this.textBoxUserName.TabIndex = 1;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(119, 45);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(236, 20);
            this.textBoxPassword.TabIndex = 3;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(9, 47);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(56, 13);
            this.labelPassword.TabIndex = 2;
            this.labelPassword.Text = "Password:";
            // 
            // groupBox4
            // 
            this.groupBox4.AutoSize = true;
            this.groupBox4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox4.Controls.Add(this.labelUserName1);
            this.groupBox4.Controls.Add(this.pictureBox2);
            this.groupBox4.Controls.Add(this.checkBoxAltCredentials);
            this.groupBox4.Controls.Add(this.radioButtonSpecific);
            this.groupBox4.Controls.Add(this.radioButtonAuto);
            this.groupBox4.Controls.Add(this.pictureBox1);
            this.groupBox4.Controls.Add(this.checkBoxSavePassword1);
            this.groupBox4.Controls.Add(this.pictureBoxServerFqdn);
            this.groupBox4.Controls.Add(this.textBoxUserName1);
            this.groupBox4.Controls.Add(this.textBoxPassword1);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.textBoxServer);
            this.groupBox4.Location = new Point(9, 330);
            this.groupBox4.Margin = new Padding(9, 5, 9, 5);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new Padding(12, 3, 12, 0);
            this.groupBox4.Size = new Size(370, 164);
            this.groupBox4.TabIndex = 1142;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Exchange On-Premise Connection Options";
            // 
            // labelUserName1
            // 
            this.labelUserName1.AutoSize = true;
            this.labelUserName1.Location = new Point(49, 86);
            this.labelUserName1.Name = "labelUserName1";
            this.labelUserName1.Size = new Size(63, 13);
            this.labelUserName1.TabIndex = 0;
            this.labelUserName1.Text = "User Name:";
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = Color.Transparent;
            this.pictureBox2.Image = Properties.Resources.Required;
            this.pictureBox2.Location = new Point(338, 111);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(14, 14);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 1146;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Tag = "Required";
            this.pictureBox2.Visible = false;
            // 
            // checkBoxAltCredentials
            // 
            this.checkBoxAltCredentials.AutoSize = true;
            this.checkBoxAltCredentials.Location = new Point(31, 63);
            this.checkBoxAltCredentials.Name = "checkBoxAltCredentials";
            this.checkBoxAltCredentials.Size = new Size(159, 17);
            this.checkBoxAltCredentials.TabIndex = 4;
            this.checkBoxAltCredentials.Text = "Specify alternate credentials";
            this.checkBoxAltCredentials.UseVisualStyleBackColor = true;
            this.checkBoxAltCredentials.CheckedChanged += new EventHandler(this.CheckBoxAltCredentialsCheckedChanged);
            // 
            // radioButtonSpecific
            // 
            this.radioButtonSpecific.AutoSize = true;
            this.radioButtonSpecific.Location = new Point(12, 38);
            this.radioButtonSpecific.Name = "radioButtonSpecific";
            this.radioButtonSpecific.Size = new Size(100, 17);
            this.radioButtonSpecific.TabIndex = 2;
            this.radioButtonSpecific.Text = "Specific Server:";
            this.radioButtonSpecific.UseVisualStyleBackColor = true;
            // 
            // radioButtonAuto
            // 
            this.radioButtonAuto.AutoSize = true;
            this.radioButtonAuto.Checked = true;
            this.radioButtonAuto.Location = new Point(12, 17);
            this.radioButtonAuto.Name = "radioButtonAuto";
            this.radioButtonAuto.Size = new Size(97, 17);
            this.radioButtonAuto.TabIndex = 1;
            this.radioButtonAuto.TabStop = true;
            this.radioButtonAuto.Text = "Auto Discovery";
            this.radioButtonAuto.UseVisualStyleBackColor = true;
            this.radioButtonAuto.CheckedChanged += new EventHandler(this.RadioButtonAutoCheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Image = Properties.Resources.Required;
            this.pictureBox1.Location = new Point(338, 86);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(14, 14);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 1141;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Tag = "Required";
            this.pictureBox1.Visible = false;
            // 
            // checkBoxSavePassword1
            // 
            this.checkBoxSavePassword1.AutoSize = true;
            this.checkBoxSavePassword1.Checked = true;
            this.checkBoxSavePassword1.CheckState = CheckState.Checked;
            this.checkBoxSavePassword1.Location = new Point(119, 134);
            this.checkBoxSavePassword1.Margin = new Padding(2, 2, 2, 0);
            this.checkBoxSavePassword1.Name = "checkBoxSavePassword1";
            this.checkBoxSavePassword1.Size = new Size(205, 17);
            this.checkBoxSavePassword1.TabIndex = 7;
            this.checkBoxSavePassword1.Text = "Save password in Credential Manager";
            this.checkBoxSavePassword1.UseVisualStyleBackColor = true;
            // 
            // pictureBoxServerFqdn
            // 
            this.pictureBoxServerFqdn.BackColor = Color.Transparent;
            this.pictureBoxServerFqdn.Image = Properties.Resources.Required;
            this.pictureBoxServerFqdn.Location = new Point(338, 40);
            this.pictureBoxServerFqdn.Name = "pictureBoxServerFqdn";
            this.pictureBoxServerFqdn.Size = new Size(14, 14);
            this.pictureBoxServerFqdn.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxServerFqdn.TabIndex = 1140;
            this.pictureBoxServerFqdn.TabStop = false;
            this.pictureBoxServerFqdn.Tag = "Required";
            this.pictureBoxServerFqdn.Visible = false;
            // 
            // textBoxUserName1
            // 
            this.textBoxUserName1.Location = new Point(119, 83);
            this.textBoxUserName1.Name = "textBoxUserName1";
            this.textBoxUserName1.Size = new Size(236, 20);
            this.textBoxUserName1.TabIndex = 5;
            // 
            // textBoxPassword1
            // 
            this.textBoxPassword1.Location = new Point(119, 109);
            this.textBoxPassword1.Name = "textBoxPassword1";
            this.textBoxPassword1.PasswordChar = '*';
            this.textBoxPassword1.Size = new Size(236, 20);
            this.textBoxPassword1.TabIndex = 6;
            this.textBoxPassword1.UseSystemPasswordChar = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(49, 112);
            this.label2.Name = "label2";
            this.label2.Size = new Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Password:";
            // 
            // textBoxServer
            // 
            this.textBoxServer.Location = new Point(119, 37);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new Size(236, 20);
            this.textBoxServer.TabIndex = 3;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Location = new Point(3, 392);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(408, 37);
            this.panelButtons.TabIndex = 3;
            // 
            // radioButtonDirSyncNoSchema
            // 
            this.radioButtonDirSyncNoSchema.AutoSize = true;
            this.radioButtonDirSyncNoSchema.BackColor = Color.Transparent;
            this.radioButtonDirSyncNoSchema.Dock = DockStyle.Top;
            this.radioButtonDirSyncNoSchema.Location = new Point(12, 67);
            this.radioButtonDirSyncNoSchema.Name = "radioButtonDirSyncNoSchema";
            this.radioButtonDirSyncNoSchema.Size = new Size(350, 17);
            this.radioButtonDirSyncNoSchema.TabIndex = 1146;
            this.radioButtonDirSyncNoSchema.Text = "DirSync Only (Without Exchange Schema Extensions)";
            this.radioButtonDirSyncNoSchema.UseVisualStyleBackColor = false;
            this.radioButtonDirSyncNoSchema.CheckedChanged += new EventHandler(this.RadioButtonOnlineCheckedChanged);
            // 
            // radioButtonOnline
            // 
            this.radioButtonOnline.AutoSize = true;
            this.radioButtonOnline.BackColor = Color.Transparent;
            this.radioButtonOnline.Checked = true;
            this.radioButtonOnline.Location = new Point(12, 84);
            this.radioButtonOnline.Name = "radioButtonOnline";
            this.radioButtonOnline.Size = new Size(272, 17);
            this.radioButtonOnline.TabIndex = 1148;
            this.radioButtonOnline.TabStop = true;
            this.radioButtonOnline.Text = "Office 365 (Secondary connection for mailbox move)";
            this.radioButtonOnline.UseVisualStyleBackColor = false;
            this.radioButtonOnline.CheckedChanged += new EventHandler(this.RadioButtonOnlineCheckedChanged);
            // 
            // ConnectionForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(414, 432);
            this.ControlBox = false;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ConnectionForm";
            this.Padding = new Padding(3);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Exchange Connection";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureConnType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConnection)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCredential)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxServerFqdn)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
