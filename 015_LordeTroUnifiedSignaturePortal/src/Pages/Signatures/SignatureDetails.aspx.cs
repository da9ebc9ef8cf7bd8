/*
 * Shows one e-mail signature, chosen by the id that Signatures.GetSignatureDetails stores under
 * the session key "SignatureId". Page_Load fills the master page's labels and then calls
 * PopulatePage. On the first request, PopulatePage loads the signature into _eMailSignature
 * through ValidatePage, fills the labels, check images, group list and file grid, and copies the
 * HTML file into the SignaturePreview folder under a random name so the preview iframe can show
 * it. Each button handler calls ValidatePage again before it asks the service to remove, publish,
 * unpublish or edit the signature, and then redirects. Failures are logged and either shown in
 * lblError or lead back to default.aspx.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;

namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class SignatureDetails : BasePage
    {
        /// <summary>
        /// Format pattern that tags log entries with this page; Page_Load fills the placeholder
        /// with its own method name.
        /// </summary>
        private const string PageName = "SignatureDetails - {0}";

        /// <summary>
        /// Set only by ValidatePage. ASP.NET builds a new page object for each request, so every
        /// handler that reads this field must call ValidatePage first in that same request.
        /// </summary>
        private EMailSignature _eMailSignature;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception here, including the missing-session check below, is logged and sends
            // the browser to default.aspx instead of rendering the page.
            try
            {
                // Without a master page, nothing is set up and PopulatePage is never called.
                if (this.Page.Master != null)
                {
                    Label lblMasterHeadLine = this.Page.Master.FindControl("lblMasterHeadLine") as Label;

                    if (lblMasterHeadLine != null)
                        lblMasterHeadLine.Text = "Signature Details";

                    var pnlMasterMenu = this.Page.Master.FindControl("pnlMasterMenu") as Panel;
                    if (pnlMasterMenu != null)
                    {
                        pnlMasterMenu.Visible = true;
                    }

                    lblMasterHeadLine = this.Page.Master.FindControl("lblMasterHeadLine") as Label;
                    if (lblMasterHeadLine != null)
                        lblMasterHeadLine.Text = "Home";

                    // A null identity leaves the master page's user label unchanged.
                    var userName = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);
                    if (userName != null)
                    {
                        var lblLoginUser = this.Page.Master.FindControl("lblUser") as Label;
                        if (lblLoginUser != null)
                            lblLoginUser.Text = string.Format("Logged-In as: {0}", userName.Name);
                    }

                    // The session check comes before PopulatePage. A visit that did not come
                    // through a Details link therefore goes straight back to the start page.
                    if (Session["SignatureId"] == null)
                        throw new Exception("No valid session");

                    // PopulatePage returns at once on postbacks. The click handlers do their own
                    // loading on those requests.
                    PopulatePage();
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format(SignatureDetails.PageName, "Page_Load"));
                Response.Redirect("~/default.aspx");
            }
        }

        private void PopulatePage()
        {
            // Only the first GET fills the controls. On postbacks the button handlers either
            // redirect or write to lblError.
            if (IsPostBack)
                return;

            // Physical folder for the temporary preview copies. The finally block below sweeps the
            // same folder.
            var signaturesPath = HttpContext.Current.Server.MapPath("~/SignaturePreview/");
            if (string.IsNullOrEmpty(signaturesPath))
                throw new Exception("Signatures Preview Directory could not be found.");

            // Whether loading succeeds or fails, the finally block calls
            // CleanOldEmailSignatureFiles on the preview folder with a 10-minute TimeSpan. This
            // keeps copies left by earlier views from piling up.
            try
            {
                // ValidatePage can redirect without throwing and leave the field null, as in its
                // NullReferenceException branch. The null check next turns that case into an error
                // shown in lblError.
                ValidatePage();

                if (_eMailSignature == null)
                    throw new Exception("EmailSignature data was not loaded.");

                lblSignatureName.Text = _eMailSignature.EMailSignatureName;
                lblSignatureLanguage.Text = _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageName;

                // Each flag shows V.png when true and X.png when false. The same pair of images is
                // used on the Signatures grid.
                imgUsedForNewEMails.ImageUrl = _eMailSignature.EMailSignatureConfigureForNewEmails ? "~/Images/V.png" : "~/Images/X.png";
                imgUsedForReplies.ImageUrl = _eMailSignature.EMailSignatureConfigureForReplyForward ? "~/Images/V.png" : "~/Images/X.png";
                imgAutoConfigure.ImageUrl = _eMailSignature.EMailSignatureAutomaticallyConfigure ? "~/Images/V.png" : "~/Images/X.png";
                imgEnforcePolicy.ImageUrl = _eMailSignature.EMailSignatureEnforcePolicy ? "~/Images/V.png" : "~/Images/X.png";
                imgIsPublished.ImageUrl = _eMailSignature.EMailSignatureIsPublished ? "~/Images/V.png" : "~/Images/X.png";

                // The list box is cleared and refilled only when the signature has groups. Each
                // item uses the group identifier as both its text and its value.
                if (_eMailSignature.EMailSignatureConfigurationGroups.Count > 0)
                {
                    lbGroups.Items.Clear();
                    foreach (EMailSignatureGroup eg in _eMailSignature.EMailSignatureConfigurationGroups)
                        lbGroups.Items.Add(new ListItem(eg.EMailSignatureGroupIdentifier, eg.EMailSignatureGroupIdentifier));
                }

                // The button text matches the action its handler will take: a published signature
                // offers UnPublish, any other offers Publish.
                btnChangePublishmentStatus.Text = _eMailSignature.EMailSignatureIsPublished ? "UnPublish Signature" : "Publish Signature";
                // The publish toggle is hidden when no file of type HtmlFile is attached.
                if (!_eMailSignature.EMailSignatureFiles.Exists(htmf => htmf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile))
                {
                    btnChangePublishmentStatus.Visible = false;
                }

                // The grid is only built when files exist, so a signature without files shows no
                // columns.
                if (_eMailSignature.EMailSignatureFiles.Count > 0)
                {
                    ShowSignatureFilesGridView();
                }

                // Only the first HtmlFile entry is previewed. If it fails
                // EMailSignatureFile.IsValid, the exception skips the preview and its message
                // lands in lblError.
                var htmlFile = _eMailSignature.EMailSignatureFiles.FirstOrDefault(htmf => htmf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);
                if (htmlFile != null)
                {
                    if (!EMailSignatureFile.IsValid(htmlFile, false))
                        throw new InvalidEMailSignatureFileException();
                }

                if (htmlFile == null)
                {
                    lblPreviewMessage.Text = "HTML file was not designed yet.";
                    pnlPreviewMessage.Visible = true;
                }
                else
                {
                    // Resolves where the client keeps its local copy of the stored file. That copy
                    // must already exist on disk, or the preview is replaced by an error message.
                    var filePath = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetLocalEmailSignatureFileFullName(htmlFile);
                    if (!System.IO.File.Exists(filePath))
                        throw new Exception(string.Format("{0} Could not be found.", filePath));

                    // A fresh GUID name keeps views that run at the same time from colliding.
                    // File.Copy without the overwrite flag would throw if the target existed.
                    var filePrefixName = Guid.NewGuid() + ".htm";
                    var tempFilePath = System.IO.Path.Combine(signaturesPath, filePrefixName);
                    System.IO.File.Copy(filePath, tempFilePath);
                    // Mono's copy keeps the signature file's access time, and the clean-up below
                    // would take a copy made now for an old one.
                    System.IO.File.SetLastAccessTimeUtc(tempFilePath, DateTime.UtcNow);

                    if (!System.IO.File.Exists(tempFilePath))
                        throw new Exception(string.Format("{0} Could not be found.", tempFilePath));

                    // ResolveUrl turns the "~" path into an application-relative URL the browser
                    // can load.
                    signaturePreviewFrame.Attributes.Add("src", ResolveUrl(string.Format("~/SignaturePreview/{0}", filePrefixName))); // Mono parses the iframe as HtmlGenericControl, which does not resolve "~"
                    signaturePreviewFrame.Visible = true;
                }
            }
            catch (Exception exception)
            {
                // Errors are logged, and the exception text is shown to the user instead of
                // redirecting. The labels filled before the failure stay visible.
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", SignatureDetails.PageName, "PopulatePage: "));
                lblError.Text = exception.Message;
            }
            finally
            {
                //do some clean-ups in case some files are leaking.
                UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.CleanOldEmailSignatureFiles(signaturesPath, new TimeSpan(0, 0, 10, 0), false);
            }
            
        }

        /// <summary>
        /// Adds the four columns on the first request only, then binds. Each DataField must match a
        /// column name that BindGrid creates.
        /// </summary>
        private void ShowSignatureFilesGridView()
        {
            if (!IsPostBack)
            {
                var fileNameColumn = new BoundField();
                fileNameColumn.HeaderText = "File Name";
                fileNameColumn.DataField = "FileName";
                // Unit(int) gives a width in pixels.
                fileNameColumn.ItemStyle.Width = new Unit(250); 
                fileNameColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatureFiles.Columns.Add(fileNameColumn);

                var fileLocation = new BoundField();
                fileLocation.HeaderText = "Location";
                fileLocation.DataField = "Location";
                fileLocation.ItemStyle.Width = new Unit(150); 
                fileLocation.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatureFiles.Columns.Add(fileLocation);

                var fileSizeColumn = new BoundField();
                fileSizeColumn.HeaderText = "File Size";
                fileSizeColumn.DataField = "FileSize";
                fileSizeColumn.ItemStyle.Width = new Unit(200);
                fileSizeColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatureFiles.Columns.Add(fileSizeColumn);

                var imageColumn = new BoundField();
                imageColumn.HeaderText = "Image";
                imageColumn.DataField = "Image";
                imageColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvSignatureFiles.Columns.Add(imageColumn);
            }

            BindGrid();
        }

        /// <summary>
        /// Builds a fresh DataTable from _eMailSignature on each call, so ValidatePage must already
        /// have loaded the signature.
        /// </summary>
        private void BindGrid()
        {
            var items = new DataTable();

            items.Columns.AddRange(new[]
            {
                new DataColumn("FileName", typeof (string)), 
                new DataColumn("Location", typeof (string)),
                new DataColumn("FileSize", typeof(string)), 
                new DataColumn("Image", typeof (string))
            });

            // Rows are ordered by the numeric value of the file-type enum, not by name.
            foreach (EMailSignatureFile f in _eMailSignature.EMailSignatureFiles.OrderBy(emsf => emsf.EMailSignatureFileType))
            {
                // The "FileName" column takes the signature name and the "Image" column takes the
                // file name. Location is "Sub-Folder" or "Root", and the byte length is turned
                // into display text by FileIo.ConvertFileSize.
                var row = items.Rows.Add(f.EMailSignatureName, (f.EMailSignatureIsSubFolder) ? "Sub-Folder" : "Root", FileIo.ConvertFileSize((double)f.EMailSignatureFileLength), f.EMailSignatureFileName);
            }

            gvSignatureFiles.DataSource = items;
            gvSignatureFiles.DataBind();
        }

        /// <summary>
        /// Loads the signature named in the session into _eMailSignature. Neither catch rethrows,
        /// so the caller must check the field for null.
        /// </summary>
        private void ValidatePage()
        {
            try
            {
                if (Session["SignatureId"] == null)
                    throw new Exception("No valid session");

                // The value is stored as a string by the list page. A malformed value makes
                // Guid.Parse throw FormatException, which falls to the general catch.
                var signatureId = Guid.Parse(Session["SignatureId"].ToString());
                _eMailSignature = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignature(signatureId, false);

                if (_eMailSignature == null)
                    throw new Exception("Signature object has no data");
            }
            catch (NullReferenceException exception)
            {
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", SignatureDetails.PageName, "ValidatePage: "));
                Response.Redirect("~/default.aspx", false);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", SignatureDetails.PageName, "ValidatePage: "));
                // The one-argument Redirect also ends the current response.
                Response.Redirect("~/default.aspx");
            }
        }

        /// <summary>
        /// Button handlers act only on postbacks.
        /// </summary>
        protected void btnRemoveSignature_OnClick(object sender, EventArgs e)
        {
            if (!IsPostBack)
                return;

            var signatureId = Guid.Empty;
            // If TryParse fails, signatureId stays Guid.Empty, so the check below throws before
            // the service is called.
            Guid.TryParse(Session["SignatureId"].ToString(), out signatureId);

            if (signatureId == Guid.Empty)
                throw new Exception("SignatureId is empty");

            // The page object is new on this postback, so the signature is reloaded to confirm it
            // still exists before removal.
            ValidatePage();

            if (_eMailSignature == null)
                throw new Exception("EmailSignature data was not loaded");

            try
            {
                var response = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.RemoveEmailSignature(signatureId);
                // On success the user goes back to the list. Otherwise the service's result text
                // is shown directly.
                if (response.UnifiedSignatureServiceOperationResponseOperationStatus == UnifiedSignatureServiceOperationStatus.Success)
                {
                    Response.Redirect(SiteUrls.SignaturesUrl, false);
                }
                else
                {
                    lblError.Text = response.UnifiedSignatureServiceOperationResponseOperationResult;
                }
            }
            catch (Exception exception)
            {
                LordeTro.Shared.Infrastructure.Logger.Instance.WriteException(exception, string.Format("{0} - {1}", SignatureDetails.PageName, "btnRemoveSignature_OnClick: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        /// Toggles publication according to the state just reloaded, not the state when the button
        /// was rendered.
        /// </summary>
        protected void btnChangePublishmentStatus_OnClick(object sender, EventArgs e)
        {
            if (!IsPostBack)
                return;

            var signatureId = Guid.Empty;
            Guid.TryParse(Session["SignatureId"].ToString(), out signatureId);
            if (signatureId == Guid.Empty)
                throw new Exception("SignatureID is empty");

            ValidatePage();

            if (signatureId == Guid.Empty)
                throw new Exception("EmailSignature data was not loaded");

            try
            {
                // A published signature is unpublished and any other is published. For example,
                // IsPublished true leads to UnPublishEmailSignature.
                var response = _eMailSignature.EMailSignatureIsPublished ?
                    UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.UnPublishEmailSignature(signatureId)
                    :
                    UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.PublishEmailSignature(signatureId);

                if (response.UnifiedSignatureServiceOperationResponseOperationStatus == UnifiedSignatureServiceOperationStatus.Success)
                {
                    Response.Redirect(SiteUrls.SignaturesUrl, false);
                }
                else
                {
                    // Throwing sends the service's failure text through the catch, so it is both
                    // logged and shown.
                    throw new Exception(response.UnifiedSignatureServiceOperationResponseOperationResult);
                }
            }
            catch (Exception exception)
            {
                LordeTro.Shared.Infrastructure.Logger.Instance.WriteException(exception, string.Format("{0} - {1}", SignatureDetails.PageName, "btnChangePublishmentStatus_OnClick: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        /// Flags the session with "operation" = "edit" and moves to the signature editor. The
        /// "SignatureId" entry stays in the session for that page.
        /// </summary>
        protected void btnEditSignature_OnClick(object sender, EventArgs e)
        {
            if (!IsPostBack)
                return;

            var signatureId = Guid.Empty;
            Guid.TryParse(Session["SignatureId"].ToString(), out signatureId);

            if (signatureId == Guid.Empty)
                throw new Exception("SignatureID is empty");

            try
            {
                ValidatePage();

                Session.Add("operation", "edit");

                Response.Redirect(SiteUrls.SignatureUrl, false);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Format("{0} - {1}", SignatureDetails.PageName, "btnEditSignature_OnClick: "));
                lblError.Text = exception.Message;
            }
        }

        /// <summary>
        /// Returns to the signature list without reading the session or calling the service.
        /// </summary>
        protected void btnBack_OnClick(object sender, EventArgs e)
        {
            Response.Redirect(SiteUrls.SignaturesUrl, false);
        }
    }
}
