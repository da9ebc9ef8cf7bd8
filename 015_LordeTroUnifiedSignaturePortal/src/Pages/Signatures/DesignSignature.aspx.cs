/*
 * Backs a page for editing the HTML of a stored email signature. On every request, Page_Load fills
 * the master page header. ValidatePage then reads the signature id from session key
 * "EmailSignatureToEdit" and loads the signature into _eMailSignature, and PopulatePage shows its
 * settings and puts the text of its current HTML file into hfHtmlContent. Page_Load has no
 * postback check, so this also runs before the button handlers, which therefore see
 * _eMailSignature already set, or null after a failed load. btnUpdateSignature_OnClick saves the
 * HTML posted in hfHtmlContentExport through a temporary folder, uploads it, swaps it into the
 * signature's file list and updates the signature; btnCancel_OnClick returns to the signature
 * page.
 */
using System;
using System.IO;
using System.Web.UI.WebControls;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;
using LordeTro.Shared.Infrastructure;
using System.Linq;

namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class DesignSignature : BasePage
    {
        /// <summary>
        /// Page_Load fills the one slot with the method name; the other methods pass the string
        /// whole into "{0} - {1}", giving for example "DesignSignature - {0} - ValidatePage: " as
        /// log context.
        /// </summary>
        private const string PageName = "DesignSignature - {0}";
        /// <summary>
        /// The signature being edited, set by ValidatePage on each request and read by PopulatePage
        /// and both button handlers; it is null when the session id is missing, cannot be parsed or
        /// is not found.
        /// </summary>
        private EMailSignature _eMailSignature;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception that escapes the header setup, ValidatePage or PopulatePage is logged
            // and sends the user to the start page.
            try
            {
                // Without a master page nothing below runs, and the signature is not loaded
                // either.
                if (Page.Master != null)
                {
                    var label = Page.Master.FindControl("lblMasterHeadLine") as Label;

                    if (label != null) label.Text = "New Signature";

                    var panel = Page.Master.FindControl("pnlMasterMenu") as Panel;

                    if (panel != null) panel.Visible = true;

                    var titleLabel = Page.Master.FindControl("lblMasterHeadLine") as Label;

                    if (titleLabel != null) titleLabel.Text = "New Signature";

                    // The user label reads "Logged-In as: " followed by the identity's name, and
                    // is left unchanged when no identity is returned.
                    var wi = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(System.Web.HttpContext.Current.Request);

                    if (wi != null)
                    {
                        var userLabel = Page.Master.FindControl("lblUser") as Label;
                        
                        if (userLabel != null) userLabel.Text = String.Format("Logged-In as: {0}", wi.Name);
                    }

                    // ValidatePage must run first, because PopulatePage and the button handlers
                    // all read the _eMailSignature it sets.
                    this.ValidatePage();

                    this.PopulatePage();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, String.Format(PageName,"Page_Load"));
                Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// Fills the read-only summary from _eMailSignature: name, language, one image per boolean
        /// setting (V.png when true, X.png when false), the group identifiers in lbGroups, and the
        /// text of the first HTML file entry in hfHtmlContent.
        /// </summary>
        private void PopulatePage()
        {
            try
            {
                if(_eMailSignature == null) throw new Exception("EmailSignature object was not loaded");


                this.lblSignatureName.Text = _eMailSignature.EMailSignatureName;
                this.lblSignatureLanguage.Text = _eMailSignature.EMailSignatureLanguage.ToString();

                this.imgUsedForNewEMails.ImageUrl = _eMailSignature.EMailSignatureConfigureForNewEmails
                    ? "~/Images/V.png"
                    : "~/Images/X.png";

                this.imgUsedForReplies.ImageUrl = _eMailSignature.EMailSignatureConfigureForReplyForward
                    ? "~/Images/V.png"
                    : "~/Images/X.png";

                this.imgIsPublished.ImageUrl = _eMailSignature.EMailSignatureIsPublished
                    ? "~/Images/V.png"
                    : "~/Images/X.png";

                this.imgAutoConfigure.ImageUrl = _eMailSignature.EMailSignatureAutomaticallyConfigure
                    ? "~/Images/V.png"
                    : "~/Images/X.png";
                
                // Each configuration group adds one list item, whose text is the group's
                // identifier.
                if(_eMailSignature.EMailSignatureConfigurationGroups.Count > 0)
                {
                    foreach (var emailSignatureConfigurationGroup in _eMailSignature.EMailSignatureConfigurationGroups)
                    {
                        this.lbGroups.Items.Add(new ListItem(emailSignatureConfigurationGroup.EMailSignatureGroupIdentifier));
                    }
                }
                
                // With no HTML file entry the method returns early and does not set hfHtmlContent.
                if(!_eMailSignature.EMailSignatureFiles.Exists(htmf => htmf.EMailSignatureFileType == Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.HtmlFile))return;

                var htmlFile = _eMailSignature.EMailSignatureFiles.FirstOrDefault(htmf => htmf.EMailSignatureFileType == Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);

                // The file entry is mapped to its path on this server; if that file is missing,
                // the error is shown in lblError instead of sending empty content.
                var htmlFullName = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetLocalEmailSignatureFileFullName(htmlFile);

                if(!File.Exists(htmlFullName)) throw new Exception("Could not locate HTML file on server");

                var htmlContent = File.ReadAllText(htmlFullName);

                hfHtmlContent.Value = htmlContent;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, String.Format("{0} - {1}", PageName, "PopulatePage: "));

                // Only a missing signature leaves the page. Any other failure, such as a missing
                // HTML file, keeps the page and shows the exception message in lblError.
                if (_eMailSignature == null) Response.Redirect("~/default.aspx");

                this.lblError.Text = ex.Message;
            }
           
        }

        /// <summary>
        /// The session value must parse as a Guid. The signature is then fetched from the service
        /// client, and the site's base URL is stored in hfApplicationName.
        /// </summary>
        private void ValidatePage()
        {
            try
            {

                var sigId = Session["EmailSignatureToEdit"];

                if (sigId == null) throw new Exception("SignatureIdSession is null");

                Guid signatureId;

                var wasParsed = Guid.TryParse(sigId.ToString(), out signatureId);

                if (!wasParsed) throw new Exception("SignatureIdSession could not be parsed to GUID");

                _eMailSignature = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient
                    .UnifiedSignatureClientActions.GetEMailSignature(signatureId, false);


                if (_eMailSignature == null) throw new Exception(String.Format("{0} EmailSignature was not found in database", sigId));

                hfApplicationName.Value = String.Format("{0}://{1}{2}", Request.Url.Scheme, Request.Url.Authority, Request.ApplicationPath);
            }
            catch (NullReferenceException ex)
            { 
                // A NullReferenceException goes to the start page; any other failure goes to the
                // signatures list.
                Logger.Instance.WriteException(ex, String.Format("{0} - {1}", PageName, "ValidatePage: "));
                Response.Redirect("~/default.aspx", false);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, String.Format("{0} - {1}", PageName, "ValidatePage: "));
                // Both redirects pass false, so the response is not ended here. Control returns to
                // Page_Load, which still calls PopulatePage with _eMailSignature null.
                Response.Redirect(SiteUrls.SignaturesUrl, false);
            }

        }

        /// <summary>
        /// Writes the posted HTML to a temporary folder, reads it back, uploads it as a new HTML
        /// file entry, replaces the old HTML entry in the signature's file list and sends the
        /// updated signature to the service. The finally block always cleans the temporary folder,
        /// and moves on to the details page only after a successful save.
        /// </summary>
        protected void btnUpdateSignature_OnClick(object sender, EventArgs e)
        {

            // This stays empty if an error occurs before the temporary path is built, and that
            // empty value is what the finally block passes to the cleanup.
            var tempDirectoryName = String.Empty;

            var wasSaved = false;

            try
            {
                if (_eMailSignature == null) throw new Exception("EmailSignature object was not loaded");

                // For example, name "Sales" and language code "en" give "Sales_en.htm".
                var emailHtmlFileName = String.Format("{0}_{1}.htm", _eMailSignature.EMailSignatureName, _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode);

                // Until the HTML is saved its length is that of the edited text (a file of 208 bytes
                // or fewer is no valid signature file, and has no local path).
                var newUnifiedSignatureEmailSignatureFileInfo = new EMailSignatureFile
                {
                    EMailSignatureItemId = Guid.NewGuid(),
                    EMailSignatureFileName = emailHtmlFileName,
                    EMailSignatureFileLength = System.Text.Encoding.UTF8.GetByteCount(hfHtmlContentExport.Value),
                    EMailSignatureId = _eMailSignature.EMailSignatureItemId,
                    EMailSignatureFileType = Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.HtmlFile,
                    EMailSignatureLanguageCode = _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode,
                    EMailSignatureName = _eMailSignature.EMailSignatureName,
                    EMailSignatureIsSubFolder = false
                };

                // The new entry is used here only to learn the local folder for signature files.
                var localEmailSignatureFileDirectory = Path.GetDirectoryName(UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetLocalEmailSignatureFileFullName(newUnifiedSignatureEmailSignatureFileInfo));

                if (localEmailSignatureFileDirectory == null) throw new Exception("HTML Path is empty");
                
                // Continuing the example, localFullPath is that folder plus "Sales_en", and the
                // temporary folder is that folder plus "TempSignature".
                var localFullPath = Path.Combine(localEmailSignatureFileDirectory, String.Format("{0}_{1}", _eMailSignature.EMailSignatureName, _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode));

                tempDirectoryName = Path.Combine(localEmailSignatureFileDirectory, "TempSignature");

                // The next step reads the file back from the temporary folder under
                // emailHtmlFileName, so that is where the saved file is expected.
                var wasHtmlSaved = LordeTro.Signatures.Common.Classes.EMailSignatureConfigurator.SaveEmailSignatureHtml(hfHtmlContentExport.Value, tempDirectoryName, localFullPath, emailHtmlFileName);

                if(!wasHtmlSaved)
                    throw new Exception("Email Signature HTML file could not be saved.");

                var fileBytes = File.ReadAllBytes(Path.Combine(tempDirectoryName, emailHtmlFileName)); // "\\" separates folders on Windows only

                // The recorded length becomes the size of the file actually written, which can
                // differ from the byte count of the posted text.
                newUnifiedSignatureEmailSignatureFileInfo.EMailSignatureFileLength = fileBytes.Length;

                string fileMd5Hash;

                // The upload sends the bytes from memory and returns the file's MD5 hash, which is
                // stored on the entry before the signature itself is updated.
                var uploadTransferResult = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.UploadEmailSignatureFile(
                    newUnifiedSignatureEmailSignatureFileInfo, out fileMd5Hash, new MemoryStream(fileBytes), false, true);

                newUnifiedSignatureEmailSignatureFileInfo.EMailSignatureFileMd5Hash = fileMd5Hash;

                // The upload status is a string compared with the description text of Success,
                // while the update status below is compared as an enum value.
                if (uploadTransferResult.EMailSignatureFileTransferOperationResponseResult != Common.Classes.UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription())
                    throw new Exception(uploadTransferResult.EMailSignatureFileTransferOperationResponseResult);

                // Only the first HTML entry found is removed; the new entry is added at the end of
                // the list in its place.
                var oldFile = _eMailSignature.EMailSignatureFiles.Find(oldhtmlf => oldhtmlf.EMailSignatureFileType == Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);

                if (oldFile == null)
                {
                    _eMailSignature.EMailSignatureFiles.Add(newUnifiedSignatureEmailSignatureFileInfo);
                }
                else
                {
                    var wasRemoved = _eMailSignature.EMailSignatureFiles.Remove(oldFile);
                    _eMailSignature.EMailSignatureFiles.Add(newUnifiedSignatureEmailSignatureFileInfo);
                }

                // The whole signature, including its new file list, is sent to the service; a
                // status other than Success raises the result text as the error.
                var updateResponse = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.UpdateEmailSignature(_eMailSignature);

                if (updateResponse.UnifiedSignatureServiceOperationResponseOperationStatus != Common.Classes.UnifiedSignatureServiceOperationStatus.Success)
                    throw new Exception(updateResponse.UnifiedSignatureServiceOperationResponseOperationResult);

                // wasSaved becomes true only after both the upload and the update succeed, and it
                // alone decides the redirect in finally.
                wasSaved = true;

                // The signature is reloaded so that the id stored in finally comes from the
                // service's copy; if this returns null, finally sends the user to the start page.
                _eMailSignature = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignature(_eMailSignature.EMailSignatureItemId, false);

            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, String.Format("{0} - {1}", PageName, "btnUpdateSignature_OnClick: "));
                this.lblError.Text = ex.Message;
            }
            finally
            {
                // Runs on success and on failure, passing the temporary folder and a 10-minute
                // span.
                UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.CleanOldEmailSignatureFiles(tempDirectoryName, new TimeSpan(0, 0, 10, 0), false);

                // Whenever a signature is loaded, its id is stored under "SignatureId", which is a
                // different key from the "EmailSignatureToEdit" read by ValidatePage.
                if (_eMailSignature != null)
                    Session.Add("SignatureId", _eMailSignature.EMailSignatureItemId);
                else Response.Redirect("~/default.aspx");

                // After a failure there is no redirect, so the page renders again with the error
                // in lblError.
                if (wasSaved)
                    Response.Redirect(SiteUrls.SignatureDetailsUrl, false);
            }
        }

        protected void btnCancel_OnClick(object sender, EventArgs e)
        {
            // Asks the signature page to open in edit mode for this signature; Page_Load loaded
            // _eMailSignature earlier in this same request.
            Session.Add("operation","edit");
            Session["SignatureId"] = _eMailSignature.EMailSignatureItemId;
            Response.Redirect(SiteUrls.SignatureUrl, false);
        }
    }
}
