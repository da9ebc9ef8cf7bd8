/*
 * Shows and edits the delivery settings of one mailbox (send-on-behalf delegates, a forwarding
 * target with optional delivery to both, and a recipient limit) and writes them back with a single
 * Exchange cmdlet. Initialize must run first: it accepts exactly one object, checks the license,
 * connection type, recipient type and group policy, and stores the connection, UI and parent page
 * that the other methods use. RefreshData then fills the controls from the object's properties,
 * attaches the forwarding handlers and sets _isLoaded, so later edits reach Changed and mark the
 * parent page dirty. ApplyChanges validates the controls, builds a CmdletCommand from their state,
 * runs it through RunCmdlet and keeps _isChanged set when the connection reports errors. Visible
 * text in the list and the forwarding label is for display, while each item's or label's Tag holds
 * the object Id sent to the cmdlet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Forms;
using LordeTro.Forms.Forms;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
	public partial class PropertySheetDeliveryOptions : SheetControl, IPropertySheetControl
	{
		private IExchangeObject _exSheetObject;
		private IExchangeConnection _exchangeConnection;
		private IUserInteraction _ui;
		/// <summary>
		/// Set by Changed after loading and cleared by RefreshData and ApplyChanges; ApplyChanges
		/// does nothing while it is false.
		/// </summary>
		private bool _isChanged;
	    /// <summary>
	    /// Stays false until RefreshData finishes, so control events raised while loading values do
	    /// not mark the page dirty.
	    /// </summary>
	    private bool _isLoaded;
	    private IPropertyPage _parent;
	    /// <summary>
	    /// True for the three remote mailbox detail types; it locks the limit and forwarding check
	    /// boxes in Initialize.
	    /// </summary>
	    private bool _remoteMailbox;
	    /// <summary>
	    /// True for Online and both DirSync connection types; the recipient limit is then neither
	    /// editable nor sent, and lookups use the short object name.
	    /// </summary>
	    private bool _onlineConnection;

		public PropertySheetDeliveryOptions()
		{
			InitializeComponent();
			// Delegate items use image index 1 from this shared list.
			listViewSendOnBehalf.SmallImageList = ObjectClassImageList.GetImageList();
		}

		public override string DisplayName
		{
			get
			{
			    return Resources.PROPSHEET_TITLE_DELIVERY_OPTIONS;
			}
		}

	    /// <summary>
	    /// Returns true only when this page should be shown for the selection; any earlier false
	    /// return leaves the fields unset.
	    /// </summary>
	    public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
		{
			// Multiple selection is not supported: two selected objects return false here.
			if (selectedObjects == null || selectedObjects.Count() != 1)
			{
				return false;
			}

            if (!exchangeTasksHost.LicenseManager.ValidateLicense(string.Empty, true))
            {
                return false;
            }

			_parent = parent;
			_ui = exchangeTasksHost.Ui;
			_exSheetObject = selectedObjects.First();
			_exchangeConnection = exchangeConnection;
            _onlineConnection = _exchangeConnection.ConnectionType == ConnectionType.Online ||
                                    _exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
                                    _exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema;

            if (_onlineConnection)
            {
                checkBoxRecipientsLimit.Enabled = false;
            }

            _remoteMailbox = _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteUserMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteEquipmentMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RemoteRoomMailbox;

			if (_exSheetObject.RecipientDisplayType == RecipientType.UserMailbox || _remoteMailbox)
			{
                if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SystemMailbox)
				{
					return false;
				}

                // Remote mailboxes cannot change the limit or forwarding check boxes here.
                if (_remoteMailbox)
                {
                    checkBoxRecipientsLimit.Enabled = false;
                    checkBoxMessageForwarding.Enabled = false;
                }

				// The GPO license result picks which policy view CheckPolicySetting reads.
				var isConsoleView = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
				// Removing before adding keeps a repeated Initialize from attaching the help
				// handler twice.
				HelpRequested -= OnHelpRequested;
				HelpRequested += OnHelpRequested;
				// The page is shown when the policy is Enabled or NotConfigured; any other setting
				// hides it.
				return GroupPolicy.CheckPolicySetting(isConsoleView, "\\Property Pages", "Delivery Options Property Page") == GroupPolicySettings.Enabled ||
					   GroupPolicy.CheckPolicySetting(isConsoleView, "\\Property Pages", "Delivery Options Property Page") == GroupPolicySettings.NotConfigured;
			}

			// Objects that are neither user mailboxes nor remote mailboxes get no delivery options
			// page.
			return false;
		}

		public override void RefreshData()
		{

			GetMessageForwardingAddressSetting();
			GetDeliverToBothSetting();
			GetPublicDelegates();
			GetMaximumRecipientsSetting();

			buttonAddSendOnBehalf.Focus();

			// A stored limit checks its box only on non-online connections; checking it fires the
			// designer-wired handler, which enables the text box, and the Changed it calls is
			// ignored while _isLoaded is false.
			if (!string.IsNullOrEmpty(maskedTextBoxMaximumRecipients.Text))
		    {
				checkBoxRecipientsLimit.Enabled = !_onlineConnection;
		        checkBoxRecipientsLimit.Checked = !_onlineConnection;
		        maskedTextBoxMaximumRecipients.Enabled = !_onlineConnection;
		    }
		    // A stored forwarding address turns forwarding on together with its dependent
		    // controls.
		    if (!string.IsNullOrEmpty(labelMessageForwardingAddress.Text))
		    {
		        checkBoxMessageForwarding.Enabled = true;
		        checkBoxMessageForwarding.Checked = true;
		        checkBoxDeliverToBoth.Enabled = true;
		        buttonMessageForwardingBrowse.Enabled = true;
		    }

			checkBoxMessageForwarding.CheckedChanged += CheckBoxMessageForwardingCheckedChanged;
			checkBoxDeliverToBoth.CheckedChanged += CheckBoxDeliverToBothCheckedChanged;

			// Cleared after all loading, so values set during the refresh never count as user
			// changes.
			_isChanged = false;
            _isLoaded = true;
		}

		public override NotifyResult ApplyChanges()
		{
		    if (!_isChanged)
			{
				return NotifyResult.NoError;
			}

			// An object without an Id or a recipient type string is skipped and reported as
			// success.
			if (string.IsNullOrEmpty(_exSheetObject.Id) || string.IsNullOrEmpty(_exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
			{
				return NotifyResult.NoError;
			}
			if (!CheckCmdletParams())
			{
                _ui.ShowMessage(null, Resources.MESSAGE_MISSING_PARAMS, EventSeverity.Error);
			    return NotifyResult.Invalid;
			}

			// The flag is cleared before the cmdlet runs; a failed run sets it again, so another
			// apply retries.
			_isChanged = false;

            // A UserMailbox display type uses Set-MailBox; remote mailboxes use Set-RemoteMailbox.
            var runningCmdlet = new CmdletCommand(_exSheetObject.Id, "Delivery Options",
                                    _exSheetObject.RecipientDisplayType == RecipientType.UserMailbox ? "Set-MailBox" : "Set-RemoteMailbox",
                                    _exSheetObject.ServerVersion);

            // Only these local mailbox types get forwarding and limit parameters; other types send
            // just the delegate list.
            if (_exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox ||
                _exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox)
            {
                // An empty list sends an empty array so that all delegates are cleared.
                runningCmdlet.CmdletParameters["GrantSendOnBehalfTo"].CmdletParameterValue = listViewSendOnBehalf.Items.Count > 0 ? GetCmdletParam() : new string[] { };

                if (checkBoxMessageForwarding.Checked)
                {
                    // The Tag holds the resolved Id; CheckCmdletParams already rejected an empty
                    // one.
                    runningCmdlet.CmdletParameters["ForwardingAddress"].CmdletParameterValue = labelMessageForwardingAddress.Tag.ToString();
                    runningCmdlet.CmdletParameters["DeliverToMailboxAndForward"].CmdletParameterValue = checkBoxDeliverToBoth.Checked;
                }
                else
                {
                    // Turning forwarding off sends a null address and false for delivery to both.
                    runningCmdlet.CmdletParameters["ForwardingAddress"].CmdletParameterValue = null;
                    runningCmdlet.CmdletParameters["DeliverToMailboxAndForward"].CmdletParameterValue = false;
                }

			    if (!_onlineConnection)
			    {
			        // Checked with "500" sends "500"; unchecked sends "unlimited". Online
			        // connections leave the parameter unset.
			        runningCmdlet.CmdletParameters["RecipientLimits"].CmdletParameterValue = checkBoxRecipientsLimit.Checked ? maskedTextBoxMaximumRecipients.Text : "unlimited";
			    }

				RunCmdlet(runningCmdlet);

			    // Any reported error restores the dirty flag and reports the page invalid.
			    if (_exchangeConnection.GetErrors() != null)
			    {
			        _isChanged = true;
			        return NotifyResult.Invalid;
			    }
            }
            else
            {
                runningCmdlet.CmdletParameters["GrantSendOnBehalfTo"].CmdletParameterValue = listViewSendOnBehalf.Items.Count > 0 ? GetCmdletParam() : new string[] { };
                // RemoveParameter keeps these settings out of the command for non-local mailbox
                // types.
                runningCmdlet.CmdletParameters["ForwardingAddress"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                runningCmdlet.CmdletParameters["DeliverToMailboxAndForward"].CmdletParameterValue = CmdletCommand.RemoveParameter;
                runningCmdlet.CmdletParameters["RecipientLimits"].CmdletParameterValue = CmdletCommand.RemoveParameter;

                RunCmdlet(runningCmdlet);

                if (_exchangeConnection.GetErrors() != null)
                {
                    _isChanged = true;
                    return NotifyResult.Invalid;
                }
            }

            return NotifyResult.NoError;
		}

		public override void SetUi(IUserInteraction userInteraction)
		{
			_ui = userInteraction;
		}

		/// <summary>
		/// Returns the Tags of the list items in display order; an item without a Tag leaves its
		/// slot null.
		/// </summary>
		private string[] GetCmdletParam()
		{
			if (listViewSendOnBehalf.Items.Count < 1)
			{
				return null;
			}
			var values = new String[listViewSendOnBehalf.Items.Count];

			for (int i = 0; i < listViewSendOnBehalf.Items.Count; i++)
			{
				if (listViewSendOnBehalf.Items[i].Tag != null)
				{
					values[i] = listViewSendOnBehalf.Items[i].Tag.ToString();
				}
			}

			return values;
		}

		/// <summary>
		/// The property holds names separated by '|'; for "a||b" two items are added, empty entries
		/// skipped.
		/// </summary>
		private void GetPublicDelegates()
		{
			listViewSendOnBehalf.Items.Clear();

            String delegatesString = _exSheetObject.GetProperty("GrantSendOnBehalfTo");
		    if (string.IsNullOrEmpty(delegatesString))
		    {
		        return;
		    }

		    string[] entities = delegatesString.Split('|');
		    foreach (string entity in entities)
		    {
		        if (string.IsNullOrEmpty(entity))
		        {
		            continue;
		        }

		        var item = new ListViewItem();
		        // Online connections look up by the short part of the name, but the item text
		        // keeps the full entry.
		        var result = _exchangeConnection.GetObjectByName(_onlineConnection ? entity.GetShortObjectName('/') : entity);
		        // If the lookup finds nothing, the raw name is kept as the value sent back.
		        item.Tag = result != null ? result.Id : entity;
		        item.Text = entity;
		        item.ImageIndex = 1;

		        listViewSendOnBehalf.Items.Add(item);
		    }

		    if (listViewSendOnBehalf.Items.Count > 0)
			{
                listViewSendOnBehalf.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
			}

			listViewSendOnBehalf.Refresh();
		}

		/// <summary>
		/// Runs both checks even after a failure, so each required icon reflects its own field.
		/// </summary>
		private Boolean CheckCmdletParams()
		{
			var result = true;

            if (checkBoxMessageForwarding.Checked)
            {
                if (string.IsNullOrEmpty(labelMessageForwardingAddress.Text) || string.IsNullOrEmpty(labelMessageForwardingAddress.Tag.ToString()))
                {
                    pictureBoxMessageForwarding.Visible = true;
                    result = false;
                }
                else
                {
                    pictureBoxMessageForwarding.Visible = false;
                }
            }
            else
            {
                pictureBoxMessageForwarding.Visible = false;
            }

            if (checkBoxRecipientsLimit.Checked)
            {
                long recipientsLimit;
                // The mask allows up to ten digits, so the value is parsed as long: "3000000000"
                // parses but exceeds Int32.MaxValue and is rejected.
                if (string.IsNullOrEmpty(maskedTextBoxMaximumRecipients.Text) || !long.TryParse(maskedTextBoxMaximumRecipients.Text, out recipientsLimit) || recipientsLimit > Int32.MaxValue)
                {
                    pictureBoxRecipientsLimit.Visible = true;
                    result = false;
                }
                else
                {
                    pictureBoxRecipientsLimit.Visible = false;
                }
            }
            else
            {
                pictureBoxRecipientsLimit.Visible = false;
            }    
       
			return result;
		}

		private void GetMessageForwardingAddressSetting()
		{
            String message = _exSheetObject.GetProperty("ForwardingAddress");
            if (!string.IsNullOrEmpty(message))
            {
                if (_onlineConnection)
                {
                    message = message.GetShortObjectName('/');
                }
                var result = _exchangeConnection.GetObjectByName(message);
                // A failed lookup leaves an empty Tag, so validation fails while forwarding stays
                // checked until a target is browsed.
                labelMessageForwardingAddress.Tag = result == null ? "" : result.Id;
                labelMessageForwardingAddress.Text = message;
            }
            else
            {
                labelMessageForwardingAddress.Text = string.Empty;
                labelMessageForwardingAddress.Tag = string.Empty;
            }
		}

		private void GetDeliverToBothSetting()
		{
            String message = _exSheetObject.GetProperty("DeliverToMailboxAndForward");
			if (!String.IsNullOrEmpty(message))
			{
				// Only the exact text "True" checks the box; "true" or any other value leaves it
				// cleared.
				checkBoxDeliverToBoth.Checked = message == "True";
			}
			else
			{
				checkBoxDeliverToBoth.Checked = false;
			}
		}

		private void GetMaximumRecipientsSetting()
		{
            String message = _exSheetObject.GetProperty("RecipientLimits");
			maskedTextBoxMaximumRecipients.Text = !string.IsNullOrEmpty(message) ? message : string.Empty;
		}

		private void PowershellExecutor_OnDataReady()
		{
			if (_exchangeConnection.GetErrors() != null)//отображаем ошибки если есть
			{
				var errors = string.Empty;
				// Each error gets its own line and the lines are appended to the failed-apply
				// message.
				_exchangeConnection.GetErrors().ToList<string>().ForEach(error => errors += error + Environment.NewLine);
				_ui.ShowMessage(null, Resources.PROPERTY_SHEET_FAILED_APPLY + errors, EventSeverity.Error);
			}
		}

		/// <summary>
		/// Shows progress around the cmdlet, reports errors, and always hides progress in finally,
		/// even when there is no connection or an exception occurs.
		/// </summary>
		void RunCmdlet(CmdletCommand runningCmdlet)
		{
			try
			{
				if (_exchangeConnection != null)
				{
					_ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText, true, 0, 0, true);
					_exchangeConnection.RunCmdlet(runningCmdlet);
					PowershellExecutor_OnDataReady();
				}
			}
			catch (SystemException ex)
			{
				_ui.ShowException("PropertySheetDeliveryOptions.RunCmdlet", ex, EventSeverity.Critical);
			}
			finally
			{
				_ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
			}
		}

		/// <summary>
		/// The button is disabled while the search dialog is open and enabled again afterwards.
		/// </summary>
		private void ButtonAddSendOnBehalfClick(object sender, EventArgs e)
		{
			buttonAddSendOnBehalf.Enabled = false;

			var searcher = _exchangeConnection.GetSearcherExchangeObjectType(RecipientType.UserMailbox);
			var objects = ObjectSearchForm.GetObjects(this, searcher, false, _exchangeConnection.DomainsList);
			if (objects.Any())
			{
				foreach (var exchangeObject in objects)
				{
					if (exchangeObject == null)
					{
						continue;
					}

			        // Each added item shows the object's additional display info, with its Id as
			        // the value to send.
			        listViewSendOnBehalf.Items.AddIfNotExists(exchangeObject.AdditionalDisplayInfo, exchangeObject.Id, 1);
				}

				if (listViewSendOnBehalf.Items.Count > 0)
				{
					listViewSendOnBehalf.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				}

				listViewSendOnBehalf.Refresh();
				// The page is only dirtied when the search returned objects.
				Changed();
			}

			buttonAddSendOnBehalf.Enabled = true;
		}

		private void ButtonRemoveSendOnBehalfClick(object sender, EventArgs e)
		{
			if (listViewSendOnBehalf.SelectedItems.Count <= 0)
			{
				return;
			}

			foreach (ListViewItem item in listViewSendOnBehalf.SelectedItems)
			{
				item.Remove();
			}

			listViewSendOnBehalf.Refresh();
			Changed();
		}

		private void ListViewSendOnBehalfSelectedIndexChanged(object sender, EventArgs e)
		{
			buttonRemoveSendOnBehalf.Enabled = (listViewSendOnBehalf.SelectedItems.Count > 0);
		}

        /// <summary>
        /// Toggling either way clears the stored target, so forwarding turned back on needs a new
        /// Browse before validation passes.
        /// </summary>
        private void CheckBoxMessageForwardingCheckedChanged(object sender, EventArgs e)
		{
            labelMessageForwardingAddress.Enabled = checkBoxMessageForwarding.Checked;
			buttonMessageForwardingBrowse.Enabled = checkBoxMessageForwarding.Checked;
            checkBoxDeliverToBoth.Enabled = checkBoxMessageForwarding.Checked;
            labelMessageForwardingAddress.Text = string.Empty;
            labelMessageForwardingAddress.Tag = string.Empty;
			Changed();
      	}

		private void CheckBoxDeliverToBothCheckedChanged(object sender, EventArgs e)
		{
			Changed();
		}

        private void ButtonMessageForwardingBrowseClick(object sender, EventArgs e)
		{
			buttonMessageForwardingBrowse.Enabled = false;

            IObjectSearcher searcher = _exchangeConnection.GetSearcherExchangeObjects();
			var exchangeObject = ObjectSearchForm.GetObject(this, searcher, false, _exchangeConnection.DomainsList);
			if (exchangeObject != null)
			{
                // Id goes into the Tag for the cmdlet and the display name into the visible text.
                labelMessageForwardingAddress.Tag = exchangeObject.Id;
                var sNameOfObj = exchangeObject.DisplayName;
                labelMessageForwardingAddress.Text = sNameOfObj;
                Changed();
			}

			buttonMessageForwardingBrowse.Enabled = true;
		}

		/// <summary>
		/// The text box follows the check box, and its text is kept when unchecked.
		/// </summary>
		private void CheckBoxRecipientsLimitCheckedChanged(object sender, EventArgs e)
		{
			maskedTextBoxMaximumRecipients.Enabled = checkBoxRecipientsLimit.Checked;
			Changed();
		}

		private void MaskedTextBoxMaximumRecipientsEnter(object sender, EventArgs e)
		{
			maskedTextBoxMaximumRecipients.SelectAll();
		}

		private void MaskedTextBoxMaximumRecipientsTextChanged(object sender, EventArgs e)
		{
			Changed();
		}

		/// <summary>
		/// Ignored before loading finishes and when there is no parent page; otherwise marks both
		/// this sheet and its parent dirty.
		/// </summary>
		private void Changed()
		{
            if (!_isLoaded)
            {
                return;
            }

            if (_parent != null)
            {
                _isChanged = true;
                _parent.Dirty = true;
            }
		}

		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
            _ui.ShowHelp("PropertySheetDeliveryOptions.htm");
			// Handled stops the help request from reaching parent controls.
			hlpevent.Handled = true;
		}
	}
}
