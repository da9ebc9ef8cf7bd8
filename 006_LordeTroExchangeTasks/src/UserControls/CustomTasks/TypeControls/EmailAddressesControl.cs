/*
 * Shows a recipient's email addresses in an editable list and turns the edited list back into
 * PowerShell assignments. On construction RefreshObjectData reads the addresses, the external
 * address and the policy flag, preferring the result of a Get-SingleRecipient cmdlet over the
 * object's own properties, and GetMessagingAddresses fills the list. SMTP addresses sit in
 * Groups[0], a mirror of the external address in Groups[1], and other address types in groups
 * added per type. Each SMTP item's Tag records whether it is internal or external and whether it
 * is the reply address, which is also drawn in bold. The button handlers move these Tag states
 * between items, the selection and label-edit handlers enable buttons to match, and the Value
 * getter serializes the list through GetAddressesValue.
 */
namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    using Forms;
    using Interfaces;
    using Properties;
    using Shared.Domain;
    using Shared.Domain.Models;
    using Shared.Domain.PowerShell;
    using Shared.Infrastructure;
    using Shared.Infrastructure.Helpers;
    using Shared.Infrastructure.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>EmailAddressesControl class.</summary>
    public partial class EmailAddressesControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Source of the recipient's Id, its RecipientTypeDetails and the fallback property values
        /// read in RefreshObjectData.
        /// </summary>
        private readonly IExchangeObject _exchangeObject;
        /// <summary>
        /// Used for the invalid-address confirmation, the duplicate warning and reporting load
        /// failures.
        /// </summary>
        private readonly IUserInteraction _ui;
        /// <summary>
        /// Runs the Get-SingleRecipient cmdlet whose result overrides the object's own properties.
        /// </summary>
        private readonly IExchangeConnection _exchangeConnection;

        #endregion

        /// <summary>EmailAddressesControl Constructor.</summary>
        /// <param name="exSheetObject">Holds the exchange</param>
        /// <param name="exchangeConnection">Holds the exchange connection</param>
        /// <param name="ui">Holds the user iteraction</param>
        public EmailAddressesControl(IExchangeObject exSheetObject, IExchangeConnection exchangeConnection, IUserInteraction ui)
        {
            InitializeComponent();

            _exchangeObject = exSheetObject;
            _exchangeConnection = exchangeConnection;
            _ui = ui;
            // Loading runs last because RefreshObjectData uses all three fields set above.
            RefreshObjectData();
        }

        #region Events

        private void ButtonAddClick(object sender, EventArgs e)
        {
            // A new address starts as a non-reply internal SMTP item holding placeholder text;
            // ListViewAddressesAfterLabelEdit removes it again if the edit ends with no label
            // while it still shows that placeholder.
            var item = new ListViewItem { Text = Resources.EMAIL_ADDRESS_NEW_SMTP, ImageIndex = 0, Tag = Resources.INTERNAL_ADDRESS, Group = listViewAddresses.Groups[0] };
            listViewAddresses.Items.Add(item);
            // Starting the edit raises BeforeLabelEdit, which disables every button until the edit
            // ends.
            listViewAddresses.Items[item.Index].BeginEdit();
        }

        private void ButtonEditClick(object sender, EventArgs e)
        {
            if (listViewAddresses.SelectedItems.Count == 1)
            {
                listViewAddresses.SelectedItems[0].BeginEdit();
            }
        }

        private void ButtonRemoveClick(object sender, EventArgs e)
        {
            // Remove is only enabled by ListViewAddressesSelectedIndexChanged for internal,
            // non-reply SMTP items, so the reply and external addresses are not removed here.
            if (listViewAddresses.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in listViewAddresses.SelectedItems)
                {
                    item.Remove();
                }
            }
        }

        private void ButtonSetReplyClick(object sender, EventArgs e)
        {
            // Nothing happens unless exactly one item is selected and it is not already the reply
            // address.
            if (listViewAddresses.SelectedItems.Count != 1 || listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS || listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS) return;

            // The current reply address is demoted first, so only one SMTP item stays bold with a
            // reply tag; an external reply address drops to external, keeping its external role.
            var indexOf = Helpers.FindPrimaryAddress(listViewAddresses);
            if (indexOf > -1)
            {
                listViewAddresses.Items[indexOf].Font = new System.Drawing.Font(listViewAddresses.Font, System.Drawing.FontStyle.Regular);

                if (listViewAddresses.Items[indexOf].Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS)
                    listViewAddresses.Items[indexOf].Tag = Resources.INTERNAL_ADDRESS;
                else if (listViewAddresses.Items[indexOf].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                    listViewAddresses.Items[indexOf].Tag = Resources.EXTERNAL_ADDRESS;
            }

            // The selection becomes the reply address: bold, with the reply variant of its tag, so
            // EXTERNAL_ADDRESS becomes EXTERNAL_REPLY_ADDRESS.
            listViewAddresses.SelectedItems[0].Font = new System.Drawing.Font(listViewAddresses.Font, System.Drawing.FontStyle.Bold);

            if (listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_ADDRESS)
                listViewAddresses.SelectedItems[0].Tag = Resources.INTERNAL_REPLY_ADDRESS;
            else if (listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_ADDRESS)
                listViewAddresses.SelectedItems[0].Tag = Resources.EXTERNAL_REPLY_ADDRESS;

            // The selection is now the reply address, so the button stays off until the selection
            // changes.
            buttonSetReply.Enabled = false;
        }

        private void ButtonExternalClick(object sender, EventArgs e)
        {
            // Only a single selection that is not already external qualifies.
            if (listViewAddresses.SelectedItems.Count != 1 || listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_ADDRESS || listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS) return;

            // If another item holds the external role, it is put back in the SMTP group and the
            // first item of Groups[1], its mirror, is deleted, so only the copy added below
            // remains there.
            var externIndex = Helpers.FindExternalAddress(listViewAddresses);
            if (externIndex > -1)
            {
                listViewAddresses.Items[externIndex].Group = listViewAddresses.Groups[0];
                listViewAddresses.Groups[1].Items[0].Remove();

                // The previous external item becomes internal again; a non-reply one also loses
                // bold, while a reply one keeps bold and stays the reply address.
                if (listViewAddresses.Items[externIndex].Tag.ToString() == Resources.EXTERNAL_ADDRESS)
                {
                    listViewAddresses.Items[externIndex].Tag = Resources.INTERNAL_ADDRESS;
                    listViewAddresses.Items[externIndex].Font = new System.Drawing.Font(listViewAddresses.Font, System.Drawing.FontStyle.Regular);
                }
                else if (listViewAddresses.Items[externIndex].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                    listViewAddresses.Items[externIndex].Tag = Resources.INTERNAL_REPLY_ADDRESS;
            }

            // The mirror under the external group is a bold copy of the selected text.
            // GetAddressesValue leaves it out, and AfterLabelEdit keeps it in step when the
            // external address is edited.
            var item = new ListViewItem
                {
                    Text = listViewAddresses.SelectedItems[0].Text,
                    ImageIndex = 0,
                    Font = new System.Drawing.Font(listViewAddresses.Font, System.Drawing.FontStyle.Bold),
                    Tag = Resources.EXTERNAL_ADDRESS
                };
            listViewAddresses.Items.Add(item);
            item.Group = listViewAddresses.Groups[1];

            // The selection keeps its reply status while gaining the external role, so
            // INTERNAL_REPLY_ADDRESS becomes EXTERNAL_REPLY_ADDRESS.
            if (listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_ADDRESS)
                listViewAddresses.SelectedItems[0].Tag = Resources.EXTERNAL_ADDRESS;
            else if (listViewAddresses.SelectedItems[0].Tag.ToString() == Resources.INTERNAL_REPLY_ADDRESS)
                listViewAddresses.SelectedItems[0].Tag = Resources.EXTERNAL_REPLY_ADDRESS;

            buttonExternal.Enabled = false;
        }

        /// <summary>
        /// Recomputes the button states from a single selected item; with zero or several items
        /// selected, all four item buttons are disabled.
        /// </summary>
        private void ListViewAddressesSelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewAddresses.SelectedItems.Count == 1)
            {
                // Edit is offered for SMTP and other-type items but not for the external mirror.
                if (listViewAddresses.SelectedItems[0].Group != listViewAddresses.Groups[1]) buttonEdit.Enabled = true;

                // Choosing a reply address is possible only while automatic policy updates are
                // off, and only for an SMTP item that is not already the reply address.
                if (!checkBoxPolicyUpdate.Checked)
                {
                    if (listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0] && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Group != listViewAddresses.Groups[1])
                        buttonSetReply.Enabled = true;
                }
                else
                    buttonSetReply.Enabled = false;

                // Remove is allowed only for an internal, non-reply SMTP item, so neither the
                // reply address nor the external address can be deleted directly.
                if (listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0])
                    buttonRemove.Enabled = true;
                else
                    buttonRemove.Enabled = false;


                // For these three recipient types the external address can't be reassigned.
                if (_exchangeObject.RecipientTypeDetails == RecipientTypeDetails.DynamicDistributionGroup  ||
                    _exchangeObject.RecipientTypeDetails == RecipientTypeDetails.RoomList                  ||
                    _exchangeObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox)
                {
                    buttonExternal.Enabled = false;
                }
                else
                {
                    // Otherwise External needs an existing external address (Groups[1] non-empty)
                    // and a non-external SMTP selection; with no external address to move, the
                    // button stays off.
                    if (listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS && listViewAddresses.Groups[1].Items.Count > 0 && listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0] )
                        buttonExternal.Enabled = true;
                    else
                        buttonExternal.Enabled = false;
                }
            }
            else
            {
                buttonRemove.Enabled = false;
                buttonEdit.Enabled = false;
                buttonSetReply.Enabled = false;
                buttonExternal.Enabled = false;
            }
        }

        /// <summary>
        /// Applies the SetReply rule from ListViewAddressesSelectedIndexChanged, but it recognises
        /// the reply address by its bold font rather than by its Tag; turning the policy on always
        /// disables SetReply.
        /// </summary>
        private void CheckBoxPolicyUpdateCheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxPolicyUpdate.Checked)
            {
                if (listViewAddresses.SelectedItems.Count == 1 && !listViewAddresses.SelectedItems[0].Font.Bold && listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0])
                    buttonSetReply.Enabled = !checkBoxPolicyUpdate.Checked;
            }
            else
                buttonSetReply.Enabled = false;
        }

        /// <summary>
        /// Runs when a label edit ends. In WinForms e.Label is null when the edit is cancelled or
        /// the text is left unchanged, and that path only drops an untouched new item and restores
        /// buttons.
        /// </summary>
        private void ListViewAddressesAfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string newLabel;
            if (!string.IsNullOrEmpty(e.Label))
                newLabel = e.Label.Trim();
            else
            {
                // Only an item still carrying the placeholder text from ButtonAddClick is removed;
                // an existing address keeps its text.
                if (listViewAddresses.Items[e.Item].Text == Resources.EMAIL_ADDRESS_NEW_SMTP)
                    listViewAddresses.Items[e.Item].Remove();

                e.CancelEdit = true;

                // BeforeLabelEdit disabled all buttons. This path restores Add and, for a
                // removable selection, Remove, while SetReply and External return on the next
                // selection change.
                buttonAdd.Enabled = true;

                if (listViewAddresses.SelectedItems.Count > 0 && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0])
                    buttonRemove.Enabled = true;

                return;
            }

            // The old text is kept so that a rejected edit can be rolled back through
            // RevertAddressEdit.
            var oldText = listViewAddresses.Items[e.Item].Text;
            // The item already carries the new text while it is validated, and the uniqueness
            // check below reads it from the item.
            listViewAddresses.Items[e.Item].Text = newLabel;

            // An address that fails validation is kept only if the user confirms. Otherwise a new
            // address is removed and an existing one keeps its previous text.
            if (!General.ValidateEmail(newLabel) && !_ui.GetYesNo(null, Resources.MESSAGE_INVALID_EMAIL, EventSeverity.Warning))
            {
                e.CancelEdit = true;
                listViewAddresses.Items[e.Item].RevertAddressEdit(oldText);
                buttonAdd.Enabled = true;

                if (listViewAddresses.SelectedItems.Count > 0 && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0])
                    buttonRemove.Enabled = true;
            }
            else
            {
                // The check receives the item's own index and its group's name along with the new
                // text.
                if (listViewAddresses.IsUniqueInList(listViewAddresses.Items[e.Item].Text, e.Item, listViewAddresses.Items[e.Item].Group.Name))
                {
                    // Editing the SMTP item that holds the external role also rewrites the mirror
                    // in Groups[1], so the two texts stay equal.
                    if (listViewAddresses.Items[e.Item].Tag.ToString() == Resources.EXTERNAL_ADDRESS || listViewAddresses.Items[e.Item].Tag.ToString() == Resources.EXTERNAL_REPLY_ADDRESS)
                        listViewAddresses.Groups[1].Items[0].Text = newLabel;
                }
                else
                {
                    // A duplicate is reported and then rolled back, in the same way as a rejected
                    // invalid address.
                    _ui.ShowMessage(null, Resources.MESSAGE_ADDRESS_EXISTS, EventSeverity.Warning, false);
                    e.CancelEdit = true;
                    listViewAddresses.Items[e.Item].RevertAddressEdit(oldText);
                }
                
                // Add and Edit return whether or not the edit was kept.
                buttonAdd.Enabled = true;
                buttonEdit.Enabled = true;

                if (listViewAddresses.SelectedItems.Count > 0 && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.INTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Tag.ToString() != Resources.EXTERNAL_REPLY_ADDRESS && listViewAddresses.SelectedItems[0].Group == listViewAddresses.Groups[0])
                    buttonRemove.Enabled = true;
            }
        }

        /// <summary>
        /// Every button is disabled while an edit is open, so no item can be added, moved or
        /// removed before AfterLabelEdit has checked the new text.
        /// </summary>
        private void ListViewAddressesBeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            buttonAdd.Enabled = false;
            buttonEdit.Enabled = false;
            buttonRemove.Enabled = false;
            buttonSetReply.Enabled = false;
            buttonExternal.Enabled = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the list from two '|'-separated strings: the address collection, whose entries
        /// have the form type:address, and the external address.
        /// </summary>
        private void GetMessagingAddresses(string messagingAddressesCollection, string externalAddress)
        {
            listViewAddresses.Items.Clear();

            // An empty external address is replaced with "E". That single character fails the
            // Length > 5 test below, so no mirror item is added, and it never matches a collection
            // entry because every entry contains a colon.
            if (string.IsNullOrEmpty(externalAddress)) externalAddress = "E";

            if (!string.IsNullOrEmpty(messagingAddressesCollection))
            {
                //Get SMTP addresses
                var addresses = messagingAddressesCollection.Split('|');
                if (addresses.Length > 0)
                    foreach (var address in addresses)
                    {
                        // An entry without a colon makes IndexOf return -1 and Substring throw;
                        // RefreshObjectData catches this and reports it, leaving the list partly
                        // filled.
                        var addressType = address.Substring(0, address.IndexOf(":"));
                        var item = new ListViewItem();

                        // The type is compared without regard to case. An SMTP entry shorter than
                        // five characters takes the else branch and gets its raw type as Tag and
                        // no group, and GetAddressesValue later writes it back as type:text.
                        if (address.Length >= 5 && addressType.ToLower() == Resources.SMTP_SECONDARY)
                        {
                            // The whole entry, prefix included, is compared with the external
                            // address string, ignoring case, to choose between the internal and
                            // external tags.
                            item.Tag = address.ToLower() != externalAddress.ToLower() ? Resources.INTERNAL_ADDRESS : Resources.EXTERNAL_ADDRESS;
                            // The primary type in its exact case marks the reply address, and a
                            // lone entry is treated as the reply address whatever its case.
                            if (addressType == Resources.SMTP_PRIMARY || addresses.Length == 1)
                            {
                                item.Font = new System.Drawing.Font(listViewAddresses.Font, System.Drawing.FontStyle.Bold);
                                item.Tag = address.ToLower() != externalAddress.ToLower() ? Resources.INTERNAL_REPLY_ADDRESS : Resources.EXTERNAL_REPLY_ADDRESS;
                            }
                            item.Group = listViewAddresses.Groups[0];
                        }
                        else
                            item.Tag = addressType;

                        if (addressType.ToLower() != Resources.SMTP_SECONDARY)
                        {
                            // Each other address type gets a group keyed by its upper-cased type,
                            // added only when IsGroupUnique reports the type as new.
                            var group = new ListViewGroup(addressType.ToUpper(), addressType.ToUpper());
                            if (listViewAddresses.IsGroupUnique(addressType)) listViewAddresses.Groups.Add(group);
                            item.Group = listViewAddresses.Groups[addressType.ToUpper()];
                        }

                        // The text shown is everything after the first colon, with any later
                        // colons kept.
                        item.Text = address.Substring(address.IndexOf(':') + 1);
                        item.ImageIndex = 0;
                        listViewAddresses.Items.Add(item);
                    }
            }

            // Each external entry longer than five characters that starts with the secondary SMTP
            // prefix becomes a mirror item in Groups[1], showing the text after those five
            // characters.
            var externalAddresses = externalAddress.Split('|');

            foreach (var address in externalAddresses)
            {
                if (address.Length > 5 && address.Substring(0, 5).ToLower() == Resources.SMTP_SECONDARY_PREFIX)
                {
                    var item = new ListViewItem
                        {
                            Text = address.Substring(5),
                            Tag = Resources.EXTERNAL_ADDRESS
                        };
                    if (address.IndexOf(Resources.SMTP_PRIMARY_PREFIX) >= 0 || externalAddresses.Length == 1)
                    {
                        item.Font = new System.Drawing.Font(listViewAddresses.Font, System.Drawing.FontStyle.Bold);
                    }
                    item.ImageIndex = 0;
                    item.Group = listViewAddresses.Groups[1];
                    listViewAddresses.Items.Add(item);
                }
            }

            // Without an external address the External button has nothing to move.
            if (listViewAddresses.Groups[1].Items.Count == 0)
                buttonExternal.Enabled = false;
        }

        private void GetAutomaticAddressPolicyUpdate(string automaticAddressPolicyUpdate)
        {
            // Any non-empty PoliciesIncluded value checks the box, and changing Checked here
            // raises CheckBoxPolicyUpdateCheckedChanged.
            checkBoxPolicyUpdate.Checked = !string.IsNullOrEmpty(automaticAddressPolicyUpdate);
        }

        /// <summary>
        /// Serializes the SMTP and other-type items as a PowerShell array literal and leaves out
        /// the Groups[1] mirror.
        /// </summary>
        private string GetAddressesValue()
        {
            var value = new string[0];
            if (listViewAddresses.Items.Count > 0)
            {
                var primaryIndex = Helpers.FindPrimaryAddress(listViewAddresses);

                var i = 0;
                // The array is sized without the mirror items, which the loop skips, so every slot
                // is filled.
                value = new string[listViewAddresses.Items.Count - listViewAddresses.Groups[1].Items.Count];
                foreach (ListViewItem item in listViewAddresses.Items)
                {
                    // Other-type items keep their type in Tag, which gives back the type:text form
                    // they were read in.
                    if (item.Group != listViewAddresses.Groups[0] && item.Group != listViewAddresses.Groups[1])
                    {
                        value[i] = item.Tag + ":" + item.Text;
                        i++;
                    }
                    else if (item.Group == listViewAddresses.Groups[0])
                    {
                        // The item's list index is compared with the index returned from
                        // FindPrimaryAddress.
                        if (item.Index == primaryIndex)
                        {
                            // The item at the index that FindPrimaryAddress returned is written
                            // with the primary prefix, and all other SMTP items get the secondary
                            // prefix.
                            value[i] = Resources.SMTP_PRIMARY_PREFIX + item.Text;
                            i++;
                        }
                        else
                        {
                            value[i] = Resources.SMTP_SECONDARY_PREFIX + item.Text;
                            i++;
                        }
                    }
                }
            }

            // Generate powershell array
            var strProxyAddresses = "";
            // Two entries produce @('first','second') with each entry escaped and quoted; an empty
            // list gives "" rather than @().
            foreach (var s in value)
            {
                strProxyAddresses = string.Format("{0}'{1}',", strProxyAddresses, PsHelpers.PowerShellEscape(s));
            }

            // Trim drops the trailing comma that the loop leaves behind.
            strProxyAddresses = strProxyAddresses.Trim(',');
            if (!string.IsNullOrEmpty(strProxyAddresses))
                strProxyAddresses = string.Format("@({0})", strProxyAddresses);

            return strProxyAddresses;
        }

        /// <summary>
        /// The three values are read from the exchange object first and then replaced with those
        /// from Get-SingleRecipient whenever the cmdlet returns a result.
        /// </summary>
        private void RefreshObjectData()
        {
            try
            {
                var messagingAddressesCollection = _exchangeObject.GetProperty("EmailAddresses") ;
                var externalAddress              = _exchangeObject.GetProperty("ExternalEmailAddress");
                var automaticAddressPolicyUpdate = _exchangeObject.GetProperty("PoliciesIncluded");
                
                //Loads properties with powershell like Exchange.
                var cmdEmailAddress = new CmdletCommand(_exchangeObject.Id, "Get-SingleRecipient", "Get-SingleRecipient", Settings.Default.ExchangeVersion);
                var psResult = _exchangeConnection.RunCmdlet(cmdEmailAddress, true, null);

                if (psResult != null)
                {
                    // Each returned object overwrites all three values, so the last object wins,
                    // and a null property becomes "".
                    foreach (PsObj item in psResult)
                    {
                        messagingAddressesCollection = item["EmailAddresses"] ?? "";
                        externalAddress              = item["ExternalEmailAddress"] ?? "";
                        automaticAddressPolicyUpdate = item["PoliciesIncluded"] ?? "";
                    }
                }

                // Get Messaging Adresses
                GetMessagingAddresses(messagingAddressesCollection, externalAddress);

                // Get Auto Adress Policy update
                GetAutomaticAddressPolicyUpdate(automaticAddressPolicyUpdate);
            }
            catch (Exception exception)
            {
                // Any failure while loading, including a malformed address entry, is shown to the
                // user and leaves the control with whatever was filled so far.
                _ui.ShowException("", exception, EventSeverity.Error);
            }
        }

        #endregion

        #region "Value Setter/Getter"
        /// <summary>
        /// Builds a PowerShell fragment of three statements joined by "; ": the address array, an
        /// ExternalEmailAddress assignment and an EmailAddressPolicyEnabled assignment.
        /// </summary>
        public string Value
        {
            get
            {
                var emailAddresses = "";
                var externalAssignment = "";


                if (listViewAddresses.Items.Count > 0)
                {
                    emailAddresses = GetAddressesValue();


                    // The external assignment is added only when FindExternalAddress finds an
                    // item, and the primary SMTP prefix is placed outside the escaped text.
                    if (Helpers.FindExternalAddress(listViewAddresses) > -1)
                        externalAssignment = string.Format(" $UB_{0} = '{1}'",
                                                       "ExternalEmailAddress",
                                                       Resources.SMTP_PRIMARY_PREFIX + PsHelpers.PowerShellEscape(listViewAddresses.Items[Helpers.FindExternalAddress(listViewAddresses)].Text));
                }
                else
                {
                    emailAddresses = "";
                }

                var policyUpdateBool = string.Format(" $UB_{0} = {1} ", "EmailAddressPolicyEnabled", checkBoxPolicyUpdate.Checked ? "$true" : "$false");

                // With an empty list and the box unchecked the result is "; ;
                // $UB_EmailAddressPolicyEnabled = $false ", so the first two statements are empty.
                return string.Format("{0}; {1}; {2}", emailAddresses, externalAssignment, policyUpdateBool);
            }

            set
            {

            }
        }
        #endregion

    }
}
