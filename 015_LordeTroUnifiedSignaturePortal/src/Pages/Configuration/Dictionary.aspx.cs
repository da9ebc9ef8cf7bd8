/*
 * Lets a user view and edit the placeholder dictionary that belongs to the service's configured
 * data source provider. On every request Page_Load sets the master page labels and calls
 * ValidatePage, which fetches the configuration, stores the provider type and loads that
 * provider's dictionary into _currentUserAttributes. Only the first request calls PopulatePage,
 * which fills both dropdowns, the edit fields and the table. The event handlers then work on the
 * freshly loaded dictionary: picking a key copies its entry into the form, and update or delete
 * changes the collection and sends all of it to DictionaryHandler.UpdateConfiguration. Table rows
 * added in code are not restored from view state, so TableGenerator runs again whenever the table
 * has to be shown.
 */
namespace LordeTro.UnifiedSignature.Portal.Pages.Configuration
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Net;
    using System.Security.Principal;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.Signatures.Common.Classes;
    using LordeTro.Signatures.Common.Models;
    using LordeTro.UnifiedSignature.Common.Classes;
    using LordeTro.UnifiedSignature.Common.Models.Status;
    using LordeTro.UnifiedSignature.Portal.Classes;
    using LordeTro.UnifiedSignature.Portal.Models;

    /// <summary>
    /// Dictionary Page
    /// </summary>
    public class Dictionary : BasePage
    {
        #region Constants

        /// <summary>
        /// The page name
        /// </summary>
        private const string PageName = "Dictionary - {0}";

        #endregion

        #region Fields

        /// <summary>
        /// The data source provider type
        /// </summary>
        private DataSourceProviderType _dataSourceProviderType;

        /// <summary>
        /// The current user attributes
        /// </summary>
        private DataSourceUserAttributes _currentUserAttributes;
        
        /// <summary>
        /// Sentinel item added last to the key dropdown. Selecting it makes SetPlaceHolderFields
        /// clear the form, and the update button then adds a new key instead of editing one.
        /// Matching is by exact text, so a real key with this text would be handled as the new-key
        /// entry.
        /// </summary>
        private const string NewKeySymbol = ">> New Key <<";

        #endregion

        #region Controls

        /// <summary>
        /// ASP.NET assigns these protected fields to the markup controls whose IDs match their
        /// names, so renaming a field means renaming its control too.
        /// </summary>
        protected Label lblProvider;
        protected DropDownList ddlPlaceHolderItems;
        protected Label lblPrimaryKey;
        protected TextBox txtKey;
        protected DropDownList ddlKeyType;
        protected CheckBox chkIsMandatory;
        protected CheckBox chkIsReadOnly;
        protected TextBox txtValue;
        /// <summary>
        /// Each text part (value, prefix, separator) has three radio buttons that stand for a
        /// TextDirection. GetFormData tests left-to-right first, then right-to-left, and otherwise
        /// stores NoDirection.
        /// </summary>
        protected RadioButton rbValueLeftToRight;
        protected RadioButton rbValueRightToLeft;
        protected RadioButton rbValueNoDirection;
        protected TextBox txtDefaultValue;
        protected TextBox txtPrefix;
        protected RadioButton rbPrefixLeftToRight;
        protected RadioButton rbPrefixRightToLeft;
        protected RadioButton rbPrefixNoDirection;
        protected TextBox txtSeperator;
        protected RadioButton rbSeperatorLeftToRight;
        protected RadioButton rbSeperatorRightToLeft;
        protected RadioButton rbSeperatorNoDirection;
        /// <summary>
        /// Holds PlaceHolderOrder. For a new key it is filled with the key count and disabled, and
        /// for an existing key it is enabled and range-checked on update.
        /// </summary>
        protected TextBox txtOrder;
        protected Label lblOrderRemark;
        protected Button btnUpdateKeyValues;
        protected Button btnDeleteKey;
        protected Table tblPlaceHolders;
        protected Label lblMessage;

        #endregion

        #region Events

        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception here, including one from PopulatePage, is logged and sends the user to
            // the default page.
            try
            {
                // All loading happens inside this check, so without a master page the dictionary
                // is neither loaded nor shown.
                if (this.Page.Master != null)
                {
                    var masterHead = this.Page.Master.FindControl("lblMasterHeadLine") as Label;
                    if (masterHead != null)
                    {
                        masterHead.Text = "System Dictionary";
                    }

                    var masterMenu = this.Page.Master.FindControl("pnlMasterMenu") as Panel;
                    if (masterMenu != null)
                    {
                        masterMenu.Visible = true;
                    }

                    var lblMasterContentHead = this.Page.Master.FindControl("lblMasterHeadLine") as Label;
                    if (lblMasterContentHead != null)
                    {
                        lblMasterContentHead.Text = "System Dictionary";
                    }
                
                    // The logged-on identity is shown in the master page label when one can be
                    // resolved.
                    var currentUser = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    if (currentUser != null)
                    {
                        var lblUser = this.Page.Master.FindControl("lblUser") as Label;
                        if (lblUser != null)
                        {
                            lblUser.Text = string.Format("Logged-In as: {0}", currentUser.Name);
                        }
                    }

                    // Runs on postbacks too. Page_Load runs before the control event handlers, so
                    // they always start from a dictionary freshly fetched from the service, and an
                    // edit lasts only if UpdateConfiguration saves it.
                    ValidatePage();

                    // Dropdown items and field values survive postbacks through view state, so the
                    // page is filled once. The table does not survive, which is why the handlers
                    // rebuild it.
                    if (!this.IsPostBack)
                    {
                        PopulatePage();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Format(PageName, "Page_Load"));
                Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// Handles the OnTextChanged event of the ddlPlaceHolderItems control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void ddlPlaceHolderItems_OnTextChanged(object sender, EventArgs e)
        {
            // The handlers act only on postbacks, and this one also rebuilds the table, which
            // would otherwise be empty.
            if (!this.IsPostBack)
            {
                return;
            }

            var selectedItem = string.Empty;

            var keyList = sender as DropDownList;

            if (keyList != null)
            {
                // Key items are created from a single string, so their value equals their text and
                // this is either a dictionary key or NewKeySymbol.
                selectedItem = keyList.Text;
            }
            // A failed lookup is shown in lblMessage, and the table below is still rebuilt.
            try
            {
                SetPlaceHolderFields(selectedItem);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Format("{0} - {1}", PageName, "ddlPlaceHolderItems_OnTextChanged: "));
                lblMessage.Text = ex.Message;
            }
            // The rows added on the first request are gone after the postback, so they are rebuilt
            // from the dictionary.
            TableGenerator();
        }

        /// <summary>
        /// Handles the OnClick event of the btnUpdateKeyValues control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnUpdateKeyValues_OnClick(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                return;
            }

            // Errors from parsing, lookup or saving, including a failed service status, end up in
            // lblMessage.
            try
            {
                PlaceHolderDictionaryValue selectedPlaceHolderValue;
                // The sentinel is selected, so a new entry is created from the form fields.
                if (ddlPlaceHolderItems.Text == NewKeySymbol)
                {
                    selectedPlaceHolderValue = GetFormData(new PlaceHolderDictionaryValue());
                    // SetPlaceHolderFields filled txtOrder with the key count, which places the
                    // new entry last. With five keys ordered 0 to 4, it gets 5. Text that is not
                    // numeric throws, and the exception is caught below.
                    selectedPlaceHolderValue.PlaceHolderOrder = Convert.ToInt16(txtOrder.Text);
                    _currentUserAttributes.Add(txtKey.Text, selectedPlaceHolderValue);
                }

                else
                {
                    // The stored entry object is fetched. GetFormData writes the form into that
                    // same instance and returns it, so the dictionary entry is edited in place.
                    selectedPlaceHolderValue = _currentUserAttributes.Where(a => a.Key.Equals(ddlPlaceHolderItems.Text)).Select(a => a.Value).First();
                    selectedPlaceHolderValue = GetFormData(selectedPlaceHolderValue);
                    // GetFormData does not touch PlaceHolderOrder, so this is still the stored
                    // order.
                    var oldPlaceHolderValueOrder = selectedPlaceHolderValue.PlaceHolderOrder;

                    int newOrderNumber;
                    // A parsed order below 0 or above the key count marks the box red and leaves
                    // without saving. The in-place edits are dropped, because the next request
                    // reloads the dictionary. Text that does not parse leaves newOrderNumber at 0.
                    if (int.TryParse(txtOrder.Text, out newOrderNumber) && (newOrderNumber < 0 || newOrderNumber > _currentUserAttributes.Keys.Count))
                    {
                        txtOrder.BorderColor = Color.Red;
                        return;
                    }

                    // Swaps orders so they stay unique. Moving the entry at order 3 to order 1
                    // gives the entry that held 1 the order 3. If the new order equals the old
                    // one, the selected entry finds itself. If no entry has that order, First
                    // throws and the message is shown.
                    _currentUserAttributes.Where(a => a.Value.PlaceHolderOrder.Equals(newOrderNumber)).First().Value.PlaceHolderOrder = oldPlaceHolderValueOrder;
                    selectedPlaceHolderValue.PlaceHolderOrder = newOrderNumber;
                    // Renames only when the key text changed and either no entry is primary or the
                    // edited entry is not. The same value object is added under the new key before
                    // the old key is removed. The form makes txtKey read-only for primary keys.
                    if (txtKey.Text != ddlPlaceHolderItems.Text && (!_currentUserAttributes.Values.Any(a => a.PlaceHolderIsPrimary) || !_currentUserAttributes.First(a => a.Key == ddlPlaceHolderItems.Text).Value.PlaceHolderIsPrimary))
                    {
                        _currentUserAttributes.Add(txtKey.Text, selectedPlaceHolderValue);
                        _currentUserAttributes.Remove(ddlPlaceHolderItems.Text);
                    }
                }
                // Both branches save the whole collection, not only the changed entry.
                var result = DictionaryHandler.UpdateConfiguration(_dataSourceProviderType, _currentUserAttributes);

                // The table is rebuilt before the status check, so it still shows when the service
                // reports a failure. That failure becomes an exception whose message goes to
                // lblMessage.
                TableGenerator();

                if (result.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                {
                    throw new Exception(result.UnifiedSignatureServiceOperationResponseOperationResult);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Format("{0} - {1}", PageName, "btnUpdateKeyValues_OnClick: "));
                lblMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Handles the OnClick event of the btnDeleteKey control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnDeleteKey_OnClick(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                return;
            }

            try
            {
                // When the selection is not a key, such as the new-key sentinel, nothing is
                // removed, but the configuration is still sent.
                if (_currentUserAttributes.ContainsKey(ddlPlaceHolderItems.Text))
                {
                    var removedOrder = _currentUserAttributes.First(a => a.Key == ddlPlaceHolderItems.Text).Value.PlaceHolderOrder;
                    _currentUserAttributes.Remove(ddlPlaceHolderItems.Text);
                    // Closes the gap in the numbering. With orders 0 to 4, deleting order 2 turns
                    // 3 and 4 into 2 and 3.
                    foreach (var remainingValue in _currentUserAttributes.Values.Where(a => a.PlaceHolderOrder > removedOrder))
                    {
                        remainingValue.PlaceHolderOrder--;
                    }
                }
                var result = DictionaryHandler.UpdateConfiguration(_dataSourceProviderType, _currentUserAttributes);

                if (result.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                {
                    throw new Exception(result.UnifiedSignatureServiceOperationResponseOperationResult);
                }

                // Passing false avoids ending the response with a thread abort. The browser
                // reloads the page as a new request, so PopulatePage shows the saved dictionary
                // and a fresh key list.
                Response.Redirect(this.Request.RawUrl, false);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Format("{0} - {1}", PageName, "btnDeleteKey_OnClick: "));
                lblMessage.Text = ex.Message;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Generate Table
        /// </summary>
        private void TableGenerator()
        {
            // Numbers the rows so that each row, image and script key is unique. It is incremented
            // once per entry, after the expand cell is built.
            var cnt = 0;

            // The header has seven cells. Each entry then adds a summary row and a details row
            // that spans those seven columns.
            var headerRow = new TableRow();
            headerRow.Cells.Add(new TableCell { Text = "Expand" });
            headerRow.Cells.Add(new TableCell { Text = "Order" });
            headerRow.Cells.Add(new TableCell { Text = "Key" });
            headerRow.Cells.Add(new TableCell { Text = "Value" });
            headerRow.Cells.Add(new TableCell { Text = "Value Direction" });
            headerRow.Cells.Add(new TableCell { Text = "Mandatory" });
            headerRow.Cells.Add(new TableCell { Text = "Read Only" });
            tblPlaceHolders.Rows.Add(headerRow);

            // Rows follow the collection's enumeration order and are not sorted by
            // PlaceHolderOrder. The Order column shows the number.
            foreach (var singleAttribute in _currentUserAttributes)
            {
                var tblRow = new TableRow();
                // The script below selects '#BodyContentPlaceHolder_row' plus the counter, which
                // relies on this server ID being rendered with that container prefix. Changing the
                // placeholder ID or the client ID mode breaks the click handler.
                tblRow.ID = "row" + cnt;

                // Registers one jQuery startup script per row under the key "img" plus the
                // counter. Clicking the row switches its image between plus and minus by checking
                // whether the current src contains "plus".
                ScriptManager.RegisterStartupScript(
                    this,
                    typeof(Page),
                    "img" + cnt,
                    "$('#BodyContentPlaceHolder_row" + cnt + "').click(function(){" +
                    "if($('#img" + cnt + "').attr('src').indexOf('plus') != -1){" +
                    "$('#img" + cnt + "').attr('src', '../../Images/minus.png');" +
                    "}else{" +
                    "$('#img" + cnt + "').attr('src', '../../Images/plus.png');" +
                    "}});",
                    true);

                var tblExpand = new TableCell();
                tblExpand.ID = "expand" + cnt;
                tblExpand.Text = "<img id='img" + cnt + "' src='../../Images/plus.png'>";
                tblExpand.Width = 40;
                tblExpand.HorizontalAlign = HorizontalAlign.Center;
                tblRow.Cells.Add(tblExpand);

                cnt++;

                var tblOrder = new TableCell();
                tblOrder.Text = singleAttribute.Value.PlaceHolderOrder.ToString();
                tblOrder.Width = 40;
                tblOrder.HorizontalAlign = HorizontalAlign.Center;
                tblRow.Cells.Add(tblOrder);

                var tblKey = new TableCell();
                // Stored texts are HTML-encoded by GetFormData, so they are decoded before being
                // encoded again to avoid double encoding. A stored "&amp;" becomes "&" and then
                // "&amp;" once more, and the browser shows "&".
                tblKey.Text = WebUtility.HtmlEncode(WebUtility.HtmlDecode(singleAttribute.Key));
                // Primary keys are shown in bold.
                if (singleAttribute.Value.PlaceHolderIsPrimary)
                {
                    tblKey.Style.Value = "font-weight: 800;";
                }
                tblKey.HorizontalAlign = HorizontalAlign.Center;
                tblKey.Width = 250;
                tblRow.Cells.Add(tblKey);

                var tblValue = new TableCell();
                tblValue.Text = WebUtility.HtmlEncode(WebUtility.HtmlDecode(singleAttribute.Value.PlaceHolderValue));
                tblValue.HorizontalAlign = HorizontalAlign.Center;
                tblValue.Width = 250;
                tblRow.Cells.Add(tblValue);

                var tblValueDirection = new TableCell();
                tblValueDirection.Text = singleAttribute.Value.PlaceHolderValueTextDirection.ToString();
                tblValueDirection.HorizontalAlign = HorizontalAlign.Center;
                tblValueDirection.Width = 100;
                tblRow.Cells.Add(tblValueDirection);

                var tblIsMandatory = new TableCell();
                // The mandatory and read-only flags appear as the V image for true and the X image
                // for false.
                tblIsMandatory.Text = string.Format("<img src='{0}' />", singleAttribute.Value.PlaceHolderIsMandatory ? "../../Images/V.png" : "../../Images/X.png");
                tblIsMandatory.HorizontalAlign = HorizontalAlign.Center;
                tblIsMandatory.Width = 60;
                tblRow.Cells.Add(tblIsMandatory);

                var tblIsReadOnly = new TableCell {Text = string.Format("<img src='{0}' />", singleAttribute.Value.PlaceHolderIsReadOnly ? "../../Images/V.png" : "../../Images/X.png")};
                tblIsReadOnly.HorizontalAlign = HorizontalAlign.Center;
                tblIsReadOnly.Width = 60;
                tblRow.Cells.Add(tblIsReadOnly);

                tblPlaceHolders.Rows.Add(tblRow);

                var tblVisiblePanelRow = new TableRow();
                var tblVisiblePanel = new TableCell();
                tblVisiblePanel.Text = "<p>";
                tblVisiblePanel.Text += "<b>Default Value:</b> " + WebUtility.HtmlEncode(WebUtility.HtmlDecode(singleAttribute.Value.PlaceHolderDefaultValue)) + "<br/>";
                tblVisiblePanel.Text += "<b>Prefix:</b> " + WebUtility.HtmlEncode(WebUtility.HtmlDecode(singleAttribute.Value.PlaceHolderPrefix)) + "<br/>";
                // The details row shows direction descriptions through GetEnumDescription, while
                // the summary row uses the enum name.
                tblVisiblePanel.Text += "<b>Prefix Direction:</b> " + singleAttribute.Value.PlaceHolderPrefixTextDirection.GetEnumDescription() + "<br/>";
                tblVisiblePanel.Text += "<b>Seperator:</b> " + WebUtility.HtmlEncode(WebUtility.HtmlDecode(singleAttribute.Value.PlaceHolderSeparator)) + "<br/>";
                tblVisiblePanel.Text += "<b>Seperator Direction:</b> " + singleAttribute.Value.PlaceHolderSeparatorTextDirection.GetEnumDescription() + "<br/>";
                tblVisiblePanel.Text += "</p>";
                tblVisiblePanel.ColumnSpan = 7;

                tblVisiblePanelRow.Cells.Add(tblVisiblePanel);
                tblPlaceHolders.Rows.Add(tblVisiblePanelRow);
            }
        }

        /// <summary>
        /// Validate Required Fields
        /// </summary>
        private void ValidatePage()
        {
            try
            {
                // Fetches the service configuration to learn the provider. Each case below fetches
                // it again to read the matching dictionary.
                _dataSourceProviderType = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceConfiguration().DataSourceProviderType;

                // An empty collection remains for any provider type the switch does not handle.
                _currentUserAttributes = new DataSourceUserAttributes();
                switch (_dataSourceProviderType)
                {
                     // Each preloaded variant uses the same dictionary as its base provider.
                     case DataSourceProviderType.CustomDictionary:
                        _currentUserAttributes = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceConfiguration().CustomDictionaryDefaultDictionary;
                        break;
                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                        _currentUserAttributes = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceConfiguration().ActiveDirectoryDefaultDictionary;
                        break;
                    case DataSourceProviderType.Database:
                    case DataSourceProviderType.DatabasePreloaded:
                        _currentUserAttributes = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceConfiguration().DatabaseDefaultDictionary;
                        break;
                    case DataSourceProviderType.MicrosoftOnline:
                    case DataSourceProviderType.MicrosoftOnlinePreloaded:
                        _currentUserAttributes = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetUnifiedSignatureServiceConfiguration().MicrosoftOnlineDefaultDictionary;
                        break;
                }
            }
            catch (Exception ex)
            {
                // If the configuration cannot be fetched, the user is logged and redirected away
                // from the page.
                Logger.Instance.WriteException(ex, string.Format("{0} - {1}", PageName, "ValidatePage: "));
                Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// Populate the Page
        /// </summary>
        private void PopulatePage()
        {
            // Shows the provider's enum description, HTML-decoded, as label text.
            lblProvider.Text = WebUtility.HtmlDecode(_dataSourceProviderType.GetEnumDescription());
            TableGenerator();

            // Resets the border that the order check in the update handler turns red.
            txtOrder.BorderColor = ColorTranslator.FromHtml("#CCC");

            // PopulatePage is called only when IsPostBack is false, so these guarded blocks run on
            // every call.
            if (!IsPostBack)
            {
                // Each option shows the enum description as text and the enum name as value.
                // GetFormData parses that name back, and SetPlaceHolderFields selects it by
                // ToString.
                foreach (var placeHolder in Enum.GetValues(typeof(PlaceHolderType)))
                {
                    var newItem = new ListItem(((PlaceHolderType)Enum.Parse(typeof(PlaceHolderType), placeHolder.ToString())).GetEnumDescription(), placeHolder.ToString());
                    ddlKeyType.Items.Add(newItem);
                }
            }

            // On the first request the key dropdown is still empty here, because its items are
            // added below, so the first key is loaded. An empty dictionary makes First throw, and
            // Page_Load handles it by redirecting.
            if (!string.IsNullOrEmpty(ddlPlaceHolderItems.SelectedValue))
            {
                SetPlaceHolderFields(_currentUserAttributes.Keys.FirstOrDefault(a => a.Equals(ddlPlaceHolderItems.SelectedValue)));
            }
            else
            {
                SetPlaceHolderFields(_currentUserAttributes.Keys.First());
            }

            // The key list follows the same enumeration order, so its first item matches the key
            // loaded into the form.
            foreach (var placeHolderKey in _currentUserAttributes)
            {
                if (!IsPostBack)
                {
                    var item = new ListItem(placeHolderKey.Key);
                    ddlPlaceHolderItems.Items.Add(item);
                }
            }

            if (!IsPostBack)
            {
                // The sentinel is added after all real keys, as the last option.
                var newkeyItem = new ListItem(NewKeySymbol);
                ddlPlaceHolderItems.Items.Add(newkeyItem);
            }

        }

        /// <summary>
        /// Sets the place holder fields.
        /// </summary>
        /// <param name="key">The key.</param>
        private void SetPlaceHolderFields(string key)
        {
            // Clears the primary-key locks before each selection, so a previously selected primary
            // key does not leave the form locked.
            lblPrimaryKey.Visible = false;
            chkIsMandatory.Enabled = true;
            txtKey.ReadOnly = false;
            btnDeleteKey.Visible = true;

            // A new key gets the key count as its fixed order, which is the next free position
            // when the orders run 0 to n-1. For example, with four keys it gets 4.
            if (key == NewKeySymbol)
            {
                txtOrder.Text = _currentUserAttributes.Keys.Count.ToString();
                txtOrder.Enabled = false;

                txtKey.Text = string.Empty;
                txtValue.Text = string.Empty;
                txtDefaultValue.Text = string.Empty;
                txtPrefix.Text = string.Empty;
                txtSeperator.Text = string.Empty;
                chkIsMandatory.Checked = false;
                chkIsReadOnly.Checked = false;

                // Returning here leaves the key type, the direction radios and lblOrderRemark as
                // the previous selection set them.
                return;   
            }
            
            // First throws when the key is missing, for example when it is null. The callers catch
            // the exception.
            var selectedPlaceHolderValue = _currentUserAttributes.Where(a => a.Key.Equals(key)).Select(a => a.Value).First();

            // A primary key cannot be renamed or deleted, and its mandatory flag cannot be
            // changed.
            if (selectedPlaceHolderValue.PlaceHolderIsPrimary)
            {
                lblPrimaryKey.Visible = true;
                chkIsMandatory.Enabled = false;
                txtKey.ReadOnly = true;
                btnDeleteKey.Visible = false;
            }
            
            ddlKeyType.SelectedValue = selectedPlaceHolderValue.PlaceHolderType.ToString();
            txtKey.Text = _currentUserAttributes.Where(a => a.Key.Equals(key)).Select(a => a.Key).First();
            txtOrder.Text = selectedPlaceHolderValue.PlaceHolderOrder.ToString();
            chkIsMandatory.Checked = selectedPlaceHolderValue.PlaceHolderIsMandatory;
            chkIsReadOnly.Checked = selectedPlaceHolderValue.PlaceHolderIsReadOnly;
            // Stored texts are HTML-encoded, so they are decoded for editing. GetFormData encodes
            // them again on save, which keeps the round trip stable.
            txtValue.Text = WebUtility.HtmlDecode(selectedPlaceHolderValue.PlaceHolderValue);
            txtDefaultValue.Text = WebUtility.HtmlDecode(selectedPlaceHolderValue.PlaceHolderDefaultValue);

            // Any direction other than Ltr or Rtl checks the No Direction button, and each case
            // sets all three buttons explicitly.
            switch (selectedPlaceHolderValue.PlaceHolderValueTextDirection)
            {
                case TextDirection.Ltr:
                    rbValueLeftToRight.Checked = true;
                    rbValueRightToLeft.Checked = false;
                    rbValueNoDirection.Checked = false;
                    break;
                case TextDirection.Rtl:
                    rbValueLeftToRight.Checked = false;
                    rbValueRightToLeft.Checked = true;
                    rbValueNoDirection.Checked = false;
                    break;
                default:
                    rbValueLeftToRight.Checked = false;
                    rbValueRightToLeft.Checked = false;
                    rbValueNoDirection.Checked = true;
                    break;
            }

            txtPrefix.Text = WebUtility.HtmlDecode(selectedPlaceHolderValue.PlaceHolderPrefix);

            switch (selectedPlaceHolderValue.PlaceHolderPrefixTextDirection)
            {
                case TextDirection.Ltr:
                    rbPrefixLeftToRight.Checked = true;
                    rbPrefixRightToLeft.Checked = false;
                    rbPrefixNoDirection.Checked = false;
                    break;
                case TextDirection.Rtl:
                    rbPrefixLeftToRight.Checked = false;
                    rbPrefixRightToLeft.Checked = true;
                    rbPrefixNoDirection.Checked = false;
                    break;
                default:
                    rbPrefixLeftToRight.Checked = false;
                    rbPrefixRightToLeft.Checked = false;
                    rbPrefixNoDirection.Checked = true;
                    break;
            }

            txtSeperator.Text = WebUtility.HtmlDecode(selectedPlaceHolderValue.PlaceHolderSeparator);
            switch (selectedPlaceHolderValue.PlaceHolderSeparatorTextDirection)
            {
                case TextDirection.Ltr:
                    rbSeperatorLeftToRight.Checked = true;
                    rbSeperatorRightToLeft.Checked = false;
                    rbSeperatorNoDirection.Checked = false;
                    break;
                case TextDirection.Rtl:
                    rbSeperatorLeftToRight.Checked = false;
                    rbSeperatorRightToLeft.Checked = true;
                    rbSeperatorNoDirection.Checked = false;
                    break;
                default:
                    rbSeperatorLeftToRight.Checked = false;
                    rbSeperatorRightToLeft.Checked = false;
                    rbSeperatorNoDirection.Checked = true;
                    break;
            }
            // Enables the order box again after the new-key branch disabled it.
            txtOrder.Enabled = true;
            // The hint is based on the key count. With five keys it reads "0 to 4".
            lblOrderRemark.Text = string.Format("Order number can be between 0 to {0}", _currentUserAttributes.Keys.Count - 1);
            lblOrderRemark.Attributes["style"] = "font-size: 8px; color: #666";
        }

        /// <summary>
        /// Get the Form Data
        /// </summary>
        /// <param name="dictionaryValues">The dictionary values.</param>
        /// <returns></returns>
        private PlaceHolderDictionaryValue GetFormData(PlaceHolderDictionaryValue dictionaryValues)
        {
            // Writes the form into the object passed in and returns that same object, so the
            // caller can edit a stored entry in place or fill a new one. PlaceHolderOrder and
            // PlaceHolderIsPrimary are left unchanged.
            dictionaryValues.PlaceHolderIsMandatory = chkIsMandatory.Checked;
            dictionaryValues.PlaceHolderIsReadOnly = chkIsReadOnly.Checked;
            // Texts are stored HTML-encoded. The table and the edit form decode them again before
            // use.
            dictionaryValues.PlaceHolderDefaultValue = WebUtility.HtmlEncode(txtDefaultValue.Text);
            dictionaryValues.PlaceHolderValue = WebUtility.HtmlEncode(txtValue.Text);
            dictionaryValues.PlaceHolderPrefix = WebUtility.HtmlEncode(txtPrefix.Text);
            dictionaryValues.PlaceHolderSeparator = WebUtility.HtmlEncode(txtSeperator.Text);

            // Parses the option value, which is the enum name, ignoring case. An empty or unknown
            // value throws, and the update handler catches it.
            var selectedPlaceHolderType = (PlaceHolderType)Enum.Parse(typeof(PlaceHolderType), ddlKeyType.SelectedValue, true);
            dictionaryValues.PlaceHolderType = selectedPlaceHolderType;

            // For each part, left-to-right wins over right-to-left, and NoDirection is the
            // fallback when neither button is checked.
            if (rbValueLeftToRight.Checked)
            {
                dictionaryValues.PlaceHolderValueTextDirection = TextDirection.Ltr;
            }
            else if (rbValueRightToLeft.Checked)
            {
                dictionaryValues.PlaceHolderValueTextDirection = TextDirection.Rtl;
            }
            else
            {
                dictionaryValues.PlaceHolderValueTextDirection = TextDirection.NoDirection;
            }

            if (rbPrefixLeftToRight.Checked)
            {
                dictionaryValues.PlaceHolderPrefixTextDirection = TextDirection.Ltr;
            }
            else if (rbPrefixRightToLeft.Checked)
            {
                dictionaryValues.PlaceHolderPrefixTextDirection = TextDirection.Rtl;
            }
            else
            {
                dictionaryValues.PlaceHolderPrefixTextDirection = TextDirection.NoDirection;
            }

            if (rbSeperatorLeftToRight.Checked)
            {
                dictionaryValues.PlaceHolderSeparatorTextDirection = TextDirection.Ltr;
            }
            else if (rbSeperatorRightToLeft.Checked)
            {
                dictionaryValues.PlaceHolderSeparatorTextDirection = TextDirection.Rtl;
            }
            else
            {
                dictionaryValues.PlaceHolderSeparatorTextDirection = TextDirection.NoDirection;
            }

            return dictionaryValues;
        }

        #endregion
    }
}
