/*
 * Shows and edits the email addresses of a single Exchange recipient as one page of a property
 * dialog. Initialize decides whether the page applies and stores the parent page, UI, object and
 * connection that every later method reads. RefreshData fills the list from the object's
 * "EmailAddresses" and "ExternalEmailAddress" values. The click and edit handlers then change
 * items in place, and each item's role is carried by its Tag, its bold font and its group.
 * ApplyChanges turns the list back into an address array and writes it as the "proxyaddresses"
 * directory attribute on DirSync connections, or otherwise through a Set-* cmdlet chosen by
 * recipient type. The calls must come in the order Initialize, RefreshData, ApplyChanges, and the
 * _isLoaded and _isChanged flags link the handlers to the apply step.
 */
namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using LordeTro.ExchangeTasks.Interfaces;
    using LordeTro.ExchangeTasks.Properties;
    using LordeTro.Forms;
    using LordeTro.Shared.Domain;
    using LordeTro.Shared.Domain.ActiveDirectory;
    using LordeTro.Shared.Domain.Helpers;
    using LordeTro.Shared.Domain.PowerShell;
    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Helpers;
    using LordeTro.Shared.Infrastructure.Interfaces;

    /// <summary>
    /// The property sheet email addresses user control.
    /// </summary>
    public partial class PropertySheetEmailAddresses : SheetControl, IPropertySheetControl
    {
        #region Fields

        /// <summary>
        /// The exchange object that the properties are being retrieved for.
        /// </summary>
        private IExchangeObject _exSheetObject;

        /// <summary>
        /// The _exchange connection.
        /// </summary>
        private IExchangeConnection _exchangeConnection;

        /// <summary>
        /// The _ui.
        /// </summary>
        private IUserInteraction _ui;

        /// <summary>
        /// The _is loaded.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// The _is changed.
        /// </summary>
        private bool _isChanged;

        /// <summary>
        /// The _parent.
        /// </summary>
        private IPropertyPage _parent;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertySheetEmailAddresses"/> class.
        /// </summary>
        public PropertySheetEmailAddresses()
        {
            // Builds only the controls. The object, connection and UI fields stay null until
            // Initialize runs, so the page can't be refreshed or applied before that.
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.PROPSHEET_TITLE_EMAIL_ADDRESSES;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="selectedObjects">
        /// The selected objects.
        /// </param>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="exchangeTasksHost">
        /// The exchange tasks host.
        /// </param>
        /// <param name="exchangeConnection">
        /// The exchange connection.
        /// </param>
        /// <returns>
        /// The result. <see cref="bool"/>.
        /// </returns>
        public override bool Initialize(
            System.Collections.Generic.IEnumerable<IExchangeObject> selectedObjects, 
            IPropertyPage parent, 
            IExchangeTasksHost exchangeTasksHost, 
            IExchangeConnection exchangeConnection)
        {
            // Exactly one object is supported; a null sequence or a selection of zero or several
            // objects hides the page. Count() enumerates the sequence and First() below enumerates
            // it again.
            if (selectedObjects == null || selectedObjects.Count() != 1)
            {
                return false;
            }

            // A failed general license check hides the page before any field is stored.
            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty))
            {
                return false;
            }

            // These four fields are shared by every other method; ApplyChanges, RunCmdlet and the
            // selection handler read them without null checks.
            this._parent = parent;
            this._ui = exchangeTasksHost.Ui;
            this._exSheetObject = selectedObjects.First();
            this._exchangeConnection = exchangeConnection;
            // The page applies to the listed recipient display types, and to any object flagged as
            // legacy Exchange whatever its type.
            if (this._exSheetObject.RecipientDisplayType == RecipientType.UserMailbox || this._exSheetObject.RecipientDisplayType == RecipientType.MailUser || 
                this._exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup || this._exSheetObject.RecipientDisplayType == RecipientType.MailUniversalSecurityGroup || 
                this._exSheetObject.RecipientDisplayType == RecipientType.DynamicDistributionGroup || this._exSheetObject.RecipientDisplayType == RecipientType.MailContact || 
                this._exSheetObject.IsLegacyExchange)
            {
                // Public folders are excluded even when their display type passed the test above.
                if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.PublicFolder)
                {
                    return false;
                }

                // On the two DirSync connection types the policy check box is hidden and the
                // warning text is shown in its place. The warning icon sits at (9,368) and the
                // check box at (9,356) with a height of 38, so the two overlap and are never
                // visible together.
                this.checkBoxPolicyUpdate.Visible = exchangeConnection.ConnectionType != ConnectionType.DirSyncNativeSchema && 
                                                    exchangeConnection.ConnectionType != ConnectionType.DirSyncExtendedSchema;
                this.labelDirSyncWarning.Visible = exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                                                   exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;
                // The warning icon is shown and hidden together with the warning label.
                this.pictureBoxWarning.Visible = this.labelDirSyncWarning.Visible;
                this.labelDirSyncWarning.Text = Resources.WARNING_DIRSYNC_UPDATE;

                // The outcome of the "GPO" license check is passed unchanged to both policy
                // lookups below.
                bool emailAddressPolicies = exchangeTasksHost.LicenseManager.ValidateLicense("GPO");
                // Removing the handler before adding it leaves exactly one subscription, even when
                // Initialize runs more than once on the same control, so F1 opens help only once.
                this.HelpRequested -= new HelpEventHandler(this.OnHelpRequested);
                this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
                
                // The page is shown when the policy setting is Enabled or NotConfigured; any other
                // returned setting hides it.
                return GroupPolicy.CheckPolicySetting(emailAddressPolicies, @"\Property Pages", "Email Addresses Property Page") == GroupPolicySettings.Enabled
                       || GroupPolicy.CheckPolicySetting(emailAddressPolicies, @"\Property Pages", "Email Addresses Property Page") == GroupPolicySettings.NotConfigured;
            }

            // Recipient types outside the list above get no email addresses page.
            return false;
        }

        /// <summary>
        /// The refresh data.
        /// </summary>
        public override void RefreshData()
        {
            // The list is emptied first so a second refresh does not duplicate items. Groups added
            // for other address types stay, and GetMessagingAddresses checks them before it adds a
            // group.
            this.listViewAddresses.Items.Clear();
            this.GetMessagingAddresses();
            // Setting the check box can raise CheckedChanged, which calls Changed. On the first
            // load _isLoaded is still false, so nothing is marked; on later loads _isChanged is
            // cleared again just below.
            this.GetAutomaticAddressPolicyUpdate();
            this.listViewAddresses.Focus();
            // _isLoaded is set last, so changes made while loading are not counted as user edits.
            this._isChanged = false;
            this._isLoaded = true;
        }

        /// <summary>
        /// The apply changes.
        /// </summary>
        /// <returns>
        /// The result. <see cref="NotifyResult"/>.
        /// </returns>
        public override NotifyResult ApplyChanges()
        {
            // With no edits since the last load or apply, nothing is sent and the result is
            // success.
            if (!this._isChanged)
            {
                return NotifyResult.NoError;
            }

            // An object with no Id, or whose display type has no cmdlet type string, can't be
            // written to.
            if (string.IsNullOrEmpty(this._exSheetObject.Id) ||
                string.IsNullOrEmpty(this._exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
            {
                return NotifyResult.Invalid;
            }

            // CheckCmdletParams also shows the required marker beside the list when no primary
            // address exists.
            if (!this.CheckCmdletParams())
            {
                this._ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Error);
                return NotifyResult.Invalid;
            }

            // DirSync connections write the directory attribute directly instead of running a
            // cmdlet. Errors on that path are shown by SetActiveDirectoryProperty and are not
            // returned, so the method still ends with NoError and clears _isChanged.
            if (this._exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema || this._exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema)
            {
                this.SetActiveDirectoryProperty();
            }
            else 
            {
                Logger.Instance.WriteToLogFile("ForceUpgrade " + this._exSheetObject.RecipientDisplayType + " " + this._exSheetObject.ServerVersion);

                // Groups on a server older than Exchange 2010 need an upgrade before they can be changed.
                // The user must agree; declining aborts the apply with Invalid and nothing is
                // sent.
                if (!this._exSheetObject.ForceUpgrade)
                {
                    if (this._exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup
                        || this._exSheetObject.RecipientDisplayType == RecipientType.MailUniversalSecurityGroup
                        || string.IsNullOrEmpty(this._exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
                    {
                        if (this._exSheetObject.ServerVersion < ExchangeVersions.ExchangeServer2010)
                        {
                            string message = string.Format(Resources.MESSAGE_FORCE_UPGRADE, this._exSheetObject.ExObjectName);
                            if (this._ui.GetYesNo(null, message, EventSeverity.Error))
                            {
                                // The flag is kept on the object, so a later apply for the same
                                // object skips this prompt and still sends ForceUpgrade.
                                this._exSheetObject.ForceUpgrade = true;
                            }
                            else
                            {
                                return NotifyResult.Invalid;
                            }
                        }
                    }   
                }

                // The cmdlet is chosen by RecipientTypeDetails; for example, a room mailbox maps
                // to Set-MailBox. A type matching no branch leaves this null, so nothing is sent
                // and the method still returns NoError.
                CmdletCommand runningCmdlet = null;
                if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox
                    || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox
                    || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox
                    || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LegacyMailbox)
                {
                    runningCmdlet = new CmdletCommand(
                        this._exSheetObject.Id, "Email Addresses", "Set-MailBox", this._exSheetObject.ServerVersion);
                }
                else if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox
                         || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox
                         || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SchedulingMailbox)
                {
                    runningCmdlet = new CmdletCommand(
                        this._exSheetObject.Id, "Email Addresses", "Set-MailBox", this._exSheetObject.ServerVersion);
                }
                else if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUser)
                {
                    runningCmdlet = new CmdletCommand(
                        this._exSheetObject.Id, "Email Addresses", "Set-MailUser", this._exSheetObject.ServerVersion);
                }
                else if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailContact)
                {
                    runningCmdlet = new CmdletCommand(
                        this._exSheetObject.Id, "Email Addresses", "Set-MailContact", this._exSheetObject.ServerVersion);
                }
                else if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalDistributionGroup
                         || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalSecurityGroup)
                {
                    runningCmdlet = new CmdletCommand(
                        this._exSheetObject.Id, "Email Addresses", "Set-DistributionGroup", this._exSheetObject.ServerVersion);
                    if (this._exSheetObject.ForceUpgrade)
                    {
                        // Only the distribution group cmdlet gets ForceUpgrade, and only after the
                        // user agreed above or had agreed earlier.
                        runningCmdlet.CmdletParameters["ForceUpgrade"].CmdletParameterValue = true;
                    }
                }
                else if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup)
                {
                    runningCmdlet = new CmdletCommand(
                        this._exSheetObject.Id, "Email Addresses", "Set-DynamicDistributionGroup", this._exSheetObject.ServerVersion);
                }

                if (runningCmdlet != null)
                {
                    // EmailAddressPolicyEnabled is taken from the check box except on Online
                    // connections, where the parameter is left unset.
                    if (this._exchangeConnection.ConnectionType != ConnectionType.Online
                        && this._exchangeConnection.ConnectionType != ConnectionType.DirSyncNativeSchema
                        && this._exchangeConnection.ConnectionType != ConnectionType.DirSyncExtendedSchema)
                    {
                        runningCmdlet.CmdletParameters["EmailAddressPolicyEnabled"].CmdletParameterValue =
                            this.checkBoxPolicyUpdate.Checked;
                    }

                    if (this.listViewAddresses.Items.Count > 0)
                    {
                        // GetCmdletParam leaves out the items in the external group. The external
                        // address is sent separately below, with the primary prefix, when the
                        // cmdlet defines ExternalEmailAddress and FindExternalAddress returns an
                        // index.
                        runningCmdlet.CmdletParameters["EmailAddresses"].CmdletParameterValue = this.GetCmdletParam();

                        if (runningCmdlet.CmdletParameters.ContainsKey("ExternalEmailAddress") 
                            && Helpers.FindExternalAddress(this.listViewAddresses) > -1)
                        {
                            runningCmdlet.CmdletParameters["ExternalEmailAddress"].CmdletParameterValue =
                                Resources.SMTP_PRIMARY_PREFIX + this.listViewAddresses.Items[Helpers.FindExternalAddress(this.listViewAddresses)].Text;
                        }
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["EmailAddresses"].CmdletParameterValue = new string[0];
                    }

                    // RunCmdlet reports errors to the user itself; the connection's error list is
                    // checked again here to pick the result.
                    this.RunCmdlet(runningCmdlet);

                    if (this._exchangeConnection.GetErrors() != null)
                    {
                        // On failure _isChanged stays true, so the user's edits are still pending
                        // and a later apply tries again.
                        return NotifyResult.Invalid;
                    }
                }
            }
            
            // Reached after a DirSync write or a cmdlet run that reported no errors.
            this._isChanged = false;
            return NotifyResult.NoError;
        }

        /// <summary>
        /// The set ui.
        /// </summary>
        /// <param name="userInteraction">
        /// The user interaction.
        /// </param>
        public override void SetUi(IUserInteraction userInteraction)
        {
            // Replaces the UI that every message, prompt, progress display and help call in this
            // control uses.
            this._ui = userInteraction;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The powershell executor on data ready.
        /// </summary>
        private void PowershellExecutor_OnDataReady()
        {
            // Joins each error and appends a line break to each one. For the errors "x" and "y"
            // the message is the fixed failure text followed by "x", a NewLine, "y" and a NewLine.
            if (this._exchangeConnection.GetErrors() != null)
            {
                string errorMessage = string.Empty;
                foreach (string errMsg in this._exchangeConnection.GetErrors())
                {
                    errorMessage += errMsg + Environment.NewLine;
                }

                this._ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errorMessage, EventSeverity.Error);
            }
        }

        /// <summary>
        /// The run cmdlet.
        /// </summary>
        /// <param name="runningCmdlet">
        /// The running cmdlet.
        /// </param>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                // With no connection nothing runs and no error is shown, but the finally block
                // still makes its progress call.
                if (this._exchangeConnection != null)
                {
                    // The progress display is opened before the run; the finally block makes the
                    // matching call with false on every path, including after an exception.
                    this._ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    this._exchangeConnection.RunCmdlet(runningCmdlet, true, null);
                    // Errors are read from the connection as soon as the run call returns.
                    this.PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException ex)
            {
                // Only SystemException and types derived from it are caught and shown; any other
                // exception still passes through the finally block and then up to ApplyChanges.
                this._ui.ShowException("PropertySheetEmailAddresses.RunCmdlet", ex, EventSeverity.Critical);
            }
            finally
            {
                this._ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// The set active directory property.
        /// </summary>
        private void SetActiveDirectoryProperty()
        {
            try
            {
                // The attribute receives the same array that a cmdlet would get as EmailAddresses,
                // addressed by the object's OriginalDistinguishedName.
                AdFunctions.SetAdProperty(this._exSheetObject.OriginalDistinguishedName, "proxyaddresses", this.GetCmdletParam());
            }
            catch (SystemException ex)
            {
                this._ui.ShowException("Setting Email Addresses", ex, EventSeverity.Critical);
            }
        }

        /// <summary>
        /// The get messaging addresses.
        /// </summary>
        private void GetMessagingAddresses()
        {
            // Both values hold entries separated by '|', each of the form "type:address".
            string emailAddress = this._exSheetObject.GetProperty("EmailAddresses");
            string externalAddress = this._exSheetObject.GetProperty("ExternalEmailAddress");
            if (string.IsNullOrEmpty(externalAddress))
            {
                // A missing external address becomes "E". Split then gives the one-element array
                // ["E"], which has length 1, fails the length test below and adds no external
                // item.
                externalAddress = "E";
            }

            if (!string.IsNullOrEmpty(emailAddress))
            {
                string[] addresses = emailAddress.Split('|');

                if (addresses.Length > 0)
                {
                    foreach (string address in addresses)
                    {
                        // Each entry must contain a ':'. Without one, IndexOf returns -1 and
                        // Substring throws ArgumentOutOfRangeException.
                        string addressType = address.Substring(0, address.IndexOf(":"));

                        var listViewItem = new ListViewItem();

                        // The type is lowercased before this comparison. The Tag records whether
                        // the whole entry, prefix included, equals the external address when both
                        // are compared in lowercase.
                        if (address.Length >= 5 && addressType.ToLower() == Resources.SMTP_SECONDARY)
                        {
                            listViewItem.Tag = address.ToLower() != externalAddress.ToLower()
                                                   ? Resources.INTERNAL_ADDRESS
                                                   : Resources.EXTERNAL_ADDRESS;

                            // This comparison uses the type exactly as written, with no
                            // lowercasing. The entry becomes bold and gets a reply tag only if its
                            // type is spelled exactly as SMTP_PRIMARY, or if it is the only entry
                            // in the list.
                            if (addressType == Resources.SMTP_PRIMARY || addresses.Length == 1)
                            {
                                listViewItem.Font = new Font(this.listViewAddresses.Font, FontStyle.Bold);
                                listViewItem.Tag = address.ToLower() != externalAddress.ToLower()
                                                       ? Resources.INTERNAL_REPLY_ADDRESS
                                                       : Resources.EXTERNAL_REPLY_ADDRESS;
                            }

                            listViewItem.Group = this.listViewAddresses.Groups[0];
                        }
                        else
                        {
                            listViewItem.Tag = addressType;
                        }

                        // Any other type gets a group keyed by its upper-cased name, created on
                        // first use. For example, "abc:x" lands in group "ABC" with Tag "abc", and
                        // GetCmdletParam rebuilds it as "abc:x".
                        if (addressType.ToLower() != Resources.SMTP_SECONDARY)
                        {
                            var listViewGroup = new ListViewGroup(addressType.ToUpper(), addressType.ToUpper());

                            if (Helpers.IsGroupUnique(this.listViewAddresses, addressType))
                            {
                                this.listViewAddresses.Groups.Add(listViewGroup);
                            }

                            listViewItem.Group = this.listViewAddresses.Groups[addressType.ToUpper()];
                        }
                        
                        // The text is everything after the first ':', so later colons stay part of
                        // the address.
                        listViewItem.Text = (address.Substring(address.IndexOf(':') + 1));
                        listViewItem.ImageIndex = 0;
                        this.listViewAddresses.Items.Add(listViewItem);
                    }
                }
            }

            string[] externalAddresses = externalAddress.Split('|');
            foreach (string address in externalAddresses)
            {
                // Only entries longer than five characters whose first five characters,
                // lowercased, equal the secondary prefix become external items; the text is what
                // follows those five characters.
                if (address.Length > 5 && address.Substring(0, 5).ToLower() == Resources.SMTP_SECONDARY_PREFIX)
                {
                    var listViewItem = new ListViewItem();
                    listViewItem.Text = address.Substring(5);
                    listViewItem.Tag = Resources.EXTERNAL_ADDRESS;

                    // The primary-prefix test is case-sensitive. A single external entry is always
                    // shown in bold.
                    if (address.IndexOf(Resources.SMTP_PRIMARY_PREFIX) >= 0 || externalAddresses.Length == 1)
                    {
                        listViewItem.Font = new Font(this.listViewAddresses.Font, FontStyle.Bold);
                    }

                    listViewItem.ImageIndex = 0;
                    listViewItem.Group = this.listViewAddresses.Groups[1];
                    this.listViewAddresses.Items.Add(listViewItem);
                }
            }

            // With no external item there is nothing to replace, so the Set as External button
            // stays off.
            if (this.listViewAddresses.Groups[1].Items.Count == 0)
            {
                this.buttonExternal.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// The get automatic address policy update.
        /// </summary>
        private void GetAutomaticAddressPolicyUpdate()
        {
            string emailAddressPolicies = this._exSheetObject.GetProperty("PoliciesIncluded");
            // The box is checked whenever "PoliciesIncluded" has any value, and unchecked when it
            // is null or empty.
            this.checkBoxPolicyUpdate.Checked = !string.IsNullOrEmpty(emailAddressPolicies);
        }

        /// <summary>
        /// The list view addresses before label edit.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ListViewAddressesBeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // All buttons are off during in-place editing; AfterLabelEdit turns them back on on
            // each of its paths.
            this.buttonAdd.Enabled = false;
            this.buttonEdit.Enabled = false;
            this.buttonRemove.Enabled = false;
            this.buttonSetReply.Enabled = false;
            this.buttonExternal.Enabled = false;
        }

        /// <summary>
        /// The list view addresses after label edit.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ListViewAddressesAfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string address;

            // WinForms passes a null Label when the user cancels the edit or leaves the text
            // unchanged, so this branch covers both cases.
            if (!string.IsNullOrEmpty(e.Label))
            {
                address = e.Label.Trim();
            }
            else
            {
                // An item still showing the placeholder from ButtonAddClick is discarded, so
                // abandoning an Add leaves nothing behind.
                if (this.listViewAddresses.Items[e.Item].Text == Resources.EMAIL_ADDRESS_NEW_SMTP)
                {
                    this.listViewAddresses.Items[e.Item].Remove();
                }

                e.CancelEdit = true;
                this.buttonAdd.Enabled = true;

                // On this path only Add and Remove are turned back on. Edit stays off until
                // SelectedIndexChanged fires again.
                if (this.listViewAddresses.SelectedItems.Count > 0
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0])
                {
                    this.buttonRemove.Enabled = true;
                }

                return;
            }

            // The new text is written before validation so the later checks and the mirroring of
            // the external copy see it; oldText allows a revert.
            var oldText = this.listViewAddresses.Items[e.Item].Text;
            this.listViewAddresses.Items[e.Item].Text = address;

            // Addresses that fail validation in the SMTP group can still be kept if the user
            // answers yes. Answering no drops a new item and gives an existing one back its
            // previous text.
            if (this.listViewAddresses.Items[e.Item].Group.Header == "SMTP" && !General.ValidateEmail(address)
                && !this._ui.GetYesNo(null, Resources.MESSAGE_INVALID_EMAIL, EventSeverity.Error))
            {
                // CancelEdit stops the ListView from writing e.Label over the text that is
                // restored next.
                e.CancelEdit = true;
                this.listViewAddresses.Items[e.Item].RevertAddressEdit(oldText);

                this.buttonAdd.Enabled = true;

                if (this.listViewAddresses.SelectedItems.Count > 0
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0])
                {
                    this.buttonRemove.Enabled = true;
                }

                return;
            }

            // The check receives the new text, the item's index and its group's name. If it fails,
            // the user is told and the old text comes back.
            if (this.listViewAddresses.IsUniqueInList(this.listViewAddresses.Items[e.Item].Text, e.Item, this.listViewAddresses.Items[e.Item].Group.Name))
            {
                // An SMTP item tagged as external also has a copy in the external group, so the
                // first item of that group is given the same text to keep the two matching.
                if (this.listViewAddresses.Items[e.Item].Tag.ToString() == Resources.EXTERNAL_ADDRESS
                    || this.listViewAddresses.Items[e.Item].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                {
                    this.listViewAddresses.Groups[1].Items[0].Text = address;
                }

                // The page is marked dirty only when an edit is accepted.
                this.Changed();
            }
            else
            {
                this._ui.ShowMessage(null, Resources.MESSAGE_ADDRESS_EXISTS, EventSeverity.Error);
                e.CancelEdit = true;
                this.listViewAddresses.Items[e.Item].RevertAddressEdit(oldText);
            }

            // Add and Edit come back on after both an accepted edit and a rejected duplicate.
            this.buttonAdd.Enabled = true;
            this.buttonEdit.Enabled = true;

            if (this.listViewAddresses.SelectedItems.Count > 0
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0])
            {
                this.buttonRemove.Enabled = true;
            }
        }

        /// <summary>
        /// The button add click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonAddClick(object sender, EventArgs e)
        {
            // The new item starts as a secondary SMTP address with placeholder text and goes
            // straight into edit mode. AfterLabelEdit removes it if the user leaves it unchanged
            // or cancels.
            var listViewItem = new ListViewItem();
            listViewItem.Text = Resources.EMAIL_ADDRESS_NEW_SMTP;
            listViewItem.ImageIndex = 0;
            listViewItem.Tag = Resources.INTERNAL_ADDRESS;
            listViewItem.Group = this.listViewAddresses.Groups[0];

            this.listViewAddresses.Items.Add(listViewItem);
            // Index is read after Items.Add, which is what gives the item its position in the
            // list.
            this.listViewAddresses.Items[listViewItem.Index].BeginEdit();
        }

        /// <summary>
        /// The checkbox checked changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CheckBoxPolicyUpdateCheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the box turns Set as Reply on only for a single selected SMTP item that
            // is not bold. Checking the box always turns the button off.
            if (!this.checkBoxPolicyUpdate.Checked)
            {
                if (this.listViewAddresses.SelectedItems.Count == 1
                    && !this.listViewAddresses.SelectedItems[0].Font.Bold
                    && this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0])
                {
                    // Inside this branch the box is unchecked, so this always assigns true.
                    this.buttonSetReply.Enabled = !this.checkBoxPolicyUpdate.Checked;
                }
            }
            else
            {
                this.buttonSetReply.Enabled = false;
            }

            // Both directions count as an edit, because ApplyChanges sends the box's value as
            // EmailAddressPolicyEnabled.
            this.Changed();
        }

        /// <summary>
        /// The list view addresses selected index changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ListViewAddressesSelectedIndexChanged(object sender, EventArgs e)
        {
            // For one selected item each button is decided from the item's group and Tag. Edit is
            // turned on for any group except the external one.
            if (this.listViewAddresses.SelectedItems.Count == 1)
            {
                if (this.listViewAddresses.SelectedItems[0].Group != this.listViewAddresses.Groups[1])
                {
                    this.buttonEdit.Enabled = true;
                }

                if (!this.checkBoxPolicyUpdate.Checked)
                {
                    if (this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0]
                        && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS
                        && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS
                        && this.listViewAddresses.SelectedItems[0].Group != this.listViewAddresses.Groups[1])
                    {
                        this.buttonSetReply.Enabled = true;
                    }
                }
                else
                {
                    this.buttonSetReply.Enabled = false;
                }

                if (this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS
                    && this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0])
                {
                    // Reply and external items, and any item outside the SMTP group, can't be
                    // removed. This keeps the primary address in place, and CheckCmdletParams
                    // requires one.
                    this.buttonRemove.Enabled = true;
                }
                else
                {
                    this.buttonRemove.Enabled = false;
                }

                // Room, equipment and scheduling mailboxes never get Set as External. For other
                // types it needs an SMTP item that is not yet external and an existing external
                // item to move.
                if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox
                    || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox
                    || this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SchedulingMailbox)
                {
                    this.buttonExternal.Enabled = false;
                }
                else if (this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS
                         && this.listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS
                         && this.listViewAddresses.Groups[1].Items.Count > 0
                         && this.listViewAddresses.SelectedItems[0].Group == this.listViewAddresses.Groups[0])
                {
                    this.buttonExternal.Enabled = true;
                }
                else
                {
                    this.buttonExternal.Enabled = false;
                }
            }
            else if (this.listViewAddresses.SelectedItems.Count >= 1)
            {
                // With several items selected only Remove can apply. It is switched off when the
                // primary address is among the selected items.
                this.buttonEdit.Enabled = false;
                this.buttonSetReply.Enabled = false;
                this.buttonExternal.Enabled = false;

                foreach (ListViewItem item in this.listViewAddresses.SelectedItems)
                {
                    if (item.Index == Helpers.FindPrimaryAddress(this.listViewAddresses))
                    {
                        this.buttonRemove.Enabled = false;
                    }
                }
            }
            else
            {
                // With nothing selected every button except Add is off.
                this.buttonRemove.Enabled = false;
                this.buttonEdit.Enabled = false;
                this.buttonSetReply.Enabled = false;
                this.buttonExternal.Enabled = false;
            }
        }

        /// <summary>
        /// The button edit click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonEditClick(object sender, EventArgs e)
        {
            // In-place editing works on one item only.
            if (this.listViewAddresses.SelectedItems.Count != 1)
            {
                return;
            }

            this.listViewAddresses.SelectedItems[0].BeginEdit();
        }

        /// <summary>
        /// The button set reply click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonSetReplyClick(object sender, EventArgs e)
        {
            // Single items that already have a reply tag are ignored, since the button would not
            // change them.
            if (this.listViewAddresses.SelectedItems.Count != 1
                || this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS
                || this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
            {
                return;
            }
                    
            // The old primary loses its bold font and its reply tag, keeping its internal or
            // external role. For example, if a is INTERNAL_REPLY_ADDRESS and b is
            // INTERNAL_ADDRESS, selecting b makes a INTERNAL_ADDRESS and b INTERNAL_REPLY_ADDRESS,
            // with b in bold.
            int primaryIndex = Helpers.FindPrimaryAddress(this.listViewAddresses);

            if (primaryIndex > -1)
            {
                this.listViewAddresses.Items[primaryIndex].Font = new Font(this.listViewAddresses.Font, FontStyle.Regular);

                if (this.listViewAddresses.Items[primaryIndex].Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS)
                {
                    this.listViewAddresses.Items[primaryIndex].Tag = Resources.INTERNAL_ADDRESS;
                }
                else if (this.listViewAddresses.Items[primaryIndex].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                {
                    this.listViewAddresses.Items[primaryIndex].Tag = Resources.EXTERNAL_ADDRESS;
                }
            }
                    
            this.listViewAddresses.SelectedItems[0].Font = new Font(this.listViewAddresses.Font, FontStyle.Bold);

            if (this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_ADDRESS)
            {
                this.listViewAddresses.SelectedItems[0].Tag = Resources.INTERNAL_REPLY_ADDRESS;
            }
            else if (this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_ADDRESS)
            {
                this.listViewAddresses.SelectedItems[0].Tag = Resources.EXTERNAL_REPLY_ADDRESS;
            }

            this.Changed();
            // The selected item is now the reply address, so the button stays off until the
            // selection changes.
            this.buttonSetReply.Enabled = false;
        }

        /// <summary>
        /// The button external click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonExternalClick(object sender, EventArgs e)
        {
            // Items that are already external are ignored. Otherwise the current external role is
            // handed back to the SMTP group before the selected item takes it.
            if (this.listViewAddresses.SelectedItems.Count != 1
                || this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_ADDRESS
                || this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
            {
                return;
            }

            int externalIndex = Helpers.FindExternalAddress(this.listViewAddresses);

            if (externalIndex > -1)
            {
                // The item that held the external role is put in the SMTP group and the first item
                // of the external group is removed. The item's tag is then turned into its
                // internal variant, and its bold font is cleared unless it is the reply address.
                this.listViewAddresses.Items[externalIndex].Group = this.listViewAddresses.Groups[0];
                this.listViewAddresses.Groups[1].Items[0].Remove();

                if (this.listViewAddresses.Items[externalIndex].Tag.ToString() == Resources.EXTERNAL_ADDRESS)
                {
                    this.listViewAddresses.Items[externalIndex].Tag = Resources.INTERNAL_ADDRESS;
                    this.listViewAddresses.Items[externalIndex].Font = new Font(this.listViewAddresses.Font, FontStyle.Regular);
                }
                else if (this.listViewAddresses.Items[externalIndex].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                {
                    this.listViewAddresses.Items[externalIndex].Tag = Resources.INTERNAL_REPLY_ADDRESS;
                }
            }

            // A new bold copy of the selected address becomes the only external item, and the
            // selected item keeps its reply status while taking an external tag.
            var listViewItem = new ListViewItem();
            listViewItem.Text = this.listViewAddresses.SelectedItems[0].Text;
            listViewItem.ImageIndex = 0;
            listViewItem.Font = new Font(this.listViewAddresses.Font, FontStyle.Bold);
            listViewItem.Tag = Resources.EXTERNAL_ADDRESS;
            this.listViewAddresses.Items.Add(listViewItem);
            listViewItem.Group = this.listViewAddresses.Groups[1];

            if (this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_ADDRESS)
            {
                this.listViewAddresses.SelectedItems[0].Tag = Resources.EXTERNAL_ADDRESS;
            }
            else if (this.listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS)
            {
                this.listViewAddresses.SelectedItems[0].Tag = Resources.EXTERNAL_REPLY_ADDRESS;
            }

            this.Changed();
            // The selected item is now external, so the button stays off until the selection
            // changes.
            this.buttonExternal.Enabled = false;
        }

        /// <summary>
        /// The button remove click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonRemoveClick(object sender, EventArgs e)
        {
            // Every selected item is removed. SelectedIndexChanged keeps Remove off whenever the
            // primary address is selected.
            if (this.listViewAddresses.SelectedItems.Count <= 0)
            {
                return;
            }

            foreach (ListViewItem item in this.listViewAddresses.SelectedItems)
            {
                item.Remove();
            }

            // Runs only after at least one item was removed.
            this.Changed();
        }

        /// <summary>
        /// The get cmdlet param.
        /// </summary>
        /// <returns>
        /// The <see cref="string[]"/>.
        /// </returns>
        private string[] GetCmdletParam()
        {
            // An empty list gives an empty array.
            var retVal = new string[0];

            if (this.listViewAddresses.Items.Count <= 0)
            {
                return retVal;
            }

            int primaryAddress = Helpers.FindPrimaryAddress(this.listViewAddresses);
            int index = 0;
            // Items in the external group are not counted, so the array has one slot for each SMTP
            // item and each item of another type. For example, 4 items with 1 external give 3
            // slots.
            retVal = new string[this.listViewAddresses.Items.Count - this.listViewAddresses.Groups[1].Items.Count];

            foreach (ListViewItem item in this.listViewAddresses.Items)
            {
                // Items of other types are written back as their stored type, a ':' and their
                // text. The array keeps the list's item order.
                if (item.Group != this.listViewAddresses.Groups[0] && item.Group != this.listViewAddresses.Groups[1])
                {
                    retVal[index] = item.Tag + ":" + item.Text;
                    index++;
                }
                else if (item.Group == this.listViewAddresses.Groups[0])
                {
                    // The primary is found by comparing the item's position in the whole list
                    // with the primary index. For example, with items [smtp a, SMTP b(bold)]
                    // the primary index is 1, and b is at position 1, so it gets the
                    // primary prefix.
                    if (item.Index == primaryAddress)
                    {
                        retVal[index] = Resources.SMTP_PRIMARY_PREFIX + item.Text;
                        index++;
                    }
                    else
                    {
                        retVal[index] = Resources.SMTP_SECONDARY_PREFIX + item.Text;
                        index++;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Should be performed if all required parameters have values.
        /// </summary>
        /// <returns><b>true</b> if they are filled in, otherwise <b>false</b>.</returns>
        private bool CheckCmdletParams()
        {
            // The page can be applied only when the list has items and FindPrimaryAddress returns
            // an index. The required marker stays visible until a later check finds a primary
            // address.
            bool requiredControls = true;

            if (this.listViewAddresses.Items.Count > 0)
            {
                if (Helpers.FindPrimaryAddress(this.listViewAddresses) < 0)
                {
                    this.pictureBoxEmailAddress.Visible = true;
                    requiredControls = false;
                }
                else
                {
                    this.pictureBoxEmailAddress.Visible = false;
                }
            }
            else
            {
                this.pictureBoxEmailAddress.Visible = true;
                requiredControls = false;
            }

            return requiredControls;
        }

        /// <summary>
        /// The changed.
        /// </summary>
        private void Changed()
        {
            // Calls made during loading are ignored, so filling the list or setting the check box
            // in RefreshData does not mark the page dirty.
            if (!this._isLoaded)
            {
                return;
            }

            // Without a parent the edit is not recorded at all, so ApplyChanges would return
            // NoError without sending anything.
            if (this._parent != null)
            {
                this._isChanged = true;
                this._parent.Dirty = true;
            }
        }

        /// <summary>
        /// The on help requested.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="hlpevent">
        /// The hlpevent.
        /// </param>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this._ui.ShowHelp("PropertySheetEmailAddresses.htm");
            // Handled stops WinForms from passing the help request up to the parent controls.
            hlpevent.Handled = true;
        }
    }
}
