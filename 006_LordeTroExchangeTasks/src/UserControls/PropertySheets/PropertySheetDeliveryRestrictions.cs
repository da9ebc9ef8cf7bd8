/*
 * Edits the accept and reject sender lists and the sender-authentication flag of a single Exchange
 * recipient, then writes them back through one PowerShell Set- cmdlet. Initialize decides whether
 * the sheet applies and stores the object, connection, UI and parent page. RefreshData then reads
 * four pipe-separated properties and the authentication flag into the grid-bound _acceptList and
 * the listViewReject items. User edits call Changed, which marks the sheet and its parent dirty,
 * but only after loading has finished. ApplyChanges validates the lists, picks the cmdlet from the
 * recipient type details, splits each list into individual and group identities with
 * GetCmdletParam, and runs it through RunCmdlet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Windows.Forms;
using LordeTro.Forms;
using LordeTro.Forms.Forms;
using LordeTro.Forms.Models;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.ExchangeTasks.Properties;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
    /// <summary>
    /// Required for MEAs, Contacts, Mailboxes, Mail-Enabled Public Folders, Universal Distribution Groups, and Universal Security Group.
    /// Determines who can or cannot send messages to the group and who are required to authenticate themselves before sending a message.
    /// </summary>
    public partial class PropertySheetDeliveryRestrictions : SheetControl, IPropertySheetControl
    {
        #region Private Dynamic Data

        /// <summary>
        /// The single recipient being edited. Initialize sets it and every load and apply step
        /// reads it, so Initialize must run before RefreshData or ApplyChanges.
        /// </summary>
        private IExchangeObject _exSheetObject;
        private IExchangeConnection _exchangeConnection;
        /// <summary>
        /// Binding source for dgvAccept. It holds both individual senders and groups, which
        /// GetCmdletParam later separates by their Type.
        /// </summary>
        private readonly SortableBindingList<IObjectSearchResult> _acceptList;
        private IUserInteraction _ui;
        /// <summary>
        /// False while RefreshData fills the controls, so the CheckedChanged events raised by that
        /// filling do not mark the sheet as changed.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Set by Changed and cleared after a load or a successful apply. ApplyChanges writes
        /// nothing while it is false.
        /// </summary>
        private bool _isChanged;
        private IPropertyPage _parent;
        /// <summary>
        /// True for Online and both DirSync connection types. On these connections, names read from
        /// the object are shortened with the '/' separator before lookup.
        /// </summary>
        private bool _onlineConnection;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PropertySheetDeliveryRestrictions()
        {
            InitializeComponent();

            // Reject items use their object class as ImageIndex, so the shared class image list
            // must be attached for the icons to match.
            listViewReject.SmallImageList = ObjectClassImageList.GetImageList();

            _acceptList = new SortableBindingList<IObjectSearchResult>();

            // With automatic columns off, only the three designer columns bound to Type,
            // DisplayName and AdditionalDisplayInfo are shown.
            dgvAccept.AutoGenerateColumns = false;
            dgvAccept.DataSource = _acceptList;
        }

        #endregion

        #region IPropertySheetControl Members

        /// <summary>
        /// Sets the Caption name of the PropertyPage
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.PROPSHEET_TITLE_DELIVERY_RESTRICTIONS; }
        }

        /// <summary>
        /// This will receive a collection of ObjectData and determine if the selected 
        /// object(s) should be presented with this PropertySheetUserControl.
        /// </summary>
        /// <param name="selectedObjects">ObjectCollection</param>
        /// <param name="parent">Occurrence of the PropertyPage from which this control is loaded</param>
        /// <param name="exchangeTasksHost">Interface to provide host functions</param>
        /// <param name="exchangeConnection">Exchange connection interface</param>
        /// <returns>True if this PropertySheet applies to the selected object</returns>
        public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
        {
          
                // The sheet handles exactly one object; a null collection or a multi-selection
                // hides it.
                if (selectedObjects == null || selectedObjects.Count() != 1) return false;

                // A failed license check hides the sheet before any state is stored.
                if (!exchangeTasksHost.LicenseManager.ValidateLicense("", true)) return false;

                _parent = parent;
                // The host UI is stored here; SetUi can replace it later.
                _ui = exchangeTasksHost.Ui;

                _exSheetObject = selectedObjects.First();
                _exchangeConnection = exchangeConnection;
                _onlineConnection = _exchangeConnection.ConnectionType == ConnectionType.Online || _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema || _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;

                // Only these six recipient display types get the sheet; every other display type
                // returns false.
                if (_exSheetObject.RecipientDisplayType != RecipientType.MailContact &&
                    _exSheetObject.RecipientDisplayType != RecipientType.UserMailbox &&
                    _exSheetObject.RecipientDisplayType != RecipientType.MailUniversalDistributionGroup &&
                    _exSheetObject.RecipientDisplayType != RecipientType.MailUniversalSecurityGroup &&
                    _exSheetObject.RecipientDisplayType != RecipientType.DynamicDistributionGroup &&
                    _exSheetObject.RecipientDisplayType != RecipientType.MailUser)
                    return false;

                // Remote user mailboxes are excluded by their type details, whatever their display
                // type.
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteUserMailbox) return false;

                // The result of the GPO license check is passed as the override flag to both
                // policy lookups below.
                var pageSettingOverride = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
                // Removing the handler before adding it keeps a single help handler when
                // Initialize runs more than once on the same control.
                HelpRequested -= OnHelpRequested;
                HelpRequested += OnHelpRequested;
                // The sheet is shown when the policy for this page is Enabled or NotConfigured;
                // any other setting hides it.
                return (GroupPolicy.CheckPolicySetting(pageSettingOverride, @"\Property Pages", "Delivery Restrictions Property Page") == GroupPolicySettings.Enabled ||
                        GroupPolicy.CheckPolicySetting(pageSettingOverride, @"\Property Pages", "Delivery Restrictions Property Page") == GroupPolicySettings.NotConfigured);


        }

        /// <summary>
        /// Refresh the data of the currently viewed object
        /// </summary>
        public override void RefreshData()
        {
            // Clearing the loaded flag first suppresses Changed while the lists, radio buttons and
            // check box are set from stored data.
            _isLoaded = false;
            _acceptList.Clear();
            listViewReject.Items.Clear();

            // Both accept loaders append to _acceptList and both reject loaders append to
            // listViewReject, so both lists are cleared above; otherwise a refresh would duplicate
            // entries.
            GetAuthorizedOriginators();
            GetAuthorizedDLs();
            GetUnauthorizedOriginators();
            GetUnauthorizedDLs();
            GetAuthenticatedSendersSetting();

            radioButtonAcceptAll.Focus();
            // The "selected" options follow the loaded data: a non-empty list checks its option,
            // and an empty list leaves it unchecked.
            if (_acceptList.Count > 0) radioButtonAcceptSelected.Checked = true;
            else radioButtonAcceptSelected.Checked = false;

            if (listViewReject.Items.Count > 0) radioButtonRejectSelected.Checked = true;
            else radioButtonRejectSelected.Checked = false;

            // Reset after loading, so opening the sheet does not count as an edit.
            _isChanged = false;
            _isLoaded = true;
        }

        /// <summary>
        /// Apply the changes made to this PropertySheet
        /// </summary>
        /// <returns>A value of NotifyResult</returns>
        public override NotifyResult ApplyChanges()
        {
            // Nothing is written unless an edit has happened since the last load or apply.
            if (!_isChanged) return NotifyResult.NoError;

            // An object with no Id, or whose display type maps to no recipient type string, cannot
            // be targeted by a cmdlet.
            if (string.IsNullOrEmpty(_exSheetObject.Id) || string.IsNullOrEmpty(EnumExtensions.ToRecipientTypeString(_exSheetObject.RecipientDisplayType)))
                return NotifyResult.Invalid;

            // Logs the recipient type and server version before the upgrade decision below.
            Logger.Instance.WriteToLogFile("ForceUpgrade " + _exSheetObject.RecipientDisplayType + " " + _exSheetObject.ServerVersion);

            if (!_exSheetObject.ForceUpgrade)
            {
                // Universal groups on servers below the ExchangeServer2003 version need
                // ForceUpgrade. The user is asked, and declining cancels the whole apply; once
                // accepted, the flag stays on the object and the question is not repeated.
                if (_exSheetObject.RecipientDisplayType == RecipientType.MailUniversalDistributionGroup || _exSheetObject.RecipientDisplayType == RecipientType.MailUniversalSecurityGroup || string.IsNullOrEmpty(EnumExtensions.ToRecipientTypeString(_exSheetObject.RecipientDisplayType)))
                {
                    if (_exSheetObject.ServerVersion < ExchangeVersions.ExchangeServer2003)
                    {
                        string message = string.Format(Resources.MESSAGE_FORCE_UPGRADE, _exSheetObject.ExObjectName);
                        if (_ui.GetYesNo(null, message, EventSeverity.Warning))
                            _exSheetObject.ForceUpgrade = true;
                        else
                            return NotifyResult.Invalid;
                    }
                }
            }

            // When a "selected" option has an empty list, CheckCmdletParams shows the required
            // marker and the apply is refused before any cmdlet is built.
            if (!CheckCmdletParams())
            {
                _ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Warning);
                return NotifyResult.Invalid;
            }

            CmdletCommand runningCmdlet = null;
            // The cmdlet is chosen from RecipientTypeDetails: local mailboxes use Set-MailBox,
            // remote shared, room and equipment mailboxes use Set-RemoteMailbox, and mail users
            // use Set-MailUser.
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Delivery Restrictions", "Set-MailBox", _exSheetObject.ServerVersion);
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteSharedMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteEquipmentMailbox)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Delivery Restrictions", "Set-RemoteMailbox", _exSheetObject.ServerVersion);
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUser)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Delivery Restrictions", "Set-MailUser", _exSheetObject.ServerVersion);

            // This chain is checked independently of the one above, so a legacy Exchange object
            // gets Set-DistributionGroup in place of any earlier choice. ForceUpgrade is passed
            // only with that cmdlet.
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailContact)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Delivery Restrictions", "Set-MailContact", _exSheetObject.ServerVersion);
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalDistributionGroup || _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.MailUniversalSecurityGroup || _exSheetObject.IsLegacyExchange)
            {
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Delivery Restrictions", "Set-DistributionGroup", _exSheetObject.ServerVersion);
                if (_exSheetObject.ForceUpgrade)
                    runningCmdlet.CmdletParameters["ForceUpgrade"].CmdletParameterValue = true;
            }
            else if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup)
                runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Message Delivery Restrictions", "Set-DynamicDistributionGroup", _exSheetObject.ServerVersion);

            // When no type matched, no cmdlet runs, yet the method still clears the change flag
            // and reports success.
            if (runningCmdlet != null)
            {
                // If the option is not selected or its list is empty, empty arrays are sent, so
                // the cmdlet receives explicit empty values instead of omitted parameters.
                if (radioButtonAcceptSelected.Checked)
                {
                    if (_acceptList.Count > 0)
                    {
                        // One mixed list feeds two parameters. Index 1 yields the Ids of users and
                        // contacts and index 4 the Ids of groups; a user A and a group G give [A]
                        // and [G].
                        runningCmdlet.CmdletParameters["AcceptmessagesOnlyFrom"].CmdletParameterValue = GetCmdletParam(1);
                        runningCmdlet.CmdletParameters["AcceptmessagesOnlyFromDLMembers"].CmdletParameterValue = GetCmdletParam(4);
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["AcceptmessagesOnlyFrom"].CmdletParameterValue = new string[0];
                        runningCmdlet.CmdletParameters["AcceptmessagesOnlyFromDLMembers"].CmdletParameterValue = new string[0];
                    }
                }
                else
                {
                    runningCmdlet.CmdletParameters["AcceptmessagesOnlyFrom"].CmdletParameterValue = new string[0];
                    runningCmdlet.CmdletParameters["AcceptmessagesOnlyFromDLMembers"].CmdletParameterValue = new string[0];
                }

                // The authentication flag is always sent, whatever the list options are.
                runningCmdlet.CmdletParameters["RequireSenderAuthenticationEnabled"].CmdletParameterValue = checkBoxRequireAuthentication.Checked;

                if (radioButtonRejectSelected.Checked)
                {
                    if (listViewReject.Items.Count > 0)
                    {
                        // Rejects use the same split: index 3 for users and contacts and index 5
                        // for groups, both read from the items' image index and tag.
                        runningCmdlet.CmdletParameters["RejectmessagesFrom"].CmdletParameterValue = GetCmdletParam(3);
                        runningCmdlet.CmdletParameters["RejectmessagesFromDLMembers"].CmdletParameterValue = GetCmdletParam(5);
                    }
                    else
                    {
                        runningCmdlet.CmdletParameters["RejectmessagesFrom"].CmdletParameterValue = new string[0];
                        runningCmdlet.CmdletParameters["RejectmessagesFromDLMembers"].CmdletParameterValue = new string[0];
                    }
                }
                else
                {
                    runningCmdlet.CmdletParameters["RejectmessagesFrom"].CmdletParameterValue = new string[0];
                    runningCmdlet.CmdletParameters["RejectmessagesFromDLMembers"].CmdletParameterValue = new string[0];
                }

                RunCmdlet(runningCmdlet);

                // Any error reported by the connection leaves _isChanged set, so the next apply
                // runs the whole cmdlet again.
                if (_exchangeConnection.GetErrors(null) != null)
                    return NotifyResult.Invalid;
            }

            // Reached on success or when no cmdlet applied; the page is considered saved.
            _isChanged = false;
            return NotifyResult.NoError;
        }


        /// <summary>
        /// Set the UserInteraction member data 
        /// </summary>
        /// <param name="userInteraction"></param>
        public override void SetUi(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when data is ready in the PowerShell
        /// </summary>
        private void PowershellExecutor_OnDataReady()
        {
            // Each error is appended with a line break, and all of them are shown together as one
            // warning after the failure prefix.
            if (_exchangeConnection.GetErrors(null) != null)
            {

                string errorMessage = "";
                foreach (string error in _exchangeConnection.GetErrors(null))
                    errorMessage = errorMessage + error + Environment.NewLine;

                _ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errorMessage, EventSeverity.Warning);
            }

        }

        /// <summary>
        /// Run any required Powershell cmdlets to update the Active Directory
        /// </summary>
        /// <param name="runningCmdlet">CmdLet to run</param>
        private void RunCmdlet(CmdletCommand runningCmdlet)
        {
            try
            {
                if (_exchangeConnection != null)
                {
                    // The final argument true opens the progress display. The finally block calls
                    // it again with false to close it, even when the cmdlet throws.
                    _ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
                    // Errors are collected and reported directly after the run, not through an
                    // event.
                    _exchangeConnection.RunCmdlet(runningCmdlet, true, null);
                    PowershellExecutor_OnDataReady();
                }
            }
            catch (SystemException ex)
            {
                // Only SystemException is caught. It is shown to the user and not rethrown, so
                // ApplyChanges relies on GetErrors alone to decide its result.
                _ui.ShowException("PropertySheetDeliveryRestrictions.RunCmdlet", ex, EventSeverity.Error);
            }
            finally
            {
                _ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
            }
        }

        /// <summary>
        /// Get the parameters for the powershell cmdlet
        /// </summary>
        /// <param name="parameterIndex">Parameter index</param>
        /// <returns>ArrayList of cmdlet parameters</returns>
        private ArrayList GetCmdletParam(int parameterIndex)
        {
            // Indices 1 and 4 read _acceptList, and 3 and 5 read listViewReject; any other index
            // returns an empty list. Objects of any other class, such as Unknown, go into neither
            // parameter.
            var parameterValues = new ArrayList();
            switch (parameterIndex)
            {
                case 1:
                    {
                        foreach (var o in _acceptList)
                            if (o.Type == ObjectClasses.User || o.Type == ObjectClasses.Contact)
                                parameterValues.Add(o.Id);
                        break;
                    }
                case 4:
                    {
                        foreach (var o in _acceptList)
                            if (o.Type == ObjectClasses.Group)
                                parameterValues.Add(o.Id);
                        break;
                    }
                case 3:
                    {
                        // Reject items carry their class as ImageIndex and their identity in Tag.
                        // Loaded items hold the raw stored value and added items hold the
                        // search-result Id.
                        foreach (ListViewItem o in listViewReject.Items)
                            if (o.ImageIndex == (int)ObjectClasses.User || o.ImageIndex == (int)ObjectClasses.Contact)
                                parameterValues.Add(o.Tag.ToString());
                        break;
                    }
                case 5:
                    {
                        foreach (ListViewItem o in listViewReject.Items)
                            if (o.ImageIndex == (int)ObjectClasses.Group)
                                parameterValues.Add(o.Tag.ToString());
                        break;
                    }
            }
            return parameterValues;
        }

        /// <summary>
        /// Returns false if not all required Params are set.
        /// </summary>
        /// <returns>True if the required params have been set, false otherwise</returns>
        private bool CheckCmdletParams()
        {
            // Both lists are checked without stopping at the first failure, so each required
            // marker is shown or hidden in one pass.
            bool isValid = true;

            if (radioButtonAcceptSelected.Checked)
            {
                if (_acceptList.Count < 1)
                {
                    // The marker stays visible until a later check passes or its option is
                    // switched off.
                    pictureBoxAccept.Visible = true;
                    isValid = false;

                }
                else
                    pictureBoxAccept.Visible = false;
            }
            else
                pictureBoxAccept.Visible = false;

            if (radioButtonRejectSelected.Checked)
            {
                if (listViewReject.Items.Count < 1)
                {
                    pictureBoxReject.Visible = true;
                    // Either failing list makes the result false; the method never returns true
                    // with a marker showing.
                    isValid = false;
                }
                else
                    pictureBoxReject.Visible = false;
            }
            else
                pictureBoxReject.Visible = false;

            return isValid;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Code to render when the radio button selection is changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void RadioButtonAcceptSelectedCheckedChanged(object sender, EventArgs e)
        {
            // This fires both when the option is checked and when it is unchecked, so the grid and
            // the Add button follow it both ways. Remove instead follows the "All senders" option.
            dgvAccept.Enabled = radioButtonAcceptSelected.Checked;
            buttonAcceptAdd.Enabled = radioButtonAcceptSelected.Checked;
            buttonAcceptRemove.Enabled = !radioButtonAcceptAll.Checked;
            Changed();
        }

        /// <summary>
        /// Code to render when the radio button selection is changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void RadioButtonRejectSelectedCheckedChanged(object sender, EventArgs e)
        {
            listViewReject.Enabled = radioButtonRejectSelected.Checked;
            buttonRejectAdd.Enabled = radioButtonRejectSelected.Checked;
            // Mirrors the accept handler: the list and Add button follow the selected option, and
            // Remove follows "No senders".
            buttonRejectRemove.Enabled = !radioButtonRejectNone.Checked;
            Changed();
        }

        /// <summary>
        /// Code to render when the ListView selection is changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void ListViewRejectSelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is available only while an item is selected. Selection changes do not count
            // as edits.
            buttonRejectRemove.Enabled = listViewReject.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Code to render when the Add Button is clicked
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void ButtonAcceptAddClick(object sender, EventArgs e)
        {
            // The button is disabled while the modal search runs and enabled again once it
            // returns.
            buttonAcceptAdd.Enabled = false;

            var cmdlet = new CmdletCommand(_exSheetObject.Id, "Get-Recipient", "Get-Recipient", _exSheetObject.ServerVersion);
            cmdlet.CmdletParameters["RecipientPreviewFilter"].CmdletParameterValue = CmdletCommand.RemoveParameter;
            cmdlet.CmdletParameters["OrganizationalUnit"].CmdletParameterValue = CmdletCommand.RemoveParameter;

            var searcher = _exchangeConnection.GetSearcherExchangeObjects();

            // Opens the object search dialog over the connection's searcher and domain list, and
            // returns the objects the user picked.
            IEnumerable<IObjectSearchResult> results = ObjectSearchForm.GetObjects(this, searcher, false, _exchangeConnection.DomainsList);

            if (results.Any())
            {
                foreach (IObjectSearchResult singleObject in results)
                {
                    // Duplicates are detected by AdditionalDisplayInfo, the value shown in the
                    // Path column, so an object already listed is not added twice.
                    if (!_acceptList.Any(x => x.AdditionalDisplayInfo == singleObject.AdditionalDisplayInfo))
                        _acceptList.Add(singleObject);
                }

                // An empty result, such as a cancelled search, leaves the change flag untouched.
                Changed();
            }

            buttonAcceptAdd.Enabled = true;

        }

        /// <summary>
        /// Code to render when the Add Button is clicked
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void ButtonRejectAddClick(object sender, EventArgs e)
        {
            buttonRejectAdd.Enabled = false;

            var cmdlet = new CmdletCommand(_exSheetObject.Id, "Get-Recipient", "Get-Recipient", _exSheetObject.ServerVersion);
            cmdlet.CmdletParameters["RecipientPreviewFilter"].CmdletParameterValue = CmdletCommand.RemoveParameter;
            cmdlet.CmdletParameters["OrganizationalUnit"].CmdletParameterValue = CmdletCommand.RemoveParameter;

            var searcher = _exchangeConnection.GetSearcherExchangeObjects();

            IEnumerable<IObjectSearchResult> results = ObjectSearchForm.GetObjects(this, searcher, false, _exchangeConnection.DomainsList);

            if (results.Any())
            {
                foreach (IObjectSearchResult singleObject in results)
                    listViewReject.Items.AddIfNotExists(singleObject.AdditionalDisplayInfo, singleObject.Id, (int)singleObject.Type);

                Changed();

                // Widens the single column to fit the new entries.
                if (listViewReject.Items.Count > 0)
                    listViewReject.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }

            buttonRejectAdd.Enabled = true;
        }

        /// <summary>
        /// Code to render when the remove Button is clicked
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void ButtonAcceptRemoveClick(object sender, EventArgs e)
        {
            // Does nothing when no row is selected.
            if (dgvAccept.SelectedRows.Count <= 0) return;

            // dgvAccept is bound to _acceptList, so removing a row removes its object from the
            // list that ApplyChanges reads.
            foreach (DataGridViewRow row in dgvAccept.SelectedRows)
                dgvAccept.Rows.Remove(row);

            Changed();
        }

        /// <summary>
        /// Code to render when the remove Button is clicked
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void ButtonRejectRemoveClick(object sender, EventArgs e)
        {
            // Does nothing when no item is selected.
            if (listViewReject.SelectedItems.Count <= 0) return;

            foreach (ListViewItem item in listViewReject.SelectedItems)
                item.Remove();

            Changed();
        }

        /// <summary>
        /// Retreives the current Authorized Originators set on the Exchange Object
        /// </summary>
        private void GetAuthorizedOriginators()
        {
            // Stored values are joined with '|'. For example, "A|B|" gives "A", "B" and an empty
            // part, and the empty part is skipped.
            var attributevalues = _exSheetObject.GetProperty("AcceptMessagesOnlyFrom");
            if (string.IsNullOrEmpty(attributevalues))
                return;

            var values = attributevalues.Split('|');
            if (values.Length < 1)
                return;

            foreach (var adobj in values)
                if (!string.IsNullOrEmpty(adobj))
                {
                    // The name is shortened with '/' on online and DirSync connections. Objects
                    // that cannot be found are dropped, so they are neither shown nor sent by
                    // ApplyChanges.
                    var singleObject = _exchangeConnection.GetObjectByName(_onlineConnection ? AdFunctions.GetShortObjectName(adobj, '/') : adobj);
                    if (singleObject != null)
                        _acceptList.Add(singleObject);
                }
        }

        /// <summary>
        /// Retreives the current Unauthorized Originators set on the Exchange Object
        /// </summary>
        private void GetUnauthorizedOriginators()
        {
            var attributevalues = _exSheetObject.GetProperty("RejectMessagesFrom");
            if (string.IsNullOrEmpty(attributevalues))
                return;

            var values = attributevalues.Split('|');
            if (values.Length < 1)
                return;

            foreach (var adobj in values)
                if (!string.IsNullOrEmpty(adobj))
                {
                    var singleObject = _exchangeConnection.GetObjectByName(_onlineConnection ? AdFunctions.GetShortObjectName(adobj, '/') : adobj);
                    // Unlike the accept loaders, an unresolved entry is kept with its raw value as
                    // text and Unknown as image, so it stays visible but GetCmdletParam skips it.
                    var newitem = new ListViewItem { Tag = adobj, Text = singleObject == null ? adobj : singleObject.DisplayName, ImageIndex = singleObject == null ? (int)ObjectClasses.Unknown : (int)singleObject.Type };
                    listViewReject.Items.Add(newitem);
                }

            // Sizes the column once after all loaded items are added.
            if (listViewReject.Items.Count > 0)
                listViewReject.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Retreives the current Authorized Distribution Group Originators set on the Exchange Object
        /// </summary>
        private void GetAuthorizedDLs()
        {
            var attributevalues = _exSheetObject.GetProperty("AcceptMessagesOnlyFromDLMembers");
            if (string.IsNullOrEmpty(attributevalues))
                return;

            var values = attributevalues.Split('|');
            if (values.Length < 1)
                return;

            foreach (var adobj in values)
                if (!string.IsNullOrEmpty(adobj))
                {
                    // Groups go into the same grid as individual senders; their Type later routes
                    // them to the DL parameter.
                    var singleObject = _exchangeConnection.GetObjectByName(_onlineConnection ? AdFunctions.GetShortObjectName(adobj, '/') : adobj);
                    if (singleObject != null)
                        _acceptList.Add(singleObject);
                }
        }

        /// <summary>
        /// Retreives the current Unauthorized Distribution Group Originators set on the Exchange Object
        /// </summary>
        private void GetUnauthorizedDLs()
        {
            var attributevalues = _exSheetObject.GetProperty("RejectMessagesFromDLMembers");
            if (string.IsNullOrEmpty(attributevalues))
                return;

            var values = attributevalues.Split('|');
            if (values.Length < 1)
                return;

            foreach (var adobj in values)
                if (!string.IsNullOrEmpty(adobj))
                {
                    var singleObject = _exchangeConnection.GetObjectByName(_onlineConnection ? AdFunctions.GetShortObjectName(adobj, '/') : adobj);

                    // Tag keeps the raw stored value, not the shortened lookup name.
                    var newitem = new ListViewItem { Tag = adobj, Text = singleObject == null ? adobj : singleObject.DisplayName, ImageIndex = singleObject == null ? (int)ObjectClasses.Unknown : (int)singleObject.Type };
                    listViewReject.Items.Add(newitem);
                }

            if (listViewReject.Items.Count > 0)
                listViewReject.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Retreives the current send from authenticated only setting on the Exchange Object
        /// </summary>
        private void GetAuthenticatedSendersSetting()
        {
            var attributevalues = _exSheetObject.GetProperty("RequireSenderAuthenticationEnabled");
            // Only the exact string "True" checks the box; any other value, including "true",
            // leaves it clear.
            if (!string.IsNullOrEmpty(attributevalues))
                checkBoxRequireAuthentication.Checked = (attributevalues == "True");
            else
                checkBoxRequireAuthentication.Checked = false;
        }

        /// <summary>
        /// Code to render when the CheckBox Selection is changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void CheckBoxRequireAuthenticationCheckedChanged(object sender, EventArgs e)
        {
            // Only the dirty state is recorded; the box's value is read when the changes are
            // applied.
            Changed();
        }

        /// <summary>
        /// Code to render when the selection is changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void DgvAcceptSelectionChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while at least one row is selected.
            buttonAcceptRemove.Enabled = dgvAccept.SelectedRows.Count > 0;
        }

        /// <summary>
        /// Set the changed flag to true if the control is changed
        /// </summary>
        private void Changed()
        {
            // Ignored during RefreshData and when no parent page was given, so the sheet never
            // becomes dirty without a page to notify.
            if (!_isLoaded) return;

            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
        }

        /// <summary>
        /// Opens the help file
        /// </summary>
        /// <param name="sender">The help source</param>
        /// <param name="hlpevent">The help event</param>
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens this page's own help topic through the stored UI.
            _ui.ShowHelp("PropertySheetDeliveryRestrictions.htm");
            // Marking the event handled stops it from reaching parent controls.
            hlpevent.Handled = true;
        }

        #endregion
    }
}
