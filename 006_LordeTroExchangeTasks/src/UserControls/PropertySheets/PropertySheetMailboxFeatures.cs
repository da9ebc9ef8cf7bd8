/*
 * Shows and edits a single mailbox's client access features as one property-sheet page: web
 * access, ActiveSync, MAPI, IMAP, POP, the web control panel, and several MAPI client
 * restrictions. Initialize decides whether the page applies to the selected object and stores the
 * connection and UI. RefreshData then copies the object's string properties into toggle-button
 * checkboxes and marks the page as loaded. From that point every user edit goes through Changed,
 * which flags the page and marks the parent dirty. ApplyChanges turns the controls into one
 * Set-CASMailBox command and runs it through RunCmdlet, which reports any connection errors. The
 * expected call order is Initialize, then RefreshData, then ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using Resources = LordeTro.ExchangeTasks.Properties.Resources;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    /// <exclude/>
    public class PropertySheetMailboxFeatures : SheetControl, IPropertySheetControl
    {
        /// <summary>
        /// The single object this page edits, taken from the selection in Initialize.
        /// </summary>
        private IExchangeObject _exSheetObject;
        private IUserInteraction _ui;
        private IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Result of the "GPO" license check, passed to every group-policy lookup on this page.
        /// </summary>
        private bool _isGpoLicensed;
        /// <summary>
        /// Set by Changed once the page is loaded, and cleared by RefreshData and at the start of
        /// an apply; ApplyChanges sends nothing while it is false.
        /// </summary>
        private bool _isChanged;
        /// <summary>
        /// Stays false until the first RefreshData finishes, so checkbox events raised while values
        /// are being loaded do not count as user edits.
        /// </summary>
        private bool _isLoaded;
        private IPropertyPage _parent;
        /// <summary>
        /// Policy names held outside any control; they are filled from the object, replaced by the
        /// policy buttons, and sent back on apply, where an empty value becomes null.
        /// </summary>
        private string _policyActiveSync;
        private string _policyOwa;
        /// <summary>
        /// True for online and dir-sync connection types; these hide the on-premises-only MAPI and
        /// control-panel settings, both on screen and in the command.
        /// </summary>
        private bool _onlineConnection;

        private IContainer components;
        private Label labelTitle;
        private Button buttonPropertiesOWA;
        private Button buttonPropertiesAS;
        private ComboBox comboBoxBlockVersions;
        private CheckBox checkBoxBlockVersions;
        private PictureBox pictureBoxBlockVersions;
        private Label labelBlockVersions;
        private CheckBox checkBoxCacheMode;
        private PictureBox pictureBoxCacheMode;
        private Label labelCacheMode;
        private CheckBox checkBoxOutlookAnywhere;
        private PictureBox pictureBoxOutlookAnywhere;
        private Label labelOutlookAnywhere;
        private PictureBox pictureBoxPOPimage;
        private PictureBox pictureBoxIMAPimage;
        private Label labelIMAP;
        private CheckBox checkBoxIMAP;
        private Label labelPOP;
        private CheckBox checkBoxPOP;
        private Label labelMAPI;
        private PictureBox pictureBoxMAPIimage;
        private CheckBox checkBoxMAPI;
        private Label labelAS;
        private PictureBox pictureBoxASimage;
        private CheckBox checkBoxAS;
        private CheckBox checkBoxOWA;
        private PictureBox pictureBoxOWAimage;
        private Label labelOWA;
        private ToolTip toolTip1;
        private CheckBox checkBoxECP;
        private PictureBox pictureECP;
        private Label labelECP;
        private Label horizontalLine1;

        public PropertySheetMailboxFeatures()
        {
            InitializeComponent();
        }

        public override string DisplayName
        {
            get { return Resources.PROPSHEET_TITLE_MAILBOX_FEATURES; }
        }

        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent,
                                        IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            // Count() enumerates the sequence, so the page applies only when exactly one object is
            // selected; null or a multiple selection hides it.
            if (selectedObjects == null || selectedObjects.Count() != 1)
            {
                return false;
            }
            if (!exchangeTasksHost.LicenseManager.ValidateLicense("", true))
            {
                return false;
            }
            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;
            // Only these three connection types count as online; every other type keeps the full
            // set of settings.
            _onlineConnection = _exchangeConnection.ConnectionType == ConnectionType.Online ||
                                _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                                _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;

            _isGpoLicensed = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);

            // User mailboxes other than team mailboxes are shown unless group policy sets the page
            // to a value other than Enabled or NotConfigured.
            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
            {
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.TeamMailbox)
                {
                    return false;
                }
                // The handler is removed before it is added, so calling Initialize again on the
                // same instance still leaves only one subscription.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;
                return (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\Property Pages",
                                                       "Mailbox Features Property Page") ==
                            GroupPolicySettings.Enabled ||
                        GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\Property Pages",
                                                       "Mailbox Features Property Page") ==
                            GroupPolicySettings.NotConfigured);
            }
            // Objects that are not user mailboxes qualify only when they are legacy, have a
            // non-empty homeMDB property, and pass the same policy check.
            return (_exSheetObject.IsLegacyExchange &&
                    !string.IsNullOrEmpty(_exSheetObject.GetProperty("homeMDB")) &&
                    (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\Property Pages",
                                                    "Mailbox Features Property Page") ==
                         GroupPolicySettings.Enabled ||
                     GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\Property Pages",
                                                    "Mailbox Features Property Page") ==
                         GroupPolicySettings.NotConfigured));
        }

        public override void RefreshData()
        {
            // Controls for on-premises-only settings are disabled before values load, so they show
            // the object's values but cannot be edited.
            if (_onlineConnection)
            {
                checkBoxOutlookAnywhere.Enabled = false;
                checkBoxCacheMode.Enabled = false;
                checkBoxBlockVersions.Enabled = false;
                comboBoxBlockVersions.Enabled = false;
                checkBoxECP.Enabled = false;
            }
            // Assigning Checked here raises CheckedChanged, which updates each toggle's text,
            // image and policy button, and calls Changed. On a first load Changed returns early
            // because _isLoaded is still false.
            GetFeaturesSettings();
            checkBoxOWA.Focus();

            // The handler may already have enabled the button; this only narrows it further by
            // group policy and never turns on a disabled button, so a room mailbox keeps its
            // ActiveSync button off.
            if (buttonPropertiesAS.Enabled)
            {
                buttonPropertiesAS.Enabled = (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                             "Configure Activesync Policy") ==
                                                  GroupPolicySettings.Enabled ||
                                              GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                             "Configure Activesync Policy") ==
                                                  GroupPolicySettings.NotConfigured);
            }
            if (buttonPropertiesOWA.Enabled)
            {
                buttonPropertiesOWA.Enabled = (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                              "Configure OWA Policy") ==
                                                   GroupPolicySettings.Enabled ||
                                               GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                              "Configure OWA Policy") ==
                                                   GroupPolicySettings.NotConfigured);
            }
            // Clears any flag that loading set on a repeated refresh, when _isLoaded was already
            // true.
            _isChanged = false;
            _isLoaded = true;
        }

        public override NotifyResult ApplyChanges()
        {
            // Without user edits the apply succeeds and no command is run.
            if (!_isChanged)
            {
                return NotifyResult.NoError;
            }
            // Without an id or a recipient type string there is nothing to address, and this also
            // reports success.
            if (string.IsNullOrEmpty(_exSheetObject.Id) ||
                string.IsNullOrEmpty(EnumExtensions.ToRecipientTypeString(_exSheetObject.RecipientDisplayType)))
            {
                return NotifyResult.NoError;
            }
            // The flag is cleared before the command runs. A failed apply sets it again, so
            // another apply retries.
            _isChanged = false;
            var cmdlet = new CmdletCommand(_exSheetObject.Id, "Mailbox Features", "Set-CASMailBox",
                                           _exSheetObject.ServerVersion);

            // Other recipient detail types fall through to NoError, and no command is run for
            // them.
            if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
            {
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                    _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox ||
                    _exSheetObject.IsLegacyExchange)
                {
                    cmdlet.CmdletParameters["OWAEnabled"].CmdletParameterValue = checkBoxOWA.Checked;
                    cmdlet.CmdletParameters["ActiveSyncEnabled"].CmdletParameterValue = checkBoxAS.Checked;
                    cmdlet.CmdletParameters["MAPIEnabled"].CmdletParameterValue = checkBoxMAPI.Checked;
                    cmdlet.CmdletParameters["ImapEnabled"].CmdletParameterValue = checkBoxIMAP.Checked;
                    cmdlet.CmdletParameters["PopEnabled"].CmdletParameterValue = checkBoxPOP.Checked;
                    // Online connections leave these parameters unassigned, which matches the
                    // controls that RefreshData disabled.
                    if (!_onlineConnection)
                    {
                        // The checkbox shows whether the access is allowed, while the parameter
                        // blocks it, so a checked box sends false and a cleared box sends true.
                        cmdlet.CmdletParameters["MAPIBlockOutlookRPCHttp"].CmdletParameterValue =
                            !checkBoxOutlookAnywhere.Checked;
                        cmdlet.CmdletParameters["MAPIBlockOutlookNonCachedMode"].CmdletParameterValue =
                            checkBoxCacheMode.Checked;
                        // A checked box with no combo selection (SelectedIndex -1) also takes the
                        // else branch and sends null.
                        if (checkBoxBlockVersions.Checked && comboBoxBlockVersions.SelectedIndex >= 0)
                        {
                            // The position in the combo list selects the range string; index 2,
                            // the third item, sends "7.0.0-11.0.0". GetFeaturesSettings maps the
                            // same strings back to the same indexes, so both lists must change
                            // together.
                            switch (comboBoxBlockVersions.SelectedIndex)
                            {
                                case 0:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-14.0.0";
                                    break;
                                case 1:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-12.0.0";
                                    break;
                                case 2:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-11.0.0";
                                    break;
                                case 3:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-10.0.0";
                                    break;
                                case 4:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-9.0.0";
                                    break;
                                case 5:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-8.5.0";
                                    break;
                                case 6:
                                    cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue =
                                        "7.0.0-7.65535.65535";
                                    break;
                            }
                        }
                        else
                        {
                            // Null is sent to clear any existing version block.
                            cmdlet.CmdletParameters["MAPIBlockOutlookVersions"].CmdletParameterValue = null;
                        }
                        cmdlet.CmdletParameters["ECPEnabled"].CmdletParameterValue = checkBoxECP.Checked;
                    }
                    // An empty policy name is sent as null rather than as an empty string.
                    cmdlet.CmdletParameters["OwaMailboxPolicy"].CmdletParameterValue =
                        string.IsNullOrEmpty(_policyOwa) ? null : _policyOwa;
                    cmdlet.CmdletParameters["ActiveSyncMailboxPolicy"].CmdletParameterValue =
                        string.IsNullOrEmpty(_policyActiveSync) ? null : _policyActiveSync;
                    // These run after the general assignments and override them, so room and
                    // equipment mailboxes never send ActiveSync parameters; the page also disables
                    // those controls in GetFeaturesSettings.
                    if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                        _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox)
                    {
                        cmdlet.CmdletParameters["ActiveSyncEnabled"].CmdletParameterValue =
                            CmdletCommand.RemoveParameter;
                        cmdlet.CmdletParameters["ActiveSyncMailboxPolicy"].CmdletParameterValue =
                            CmdletCommand.RemoveParameter;
                    }

                    // RunCmdlet already shows any errors; this check then decides the result of
                    // the apply.
                    RunCmdlet(cmdlet);
                    // if true - error while applying changes
                    if (_exchangeConnection.GetErrors() != null)
                    {
                        // Setting the flag again lets a later apply retry the whole command.
                        _isChanged = true;
                        return NotifyResult.Invalid;
                    }
                }
            }

            return NotifyResult.NoError;
        }

        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        private void PowershellExecutor_OnDataReady()
        {
            // Each error becomes one line, appended to the resource text; for two errors A and B
            // the message ends "A", newline, "B", newline.
            if (_exchangeConnection.GetErrors() != null)
            {
                IEnumerable<string> errors = _exchangeConnection.GetErrors();
                var errorText = errors.Aggregate("", (current, error) => current + (error + Environment.NewLine));
                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errorText, EventSeverity.Error);
            }
        }

        /// <summary>
        /// Any SystemException is reported as critical and not rethrown, so the caller only sees a
        /// failure through GetErrors. Other exception types propagate.
        /// </summary>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                if (null != _exchangeConnection)
                {
                    // Shows progress before the command runs, which blocks until it finishes, and
                    // then shows any errors straight away.
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    _exchangeConnection.RunCmdlet(runningCmdlet);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException ex)
            {
                _ui.ShowException("PropertySheetMailboxFeatures.RunCmdlet", ex, EventSeverity.Critical);
            }
            finally
            {
                // Runs on every path, including a null connection and an exception, so the
                // progress display is always closed with a final false.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// Shared CheckedChanged handler for every toggle. It matches on the control's Name string,
        /// so renaming a control in the designer silently drops its extra behaviour.
        /// </summary>
        private void CheckBoxAllCheckedChanged(object sender, EventArgs e)
        {
            var checkbox = sender as CheckBox;

            if (checkbox == null)
            {
                return;
            }
            if (checkbox.Checked)
            {
                checkbox.Text = Resources.BUTTON_TEXT_ENABLED;
                checkbox.Image = Resources.Enable;
                switch (checkbox.Name)
                {
                    case "checkBoxOWA":
                        // Turning the checkbox on re-enables its policy button only when group
                        // policy is Enabled or NotConfigured.
                        buttonPropertiesOWA.Enabled = (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                                      "Configure OWA Policy") ==
                                                           GroupPolicySettings.Enabled ||
                                                       GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                                      "Configure OWA Policy") ==
                                                           GroupPolicySettings.NotConfigured);
                        break;
                    case "checkBoxAS":
                        buttonPropertiesAS.Enabled = (GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                                     "Configure Activesync Policy") ==
                                                          GroupPolicySettings.Enabled ||
                                                      GroupPolicy.CheckPolicySetting(_isGpoLicensed, @"\General",
                                                                                     "Configure Activesync Policy") ==
                                                          GroupPolicySettings.NotConfigured);
                        break;
                    case "checkBoxBlockVersions":
                        comboBoxBlockVersions.Enabled = true;
                        break;
                }
            }
            else
            {
                checkbox.Text = Resources.BUTTON_TEXT_DISABLED;
                checkbox.Image = Resources.Disable;
                switch (checkbox.Name)
                {
                    case "checkBoxOWA":
                        buttonPropertiesOWA.Enabled = false;
                        break;
                    case "checkBoxAS":
                        buttonPropertiesAS.Enabled = false;
                        break;
                    case "checkBoxBlockVersions":
                        comboBoxBlockVersions.Enabled = false;
                        break;
                }
            }
            // Every toggle change is reported, whether it comes from the user or from loading;
            // Changed filters out changes made before the page is loaded.
            Changed();
        }

        private void GetFeaturesSettings()
        {
            // A property that is absent (null) leaves the control at its designer default. Only
            // the exact string "True" checks the box, and any other value clears it.
            if (_exSheetObject.GetProperty("OWAEnabled") != null)
            {
                checkBoxOWA.Checked = (_exSheetObject.GetProperty("OWAEnabled") == "True");
            }
            if (_exSheetObject.GetProperty("ActiveSyncEnabled") != null)
            {
                checkBoxAS.Checked = (_exSheetObject.GetProperty("ActiveSyncEnabled") == "True");
            }
            if (_exSheetObject.GetProperty("MAPIEnabled") != null)
            {
                checkBoxMAPI.Checked = (_exSheetObject.GetProperty("MAPIEnabled") == "True");
            }
            if (_exSheetObject.GetProperty("ImapEnabled") != null)
            {
                checkBoxIMAP.Checked = (_exSheetObject.GetProperty("ImapEnabled") == "True");
            }
            if (_exSheetObject.GetProperty("PopEnabled") != null)
            {
                checkBoxPOP.Checked = (_exSheetObject.GetProperty("PopEnabled") == "True");
            }
            if (_exSheetObject.GetProperty("MAPIBlockOutlookRPCHttp") != null)
            {
                // Inverted on purpose: the block flag "True" leaves the box cleared, which shows
                // the access as not allowed.
                checkBoxOutlookAnywhere.Checked =
                    (_exSheetObject.GetProperty("MAPIBlockOutlookRPCHttp") != "True");
            }
            if (_exSheetObject.GetProperty("MAPIBlockOutlookNonCachedMode") != null)
            {
                checkBoxCacheMode.Checked =
                    (_exSheetObject.GetProperty("MAPIBlockOutlookNonCachedMode") == "True");
            }
            // A range string that is not in the list clears the checkbox and leaves the combo
            // selection as it was; ApplyChanges then sends null and removes the unknown block.
            if (_exSheetObject.GetProperty("MAPIBlockOutlookVersions") != null)
            {
                string versions = _exSheetObject.GetProperty("MAPIBlockOutlookVersions");
                if (versions == "7.0.0-14.0.0")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 0;
                }
                else if (versions == "7.0.0-12.0.0")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 1;
                }
                else if (versions == "7.0.0-11.0.0")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 2;
                }
                else if (versions == "7.0.0-10.0.0")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 3;
                }
                else if (versions == "7.0.0-9.0.0")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 4;
                }
                else if (versions == "7.0.0-8.5.0")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 5;
                }
                else if (versions == "7.0.0-7.65535.65535")
                {
                    checkBoxBlockVersions.Checked = true;
                    comboBoxBlockVersions.SelectedIndex = 6;
                }
                else
                {
                    checkBoxBlockVersions.Checked = false;
                }
            }
            if (_exSheetObject.GetProperty("OwaMailboxPolicy") != null)
            {
                _policyOwa = _exSheetObject.GetProperty("OwaMailboxPolicy");
                // The policy name is shortened with a backslash separator before it is stored, and
                // this shortened form is what an apply sends back unless a policy button replaces
                // it.
                _policyOwa = AdFunctions.GetShortObjectName(_policyOwa, '\\');
            }
            if (_exSheetObject.GetProperty("ActiveSyncMailboxPolicy") != null)
            {
                _policyActiveSync = _exSheetObject.GetProperty("ActiveSyncMailboxPolicy");
                _policyActiveSync = AdFunctions.GetShortObjectName(_policyActiveSync, '\\');
            }
            if (_exSheetObject.GetProperty("ECPEnabled") != null)
            {
                checkBoxECP.Checked = _exSheetObject.GetProperty("ECPEnabled") == "True";
            }
            // Runs after the toggles have fired their handlers, so these ActiveSync controls stay
            // disabled whatever the loaded values were.
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox)
            {
                checkBoxAS.Enabled = false;
                buttonPropertiesAS.Enabled = false;
                labelAS.Enabled = false;
                pictureBoxASimage.Enabled = false;
            }
        }

        /// <summary>
        /// Any selection change counts as an edit, including the index set while settings load.
        /// </summary>
        private void ComboBoxBlockVersionsSelectedIndexChanged(object sender, EventArgs e)
        {
            Changed();
        }

        private void ButtonPropertiesAsClick(object sender, EventArgs e)
        {
            // The returned name replaces the stored policy, and the page is marked changed even
            // when the user keeps the same policy.
            _policyActiveSync = MailboxPoliciesParameters.GetMailboxPolicy(
                    this, _ui, _exSheetObject, Resources.FEATURES_ACTIVESYNC_POLICY, "Get-ActiveSyncMailboxPolicy",
                    false, _policyActiveSync, _exchangeConnection);
            Changed();
        }

        private void ButtonPropertiesOwaClick(object sender, EventArgs e)
        {
            _policyOwa = MailboxPoliciesParameters.GetMailboxPolicy(this, _ui, _exSheetObject,
                                                                    Resources.FEATURES_OWA_POLICY,
                                                                    "Get-OwaMailboxPolicy", true, _policyOwa,
                                                                    _exchangeConnection);
            Changed();
        }

        private void Changed()
        {
            // Edits made before the first RefreshData finishes are ignored.
            if (!_isLoaded)
            {
                return;
            }
            // Without a parent page nothing is flagged, so ApplyChanges would then send no
            // command.
            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp("PropertySheetMailboxFeatures.htm");
            // Marking the request handled stops any further processing of the help request.
            hlpevent.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container that owns the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the page. Several toggles start checked, and each one gets its
        /// Checked value before CheckedChanged is wired, so building the control never calls the
        /// shared handler. The block-versions combo starts disabled and is enabled only by its
        /// checkbox.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheetMailboxFeatures));
            this.labelTitle = new System.Windows.Forms.Label();
            this.checkBoxECP = new System.Windows.Forms.CheckBox();
            this.pictureECP = new System.Windows.Forms.PictureBox();
            this.labelECP = new System.Windows.Forms.Label();
            this.buttonPropertiesOWA = new System.Windows.Forms.Button();
            this.buttonPropertiesAS = new System.Windows.Forms.Button();
            this.comboBoxBlockVersions = new System.Windows.Forms.ComboBox();
            this.checkBoxBlockVersions = new System.Windows.Forms.CheckBox();
            this.pictureBoxBlockVersions = new System.Windows.Forms.PictureBox();
            this.labelBlockVersions = new System.Windows.Forms.Label();
            this.checkBoxCacheMode = new System.Windows.Forms.CheckBox();
            this.pictureBoxCacheMode = new System.Windows.Forms.PictureBox();
            this.labelCacheMode = new System.Windows.Forms.Label();
            this.checkBoxOutlookAnywhere = new System.Windows.Forms.CheckBox();
            this.pictureBoxOutlookAnywhere = new System.Windows.Forms.PictureBox();
            this.labelOutlookAnywhere = new System.Windows.Forms.Label();
            this.pictureBoxPOPimage = new System.Windows.Forms.PictureBox();
            this.pictureBoxIMAPimage = new System.Windows.Forms.PictureBox();
            this.labelIMAP = new System.Windows.Forms.Label();
            this.checkBoxIMAP = new System.Windows.Forms.CheckBox();
            this.labelPOP = new System.Windows.Forms.Label();
            this.checkBoxPOP = new System.Windows.Forms.CheckBox();
            this.labelMAPI = new System.Windows.Forms.Label();
            this.pictureBoxMAPIimage = new System.Windows.Forms.PictureBox();
            this.checkBoxMAPI = new System.Windows.Forms.CheckBox();
            this.labelAS = new System.Windows.Forms.Label();
            this.pictureBoxASimage = new System.Windows.Forms.PictureBox();
            this.checkBoxAS = new System.Windows.Forms.CheckBox();
            this.checkBoxOWA = new System.Windows.Forms.CheckBox();
            this.pictureBoxOWAimage = new System.Windows.Forms.PictureBox();
            this.labelOWA = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.horizontalLine1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureECP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBlockVersions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCacheMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOutlookAnywhere)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPOPimage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIMAPimage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMAPIimage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxASimage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOWAimage)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelTitle.Location = new System.Drawing.Point(6, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(118, 15);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "Mailbox Features";
            // 
            // checkBoxECP
            // 
            this.checkBoxECP.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxECP.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxECP.Checked = true;
            this.checkBoxECP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxECP.Image = Resources.Enable;
            this.checkBoxECP.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxECP.Location = new System.Drawing.Point(278, 317);
            this.checkBoxECP.Name = "checkBoxECP";
            this.checkBoxECP.Size = new System.Drawing.Size(100, 24);
            this.checkBoxECP.TabIndex = 14;
            this.checkBoxECP.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxECP.Text = "Enabled";
            this.checkBoxECP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxECP.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxECP.UseVisualStyleBackColor = true;
            this.checkBoxECP.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // pictureECP
            // 
            this.pictureECP.Image = Resources.OWA;
            this.pictureECP.Location = new System.Drawing.Point(9, 323);
            this.pictureECP.Name = "pictureECP";
            this.pictureECP.Size = new System.Drawing.Size(16, 16);
            this.pictureECP.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureECP.TabIndex = 1043;
            this.pictureECP.TabStop = false;
            this.pictureECP.Tag = "Required";
            // 
            // labelECP
            // 
            this.labelECP.AutoSize = true;
            this.labelECP.Location = new System.Drawing.Point(31, 323);
            this.labelECP.Name = "labelECP";
            this.labelECP.Size = new System.Drawing.Size(124, 13);
            this.labelECP.TabIndex = 1041;
            this.labelECP.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelECP.Text = "Exchange Control Panel:";
            // 
            // buttonPropertiesOWA
            // 
            this.buttonPropertiesOWA.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonPropertiesOWA.Image = Resources.Properties;
            this.buttonPropertiesOWA.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.buttonPropertiesOWA.Location = new System.Drawing.Point(248, 171);
            this.buttonPropertiesOWA.Name = "buttonPropertiesOWA";
            this.buttonPropertiesOWA.Size = new System.Drawing.Size(24, 24);
            this.buttonPropertiesOWA.TabIndex = 8;
            this.toolTip1.SetToolTip(this.buttonPropertiesOWA, "Set Outlook Web Access (OWA) Policy");
            this.buttonPropertiesOWA.UseVisualStyleBackColor = true;
            this.buttonPropertiesOWA.Click += new System.EventHandler(this.ButtonPropertiesOwaClick);
            // 
            // buttonPropertiesAS
            // 
            this.buttonPropertiesAS.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonPropertiesAS.Image = Resources.Properties;
            this.buttonPropertiesAS.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.buttonPropertiesAS.Location = new System.Drawing.Point(248, 51);
            this.buttonPropertiesAS.Name = "buttonPropertiesAS";
            this.buttonPropertiesAS.Size = new System.Drawing.Size(24, 24);
            this.buttonPropertiesAS.TabIndex = 3;
            this.toolTip1.SetToolTip(this.buttonPropertiesAS, "Set Exchange ActiveSync Policy");
            this.buttonPropertiesAS.UseVisualStyleBackColor = true;
            this.buttonPropertiesAS.Click += new System.EventHandler(this.ButtonPropertiesAsClick);
            // 
            // comboBoxBlockVersions
            // 
            this.comboBoxBlockVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlockVersions.Enabled = false;
            this.comboBoxBlockVersions.FormattingEnabled = true;
            this.comboBoxBlockVersions.Items.AddRange(new object[] {
            "Allow only Outlook 2010 or higher",
            "Allow only Outlook 2007 or higher",
            "Allow only Outlook 2003 or higher",
            "Allow only Outlook 2002 or higher",
            "Allow only Outlook 2000 or higher",
            "Allow only Outlook 98 or higher",
            "Allow only Outlook 97 or higher"});
            this.comboBoxBlockVersions.Location = new System.Drawing.Point(34, 286);
            this.comboBoxBlockVersions.Name = "comboBoxBlockVersions";
            this.comboBoxBlockVersions.Size = new System.Drawing.Size(229, 21);
            this.comboBoxBlockVersions.TabIndex = 13;
            this.comboBoxBlockVersions.SelectedIndexChanged += new System.EventHandler(this.ComboBoxBlockVersionsSelectedIndexChanged);
            // 
            // checkBoxBlockVersions
            // 
            this.checkBoxBlockVersions.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxBlockVersions.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxBlockVersions.Image = Resources.Disable;
            this.checkBoxBlockVersions.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxBlockVersions.Location = new System.Drawing.Point(278, 261);
            this.checkBoxBlockVersions.Name = "checkBoxBlockVersions";
            this.checkBoxBlockVersions.Size = new System.Drawing.Size(100, 24);
            this.checkBoxBlockVersions.TabIndex = 12;
            this.checkBoxBlockVersions.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxBlockVersions.Text = "Disabled";
            this.checkBoxBlockVersions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxBlockVersions.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxBlockVersions.UseVisualStyleBackColor = true;
            this.checkBoxBlockVersions.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // pictureBoxBlockVersions
            // 
            this.pictureBoxBlockVersions.Image = Resources.OWA;
            this.pictureBoxBlockVersions.Location = new System.Drawing.Point(9, 267);
            this.pictureBoxBlockVersions.Name = "pictureBoxBlockVersions";
            this.pictureBoxBlockVersions.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxBlockVersions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxBlockVersions.TabIndex = 1040;
            this.pictureBoxBlockVersions.TabStop = false;
            this.pictureBoxBlockVersions.Tag = "Required";
            // 
            // labelBlockVersions
            // 
            this.labelBlockVersions.AutoSize = true;
            this.labelBlockVersions.Location = new System.Drawing.Point(31, 267);
            this.labelBlockVersions.Name = "labelBlockVersions";
            this.labelBlockVersions.Size = new System.Drawing.Size(120, 13);
            this.labelBlockVersions.TabIndex = 16;
            this.labelBlockVersions.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelBlockVersions.Text = "Block Outlook Versions:";
            // 
            // checkBoxCacheMode
            // 
            this.checkBoxCacheMode.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxCacheMode.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxCacheMode.Image = Resources.Disable;
            this.checkBoxCacheMode.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxCacheMode.Location = new System.Drawing.Point(278, 231);
            this.checkBoxCacheMode.Name = "checkBoxCacheMode";
            this.checkBoxCacheMode.Size = new System.Drawing.Size(100, 24);
            this.checkBoxCacheMode.TabIndex = 11;
            this.checkBoxCacheMode.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxCacheMode.Text = "Disabled";
            this.checkBoxCacheMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxCacheMode.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxCacheMode.UseVisualStyleBackColor = true;
            this.checkBoxCacheMode.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // pictureBoxCacheMode
            // 
            this.pictureBoxCacheMode.Image = Resources.OWA;
            this.pictureBoxCacheMode.Location = new System.Drawing.Point(9, 237);
            this.pictureBoxCacheMode.Name = "pictureBoxCacheMode";
            this.pictureBoxCacheMode.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxCacheMode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxCacheMode.TabIndex = 1039;
            this.pictureBoxCacheMode.TabStop = false;
            this.pictureBoxCacheMode.Tag = "Required";
            // 
            // labelCacheMode
            // 
            this.labelCacheMode.AutoSize = true;
            this.labelCacheMode.Location = new System.Drawing.Point(31, 237);
            this.labelCacheMode.Name = "labelCacheMode";
            this.labelCacheMode.Size = new System.Drawing.Size(101, 13);
            this.labelCacheMode.TabIndex = 14;
            this.labelCacheMode.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelCacheMode.Text = "Cached Mode Only:";
            // 
            // checkBoxOutlookAnywhere
            // 
            this.checkBoxOutlookAnywhere.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxOutlookAnywhere.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxOutlookAnywhere.Checked = true;
            this.checkBoxOutlookAnywhere.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOutlookAnywhere.Image = Resources.Enable;
            this.checkBoxOutlookAnywhere.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxOutlookAnywhere.Location = new System.Drawing.Point(278, 201);
            this.checkBoxOutlookAnywhere.Name = "checkBoxOutlookAnywhere";
            this.checkBoxOutlookAnywhere.Size = new System.Drawing.Size(100, 24);
            this.checkBoxOutlookAnywhere.TabIndex = 10;
            this.checkBoxOutlookAnywhere.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxOutlookAnywhere.Text = "Enabled";
            this.checkBoxOutlookAnywhere.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxOutlookAnywhere.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxOutlookAnywhere.UseVisualStyleBackColor = true;
            this.checkBoxOutlookAnywhere.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // pictureBoxOutlookAnywhere
            // 
            this.pictureBoxOutlookAnywhere.Image = Resources.OWA;
            this.pictureBoxOutlookAnywhere.Location = new System.Drawing.Point(9, 207);
            this.pictureBoxOutlookAnywhere.Name = "pictureBoxOutlookAnywhere";
            this.pictureBoxOutlookAnywhere.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxOutlookAnywhere.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxOutlookAnywhere.TabIndex = 1038;
            this.pictureBoxOutlookAnywhere.TabStop = false;
            this.pictureBoxOutlookAnywhere.Tag = "Required";
            // 
            // labelOutlookAnywhere
            // 
            this.labelOutlookAnywhere.AutoSize = true;
            this.labelOutlookAnywhere.Location = new System.Drawing.Point(31, 207);
            this.labelOutlookAnywhere.Name = "labelOutlookAnywhere";
            this.labelOutlookAnywhere.Size = new System.Drawing.Size(97, 13);
            this.labelOutlookAnywhere.TabIndex = 12;
            this.labelOutlookAnywhere.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelOutlookAnywhere.Text = "Outlook Anywhere:";
            // 
            // pictureBoxPOPimage
            // 
            this.pictureBoxPOPimage.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPOPimage.Image")));
            this.pictureBoxPOPimage.Location = new System.Drawing.Point(9, 147);
            this.pictureBoxPOPimage.Name = "pictureBoxPOPimage";
            this.pictureBoxPOPimage.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxPOPimage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxPOPimage.TabIndex = 1022;
            this.pictureBoxPOPimage.TabStop = false;
            this.pictureBoxPOPimage.Tag = "Required";
            // 
            // pictureBoxIMAPimage
            // 
            this.pictureBoxIMAPimage.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIMAPimage.Image")));
            this.pictureBoxIMAPimage.Location = new System.Drawing.Point(9, 117);
            this.pictureBoxIMAPimage.Name = "pictureBoxIMAPimage";
            this.pictureBoxIMAPimage.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxIMAPimage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxIMAPimage.TabIndex = 1021;
            this.pictureBoxIMAPimage.TabStop = false;
            this.pictureBoxIMAPimage.Tag = "Required";
            // 
            // labelIMAP
            // 
            this.labelIMAP.AutoSize = true;
            this.labelIMAP.Location = new System.Drawing.Point(31, 117);
            this.labelIMAP.Name = "labelIMAP";
            this.labelIMAP.Size = new System.Drawing.Size(42, 13);
            this.labelIMAP.TabIndex = 5;
            this.labelIMAP.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelIMAP.Text = "IMAP4:";
            // 
            // checkBoxIMAP
            // 
            this.checkBoxIMAP.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxIMAP.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxIMAP.Checked = true;
            this.checkBoxIMAP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIMAP.Image = Resources.Enable;
            this.checkBoxIMAP.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxIMAP.Location = new System.Drawing.Point(278, 111);
            this.checkBoxIMAP.Name = "checkBoxIMAP";
            this.checkBoxIMAP.Size = new System.Drawing.Size(100, 24);
            this.checkBoxIMAP.TabIndex = 6;
            this.checkBoxIMAP.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxIMAP.Text = "Enabled";
            this.checkBoxIMAP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxIMAP.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxIMAP.UseVisualStyleBackColor = true;
            this.checkBoxIMAP.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // labelPOP
            // 
            this.labelPOP.AutoSize = true;
            this.labelPOP.Location = new System.Drawing.Point(31, 147);
            this.labelPOP.Name = "labelPOP";
            this.labelPOP.Size = new System.Drawing.Size(38, 13);
            this.labelPOP.TabIndex = 7;
            this.labelPOP.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelPOP.Text = "POP3:";
            // 
            // checkBoxPOP
            // 
            this.checkBoxPOP.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxPOP.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxPOP.Checked = true;
            this.checkBoxPOP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPOP.Image = Resources.Enable;
            this.checkBoxPOP.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxPOP.Location = new System.Drawing.Point(278, 141);
            this.checkBoxPOP.Name = "checkBoxPOP";
            this.checkBoxPOP.Size = new System.Drawing.Size(100, 24);
            this.checkBoxPOP.TabIndex = 7;
            this.checkBoxPOP.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxPOP.Text = "Enabled";
            this.checkBoxPOP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxPOP.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxPOP.UseVisualStyleBackColor = true;
            this.checkBoxPOP.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // labelMAPI
            // 
            this.labelMAPI.AutoSize = true;
            this.labelMAPI.Location = new System.Drawing.Point(31, 87);
            this.labelMAPI.Name = "labelMAPI";
            this.labelMAPI.Size = new System.Drawing.Size(36, 13);
            this.labelMAPI.TabIndex = 3;
            this.labelMAPI.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelMAPI.Text = "MAPI:";
            // 
            // pictureBoxMAPIimage
            // 
            this.pictureBoxMAPIimage.Image = Resources.MAPI;
            this.pictureBoxMAPIimage.Location = new System.Drawing.Point(9, 87);
            this.pictureBoxMAPIimage.Name = "pictureBoxMAPIimage";
            this.pictureBoxMAPIimage.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxMAPIimage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxMAPIimage.TabIndex = 1008;
            this.pictureBoxMAPIimage.TabStop = false;
            this.pictureBoxMAPIimage.Tag = "Required";
            // 
            // checkBoxMAPI
            // 
            this.checkBoxMAPI.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxMAPI.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxMAPI.Checked = true;
            this.checkBoxMAPI.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxMAPI.Image = Resources.Enable;
            this.checkBoxMAPI.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxMAPI.Location = new System.Drawing.Point(278, 81);
            this.checkBoxMAPI.Name = "checkBoxMAPI";
            this.checkBoxMAPI.Size = new System.Drawing.Size(100, 24);
            this.checkBoxMAPI.TabIndex = 5;
            this.checkBoxMAPI.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxMAPI.Text = "Enabled";
            this.checkBoxMAPI.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxMAPI.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxMAPI.UseVisualStyleBackColor = true;
            this.checkBoxMAPI.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // labelAS
            // 
            this.labelAS.AutoSize = true;
            this.labelAS.Location = new System.Drawing.Point(31, 57);
            this.labelAS.Name = "labelAS";
            this.labelAS.Size = new System.Drawing.Size(115, 13);
            this.labelAS.TabIndex = 0;
            this.labelAS.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelAS.Text = "Exchange ActiveSync:";
            // 
            // pictureBoxASimage
            // 
            this.pictureBoxASimage.Image = Resources.ActiveSync;
            this.pictureBoxASimage.Location = new System.Drawing.Point(9, 57);
            this.pictureBoxASimage.Name = "pictureBoxASimage";
            this.pictureBoxASimage.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxASimage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxASimage.TabIndex = 1007;
            this.pictureBoxASimage.TabStop = false;
            this.pictureBoxASimage.Tag = "Required";
            // 
            // checkBoxAS
            // 
            this.checkBoxAS.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxAS.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxAS.Checked = true;
            this.checkBoxAS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAS.Image = Resources.Enable;
            this.checkBoxAS.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxAS.Location = new System.Drawing.Point(278, 51);
            this.checkBoxAS.Name = "checkBoxAS";
            this.checkBoxAS.Size = new System.Drawing.Size(100, 24);
            this.checkBoxAS.TabIndex = 4;
            this.checkBoxAS.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxAS.Text = "Enabled";
            this.checkBoxAS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxAS.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxAS.UseVisualStyleBackColor = true;
            this.checkBoxAS.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // checkBoxOWA
            // 
            this.checkBoxOWA.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxOWA.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxOWA.Checked = true;
            this.checkBoxOWA.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOWA.Image = Resources.Enable;
            this.checkBoxOWA.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxOWA.Location = new System.Drawing.Point(278, 171);
            this.checkBoxOWA.Name = "checkBoxOWA";
            this.checkBoxOWA.Size = new System.Drawing.Size(100, 24);
            this.checkBoxOWA.TabIndex = 9;
            this.checkBoxOWA.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.checkBoxOWA.Text = "Enabled";
            this.checkBoxOWA.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxOWA.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.checkBoxOWA.UseVisualStyleBackColor = true;
            this.checkBoxOWA.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
            // 
            // pictureBoxOWAimage
            // 
            this.pictureBoxOWAimage.Image = Resources.OWA;
            this.pictureBoxOWAimage.Location = new System.Drawing.Point(9, 177);
            this.pictureBoxOWAimage.Name = "pictureBoxOWAimage";
            this.pictureBoxOWAimage.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxOWAimage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxOWAimage.TabIndex = 1000;
            this.pictureBoxOWAimage.TabStop = false;
            this.pictureBoxOWAimage.Tag = "Required";
            // 
            // labelOWA
            // 
            this.labelOWA.AutoSize = true;
            this.labelOWA.Location = new System.Drawing.Point(31, 177);
            this.labelOWA.Name = "labelOWA";
            this.labelOWA.Size = new System.Drawing.Size(111, 13);
            this.labelOWA.TabIndex = 9;
            this.labelOWA.Tag = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.labelOWA.Text = "Outlook Web Access:";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
            this.horizontalLine1.TabIndex = 2;
            // 
            // PropertySheetMailboxFeatures
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.checkBoxECP);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.pictureECP);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelECP);
            this.Controls.Add(this.buttonPropertiesOWA);
            this.Controls.Add(this.labelAS);
            this.Controls.Add(this.buttonPropertiesAS);
            this.Controls.Add(this.labelOWA);
            this.Controls.Add(this.comboBoxBlockVersions);
            this.Controls.Add(this.pictureBoxOWAimage);
            this.Controls.Add(this.checkBoxBlockVersions);
            this.Controls.Add(this.checkBoxOWA);
            this.Controls.Add(this.pictureBoxBlockVersions);
            this.Controls.Add(this.checkBoxAS);
            this.Controls.Add(this.labelBlockVersions);
            this.Controls.Add(this.pictureBoxASimage);
            this.Controls.Add(this.checkBoxCacheMode);
            this.Controls.Add(this.checkBoxMAPI);
            this.Controls.Add(this.pictureBoxCacheMode);
            this.Controls.Add(this.pictureBoxMAPIimage);
            this.Controls.Add(this.labelCacheMode);
            this.Controls.Add(this.labelMAPI);
            this.Controls.Add(this.checkBoxOutlookAnywhere);
            this.Controls.Add(this.checkBoxPOP);
            this.Controls.Add(this.pictureBoxOutlookAnywhere);
            this.Controls.Add(this.labelPOP);
            this.Controls.Add(this.labelOutlookAnywhere);
            this.Controls.Add(this.checkBoxIMAP);
            this.Controls.Add(this.pictureBoxPOPimage);
            this.Controls.Add(this.labelIMAP);
            this.Controls.Add(this.pictureBoxIMAPimage);
            this.Name = "PropertySheetMailboxFeatures";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(402, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pictureECP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBlockVersions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCacheMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOutlookAnywhere)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPOPimage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIMAPimage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMAPIimage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxASimage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOWAimage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
