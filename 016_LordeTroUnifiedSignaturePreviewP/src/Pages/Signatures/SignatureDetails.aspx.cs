using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.PreviewPortal.Properties;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.PreviewPortal.Models;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.UnifiedSignature.PreviewPortal.Pages.Signatures
{
    /// <summary>
    ///     Email Signature Details.
    /// </summary>
    public partial class SignatureDetails : BasePage
    {
        #region Members

        /// <summary>
        /// Page name.
        /// </summary>
        private const string PageName = "SignatureDetails";

        /// <summary>
        /// Email signature instance.
        /// </summary>
        private EMailSignature _eMailSignature;

        #endregion

        /// <summary>
        ///     Gets the master page.
        /// </summary>
        /// <value>
        ///     The master.
        /// </value>
        public new SiteMaster Master
        {
            get
            {
                return (SiteMaster) base.Master;
            }
        }

        /// <summary>
        ///     Handles the Page_Load event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                WindowsIdentity windowsIdentity = null;

                string id = Request.QueryString["id"];
                if (!string.IsNullOrEmpty(id))
                {
                    // The query-string id takes precedence and is remembered in Session, so later
                    // postbacks without ?id= still refer to the same signature.
                    if ( (null == Session["SignatureId"]) || (id != Session["SignatureId"].ToString()) )
                    {
                        Session["SignatureId"] = id;
                    }
                }

                // Without an id from the query string or a previous request there is nothing to
                // show. The exception sends the user back to Default.aspx through the catch block.
                if (null == Session["SignatureId"])
                {
                    throw new Exception("No valid session.");
                }


                if (null != Page.Master)
                {
                    var lblMasterHeadLine = Page.Master.FindControl("lblMasterHeadLine") as Label;
                    if (null != lblMasterHeadLine)
                    {
                        lblMasterHeadLine.Text = "Signature Details";
                    }

                    var pnlMasterMenu = Page.Master.FindControl("pnlMasterMenu") as Panel;
                    if (null != pnlMasterMenu)
                    {
                        pnlMasterMenu.Visible = true;
                    }


                    // LogonUserIdentity is only the domain user when the site uses Windows
                    // Authentication. Under anonymous access it is the worker-process identity.
                    windowsIdentity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    if (null != windowsIdentity)
                    {
                        var lblUser = Page.Master.FindControl("lblUser") as Label;
                        if (null != lblUser)
                        {
                            lblUser.Text = string.Format(@"Logged-In as: {0}", windowsIdentity.Name);
                        }
                    }
                }

                // Get the Data Source Provider in the Unified Signature Service.
                UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceProviderType();
                // Get the Data Source User Attributes in the Unified Signature Service.
                UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceUserAttributes();

                // Populate the Email Signature Page.
                PopulatePage(windowsIdentity);

                // The Dictionary provider gets no automatic preview, because the user fills in
                // values first. PopulatePage may already have called the preview once when custom
                // rows exist, so it can run twice during one load.
                if (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.CustomDictionary)
                {
                    // Auto-Click the Preview button.
                    PreviewSignatureOnClick(this, EventArgs.Empty);
                }

                // Runs after PopulatePage, so for these providers the rows are still built, and
                // their TextBoxes are stored in Session, even though the table and the preview
                // button are then hidden.
                if ((UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectory) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Database) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType ==
                        DataSourceProviderType.MicrosoftOnline))
                {
                    // Since the Data Source is Active Directory, Exchange Server or Office365:
                    // No need to display Custom Values for the email signature since they were already configured by the Administrator.
                    customValues.Visible = false;
                    pnlPreviewSignature.Visible = false;
                }
            }
            catch (Exception exception)
            {
                // Any failure during load, including a missing session id, ends in a redirect to
                // the start page. The log tag names Page_Load.
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"Page_Load: "));
                Response.Redirect(@"~/Default.aspx");
            }
        }

        /// <summary>
        ///     Handles the configure event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        protected void ConfigureSignatureOnClick(object sender, EventArgs e)
        {
            // Guards against this handler being invoked on the first GET. Configuration only runs
            // in response to a real button postback.
            if (!IsPostBack)
            {
                return;
            }

            try
            {
                // _eMailSignature is filled during Page_Load, which runs before button click
                // events. If loading failed, this check stops configuration.
                if (!EMailSignature.IsValid(_eMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                if (!ValidateUserInput())
                {
                    return;
                }

                // Renders the preview from the same inputs before the install script is emitted,
                // so the user sees what is about to be installed.
                PreviewSignatureOnClick(this, EventArgs.Empty);

                if ((UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.CustomDictionary) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectoryPreloaded) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.DatabasePreloaded) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.MicrosoftOnlinePreloaded))
                {
                    Dictionary<string, string> customDictionary;
                    if (null != UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes)
                    {
                        // The Custom Dictionary Provider was selected.
                        customDictionary = new Dictionary<string, string>();

                        // Iterate over the Data Source User Atttibutes, and create a Dictionary collection with the corresponding Keys (Attribute Name) and OLD Values (Attribute Value).
                        var blankEntriesCounter = 0;
                        // Same gathering of values as in PreviewSignatureOnClick. A change to how
                        // values are read or defaulted must be made in both places, or the
                        // installed signature will differ from the preview.
                        foreach (var strPlaceHolder in UnifiedSignatureServicePreviewPortal.Instance
                            .UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                        {
                            var attributeKey = strPlaceHolder;

                            var tbReplaceableValue = Session[attributeKey] as TextBox;
                            if (null == tbReplaceableValue)
                            {
                                blankEntriesCounter++;
                                continue;
                            }

                            if (string.IsNullOrEmpty(tbReplaceableValue.Text))
                            {
                                blankEntriesCounter++;
                            }

                            customDictionary.Add(attributeKey, Server.HtmlEncode(tbReplaceableValue.Text));
                        }

                        // Only when every entry is blank or missing are the placeholder hints sent
                        // in place of the user's entries.
                        if (
                            blankEntriesCounter ==
                            UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Count)
                        {
                            // Use the Default Values of the Custom PlaceHolders.
                            customDictionary.Clear();

                            // Iterate over the Data Source User Atttibutes, and create a Dictionary collection with the corresponding Keys (Attribute Name) and Default Values (Attribute Default-Value).
                            foreach (var strPlaceHolder in UnifiedSignatureServicePreviewPortal.Instance
                                .UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                            {
                                var attributeKey = strPlaceHolder;

                                var tbDefaultValue = Session[attributeKey] as TextBox;
                                if (null != tbDefaultValue)
                                {
                                    customDictionary.Add(attributeKey, Server.HtmlEncode(tbDefaultValue.Attributes["placeholder"] ?? string.Empty));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Take a generic dictionary and send it to the Unified Signature Service, just so that the Custom Dictionary Provider configuration won't fail.
                        customDictionary = new Dictionary<string, string>
                        {
                            {"First Name", "Jane"},
                            {"Last Name", "Doe"},
                            {"Full Name", "Jane Doe"},
                            {"Job Title", "Development and Products Manager"},
                            {"Company", "Example Solutions LTD."},
                            {"Telephone Number", "+1(555)010-0100"},
                            {"Mobile Number", "+1(555)010-0100"},
                            {"Fax Number", "+1(555)010-0199"},
                            {"Email Address", "support@company.example"},
                            {"Website Address", @"http://www.company.example/"},
                        };
                    }


                    // Use the Custom Dictionary to configure the Email Signature for the specified user.
                    var eMailSignatureGuid = _eMailSignature.EMailSignatureItemId;

                    // The Custom Dictionary configuration method is:
                    //  1. Invoke JavaScript to invoke the Outlook Add-in passing it this emailSignatureGuid & customDictionary.
                    //  2. The Outlook Add-in requests the Unified Signature Service to configure the email signature for this user using both the emailSignatureGuid & customDictionary inputs.

                    // Same as the Default configuration method, a timer (defined in the Properties of the Outlook Add-in) controls whether or not we should try to configure the Custom Dictionary email signature.
                    // E.g. - Configure the email signature every x minutes - where x is a number defined in the Timer's properties.
                    // This makes sure the user will receive the right signature for the email messages when composing a new Email message for the first time.

                    // The Outlook Add-in can be configured to be used in two modes:
                    //  1. Default configuration mode - In this mode the Outlook Add-in doesn't require input parameters, and it automatically gets the Windows Identity of the currently logged-in user.
                    //  2. Custom Dictionary configuration mode - In this mode the Outlook Add-in inputs are the email signature guid and the custom dictionary which has the data behind the PlaceHolders (column headers in the CSV file you chose to use).

                    ConfigureSignature(eMailSignatureGuid.ToString(), customDictionary);
                }
                else
                {
                    // No need to configure a Custom Dictionary collection.

                    var windowsIdentity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    if (null != windowsIdentity)
                    {
                        // The install script is emitted only for an authenticated domain account
                        // with a non-empty name. Anonymous or local identities fall through
                        // silently: no script is emitted and no error is shown.
                        if (
                            ((null != Type.GetType("Mono.Runtime")) || ((null != windowsIdentity.User) && // Mono's WindowsIdentity.User throws NotImplementedException; under xsp4 the process account stands for the domain user
                            (null != windowsIdentity.User.AccountDomainSid))) &&
                            (true == windowsIdentity.IsAuthenticated) &&
                            (false == string.IsNullOrEmpty(windowsIdentity.Name))
                            )
                        {
                            var userName = windowsIdentity.Name;
                            var eMailSignatureGuid = _eMailSignature.EMailSignatureItemId;

                            // Arguments are user name first, then GUID, which selects the
                            // Windows-identity overload. The custom-dictionary overload takes the
                            // GUID first.
                            ConfigureSignature(userName, eMailSignatureGuid.ToString());
                        }
                    }


                    // The Default Dictionary configuration method:
                    //  1. The LogonUserIdentity of the IIS Application must be Windows Authentication based instead of the default Anonymous Authentication.
                    //  2. This Window Authentication will allow the ASP.NET page to get the currently logged-in domain user.
                    //  3. We will invoke JavaScript to invoke the Outlook Add-in passing it this specific windowsIdentity.Name needed in order to configure the email signature.
                    //  4. The Outlook Add-in will then request the Unified Signature Service to configure the email signature for the specific windowsIdentity.Name user.


                    // A timer (defined in the Properties of the Outlook Add-in) controls whether or not we should try to configure the email signature.
                    // E.g. - Configure the email signature every x minutes - where x is a number defined in the Timer's properties.
                    // This makes sure the user will receive the right signature for the email messages when composing a new Email message for the first time.

                    // The Outlook Add-in can be configured to be used in two modes:
                    //  1. Default configuration mode - In this mode the Outlook Add-in doesn't require input parameters, and it automatically gets the Windows Identity of the currently logged-in user.
                    //  2. Custom Dictionary configuration mode - In this mode the Outlook Add-in inputs are the email signature guid and the custom dictionary which has the data behind the PlaceHolders (column headers in the CSV file you chose to use).
                }
            }
            catch (Exception exception)
            {
                // This log tag reads "Page_Load" even though the exception comes from
                // ConfigureSignatureOnClick, so search the log by message as well as by tag.
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"Page_Load: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        ///     Handles the preview event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        protected void PreviewSignatureOnClick(object sender, EventArgs e)
        {
            // Resolved before the try block so the finally block can pass the same directory to
            // the cleanup call, even when a check below fails.
            var signaturesPreviewDirectory = HttpContext.Current.Server.MapPath(@"~/SignaturePreview/");
            try
            {
                if (string.IsNullOrEmpty(signaturesPreviewDirectory) || (!Directory.Exists(signaturesPreviewDirectory)))
                {
                    throw new Exception("Signatures Preview Directory could not be found.");
                }

                if (!EMailSignature.IsValid(_eMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                if (!ValidateUserInput())
                {
                    return;
                }


                if ((UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.CustomDictionary) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.ActiveDirectoryPreloaded) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.DatabasePreloaded) ||
                    (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.MicrosoftOnlinePreloaded))
                {
                    Dictionary<string, string> customDictionary;
                    if (null != UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes)
                    {
                        // The Custom Dictionary Provider was selected.
                        customDictionary = new Dictionary<string, string>();

                        // Iterate over the Data Source User Atttibutes, and create a Dictionary collection with the corresponding Keys (Attribute Name) and OLD Values (Attribute Value).
                        var blankEntriesCounter = 0;
                        foreach (var strPlaceHolder in UnifiedSignatureServicePreviewPortal.Instance
                            .UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                        {
                            var attributeKey = strPlaceHolder;

                            // These TextBoxes were put into Session by PopulatePage under the
                            // placeholder name. A key that was never rendered has no entry here
                            // and counts as blank.
                            var tbReplaceableValue = Session[attributeKey] as TextBox;
                            if (null == tbReplaceableValue)
                            {
                                blankEntriesCounter++;
                                continue;
                            }

                            if (string.IsNullOrEmpty(tbReplaceableValue.Text))
                            {
                                blankEntriesCounter++;
                            }

                            // Empty values are still added, so the service receives every rendered
                            // key. Values are HTML-encoded because they are inserted into the
                            // signature HTML.
                            customDictionary.Add(attributeKey, Server.HtmlEncode(tbReplaceableValue.Text));
                        }

                        if (
                            blankEntriesCounter ==
                            UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Count)
                        {
                            // Use the Default Values of the Custom PlaceHolders.
                            customDictionary.Clear();

                            // Iterate over the Data Source User Atttibutes, and create a Dictionary collection with the corresponding Keys (Attribute Name) and Default Values (Attribute Default-Value).
                            foreach (var strPlaceHolder in UnifiedSignatureServicePreviewPortal.Instance
                                .UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                            {
                                var attributeKey = strPlaceHolder;

                                var tbDefaultValue = Session[attributeKey] as TextBox;
                                if (null != tbDefaultValue)
                                {
                                    // Only boxes that got a "placeholder" attribute in
                                    // PopulatePage carry a hint. Boxes prefilled with a default
                                    // value have none, and the encoded value added for them is
                                    // empty.
                                    customDictionary.Add(attributeKey, Server.HtmlEncode(tbDefaultValue.Attributes["placeholder"]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Take a generic dictionary and send it to the Unified Signature Service, just so that the Custom Dictionary Provider configuration won't fail.
                        customDictionary = new Dictionary<string, string>
                        {
                            {"First Name", "Jane"},
                            {"Last Name", "Doe"},
                            {"Full Name", "Jane Doe"},
                            {"Job Title", "Development and Products Manager"},
                            {"Company", "Example Solutions LTD."},
                            {"Telephone Number", "+1(555)010-0100"},
                            {"Mobile Number", "+1(555)010-0100"},
                            {"Fax Number", "+1(555)010-0199"},
                            {"Email Address", "support@company.example"},
                            {"Website Address", @"http://www.company.example/"},
                        };
                    }

                    // Call the Unified Signature Service to Get the Email Signature for the selected Custom Dictionary.
                    _eMailSignature = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignatureForUser(_eMailSignature.EMailSignatureItemId,
                        UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType.GetEnumDescription(),
                        UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType,
                        customDictionary);
                }
                else
                {
                    // Call the Unified Signature Service to Get the Email Signature for the currently logged-in user.
                    var windowsIdentity = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    // When there is no usable identity, _eMailSignature keeps the definition
                    // loaded by ValidatePage. The user-specific render is skipped, and the
                    // validity check below then runs on that definition.
                    if ((null != windowsIdentity) && (false == string.IsNullOrEmpty(windowsIdentity.Name)))
                    {
                        _eMailSignature = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignatureForUser(_eMailSignature.EMailSignatureItemId,
                            windowsIdentity.Name, UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType);
                    }
                }


                // _eMailSignature has just been replaced by the service result. This repeats the
                // validity check on the new object, because the service may return one the rest of
                // the method cannot use.
                if (!EMailSignature.IsValid(_eMailSignature))
                {
                    throw new Exception("Could not create an email signature for the currently logged-in user.\n\rPlease contact your administrator.");
                }

                // The Word document entry is required. Without it
                // InvalidEMailSignatureFileException is thrown and the preview frame is not shown.
                var eMailSignatureMsword = _eMailSignature.EMailSignatureFiles.FirstOrDefault(file => file.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);
                if (!EMailSignatureFile.IsValid(eMailSignatureMsword, false))
                {
                    throw new InvalidEMailSignatureFileException();
                }

                    // The Word document's parent folder also holds the files the signature refers
                    // to. Copying the whole folder into the preview directory lets the rewritten
                    // image URLs resolve. When no local file name comes back, nothing is copied
                    // and the preview may show without images.
                    var eMailSignatureMswordFullName = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetLocalEmailSignatureFileFullName(eMailSignatureMsword);
                    if (!string.IsNullOrEmpty(eMailSignatureMswordFullName))
                    {
                        var eMailSignatureMswordParentDirectory = Directory.GetParent(eMailSignatureMswordFullName);

                        UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.DirectoryCopy(eMailSignatureMswordParentDirectory.FullName, signaturesPreviewDirectory, true);
                    }


                var eMailSignatureHtml = _eMailSignature.EMailSignatureUserHtml;
                var pathToSignatureFile = $@"{Request.Url.Scheme}://{Request.Url.Authority}{Request.ApplicationPath}/SignaturePreview/{$@"{_eMailSignature.EMailSignatureName}_{_eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}"}";
                // The return value is the signature HTML with its image references rewritten
                // against the base URL above. That returned text, not the URL, is what gets
                // written into the preview file.
                pathToSignatureFile = EMailSignatureConfigurator.UpdateEmailSignatureImageInformation(eMailSignatureHtml, pathToSignatureFile);

                // A new GUID for each preview gives every request and every user its own file, so
                // two users previewing at once never overwrite each other's output.
                var previewFileName = string.Concat(Guid.NewGuid(), @".htm");
                var previewFile = Path.Combine(signaturesPreviewDirectory, previewFileName);
                // File.Create is closed straight away and WriteAllText then replaces the content.
                // The text is written as UTF-16 (Encoding.Unicode) with a byte-order mark, which
                // lets the browser detect the encoding of the .htm file without a charset header.
                using (var file = File.Create(previewFile))
                {
                    file.Close();
                    File.WriteAllText(previewFile, pathToSignatureFile, Encoding.Unicode);
                }

                Master.SignaturePreviewFrame.Attributes.Add(@"src", ResolveUrl(string.Format(@"~/SignaturePreview/{0}", previewFileName))); // Mono parses the iframe as HtmlGenericControl, which does not resolve "~"
                Master.SignaturePreviewFrame.Visible = true;
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"Page_Load: "));
                lblError.Text = exception.Message;
            }
            finally
            {
                // Runs on every preview, successful or not. Files in the preview directory older
                // than ten minutes are removed, so a preview link stays valid for about that long.
                // Each request adds a new GUID-named file, so this call is what keeps the
                // directory from growing.
                UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.CleanOldEmailSignatureFiles(signaturesPreviewDirectory, new TimeSpan(0, 0, 10, 0));
            }
        }

        /// <summary>
        ///     Populate the Email Signature Details on the Preview Page.
        /// </summary>
        /// <param name="windowsIdentity">Identification of the currently logged-in domain user.</param>
        private void PopulatePage(WindowsIdentity windowsIdentity)
        {
            try
            {
                // Loads _eMailSignature from the id in Session. ValidatePage reports its own
                // errors to lblError, so the IsValid check further down is what stops this method
                // when loading failed.
                ValidatePage();

                lblSignatureName.Text = _eMailSignature.EMailSignatureName;
                lblSignatureLanguage.Text = _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageName;
                imgUsedForNewEMails.ImageUrl = _eMailSignature.EMailSignatureConfigureForNewEmails ? @"~/Images/V.png" : @"~/Images/X.png";
                imgUsedForReplies.ImageUrl = _eMailSignature.EMailSignatureConfigureForReplyForward ? @"~/Images/V.png" : @"~/Images/X.png";
                imgAutoConfigure.ImageUrl = _eMailSignature.EMailSignatureAutomaticallyConfigure ? @"~/Images/V.png" : @"~/Images/X.png";
                imgEnforcePolicy.ImageUrl = _eMailSignature.EMailSignatureEnforcePolicy ? @"~/Images/V.png" : @"~/Images/X.png";
                imgIsPublished.ImageUrl = _eMailSignature.EMailSignatureIsPublished ? @"~/Images/V.png" : @"~/Images/X.png";
                // The list is cleared only when the signature has groups. With no groups, the list
                // keeps whatever it already contains.
                if (_eMailSignature.EMailSignatureConfigurationGroups.Count > 0)
                {
                    lbGroups.Items.Clear();

                    foreach (var eMailGroup in _eMailSignature.EMailSignatureConfigurationGroups)
                    {
                        lbGroups.Items.Add(new ListItem(eMailGroup.EMailSignatureGroupIdentifier));
                    }
                }


                if (!EMailSignature.IsValid(_eMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }


                if (_eMailSignature.EMailSignatureIsPublished)
                {
                    // The configure panel is shown only for a published signature that the service
                    // says applies to this user. windowsIdentity.Name is read here, so this step
                    // relies on a non-null identity.
                    var shouldConfigureSignature = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.ShouldConfigureEmailSignatureForUser(_eMailSignature, windowsIdentity.Name);
                    if (shouldConfigureSignature)
                    {
                        pnlConfigureSignature.Visible = true;
                    }
                }


                Dictionary<string, PlaceHolderPreloadedValue> customValuesFromGroups = null;
                if (null != windowsIdentity)
                {
                    // Preloaded values come from the user's groups. The Dictionary provider has
                    // none and uses the attribute defaults instead.
                    if (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.CustomDictionary)
                    {
                        customValuesFromGroups = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEmailSignaturePreloadedValuesForUser(windowsIdentity.Name,
                            UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType);
                    }
                }

                if (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.CustomDictionary)
                {
                    // For providers other than Dictionary, no preloaded values means no custom
                    // rows and no preview from this method.
                    if ((null == customValuesFromGroups) || (0 == customValuesFromGroups.Count))
                    {
                        return;
                    }
                }

                if ((UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType != DataSourceProviderType.CustomDictionary) && ((null != customValuesFromGroups) && (customValuesFromGroups.Count > 0)))
                {
                    foreach (var strPlaceHolder in customValuesFromGroups.Keys)
                    {
                        var attributeKey = new TableCell {Text = strPlaceHolder, HorizontalAlign = HorizontalAlign.Center};

                        var replaceableValueTextBox = new TableCell {HorizontalAlign = HorizontalAlign.Center};

                        var replaceableValue = new TextBox {ID = strPlaceHolder};
                        // The indexer throws KeyNotFoundException when a preloaded key has no
                        // matching user attribute. The catch block then hides the preview frame
                        // and shows the message.
                        var preLoadedValue = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder].PlaceHolderDefaultValue;

                        // Precedence: the group value first, then the attribute default, then only
                        // a grey hint through the HTML placeholder attribute. Whitespace-only
                        // values count as empty at each step.
                        if (!string.IsNullOrEmpty(customValuesFromGroups[strPlaceHolder].PlaceHolderValue) && !string.IsNullOrWhiteSpace(customValuesFromGroups[strPlaceHolder].PlaceHolderValue))
                        {
                            replaceableValue.Text = customValuesFromGroups[strPlaceHolder].PlaceHolderValue;
                        }
                        else if (!string.IsNullOrEmpty(preLoadedValue) && !string.IsNullOrWhiteSpace(preLoadedValue))
                        {
                            replaceableValue.Text = preLoadedValue;
                        }
                        else
                        {
                            replaceableValue.Attributes.Add(@"placeholder", UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder].PlaceHolderValue);
                        }

                        // Read-only is taken from the group value here, while the Dictionary
                        // branch takes it from the attribute definition.
                        replaceableValue.Enabled = !customValuesFromGroups[strPlaceHolder].PlaceHolderIsReadOnly;

                        // The TextBox object is kept in Session under the placeholder name. The
                        // click handlers and ValidateUserInput read it from there on the next
                        // request. Placeholder names share the Session key space with
                        // "SignatureId".
                        Session[strPlaceHolder] = replaceableValue;
                        replaceableValueTextBox.Controls.Add(replaceableValue);
                        var customValuesRow = new TableRow();
                        customValuesRow.Cells.Add(attributeKey);
                        customValuesRow.Cells.Add(replaceableValueTextBox);

                        customValues.Rows.Add(customValuesRow);
                    }
                }
                else
                {
                    if ((null == UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes) || (0 == UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Count))
                    {
                        return;
                    }

                    foreach (var strPlaceHolder in UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                    {
                        var attributeKey = new TableCell {Text = strPlaceHolder, HorizontalAlign = HorizontalAlign.Center};

                        var replaceableValueTextBox = new TableCell {HorizontalAlign = HorizontalAlign.Center};

                        var replaceableValue = new TextBox {ID = strPlaceHolder};

                        var preLoadedValue = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder].PlaceHolderDefaultValue;
                        if (!string.IsNullOrEmpty(preLoadedValue) && !string.IsNullOrWhiteSpace(preLoadedValue))
                        {
                            replaceableValue.Text = preLoadedValue;
                        }
                        else
                        {
                            replaceableValue.Attributes.Add(@"placeholder", UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder].PlaceHolderValue);
                        }

                        // Disabled boxes are skipped by ValidateUserInput, and their value is
                        // still sent to the service.
                        replaceableValue.Enabled = !UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder].PlaceHolderIsReadOnly;

                        Session[strPlaceHolder] = replaceableValue;
                        replaceableValueTextBox.Controls.Add(replaceableValue);
                        var customValuesRow = new TableRow();
                        customValuesRow.Cells.Add(attributeKey);
                        customValuesRow.Cells.Add(replaceableValueTextBox);

                        customValues.Rows.Add(customValuesRow);
                    }
                }


                // More than one row means at least one custom value row exists beyond the table's
                // first row. Only then is the custom-dictionary area shown and a preview rendered.
                if (customValues.Rows.Count > 1)
                {
                    Master.CustomDictionaryContntPlaceHolder.Visible = true;

                    PreviewSignatureOnClick(this, EventArgs.Empty);
                }
            }
            catch (Exception exception)
            {
                // Any failure while building the page hides the preview, so no stale frame is left
                // showing next to the error.
                Master.SignaturePreviewFrame.Visible = false;
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"PopulatePage: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        ///     Validate the Signature selected.
        /// </summary>
        private void ValidatePage()
        {
            try
            {
                // Re-reads the settings file on every request, so changed settings apply without
                // restarting the application.
                Settings.Default.Reload();

                if (null == Session[@"SignatureId"])
                {
                    Response.Redirect(@"~/Default.aspx");
                }

                var guid = Session["SignatureId"].ToString();
                if (string.IsNullOrEmpty(guid))
                {
                    Response.Redirect(@"~/Default.aspx");
                }

                // Guid.Parse throws FormatException for a malformed id. It is caught below and
                // shown in lblError.
                var eMailSignatureGuid = Guid.Parse(guid);
                // The second argument is false. Its meaning is defined by GetEMailSignature.
                _eMailSignature = UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignature(eMailSignatureGuid, false);

                if (!EMailSignature.IsValid(_eMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                // These checks run after the signature is loaded. _eMailSignature is already set
                // when they throw, and the caller checks its validity again on its own.
                if (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType == DataSourceProviderType.Invalid)
                {
                    throw new Exception(@"Data Source Provider in the Unified Signature Service was not configured correctly.");
                }

                if (null == UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes)
                {
                    throw new Exception(@"Data Source User Attributes in the Unified Signature Service were not configured correctly.");
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"ValidatePage: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        ///     Used to configure the currently logged-in user signatures.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <remarks>
        ///     The Default Dictionary configuration method:
        ///     1. The LogonUserIdentity of the IIS Application must be Windows Authentication based instead of the default Anonymous Authentication.
        ///     2. This Window Authentication will allow the ASP.NET page to get the currently logged-in domain user.
        ///     3. We will invoke JavaScript to invoke the Outlook Add-in passing it this specific windowsIdentity.Name needed in order to configure the email signature.
        ///     4. The Outlook Add-in will then request the Unified Signature Service to configure the email signature for the specific windowsIdentity.Name user.
        ///     A timer (defined in the Properties of the Outlook Add-in) controls whether or not we should try to configure the email signature.
        ///     E.g. - Configure the email signature every x minutes - where x is a number defined in the Timer's properties.
        ///     This makes sure the user will receive the right signature for the email messages when composing a new Email message for the first time.
        ///     The Outlook Add-in can be configured to be used in two modes:
        ///     1. Default configuration mode - In this mode the Outlook Add-in doesn't require input parameters, and it automatically gets the Windows Identity of the currently logged-in user.
        ///     2. Custom Dictionary configuration mode - In this mode the Outlook Add-in inputs are the email signature guid and the custom dictionary
        ///     which has the data behind the PlaceHolders (column headers in the CSV file you chose to use).
        /// </remarks>
        private void ConfigureSignature(string userName, string eMailSignatureGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(eMailSignatureGuid))
                {
                    throw new Exception(@"Email Signature GUID cannot be null or empty.");
                }

                if (string.IsNullOrEmpty(userName))
                {
                    throw new DataSourceProviderInvalidUserNameException();
                }

                // Call an external application (Outlook Add-in) that is Windows Identity aware and call the service to configure the currently logged in user Outlook signature.
                // Note: In the PreviewPortal Settings the ProtocolPrefix property must be populated with the right value.
                var eMailScriptToConfigure = Resources.ConfigureEmailSignature;
                // {1} is replaced before {0}. The GUID string contains no braces, so the order
                // does not change the result.
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{1}", eMailSignatureGuid);
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{0}", !string.IsNullOrEmpty(userName) ? userName : string.Empty);
                // LoggingLevel is passed as its numeric enum value, not its name.
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{2}", ((int) Settings.Default.LoggingLevel).ToString());
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{3}", Settings.Default.UnifiedSignatureServiceAddress);
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{4}", Settings.Default.UnifiedSignatureServicePort.ToString());
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{5}", Settings.Default.UnifiedSignatureFileTransferServicePort.ToString());
                eMailScriptToConfigure = eMailScriptToConfigure.Replace(@"{6}", Settings.Default.UnifiedSignatureServiceDeleteExistingSignatures.ToString().ToLower());
                // Emitted as a client script block, so the add-in is asked to install the
                // signature when the browser runs the returned page.
                ClientScript.RegisterClientScriptBlock(typeof(Page), @"ConfigureEmailSignature", eMailScriptToConfigure);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"ConfigureSignature: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        ///     Used to configure a custom users signatures.
        /// </summary>
        /// <param name="eMailSignatureGuid">Email signature GUID.</param>
        /// <param name="customDictionary">Custom Dictionary collection of keys (Attribute Name) and values (Attribute Value).</param>
        /// <remarks>
        ///     The Custom Dictionary configuration method:
        ///     1. Invoke JavaScript to invoke the Outlook Add-in passing it this emailSignatureGuid and customDictionary.
        ///     2. The Outlook Add-in requests the Unified Signature Service to configure the email signature for a certain signature
        ///     (eMailSignatureGuid) for this user using both the emailSignatureGuid and customDictionary inputs.
        ///     Same as the Default configuration method, a timer (defined in the Properties of the Outlook Add-in) controls whether or not we should try to configure the Custom Dictionary email signature.
        ///     E.g. - Configure the email signature every x minutes - where x is a number defined in the Timer's properties.
        ///     This makes sure the user will receive the right signature for the email messages when composing a new Email message for the first time.
        ///     The Outlook Add-in can be configured to be used in two modes:
        ///     1. Default configuration mode - In this mode the Outlook Add-in doesn't require input parameters, and it automatically gets the Windows Identity of the currently logged-in user.
        ///     2. Custom Dictionary configuration mode - In this mode the Outlook Add-in inputs are the email signature guid and the custom dictionary
        ///     which has the data behind the PlaceHolders (column headers in the CSV file you chose to use).
        /// </remarks>
        private void ConfigureSignature(string eMailSignatureGuid, Dictionary<string, string> customDictionary)
        {
            try
            {
                if (string.IsNullOrEmpty(eMailSignatureGuid))
                {
                    throw new Exception(@"Email Signature GUID cannot be null or empty.");
                }

                if ((null == customDictionary) || (0 == customDictionary.Count))
                {
                    throw new DataSourceProviderCustomDictionaryException(string.Format(@"eMailSignatureGuid: {0}", eMailSignatureGuid));
                }

                var customDictionaryString = string.Empty;
                foreach (var strKey in customDictionary.Keys)
                {
                    // Entries are joined as "key:value," so commas inside a value are turned into
                    // the HTML entity &#44; to keep them from being read as entry separators. For
                    // example, {"Company": "A, B"} becomes "Company:A&#44; B". Keys are not
                    // escaped, so a key containing ':' or ',' would change how the string splits.
                    customDictionaryString += $@"{strKey}:{customDictionary[strKey].Replace(@",", @"&#44;")},";
                }

                // Trim the last comma, if it exists.
                customDictionaryString = customDictionaryString.TrimEnd(',');

                // Call an external application (Outlook Add-in) to call the service to configure the Outlook signature.
                // Note: In the PreviewPortal Settings the ProtocolPrefix property must be populated with the right value.
                var customDictionaryEMailScriptToConfigure = Resources.ConfigureEmailSignatureCustomDictionary.Replace(@"{0}", eMailSignatureGuid);
                // Placeholders are substituted with plain string.Replace rather than
                // string.Format, so other braces in the script template stay untouched. The values
                // are inserted into the script as they are.
                customDictionaryEMailScriptToConfigure = customDictionaryEMailScriptToConfigure.Replace(@"{1}", customDictionaryString);
                customDictionaryEMailScriptToConfigure = customDictionaryEMailScriptToConfigure.Replace(@"{2}", ((int) Settings.Default.LoggingLevel).ToString());
                customDictionaryEMailScriptToConfigure = customDictionaryEMailScriptToConfigure.Replace(@"{3}", Settings.Default.UnifiedSignatureServiceAddress);
                customDictionaryEMailScriptToConfigure = customDictionaryEMailScriptToConfigure.Replace(@"{4}", Settings.Default.UnifiedSignatureServicePort.ToString());
                customDictionaryEMailScriptToConfigure = customDictionaryEMailScriptToConfigure.Replace(@"{5}", Settings.Default.UnifiedSignatureFileTransferServicePort.ToString());
                // bool.ToString() gives "True" or "False". Lower-casing produces the JavaScript
                // literals true and false.
                customDictionaryEMailScriptToConfigure = customDictionaryEMailScriptToConfigure.Replace(@"{6}", Settings.Default.UnifiedSignatureServiceDeleteExistingSignatures.ToString().ToLower());
                // Both overloads register under the same type and key. Only the first script
                // registered during a request is emitted, and any later registration is ignored.
                ClientScript.RegisterClientScriptBlock(typeof(Page), @"ConfigureEmailSignature", customDictionaryEMailScriptToConfigure);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"ValidatePage: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        ///     Validate the user input.
        /// </summary>
        /// <returns>True - If all the user input is valid.</returns>
        private bool ValidateUserInput()
        {
            // Checks every box rather than stopping at the first error, so all invalid fields are
            // marked red in one pass.
            var isValidUserInput = true;

            try
            {
                if (null != UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes)
                {
                    foreach (var strPlaceHolder in UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes.Keys)
                    {
                        var tbTextBox = Session[strPlaceHolder] as TextBox;
                        if (null == tbTextBox)
                        {
                            // Placeholders that were never rendered have no TextBox in Session and
                            // are neither validated nor marked.
                            continue;
                        }

                        // Handle the User's Custom Values.

                        if (false == tbTextBox.Enabled)
                        {
                            // No need to validate anything since the PlaceHolder is disabled (read-only).
                            TextBoxStyleAfterInput(tbTextBox);

                            continue;
                        }

                        if (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder].PlaceHolderIsMandatory)
                        {
                            // The Custom PlaceHolder is mandatory.
                            if ( (string.IsNullOrEmpty(tbTextBox.Text)) || (string.IsNullOrWhiteSpace(tbTextBox.Text)) )
                            {
                                // Place default text instead.
                                TextBoxStyleAfterInput(tbTextBox, true);

                                isValidUserInput = false;

                                continue;
                            }
                        }
                        else
                        {
                            // The Custom PlaceHolder is NOT mandatory.
                            if ((string.IsNullOrEmpty(tbTextBox.Text)) || (string.IsNullOrWhiteSpace(tbTextBox.Text)))
                            {
                                // Place default text instead.
                                TextBoxStyleAfterInput(tbTextBox);

                                continue;
                            }
                        }


                        switch (UnifiedSignatureServicePreviewPortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientDataSourceUserAttributes[strPlaceHolder]
                            .PlaceHolderType)
                        {
                            // Types not listed in this switch are accepted without a format check,
                            // and their style is left as it was.
                            case PlaceHolderType.StringWithNumbers:
                                // No input validation for this type.
                                break;

                            case PlaceHolderType.StringWithoutNumbers:
                                if (!Regex.IsMatch(tbTextBox.Text, PlaceHolderDictionaryValue.StringWithoutNumbersPattern))
                                {
                                    TextBoxStyleAfterInput(tbTextBox, true);
                                    isValidUserInput = false;
                                }
                                else
                                {
                                    TextBoxStyleAfterInput(tbTextBox);
                                }
                                break;

                            case PlaceHolderType.LocalPhoneNumber:
                                if (!Regex.IsMatch(tbTextBox.Text, PlaceHolderDictionaryValue.LocalTelephoneNumber))
                                {
                                    TextBoxStyleAfterInput(tbTextBox, true);
                                    isValidUserInput = false;
                                }
                                else
                                {
                                    TextBoxStyleAfterInput(tbTextBox);
                                }
                                break;

                            case PlaceHolderType.InternationalPhoneNumber:
                                if (!Regex.IsMatch(tbTextBox.Text, PlaceHolderDictionaryValue.InternationalTelephoneNumber))
                                {
                                    TextBoxStyleAfterInput(tbTextBox, true);
                                    isValidUserInput = false;
                                }
                                else
                                {
                                    TextBoxStyleAfterInput(tbTextBox);
                                }
                                break;

                            case PlaceHolderType.EmailAddress:
                                if (!Regex.IsMatch(tbTextBox.Text, PlaceHolderDictionaryValue.EmailAddressPattern))
                                {
                                    TextBoxStyleAfterInput(tbTextBox, true);
                                    isValidUserInput = false;
                                }
                                else
                                {
                                    TextBoxStyleAfterInput(tbTextBox);
                                }
                                break;
                        }
                    }
                }


                // False when any enabled field failed. Callers then return without previewing or
                // configuring, and the red borders show which fields to correct.
                return isValidUserInput;
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"ValidateUserInput: "));
                lblError.Text = exception.Message;

                // An unexpected error counts as invalid input, so neither preview nor
                // configuration continues.
                return false;
            }
        }

        /// <summary>
        ///     Edit the currently selected TextBox Style.
        /// </summary>
        /// <param name="textBox">Currently selected TextBox.</param>
        /// <param name="isErrorStyle">True - If the currently selected TextBox should Be Error-Style, o/w False.</param>
        private void TextBoxStyleAfterInput(TextBox textBox, bool isErrorStyle = false)
        {
            try
            {
                if (null == textBox)
                {
                    return;
                }

                // The error style is a red double border. Setting NotSet and Color.Empty removes
                // the inline style again, so the stylesheet look returns.
                if (isErrorStyle)
                {
                    textBox.BorderStyle = BorderStyle.Double;
                    textBox.BorderColor = Color.Red;
                }
                else
                {
                    textBox.BorderStyle = BorderStyle.NotSet;
                    textBox.BorderColor = Color.Empty;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(@"{0} - {1}", PageName, @"TextBoxStyleAfterInput: "));
                lblError.Text = exception.Message;
            }
        }
    }
}
