/*
 * Shows and edits the fifteen custom attributes of one selected Exchange recipient as a property
 * page. Initialize decides whether the page appears at all, and RefreshData copies the recipient's
 * current values into the text boxes. ApplyChanges then builds a single Set-* cmdlet for the
 * recipient's type, carrying only the attributes whose check boxes are ticked, and runs it through
 * the connection. A check box must be ticked before its text box is enabled, and ticking it is
 * what marks the page and its parent as changed. The expected call order is Initialize, then
 * RefreshData, then ApplyChanges; they share the selected object, the connection and the
 * _isLoaded/_isChanged flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Management.Automation.Runspaces;
using System.Windows.Forms;
using System.Resources;
using System.Collections;

using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.ExchangeTasks.Properties;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    public class PropertySheetCustomAttributes : SheetControl, IPropertySheetControl
    {
        #region Property

        /// <summary>
        /// The single recipient taken from the selection in Initialize. RefreshData reads its
        /// properties, and ApplyChanges reads its type and Id and may set its ForceUpgrade flag.
        /// </summary>
        private IExchangeObject _exSheetObject;
        /// <summary>
        /// Runs the cmdlet built by ApplyChanges. Errors from that run are read back through
        /// GetErrors, both by ApplyChanges and by the error report shown after the run.
        /// </summary>
        private IExchangeConnection _exchangeConnection;
        private IUserInteraction _ui;
        /// <summary>
        /// Stays false until RefreshData has filled the boxes. Changed ignores check box events
        /// while it is false, so they do not count as user edits.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Set by Changed when a check box toggles after loading. ApplyChanges returns NoError at
        /// once while it is false, so nothing is sent.
        /// </summary>
        private bool _isChanged;
        /// <summary>
        /// The page that hosts this sheet. Its Dirty flag is raised together with _isChanged.
        /// </summary>
        private IPropertyPage _parent;

        private IContainer components;
        private Label label2;
        /// <summary>
        /// Each of the fifteen check box and text box pairs covers one custom attribute. The check
        /// box enables its text box and also decides whether that value is sent on apply.
        /// </summary>
        private CheckBox checkBoxCustomAttribute1;
        private TextBox textBoxCustomAttribute1;
        private CheckBox checkBoxCustomAttribute2;
        private TextBox textBoxCustomAttribute2;
        private CheckBox checkBoxCustomAttribute3;
        private TextBox textBoxCustomAttribute3;
        private CheckBox checkBoxCustomAttribute4;
        private TextBox textBoxCustomAttribute4;
        private CheckBox checkBoxCustomAttribute5;
        private TextBox textBoxCustomAttribute5;
        private CheckBox checkBoxCustomAttribute6;
        private TextBox textBoxCustomAttribute6;
        private CheckBox checkBoxCustomAttribute7;
        private TextBox textBoxCustomAttribute7;
        private CheckBox checkBoxCustomAttribute8;
        private TextBox textBoxCustomAttribute8;
        private CheckBox checkBoxCustomAttribute9;
        private TextBox textBoxCustomAttribute9;
        private CheckBox checkBoxCustomAttribute10;
        private TextBox textBoxCustomAttribute10;
        private CheckBox checkBoxCustomAttribute11;
        private TextBox textBoxCustomAttribute11;
        private CheckBox checkBoxCustomAttribute12;
        private TextBox textBoxCustomAttribute12;
        private CheckBox checkBoxCustomAttribute13;
        private TextBox textBoxCustomAttribute13;
        private CheckBox checkBoxCustomAttribute14;
        private TextBox textBoxCustomAttribute14;
        private CheckBox checkBoxCustomAttribute15;
        private TextBox textBoxCustomAttribute15;
        /// <summary>
        /// A label with a 3D border and a height of 2 pixels, drawn as a divider under the heading.
        /// </summary>
        private Label horizontalLine1;

        /// <summary>
        /// The tab title, read from the resource strings.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.PROPSHEET_TITLE_CUSTOM_ATTRIBUTES;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only builds the controls. Recipient data arrives later through Initialize and
        /// RefreshData.
        /// </summary>
        public PropertySheetCustomAttributes()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods


        /// <summary>
        /// Returns whether this page should be shown for the selection. For example, selecting two
        /// recipients, a directory sync connection, a failed license check or a disabled user each
        /// return false before the help handler is attached.
        /// </summary>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
            //check whether current it is single selection
            if (selectedObjects == null || selectedObjects.Count() != 1)
                return false;

            // Connections of either directory sync schema type never get this page.
            if ((exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema)
                || (exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema))
                return false;

            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty, true))
                return false;

            // These fields are assigned only after the selection, connection and license checks
            // pass. A rejection before this point leaves them as they were.
            _parent = parent;
            _ui = exchangeTasksHost.Ui;
            _exSheetObject = selectedObjects.First();
            _exchangeConnection = exchangeConnection;

            // The page is accepted for these display types, or for any legacy Exchange object
            // whatever its type.
            if ((_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
                || (_exSheetObject.RecipientDisplayType == RecipientType.MailUniversalSecurityGroup)
                || (_exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup)
                || (_exSheetObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup)
                || (_exSheetObject.RecipientDisplayType == RecipientType.MailUser)
                || (_exSheetObject.RecipientDisplayType == RecipientType.MailContact)
                || _exSheetObject.IsLegacyExchange
            )
            {
                // A disabled user is rejected even when its display type is one of the accepted
                // ones above.
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.DisabledUser)
                    return false;

                // The result of the "GPO" license check is passed to the policy lookup as its
                // first argument.
                var isAdminConsole = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
                // Removing the handler before adding it keeps a single subscription if Initialize
                // runs again on the same instance, so F1 opens help only once.
                this.HelpRequested -= new HelpEventHandler(this.OnHelpRequested);
                this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
                // The page is shown when the policy setting is Enabled or NotConfigured; any other
                // setting hides it. The same setting is read twice, once for each comparison.
                return ((GroupPolicy.CheckPolicySetting(isAdminConsole, @"\Property Pages", "Custom Attributes Property Page") == GroupPolicySettings.Enabled)
                        || (GroupPolicy.CheckPolicySetting(isAdminConsole, @"\Property Pages", "Custom Attributes Property Page") == GroupPolicySettings.NotConfigured));
            }
            return false;
        }

        ///<summary>
        /// get custom attributes
        ///</summary>
        public override void RefreshData()
        {
            // Loads the attribute values without touching the check boxes, so each text box stays
            // enabled or disabled as it was.
            GetCustomAttributes();

            //Set Focus
            checkBoxCustomAttribute1.Focus();
            // Both flags are set only after loading, so any events raised during the load do not
            // mark the page changed.
            _isChanged = false;
            _isLoaded = true;
        }

        /// <summary>
        /// Sends the ticked attributes to Exchange in one cmdlet. It returns Invalid when the
        /// object cannot be targeted, when the user declines an upgrade, or when the cmdlet reports
        /// errors.
        /// </summary>
        public override NotifyResult ApplyChanges()
        {
            if (!_isChanged)
                return NotifyResult.NoError;

            // Without an Id or a recipient type string there is nothing to address the cmdlet to.
            // Returning here leaves _isChanged set, so a later apply tries again.
            if (string.IsNullOrEmpty(_exSheetObject.Id) ||
                string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
                return NotifyResult.Invalid;


            // Distribution groups not yet flagged for upgrade, on a server older than Exchange
            // 2007, need the user's consent before they are changed.
            if ((_exSheetObject.ForceUpgrade == false) && ((_exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup)
                || (_exSheetObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup)
                || (string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))))
            {
                if (_exSheetObject.ServerVersion < ExchangeVersions.ExchangeServer2007)
                {
                    string message = string.Format(Resources.MESSAGE_FORCE_UPGRADE, _exSheetObject.ExObjectName);
                    // Answering yes stores ForceUpgrade on the object itself, so later applies do
                    // not ask again. Answering no returns Invalid with _isChanged still set.
                    if (_ui.GetYesNo(null, message, EventSeverity.Warning))
                        _exSheetObject.ForceUpgrade = true;
                    else
                        return NotifyResult.Invalid;
                }
            }

            // Cleared before the cmdlet runs. If the cmdlet then fails, it is set again so another
            // apply retries.
            _isChanged = false;

            // Stays null when RecipientTypeDetails matches none of the branches below. In that
            // case no cmdlet runs, but the check boxes are still cleared and NoError is returned.
            CmdletCommand runningCmdlet = null;

            // The cmdlet is chosen by RecipientTypeDetails, while Initialize filtered on the
            // display type. Local mailboxes of these four kinds use Set-MailBox.
            if ((_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox)
                || (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox)
                || (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox)
                || (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox))
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Custom Attributes", "Set-MailBox", _exSheetObject.ServerVersion);
            else if ((_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteUserMailbox)
                || (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteSharedMailbox)
                || (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox))
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Custom Attributes", "Set-RemoteMailbox", _exSheetObject.ServerVersion);
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUser)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Custom Attributes", "Set-MailUser", _exSheetObject.ServerVersion);
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailContact)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Custom Attributes", "Set-MailContact", _exSheetObject.ServerVersion);
            else if ((_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalSecurityGroup)
                || (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalDistributionGroup)
                || _exSheetObject.IsLegacyExchange)
            {
                // The legacy Exchange case falls into this branch only when none of the earlier
                // detail types matched.
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Custom Attributes", "Set-DistributionGroup", _exSheetObject.ServerVersion);
                // ForceUpgrade is passed only to Set-DistributionGroup, and only after the user
                // agreed to it above or it was already set on the object.
                if (_exSheetObject.ForceUpgrade)
                    runningCmdlet.CmdletParameters["ForceUpgrade"].CmdletParameterValue = true;
            }
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Set Custom Attributes", "Set-DynamicDistributionGroup", _exSheetObject.ServerVersion);

            // Only ticked pairs add a parameter. With boxes 3 and 7 ticked, the cmdlet carries
            // CustomAttribute3 and CustomAttribute7 and the other thirteen are left as they are on
            // the server. A ticked box with an empty text box sends an empty string.
            if (runningCmdlet != null)
            {
                if (checkBoxCustomAttribute1.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute1"].CmdletParameterValue = textBoxCustomAttribute1.Text;

                if (checkBoxCustomAttribute2.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute2"].CmdletParameterValue = textBoxCustomAttribute2.Text;

                if (checkBoxCustomAttribute3.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute3"].CmdletParameterValue = textBoxCustomAttribute3.Text;

                if (checkBoxCustomAttribute4.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute4"].CmdletParameterValue = textBoxCustomAttribute4.Text;

                if (checkBoxCustomAttribute5.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute5"].CmdletParameterValue = textBoxCustomAttribute5.Text;

                if (checkBoxCustomAttribute6.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute6"].CmdletParameterValue = textBoxCustomAttribute6.Text;

                if (checkBoxCustomAttribute7.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute7"].CmdletParameterValue = textBoxCustomAttribute7.Text;

                if (checkBoxCustomAttribute8.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute8"].CmdletParameterValue = textBoxCustomAttribute8.Text;

                if (checkBoxCustomAttribute9.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute9"].CmdletParameterValue = textBoxCustomAttribute9.Text;

                if (checkBoxCustomAttribute10.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute10"].CmdletParameterValue = textBoxCustomAttribute10.Text;

                if (checkBoxCustomAttribute11.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute11"].CmdletParameterValue = textBoxCustomAttribute11.Text;

                if (checkBoxCustomAttribute12.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute12"].CmdletParameterValue = textBoxCustomAttribute12.Text;

                if (checkBoxCustomAttribute13.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute13"].CmdletParameterValue = textBoxCustomAttribute13.Text;

                if (checkBoxCustomAttribute14.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute14"].CmdletParameterValue = textBoxCustomAttribute14.Text;

                if (checkBoxCustomAttribute15.Checked == true)
                    runningCmdlet.CmdletParameters["CustomAttribute15"].CmdletParameterValue = textBoxCustomAttribute15.Text;

                // This runs synchronously. Errors are reported inside RunCmdlet; here they make the
                // result Invalid and keep the check boxes as they are.
                RunCmdlet(runningCmdlet);
                // A non-null error list from the connection counts as failure. _isChanged is
                // restored so the next apply resends the same ticked values.
                if (_exchangeConnection.GetErrors() != null)
                {
                    _isChanged = true;
                    return NotifyResult.Invalid;
                }
            }

            // Unticking each box fires CheckedChanged for every box that was ticked. That disables
            // its text box and calls Changed, which sets _isChanged again and marks the parent
            // dirty.
            checkBoxCustomAttribute1.Checked = false;
            checkBoxCustomAttribute2.Checked = false;
            checkBoxCustomAttribute3.Checked = false;
            checkBoxCustomAttribute4.Checked = false;
            checkBoxCustomAttribute5.Checked = false;
            checkBoxCustomAttribute6.Checked = false;
            checkBoxCustomAttribute7.Checked = false;
            checkBoxCustomAttribute8.Checked = false;
            checkBoxCustomAttribute9.Checked = false;
            checkBoxCustomAttribute10.Checked = false;
            checkBoxCustomAttribute11.Checked = false;
            checkBoxCustomAttribute12.Checked = false;
            checkBoxCustomAttribute13.Checked = false;
            checkBoxCustomAttribute14.Checked = false;
            checkBoxCustomAttribute15.Checked = false;
            // Resets the flag that the unticking events above set again, so the page reports no
            // pending change after a successful apply.
            _isChanged = false;
            return NotifyResult.NoError;
        }

        /// <summary>
        /// Replaces the interaction object used for prompts, progress, messages and help.
        /// </summary>
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        /// <summary>
        /// Joins every error line from the connection, each followed by a newline, and shows them
        /// as one warning after the failure text. For example, errors "A" and "B" produce the
        /// failure text followed by "A", a newline, "B" and a newline.
        /// </summary>
        private void PowershellExecutor_OnDataReady()
        {
            if (_exchangeConnection.GetErrors(null) != null)
            {
                string error = "";
                foreach (string s in _exchangeConnection.GetErrors(null))
                    error = error + s + Environment.NewLine;
                _ui.ShowMessage(null, Properties.Resources.PROPERTY_SHEET_FAILED_APPLY + error, EventSeverity.Warning);
            }
        }



        /// <summary>
        /// Shows progress, runs the cmdlet and then reports any connection errors. A
        /// SystemException is shown to the user instead of being thrown to ApplyChanges, which then
        /// decides the result from GetErrors alone.
        /// </summary>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                // With no connection nothing runs, but the finally block still clears the progress
                // display.
                if (_exchangeConnection != null)
                {
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    _exchangeConnection.RunCmdlet(runningCmdlet, true);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (System.SystemException ex)
            {
                _ui.ShowException(@"PropertySheetCustomAttributes.RunCmdlet", ex, EventSeverity.Error);
            }
            finally
            {
                // Runs on every path through this method, including after an exception, so the
                // progress display is always closed.
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// A single handler serves all fifteen check boxes and finds the matching text box by the
        /// control's Name. Renaming a check box without updating its case here would leave its text
        /// box permanently disabled.
        /// </summary>
        private void CheckBoxAllCustomAttributesCheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkedBox = sender as CheckBox;
            if (checkedBox == null)
                return;

            // Changed is called before the switch, so a toggle counts as a change even if its name
            // matches no case.
            Changed();

            switch (checkedBox.Name)
            {
                case "checkBoxCustomAttribute1":
                    textBoxCustomAttribute1.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute2":
                    textBoxCustomAttribute2.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute3":
                    textBoxCustomAttribute3.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute4":
                    textBoxCustomAttribute4.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute5":
                    textBoxCustomAttribute5.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute6":
                    textBoxCustomAttribute6.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute7":
                    textBoxCustomAttribute7.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute8":
                    textBoxCustomAttribute8.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute9":
                    textBoxCustomAttribute9.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute10":
                    textBoxCustomAttribute10.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute11":
                    textBoxCustomAttribute11.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute12":
                    textBoxCustomAttribute12.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute13":
                    textBoxCustomAttribute13.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute14":
                    textBoxCustomAttribute14.Enabled = checkedBox.Checked;
                    break;

                case "checkBoxCustomAttribute15":
                    textBoxCustomAttribute15.Enabled = checkedBox.Checked;
                    break;
            }
        }

        /// <summary>
        /// Reads properties customAttribute1 through customAttribute15 from the object and puts
        /// each into the text box with the same number. A null or empty value becomes "", so a
        /// missing attribute shows as an empty box.
        /// </summary>
        private void GetCustomAttributes()
        {
            for (int i = 1; i <= 15; ++i)
            {
                // For example, when i is 4 this reads "customAttribute4", which case 4 below
                // writes into textBoxCustomAttribute4.
                string customAttribureValue = _exSheetObject.GetProperty("customAttribute" + i);
                if (string.IsNullOrEmpty(customAttribureValue))
                    customAttribureValue = "";

                switch (i)
                {
                    case 1:
                        textBoxCustomAttribute1.Text = customAttribureValue;
                        break;

                    case 2:
                        textBoxCustomAttribute2.Text = customAttribureValue;
                        break;

                    case 3:
                        textBoxCustomAttribute3.Text = customAttribureValue;
                        break;

                    case 4:
                        textBoxCustomAttribute4.Text = customAttribureValue;
                        break;

                    case 5:
                        textBoxCustomAttribute5.Text = customAttribureValue;
                        break;

                    case 6:
                        textBoxCustomAttribute6.Text = customAttribureValue;
                        break;

                    case 7:
                        textBoxCustomAttribute7.Text = customAttribureValue;
                        break;

                    case 8:
                        textBoxCustomAttribute8.Text = customAttribureValue;
                        break;

                    case 9:
                        textBoxCustomAttribute9.Text = customAttribureValue;
                        break;

                    case 10:
                        textBoxCustomAttribute10.Text = customAttribureValue;
                        break;

                    case 11:
                        textBoxCustomAttribute11.Text = customAttribureValue;
                        break;

                    case 12:
                        textBoxCustomAttribute12.Text = customAttribureValue;
                        break;

                    case 13:
                        textBoxCustomAttribute13.Text = customAttribureValue;
                        break;

                    case 14:
                        textBoxCustomAttribute14.Text = customAttribureValue;
                        break;

                    case 15:
                        textBoxCustomAttribute15.Text = customAttribureValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Selecting all the text when a box is entered means typing replaces the whole value
        /// rather than adding to it.
        /// </summary>
        private void TextBoxAllCustomAttributesEnter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
                textBox.SelectAll();
        }

        /// <summary>
        /// Records a change only when the page is loaded and has a parent. With a null parent
        /// nothing is recorded, and ApplyChanges would then send nothing.
        /// </summary>
        private void Changed()
        {
            if (!_isLoaded)
                return;

            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        /// <summary>
        /// Opens this page's help topic. Setting Handled stops the event from going on to the
        /// parent controls.
        /// </summary>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _ui.ShowHelp(@"PropertySheetCustomAttributes.htm");
            hlpevent.Handled = true;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container, when it exists, before the base class
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every text box starts disabled with a limit of 255 characters and selects its text on
        /// entry, and every check box uses the shared CheckedChanged handler. Rows are 23 pixels
        /// apart starting at y 55, and tab order alternates check box then text box: attribute n
        /// gets TabIndex 2n-2 and 2n-1, so attribute 5 has 8 and 9.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new Label();
            this.checkBoxCustomAttribute1 = new CheckBox();
            this.textBoxCustomAttribute1 = new TextBox();
            this.checkBoxCustomAttribute2 = new CheckBox();
            this.textBoxCustomAttribute2 = new TextBox();
            this.checkBoxCustomAttribute3 = new CheckBox();
            this.textBoxCustomAttribute3 = new TextBox();
            this.checkBoxCustomAttribute4 = new CheckBox();
            this.textBoxCustomAttribute4 = new TextBox();
            this.checkBoxCustomAttribute5 = new CheckBox();
            this.textBoxCustomAttribute5 = new TextBox();
            this.checkBoxCustomAttribute6 = new CheckBox();
            this.textBoxCustomAttribute6 = new TextBox();
            this.checkBoxCustomAttribute7 = new CheckBox();
            this.textBoxCustomAttribute7 = new TextBox();
            this.checkBoxCustomAttribute8 = new CheckBox();
            this.textBoxCustomAttribute8 = new TextBox();
            this.checkBoxCustomAttribute9 = new CheckBox();
            this.textBoxCustomAttribute9 = new TextBox();
            this.checkBoxCustomAttribute10 = new CheckBox();
            this.textBoxCustomAttribute10 = new TextBox();
            this.checkBoxCustomAttribute11 = new CheckBox();
            this.textBoxCustomAttribute11 = new TextBox();
            this.checkBoxCustomAttribute12 = new CheckBox();
            this.textBoxCustomAttribute12 = new TextBox();
            this.checkBoxCustomAttribute13 = new CheckBox();
            this.textBoxCustomAttribute13 = new TextBox();
            this.checkBoxCustomAttribute14 = new CheckBox();
            this.textBoxCustomAttribute14 = new TextBox();
            this.checkBoxCustomAttribute15 = new CheckBox();
            this.textBoxCustomAttribute15 = new TextBox();
            this.horizontalLine1 = new Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            this.label2.Location = new Point(6, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(119, 15);
            this.label2.TabIndex = 4;
            this.label2.Text = "Custom Attributes";
            // 
            // checkBoxCustomAttribute1
            // 
            this.checkBoxCustomAttribute1.AutoSize = true;
            this.checkBoxCustomAttribute1.Location = new Point(9, 55);
            this.checkBoxCustomAttribute1.Name = "checkBoxCustomAttribute1";
            this.checkBoxCustomAttribute1.Size = new Size(115, 17);
            this.checkBoxCustomAttribute1.TabIndex = 0;
            this.checkBoxCustomAttribute1.Text = "Custom Attribute &1:";
            this.checkBoxCustomAttribute1.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute1.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute1
            // 
            this.textBoxCustomAttribute1.Enabled = false;
            this.textBoxCustomAttribute1.Location = new Point(144, 53);
            this.textBoxCustomAttribute1.MaxLength = 255;
            this.textBoxCustomAttribute1.Name = "textBoxCustomAttribute1";
            this.textBoxCustomAttribute1.Size = new Size(234, 20);
            this.textBoxCustomAttribute1.TabIndex = 1;
            this.textBoxCustomAttribute1.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute2
            // 
            this.checkBoxCustomAttribute2.AutoSize = true;
            this.checkBoxCustomAttribute2.Location = new Point(9, 78);
            this.checkBoxCustomAttribute2.Name = "checkBoxCustomAttribute2";
            this.checkBoxCustomAttribute2.Size = new Size(115, 17);
            this.checkBoxCustomAttribute2.TabIndex = 2;
            this.checkBoxCustomAttribute2.Text = "Custom Attribute &2:";
            this.checkBoxCustomAttribute2.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute2.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute2
            // 
            this.textBoxCustomAttribute2.Enabled = false;
            this.textBoxCustomAttribute2.Location = new Point(144, 76);
            this.textBoxCustomAttribute2.MaxLength = 255;
            this.textBoxCustomAttribute2.Name = "textBoxCustomAttribute2";
            this.textBoxCustomAttribute2.Size = new Size(234, 20);
            this.textBoxCustomAttribute2.TabIndex = 3;
            this.textBoxCustomAttribute2.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute3
            // 
            this.checkBoxCustomAttribute3.AutoSize = true;
            this.checkBoxCustomAttribute3.Location = new Point(9, 101);
            this.checkBoxCustomAttribute3.Name = "checkBoxCustomAttribute3";
            this.checkBoxCustomAttribute3.Size = new Size(115, 17);
            this.checkBoxCustomAttribute3.TabIndex = 4;
            this.checkBoxCustomAttribute3.Text = "Custom Attribute &3:";
            this.checkBoxCustomAttribute3.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute3.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute3
            // 
            this.textBoxCustomAttribute3.Enabled = false;
            this.textBoxCustomAttribute3.Location = new Point(144, 99);
            this.textBoxCustomAttribute3.MaxLength = 255;
            this.textBoxCustomAttribute3.Name = "textBoxCustomAttribute3";
            this.textBoxCustomAttribute3.Size = new Size(234, 20);
            this.textBoxCustomAttribute3.TabIndex = 5;
            this.textBoxCustomAttribute3.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute4
            // 
            this.checkBoxCustomAttribute4.AutoSize = true;
            this.checkBoxCustomAttribute4.Location = new Point(9, 124);
            this.checkBoxCustomAttribute4.Name = "checkBoxCustomAttribute4";
            this.checkBoxCustomAttribute4.Size = new Size(115, 17);
            this.checkBoxCustomAttribute4.TabIndex = 6;
            this.checkBoxCustomAttribute4.Text = "Custom Attribute &4:";
            this.checkBoxCustomAttribute4.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute4.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute4
            // 
            this.textBoxCustomAttribute4.Enabled = false;
            this.textBoxCustomAttribute4.Location = new Point(144, 122);
            this.textBoxCustomAttribute4.MaxLength = 255;
            this.textBoxCustomAttribute4.Name = "textBoxCustomAttribute4";
            this.textBoxCustomAttribute4.Size = new Size(234, 20);
            this.textBoxCustomAttribute4.TabIndex = 7;
            this.textBoxCustomAttribute4.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute5
            // 
            this.checkBoxCustomAttribute5.AutoSize = true;
            this.checkBoxCustomAttribute5.Location = new Point(9, 147);
            this.checkBoxCustomAttribute5.Name = "checkBoxCustomAttribute5";
            this.checkBoxCustomAttribute5.Size = new Size(115, 17);
            this.checkBoxCustomAttribute5.TabIndex = 8;
            this.checkBoxCustomAttribute5.Text = "Custom Attribute &5:";
            this.checkBoxCustomAttribute5.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute5.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute5
            // 
            this.textBoxCustomAttribute5.Enabled = false;
            this.textBoxCustomAttribute5.Location = new Point(144, 145);
            this.textBoxCustomAttribute5.MaxLength = 255;
            this.textBoxCustomAttribute5.Name = "textBoxCustomAttribute5";
            this.textBoxCustomAttribute5.Size = new Size(234, 20);
            this.textBoxCustomAttribute5.TabIndex = 9;
            this.textBoxCustomAttribute5.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute6
            // 
            this.checkBoxCustomAttribute6.AutoSize = true;
            this.checkBoxCustomAttribute6.Location = new Point(9, 170);
            this.checkBoxCustomAttribute6.Name = "checkBoxCustomAttribute6";
            this.checkBoxCustomAttribute6.Size = new Size(115, 17);
            this.checkBoxCustomAttribute6.TabIndex = 10;
            this.checkBoxCustomAttribute6.Text = "Custom Attribute &6:";
            this.checkBoxCustomAttribute6.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute6.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute6
            // 
            this.textBoxCustomAttribute6.Enabled = false;
            this.textBoxCustomAttribute6.Location = new Point(144, 168);
            this.textBoxCustomAttribute6.MaxLength = 255;
            this.textBoxCustomAttribute6.Name = "textBoxCustomAttribute6";
            this.textBoxCustomAttribute6.Size = new Size(234, 20);
            this.textBoxCustomAttribute6.TabIndex = 11;
            this.textBoxCustomAttribute6.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute7
            // 
            this.checkBoxCustomAttribute7.AutoSize = true;
            this.checkBoxCustomAttribute7.Location = new Point(9, 193);
            this.checkBoxCustomAttribute7.Name = "checkBoxCustomAttribute7";
            this.checkBoxCustomAttribute7.Size = new Size(115, 17);
            this.checkBoxCustomAttribute7.TabIndex = 12;
            this.checkBoxCustomAttribute7.Text = "Custom Attribute &7:";
            this.checkBoxCustomAttribute7.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute7.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute7
            // 
            this.textBoxCustomAttribute7.Enabled = false;
            this.textBoxCustomAttribute7.Location = new Point(144, 191);
            this.textBoxCustomAttribute7.MaxLength = 255;
            this.textBoxCustomAttribute7.Name = "textBoxCustomAttribute7";
            this.textBoxCustomAttribute7.Size = new Size(234, 20);
            this.textBoxCustomAttribute7.TabIndex = 13;
            this.textBoxCustomAttribute7.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute8
            // 
            this.checkBoxCustomAttribute8.AutoSize = true;
            this.checkBoxCustomAttribute8.Location = new Point(9, 216);
            this.checkBoxCustomAttribute8.Name = "checkBoxCustomAttribute8";
            this.checkBoxCustomAttribute8.Size = new Size(115, 17);
            this.checkBoxCustomAttribute8.TabIndex = 14;
            this.checkBoxCustomAttribute8.Text = "Custom Attribute &8:";
            this.checkBoxCustomAttribute8.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute8.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute8
            // 
            this.textBoxCustomAttribute8.Enabled = false;
            this.textBoxCustomAttribute8.Location = new Point(144, 214);
            this.textBoxCustomAttribute8.MaxLength = 255;
            this.textBoxCustomAttribute8.Name = "textBoxCustomAttribute8";
            this.textBoxCustomAttribute8.Size = new Size(234, 20);
            this.textBoxCustomAttribute8.TabIndex = 15;
            this.textBoxCustomAttribute8.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute9
            // 
            this.checkBoxCustomAttribute9.AutoSize = true;
            this.checkBoxCustomAttribute9.Location = new Point(9, 239);
            this.checkBoxCustomAttribute9.Name = "checkBoxCustomAttribute9";
            this.checkBoxCustomAttribute9.Size = new Size(115, 17);
            this.checkBoxCustomAttribute9.TabIndex = 16;
            this.checkBoxCustomAttribute9.Text = "Custom Attribute &9:";
            this.checkBoxCustomAttribute9.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute9.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute9
            // 
            this.textBoxCustomAttribute9.Enabled = false;
            this.textBoxCustomAttribute9.Location = new Point(144, 237);
            this.textBoxCustomAttribute9.MaxLength = 255;
            this.textBoxCustomAttribute9.Name = "textBoxCustomAttribute9";
            this.textBoxCustomAttribute9.Size = new Size(234, 20);
            this.textBoxCustomAttribute9.TabIndex = 17;
            this.textBoxCustomAttribute9.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute10
            // 
            this.checkBoxCustomAttribute10.AutoSize = true;
            this.checkBoxCustomAttribute10.Location = new Point(9, 262);
            this.checkBoxCustomAttribute10.Name = "checkBoxCustomAttribute10";
            this.checkBoxCustomAttribute10.Size = new Size(121, 17);
            this.checkBoxCustomAttribute10.TabIndex = 18;
            this.checkBoxCustomAttribute10.Text = "&Custom Attribute 10:";
            this.checkBoxCustomAttribute10.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute10.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute10
            // 
            this.textBoxCustomAttribute10.Enabled = false;
            this.textBoxCustomAttribute10.Location = new Point(144, 260);
            this.textBoxCustomAttribute10.MaxLength = 255;
            this.textBoxCustomAttribute10.Name = "textBoxCustomAttribute10";
            this.textBoxCustomAttribute10.Size = new Size(234, 20);
            this.textBoxCustomAttribute10.TabIndex = 19;
            this.textBoxCustomAttribute10.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute11
            // 
            this.checkBoxCustomAttribute11.AutoSize = true;
            this.checkBoxCustomAttribute11.Location = new Point(9, 285);
            this.checkBoxCustomAttribute11.Name = "checkBoxCustomAttribute11";
            this.checkBoxCustomAttribute11.Size = new Size(121, 17);
            this.checkBoxCustomAttribute11.TabIndex = 20;
            this.checkBoxCustomAttribute11.Text = "C&ustom Attribute 11:";
            this.checkBoxCustomAttribute11.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute11.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute11
            // 
            this.textBoxCustomAttribute11.Enabled = false;
            this.textBoxCustomAttribute11.Location = new Point(144, 283);
            this.textBoxCustomAttribute11.MaxLength = 255;
            this.textBoxCustomAttribute11.Name = "textBoxCustomAttribute11";
            this.textBoxCustomAttribute11.Size = new Size(234, 20);
            this.textBoxCustomAttribute11.TabIndex = 21;
            this.textBoxCustomAttribute11.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute12
            // 
            this.checkBoxCustomAttribute12.AutoSize = true;
            this.checkBoxCustomAttribute12.Location = new Point(9, 308);
            this.checkBoxCustomAttribute12.Name = "checkBoxCustomAttribute12";
            this.checkBoxCustomAttribute12.Size = new Size(121, 17);
            this.checkBoxCustomAttribute12.TabIndex = 22;
            this.checkBoxCustomAttribute12.Text = "Cus&tom Attribute 12:";
            this.checkBoxCustomAttribute12.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute12.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute12
            // 
            this.textBoxCustomAttribute12.Enabled = false;
            this.textBoxCustomAttribute12.Location = new Point(144, 306);
            this.textBoxCustomAttribute12.MaxLength = 255;
            this.textBoxCustomAttribute12.Name = "textBoxCustomAttribute12";
            this.textBoxCustomAttribute12.Size = new Size(234, 20);
            this.textBoxCustomAttribute12.TabIndex = 23;
            this.textBoxCustomAttribute12.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute13
            // 
            this.checkBoxCustomAttribute13.AutoSize = true;
            this.checkBoxCustomAttribute13.Location = new Point(9, 331);
            this.checkBoxCustomAttribute13.Name = "checkBoxCustomAttribute13";
            this.checkBoxCustomAttribute13.Size = new Size(121, 17);
            this.checkBoxCustomAttribute13.TabIndex = 24;
            this.checkBoxCustomAttribute13.Text = "Custo&m Attribute 13:";
            this.checkBoxCustomAttribute13.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute13.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute13
            // 
            this.textBoxCustomAttribute13.Enabled = false;
            this.textBoxCustomAttribute13.Location = new Point(144, 329);
            this.textBoxCustomAttribute13.MaxLength = 255;
            this.textBoxCustomAttribute13.Name = "textBoxCustomAttribute13";
            this.textBoxCustomAttribute13.Size = new Size(234, 20);
            this.textBoxCustomAttribute13.TabIndex = 25;
            this.textBoxCustomAttribute13.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute14
            // 
            this.checkBoxCustomAttribute14.AutoSize = true;
            this.checkBoxCustomAttribute14.Location = new Point(9, 354);
            this.checkBoxCustomAttribute14.Name = "checkBoxCustomAttribute14";
            this.checkBoxCustomAttribute14.Size = new Size(121, 17);
            this.checkBoxCustomAttribute14.TabIndex = 26;
            this.checkBoxCustomAttribute14.Text = "Custom Attribut&e 14:";
            this.checkBoxCustomAttribute14.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute14.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute14
            // 
            this.textBoxCustomAttribute14.Enabled = false;
            this.textBoxCustomAttribute14.Location = new Point(144, 352);
            this.textBoxCustomAttribute14.MaxLength = 255;
            this.textBoxCustomAttribute14.Name = "textBoxCustomAttribute14";
            this.textBoxCustomAttribute14.Size = new Size(234, 20);
            this.textBoxCustomAttribute14.TabIndex = 27;
            this.textBoxCustomAttribute14.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // checkBoxCustomAttribute15
            // 
            this.checkBoxCustomAttribute15.AutoSize = true;
            this.checkBoxCustomAttribute15.Location = new Point(9, 377);
            this.checkBoxCustomAttribute15.Name = "checkBoxCustomAttribute15";
            this.checkBoxCustomAttribute15.Size = new Size(121, 17);
            this.checkBoxCustomAttribute15.TabIndex = 28;
            this.checkBoxCustomAttribute15.Text = "Custom Attribute 15&:";
            this.checkBoxCustomAttribute15.UseVisualStyleBackColor = true;
            this.checkBoxCustomAttribute15.CheckedChanged += new EventHandler(this.CheckBoxAllCustomAttributesCheckedChanged);
            // 
            // textBoxCustomAttribute15
            // 
            this.textBoxCustomAttribute15.Enabled = false;
            this.textBoxCustomAttribute15.Location = new Point(144, 375);
            this.textBoxCustomAttribute15.MaxLength = 255;
            this.textBoxCustomAttribute15.Name = "textBoxCustomAttribute15";
            this.textBoxCustomAttribute15.Size = new Size(234, 20);
            this.textBoxCustomAttribute15.TabIndex = 29;
            this.textBoxCustomAttribute15.Enter += new EventHandler(this.TextBoxAllCustomAttributesEnter);
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.BorderStyle = BorderStyle.Fixed3D;
            this.horizontalLine1.Location = new Point(9, 39);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new Size(369, 2);
            this.horizontalLine1.TabIndex = 14;
            // 
            // PropertySheetCustomAttributes
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.checkBoxCustomAttribute1);
            this.Controls.Add(this.textBoxCustomAttribute1);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.checkBoxCustomAttribute2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxCustomAttribute2);
            this.Controls.Add(this.checkBoxCustomAttribute3);
            this.Controls.Add(this.textBoxCustomAttribute15);
            this.Controls.Add(this.textBoxCustomAttribute3);
            this.Controls.Add(this.checkBoxCustomAttribute15);
            this.Controls.Add(this.checkBoxCustomAttribute4);
            this.Controls.Add(this.textBoxCustomAttribute14);
            this.Controls.Add(this.textBoxCustomAttribute4);
            this.Controls.Add(this.checkBoxCustomAttribute14);
            this.Controls.Add(this.checkBoxCustomAttribute5);
            this.Controls.Add(this.textBoxCustomAttribute13);
            this.Controls.Add(this.textBoxCustomAttribute5);
            this.Controls.Add(this.checkBoxCustomAttribute13);
            this.Controls.Add(this.checkBoxCustomAttribute6);
            this.Controls.Add(this.textBoxCustomAttribute12);
            this.Controls.Add(this.textBoxCustomAttribute6);
            this.Controls.Add(this.checkBoxCustomAttribute12);
            this.Controls.Add(this.checkBoxCustomAttribute7);
            this.Controls.Add(this.textBoxCustomAttribute11);
            this.Controls.Add(this.textBoxCustomAttribute7);
            this.Controls.Add(this.checkBoxCustomAttribute11);
            this.Controls.Add(this.checkBoxCustomAttribute8);
            this.Controls.Add(this.textBoxCustomAttribute10);
            this.Controls.Add(this.textBoxCustomAttribute8);
            this.Controls.Add(this.checkBoxCustomAttribute10);
            this.Controls.Add(this.checkBoxCustomAttribute9);
            this.Controls.Add(this.textBoxCustomAttribute9);
            this.Name = "PropertySheetCustomAttributes";
            this.Padding = new Padding(3);
            this.Size = new Size(402, 400);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
