/*
 * Code-behind for a Web Forms page that creates a new e-mail signature or edits an existing one
 * through the unified signature service client. Each request first reloads the configuration, the
 * languages and, in edit mode, the signature itself in ValidatePage, because the page's instance
 * fields do not survive between requests. PopulatePage then fills the controls, but only on the
 * first load. Images are kept across postbacks as ImageObject entries in ViewState under the key
 * "_imageHolder" plus an index, with hfImages holding the highest index used, and are rebuilt as
 * clickable thumbnails on every postback. The create and update handlers collect those images with
 * GetImages, upload each one, save the signature definition and redirect; a modal popup builds the
 * group list that those handlers read from lbGroups.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;

using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Common.Models.Status;

using LordeTro.UnifiedSignature.Portal.Classes;
using LordeTro.UnifiedSignature.Portal.Models;
using LordeTro.UnifiedSignature.Portal.Models.Utilities;




#endregion

namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    /// <summary>
    /// Signature to create new or edit signature
    /// </summary>
    public partial class NewSignature : BasePage
    {
        /// <summary>
        /// Format string whose placeholder takes the failing method's name when it is used with
        /// string.Format in Page_Load.
        /// </summary>
        private const string PageName = @"Signature - {0}";
        /// <summary>
        /// Signature being edited, loaded by ValidatePage when an edit id is present; it stays null
        /// while a new signature is being created.
        /// </summary>
        private EMailSignature _eMailSignature;
        /// <summary>
        /// Languages from the service, reloaded by ValidatePage on each call; ValidatePage throws
        /// when the list is empty, so later lookups can assume at least one entry.
        /// </summary>
        private List<EMailSignatureLanguage> _languages;
        /// <summary>
        /// Highest ViewState image slot index, re-parsed from hfImages by each method that uses it
        /// rather than trusted across requests.
        /// </summary>
        private int _currentImages;
        /// <summary>
        /// Service configuration, reloaded by ValidatePage; a null result is turned into an
        /// exception there.
        /// </summary>
        private UnifiedSignatureServiceConfiguration _configuration;
        /// <summary>
        /// Set by ValidatePage from the configured provider's default dictionary; it stays false
        /// for provider types the switch does not list, which hides the save buttons and blocks
        /// saving.
        /// </summary>
        bool _primaryKeyExists;
        /// <summary>
        /// Page Load Event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Thumbnails are controls added in code, and such controls must be added again on
            // every postback before their Command events can be raised, so image removal clicks
            // depend on this call.
            if (IsPostBack) ShowImages();
            else
            {
                // On the first load any exception sends the user back to the default page instead
                // of showing a partly filled form.
                try
                {
                    // Without a master page nothing is loaded at all, not even ValidatePage or
                    // PopulatePage.
                    if (Page.Master != null)
                    {
                        // Setting the MasterPage
                        if (Page.Master.FindControl("lblMasterHeadLine") is Label label)
                            label.Text = "New Signature";

                        if (Page.Master.FindControl("pnlMasterMenu") is Panel panel) panel.Visible = true;
                        if (Page.Master.FindControl("lblMasterHeadLine") is Label label1) label1.Text = "New Signature";
                        // The identity comes from the request's logon user; when it is null the
                        // user label keeps its markup text.
                        WindowsIdentity user = LordeTro.Shared.Infrastructure.Helpers.General.GetLogonUserIdentity(HttpContext.Current.Request);

                        if (null != user && Page.Master.FindControl("lblUser") is Label label2)
                            label2.Text = $@"Logged-In as: {user.Name}";

                        // ValidatePage must run first because PopulatePage reads _languages,
                        // _configuration, _eMailSignature and _primaryKeyExists, which it sets.
                        ValidatePage();
                        PopulatePage();
                    }
                }
                catch (Exception ex)
                {
                    //Log exception to log file
                    Logger.Instance.WriteException(ex, string.Format(PageName, "Page_Load")); 
                    //Redirects user to default page
                    Response.Redirect("~/default.aspx");
                }
            }
        }

        /// <summary>
        /// Populates the page.
        /// </summary>
        private void PopulatePage()
        {
            // Errors here are logged and shown in lblMessage instead of redirecting, so the user
            // still sees the page along with the reason.
            try
            {
                // The group and member grids start empty; the popup search fills them later.
                BindGroupsGrid();
                BindMembersGrid(new List<EMailSignatureGroupMember>());
                ddlLanguages.DataSource = _languages;
                // Binds the display text and value to the language name and code;
                // btnCreateNewSignature_OnClick finds the language again by matching the selected
                // value against the code.
                ddlLanguages.DataTextField = "EMailSignatueLanguageName";
                ddlLanguages.DataValueField = "EMailSignatueLanguageCode";
                ddlLanguages.DataBind();

                // With an invalid provider every editing and submit panel is hidden, and the throw
                // carries the message to lblMessage through the catch below.
                if (_configuration.DataSourceProviderType == DataSourceProviderType.Invalid)
                {
                    pnlSignatureDetails.Visible = false;
                    pnlNewSignatureSubmit.Visible = false;
                    pnlSignatureCreationDetails.Visible = false;
                    pnlUpdateSignatureSubmit.Visible = false;
                    pnlSignatureEdit.Visible = false;
                    throw new Exception("Invalid service configuration");
                }
                // Edit mode needs both session values; any operation value other than "edit"
                // leaves the page in create mode.
                if ((Session["SignatureId"] != null) && (Session["operation"] != null))
                {
                    switch (Session["operation"].ToString())
                    {
                        case "edit":
                            // Storing the id in the hidden field keeps edit mode on postbacks,
                            // since ValidatePage also treats a non-empty Guid in hfSignature as an
                            // edit.
                            hfSignature.Value = Session["SignatureId"].ToString();
                            pnlNewSignatureSubmit.Visible = false;
                            pnlSignatureCreationDetails.Visible = false;
                            pnlUpdateSignatureSubmit.Visible = true;
                            pnlSignatureEdit.Visible = true;
                            // The published checkbox is offered only when the signature already
                            // has an HTML file.
                            if (_eMailSignature.EMailSignatureFiles.Exists(htmf =>
                                htmf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile))
                            {
                                pnlIsPublished.Visible = true;
                            }

                            lblSignatureName.Text = _eMailSignature.EMailSignatureName;
                            lblLanguage.Text = _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageName;
                            chkUsedForReply.Checked = _eMailSignature.EMailSignatureConfigureForReplyForward;
                            chkUsedForNewEmails.Checked = _eMailSignature.EMailSignatureConfigureForNewEmails;
                            chkPublished.Checked = _eMailSignature.EMailSignatureIsPublished;
                            chkAutoConfigure.Checked = _eMailSignature.EMailSignatureAutomaticallyConfigure;
                            chkEnforcePolicy.Checked = _eMailSignature.EMailSignatureEnforcePolicy;

                            // Existing groups go into both lbGroups, which the update handler
                            // saves, and lbChosenGroups, so the popup opens with the current
                            // selection.
                            if (_eMailSignature.EMailSignatureConfigurationGroups.Count > 0)
                            {
                                foreach (EMailSignatureGroup eMailSignatureGroup in _eMailSignature
                                    .EMailSignatureConfigurationGroups)
                                {
                                    lbGroups.Items.Add(new ListItem(eMailSignatureGroup.EMailSignatureGroupIdentifier,
                                        eMailSignatureGroup.EMailSignatureGroupIdentifier));
                                    lbChosenGroups.Items.Add(new ListItem(eMailSignatureGroup.EMailSignatureGroupIdentifier,
                                        eMailSignatureGroup.EMailSignatureGroupIdentifier));
                                }
                            }

                            // Only image files are loaded back into ViewState; the ordering by
                            // file type only changes the order of their slot indices.
                            foreach (var emailSignatureFile in _eMailSignature.EMailSignatureFiles.OrderBy(emsf => emsf.EMailSignatureFileType))
                            {
                                if (emailSignatureFile.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.ImageFile)
                                {
                                    // When hfImages is empty TryParse fails and leaves
                                    // _currentImages at 0, so the first image takes slot 0; after
                                    // that each image takes the next slot, for example 0, 1, 2 for
                                    // three images.
                                    if (int.TryParse(hfImages.Value, out _currentImages))
                                        _currentImages++;
                                    string imageName = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient
                                        .UnifiedSignatureClientActions
                                        .GetLocalEmailSignatureFileFullName(emailSignatureFile);
                                    // A null local path means the image is not available locally,
                                    // and the whole populate step stops with that message.
                                    if (imageName == null) throw new Exception("Image does not exist");
                                    // The MIME type is taken from the file extension and later
                                    // forms the data URL of the thumbnail.
                                    string imageType = MimeMapping.GetMimeMapping(imageName);
                                    byte[] imageBytes = File.ReadAllBytes(imageName);
                                    imageName = imageName.Replace(@"\", @"\");
                                    ImageObject imageObject =
                                        new ImageObject(emailSignatureFile.EMailSignatureFileName, imageType, imageName, imageBytes);
                                    // The slot key matches the one used by ShowImages, GetImages
                                    // and the thumbnail's CommandArgument, so removal and saving
                                    // find the same entry.
                                    ViewState["_imageHolder" + _currentImages] = imageObject;
                                    // hfImages is updated after each image so the next iteration,
                                    // and later postbacks, continue from this slot.
                                    hfImages.Value = Convert.ToString(_currentImages);
                                    ShowImages(imageObject);
                                }
                            }
                            // Clearing the operation stops a later visit from reopening edit
                            // mode from a stale session value.
                            Session["operation"] = null;

                            break;
                    }
                }
                // Without a primary key in the active dictionary every save button is hidden and a
                // message explains why; otherwise the buttons are shown and the message is
                // cleared.
                if (_primaryKeyExists == false)
                {
                    btnCreateNewSignature.Visible = false;
                    btnSaveSignatureChanges.Visible = false;
                    btnUpdateExistingSignature.Visible = false;
                    lblMessage.Text = "Primary Key is not set. Please update configuration.";
                }
                else
                {
                    btnCreateNewSignature.Visible = true;
                    btnSaveSignatureChanges.Visible = true;
                    btnUpdateExistingSignature.Visible = true;
                    lblMessage.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Only logging and the label text happen here; on an exception the panels stay in
                // whatever state they had reached.
                Logger.Instance.WriteException(ex,
                    $"{PageName} - {"PopulatePage: "}");
                lblMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Validates the page.
        /// </summary>
        /// <exception cref="Exception">Could not load configuration</exception>
        private void ValidatePage()
        {
            // Called at the start of almost every handler so that the fields loaded here reflect
            // the current request.
            try
            {
                lblMessage.Text = string.Empty;
                // An empty language list is treated as a configuration failure.
                _languages = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                    .GetEmailSignatureLanguages();
                if (!_languages.Any())
                {
                    throw new Exception("Could not load configuration");
                }
                _configuration = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                    .GetUnifiedSignatureServiceConfiguration();
                if (_configuration == null) throw new Exception("Could not load configuration");
                // Each provider type reads the primary key from its own default dictionary;
                // preloaded variants share the dictionary of their base type.
                switch (_configuration.DataSourceProviderType)
                {
                    case DataSourceProviderType.MicrosoftOnline:
                        _primaryKeyExists = _configuration.MicrosoftOnlineDefaultDictionary.IsPrimaryKeyExists();
                        break;
                    case DataSourceProviderType.CustomDictionary:
                        _primaryKeyExists = _configuration.CustomDictionaryDefaultDictionary.IsPrimaryKeyExists();
                        break;
                    case DataSourceProviderType.Database:
                    case DataSourceProviderType.DatabasePreloaded:
                        _primaryKeyExists = _configuration.DatabaseDefaultDictionary.IsPrimaryKeyExists();
                        break;
                    case DataSourceProviderType.ActiveDirectory:
                    case DataSourceProviderType.ActiveDirectoryPreloaded:
                        _primaryKeyExists = _configuration.ActiveDirectoryDefaultDictionary.IsPrimaryKeyExists();
                        break;
                }

                // When the hidden field is empty or not a Guid, id stays Guid.Empty.
                Guid.TryParse(hfSignature.Value, out Guid id);
                string operationMode = Session["operation"]?.ToString() ?? string.Empty;
                // The signature is loaded either for an explicit edit request from the session or
                // on postbacks where hfSignature already holds an id, such as an update click.
                if ((Session["SignatureId"] != null && string.CompareOrdinal(operationMode, "edit") == 0) || id != Guid.Empty)
                {
                    //
                    //Retrieve signature from service
                    //
                    Guid.TryParse(Session["SignatureId"] == null
                        ? hfSignature.Value
                        : Session["SignatureId"].ToString(), out Guid signatureId);
                    if (signatureId == Guid.Empty) throw new Exception("Guid is not valid");
                    // Writing the id back keeps the hidden field in step with the session value
                    // for later postbacks.
                    hfSignature.Value = signatureId.ToString();
                    _eMailSignature = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient
                        .UnifiedSignatureClientActions.GetEMailSignature(signatureId, false);

                    // The signature's files are downloaded before use; PopulatePage then reads
                    // image files through their local file names, so a failed download is surfaced
                    // as an error.
                    UnifiedSignatureServiceOperationResponse downloadResponse = UnifiedSignatureServicePortal.Instance
                        .UnifiedSignatureClient.UnifiedSignatureClientActions.DownloadEMailSignature(_eMailSignature, false, true);
                    if (downloadResponse.UnifiedSignatureServiceOperationResponseOperationStatus !=
                        UnifiedSignatureServiceOperationStatus.Success)
                    {
                        throw new Exception(downloadResponse
                            .UnifiedSignatureServiceOperationResponseOperationResult);
                    }
                }
            }
            catch (NullReferenceException nex)
            {
                // A NullReferenceException, for example from a missing signature or configuration
                // member, sends the user to the default page; the false argument lets the current
                // request finish instead of ending it.
                Logger.Instance.WriteException(nex, $"{PageName} - {"ValidatePage: "}");
                Response.Redirect("~/default.aspx", false);
            }
            catch (Exception ex)
            {
                // Any other failure leaves the user on the page with the message shown.
                Logger.Instance.WriteException(ex, $"{PageName} - {"ValidatePage: "}");
                lblMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Shows the images.
        /// </summary>
        private void ShowImages(ImageObject newImageObject = null)
        {
            // When hfImages is not a number no image was ever stored, so nothing is shown and the
            // placeholder visibility is left as it was.
            if (!int.TryParse(hfImages.Value, out _currentImages)) return;
            if (newImageObject == null)
            {

                // The bound is inclusive and removed slots leave gaps; for example with hfImages
                // "2" and slot 1 removed, only slots 0 and 2 get buttons.
                for (int i = 0; i <= _currentImages; i++)
                {
                    if (ViewState["_imageHolder" + i] != null)
                    {
                        ImageObject imageObject = ViewState["_imageHolder" + i] as ImageObject;
                        if (imageObject != null)
                        {
                            ImageButton imageButton = new ImageButton
                            {
                                ID = "_imageHolder" + i,
                                ImageUrl = "data:" + imageObject.ImageType + ";base64," +
                                           Convert.ToBase64String(imageObject.ImageBytes.ToArray(), 0,
                                               imageObject.ImageBytes.ToArray().Length),
                                Width = Unit.Pixel(50),
                                Height = Unit.Pixel(50)
                            };
                            imageButton.Style.Value = @"Padding-Right: 5px; padding-top: 5px;";
                            // Each button carries its ViewState key as CommandArgument so
                            // imageButton_Command can drop that exact entry.
                            imageButton.Command += imageButton_Command;
                            imageButton.CommandArgument = "_imageHolder" + i;
                            imageButton.ToolTip = "Click to remove image";
                            imageButton.ViewStateMode = ViewStateMode.Enabled;

                            phShowUploadedImages.Controls.Add(imageButton);
                        }
                    }
                }
            }
            else
            {
                // Used in edit mode while loading, right after the slot index has been written to
                // hfImages, so _currentImages re-parsed above is that slot.
                ImageButton imageButton = new ImageButton
                {
                    ID = "_imageHolder" + _currentImages,
                    ImageUrl = "data:" + newImageObject.ImageType + ";base64," +
                               Convert.ToBase64String(newImageObject.ImageBytes.ToArray(), 0,
                                   newImageObject.ImageBytes.ToArray().Length),
                    Width = Unit.Pixel(50),
                    Height = Unit.Pixel(50)
                };
                imageButton.Style.Value = @"Padding-Right: 5px; padding-top: 5px;";
                imageButton.Command += imageButton_Command;
                imageButton.CommandArgument = "_imageHolder" + _currentImages;
                imageButton.ToolTip = "Click to remove image";
                imageButton.ViewStateMode = ViewStateMode.Enabled;
                phShowUploadedImages.Controls.Add(imageButton);
            }

            phShowUploadedImages.Visible = true;
        }

        /// <summary>
        /// Turns every ViewState image slot into an ImageObject carrying a new EMailSignatureFile,
        /// built from the file name part of ImageName, its byte length and the typed signature
        /// name. It returns null when hfImages is not a number, which callers read as no images at
        /// all, and an empty list when all slots were removed.
        /// </summary>
        private List<ImageObject> GetImages()
        {
            if (!int.TryParse(hfImages.Value, out _currentImages)) return null;
            List<ImageObject> imageList = new List<ImageObject>();
            // Walks the same inclusive slot range as ShowImages and skips removed slots.
            for (int i = 0; i <= _currentImages; i++)
            {
                if (ViewState["_imageHolder" + i] != null)
                {
                    ImageObject imageObject = ViewState["_imageHolder" + i] as ImageObject;
                    if (imageObject != null)
                    {
                        // ImageName holds the stored file name for images loaded from the service
                        // and the posted file name for fresh uploads. FileInfo.Name takes
                        // just the file name part in both cases.
                        FileInfo imageFileInfo = new FileInfo(imageObject.ImageName);
                        // The true argument and the byte length are passed to the constructor as
                        // given; the file is marked as an image so the service handles it as one.
                        EMailSignatureFile imageFile = new EMailSignatureFile(imageFileInfo.Name, true,
                            imageObject.ImageBytes.Length)
                        {
                            EMailSignatureName = txtSignatureName.Text,
                            EMailSignatureFileName = imageFileInfo.Name,
                            EMailSignatureOriginalFileName = imageObject.ImageName,
                            EMailSignatureFileType = UnifiedSignatureServiceEmailSignatureFileType.ImageFile
                        };
                        // The file record is attached to the ImageObject so callers can upload the
                        // bytes and the record together.
                        imageObject.EMailSignatureFile = imageFile;
                        imageList.Add(imageObject);
                    }
                }
            }
            return imageList;
        }

        /// <summary>
        /// Handles the OnClick event of the btnCreateNewSignature control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnCreateNewSignature_OnClick(object sender, EventArgs e)
        {
            // Guards against the handler being called outside a postback.
            if (!IsPostBack) return;
            try
            {
                //
                //Validate page items and less images because images are kept in session only
                //
                ValidatePage();
                // Saving is refused without a primary key, even if the hidden buttons were
                // bypassed.
                if (_primaryKeyExists == false) throw new Exception("Primary Key is not set. Please update configuration.");
                if (string.IsNullOrWhiteSpace(txtSignatureName.Text) || txtSignatureName.Text == "")
                {
                    throw new Exception("Signature name is empty");
                }
                // The language is matched by code against the reloaded list; no match leaves it
                // null.
                EMailSignatureLanguage language = _languages.Find(lang => lang.EMailSignatueLanguageCode == ddlLanguages.SelectedValue);
                // Images are collected before the signature object exists; their records get the
                // signature id below.
                List<ImageObject> imageObjects = GetImages();
                EMailSignature newSignature = new EMailSignature(txtSignatureName.Text, language, new List<EMailSignatureFile>(), false, chkUsedForNewEmails.Checked, chkUsedForReply.Checked)
                {
                    EMailSignatureAutomaticallyConfigure = chkAutoConfigure.Checked,
                    EMailSignatureEnforcePolicy = chkEnforcePolicy.Checked
                };

                // Groups come from lbGroups, which btnClosePopup_OnClick fills from the popup's
                // chosen list.
                if (lbGroups.Items.Count > 0)
                {
                    List<EMailSignatureGroup> eMailGroups = new List<EMailSignatureGroup>();
                    foreach (ListItem liItem in lbGroups.Items)
                    {
                        EMailSignatureGroup eMailSignatureGroup = new EMailSignatureGroup(liItem.Text)
                        { EMailSignatureId = newSignature.EMailSignatureItemId };
                        eMailGroups.Add(eMailSignatureGroup);
                    }

                    newSignature.EMailSignatureConfigurationGroups = eMailGroups;
                }


                //if image has been selected (i.e. database only supports html)
                if (imageObjects != null)
                {
                    List<EMailSignatureFile> imageFiles = imageObjects.Select(imageObject => imageObject.EMailSignatureFile).ToList();
                    //add dynamic content to signature object                                            
                    foreach (EMailSignatureFile imageFile in imageFiles)
                    {
                        // Each image record receives the new signature's id and language code so
                        // the upload can place it with this signature.
                        imageFile.EMailSignatureId = newSignature.EMailSignatureItemId;
                        imageFile.EMailSignatureLanguageCode = newSignature.EMailSignatureLanguage.EMailSignatueLanguageCode;
                    }
                    //
                    //Add image to the EmailSignatureFile object contained in the EmailSignature object
                    newSignature.EMailSignatureFiles = imageFiles;
                    // File names are normalized on the signature before any upload, so the names
                    // uploaded match the names saved in the definition.
                    newSignature = EMailSignature.NormalizeFileNames(newSignature);
                    //
                    //upload files
                    //
                    foreach (ImageObject imageObject in imageObjects)
                    {
                        string md5Hash;

                        // Each image is uploaded from its ViewState bytes and the returned MD5
                        // hash is stored on its file record.
                        EMailSignatureFileTransferOperationResponse response = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                            .UploadEmailSignatureFile(imageObject.EMailSignatureFile, out md5Hash, new MemoryStream(imageObject.ImageBytes), false, true);
                        imageObject.EMailSignatureFile.EMailSignatureFileMd5Hash = md5Hash;
                        // The transfer result is a text, so success is detected by comparing it
                        // with the description of the Success status; any other text is logged and
                        // stops creation.
                        if (response.EMailSignatureFileTransferOperationResponseResult != UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription())
                        {
                            Logger.Instance.WriteToLogFile("btnCreateNewSignature_OnClick: " + response.EMailSignatureFileTransferOperationResponseResult, EventSeverity.Error);
                            throw new Exception(response.EMailSignatureFileTransferOperationResponseResult);
                        }
                        // The total length grows by each uploaded image's size; for example two
                        // images of 1,000 and 2,500 bytes add 3,500.
                        newSignature.EMailSignatureTotalLength += imageObject.ImageBytes.Length;
                    }
                }

                //publish definition
                UnifiedSignatureServiceOperationResponse response1 = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                    .AddNewEmailSignature(newSignature);
                if (response1.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                {
                    throw new Exception(response1.UnifiedSignatureServiceOperationResponseOperationResult);
                }

                List<EMailSignature> eMailSignatures = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignatures(false);
                // The new id is handed to the design page through the session; the false argument
                // lets the current request finish instead of ending it.
                Session.Add("EmailSignatureToEdit", newSignature.EMailSignatureItemId);
                Response.Redirect("DesignSignature.aspx", false);
            }
            catch (Exception ex)
            {
                // Failures keep the user on the page with the service or validation message, and
                // the images stay in ViewState for another attempt.
                Logger.Instance.WriteException(ex, $"{PageName} - {"btnCreateNewSignature_OnClick: "}");
                lblMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Handles the OnClick event of the btnUploadFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnUploadFile_OnClick(object sender, EventArgs e)
        {
            // ValidatePage runs before the file check so _eMailSignature is loaded for the
            // duplicate test in edit mode.
            if (!IsPostBack) return;

            ValidatePage();

            //
            //Validate only if a file is available
            //
            if (!fuSignatureFile.HasFile) return; // Mono's FileUpload has one posted file (no HasFiles/PostedFiles)

            try
            {
                // The single posted file is wrapped in an array so the loop body handles it like a
                // list.
                foreach (HttpPostedFile item in new[] { fuSignatureFile.PostedFile })
                {
                    //
                    //validate if this is an already uploaded file (in this session)
                    //
                    if (_eMailSignature != null)
                    {
                        // A file already in the edited signature with the same name and byte
                        // length is rejected before any slot is used.
                        if (_eMailSignature.EMailSignatureFiles.Exists(img => img.EMailSignatureFileName == item.FileName && img.EMailSignatureFileLength == item.ContentLength))
                        {
                            throw new Exception(string.Format("{0} is already exist in the current signature files. Upload stopped.", item.FileName));
                        }
                    }
                    //
                    //Parse current images to get current images amount
                    //
                    if (!int.TryParse(hfImages.Value, out _currentImages))
                    {
                        _currentImages = 0;
                    }
                    else
                    {
                        _currentImages++;
                    }
                    //
                    //Read all bytes from uploaded file
                    //
                    byte[] bytes = new byte[item.InputStream.Length];
                    item.InputStream.Read(bytes, 0, bytes.Length);
                    //
                    //Validate if uploaded file is an image
                    //
                    if (!item.IsImage()) throw new Exception("File is not an image");
                    string imageType = item.ContentType;

                    // A fresh upload has no local path, so null is passed for that argument;
                    // GetImages later builds the file record from the name.
                    ImageObject imageObject = new ImageObject(item.FileName, imageType, null, bytes);
                    // The slot is stored and hfImages advanced before the button is built,
                    // matching the key used by ShowImages on the next postback.
                    ViewState["_imageHolder" + _currentImages] = imageObject;
                    hfImages.Value = Convert.ToString(_currentImages);
                    // The thumbnail is added now because Page_Load ran ShowImages before this slot
                    // existed; later postbacks recreate it at 50 pixels through ShowImages.
                    ImageButton imageButton = new ImageButton
                    {
                        ID = "_imageHolder" + _currentImages,
                        ImageUrl = "data:" + imageObject.ImageType + ";base64," +
                                   Convert.ToBase64String(imageObject.ImageBytes.ToArray(), 0,
                                       imageObject.ImageBytes.ToArray().Length),
                        Width = Unit.Pixel(70),
                        Height = Unit.Pixel(70)
                    };
                    imageButton.Style.Value = @"Padding-Right: 5px; padding-top: 5px;";
                    imageButton.Command += imageButton_Command;
                    imageButton.CommandArgument = "_imageHolder" + _currentImages;
                    imageButton.ToolTip = "Click To Remove image";
                    imageButton.ViewStateMode = ViewStateMode.Enabled;
                    phShowUploadedImages.Controls.Add(imageButton);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"{PageName} - {"btnUploadFile_OnClick: "}");
                lblMessage.Text = ex.Message;
            }
        }


        /// <summary>
        /// Removes the clicked image's ViewState slot and its button; hfImages is not lowered, so
        /// the slot becomes a gap that the index loops skip.
        /// </summary>
        private void imageButton_Command(object sender, CommandEventArgs e)
        {
            if (!IsPostBack) return;
            // The CommandArgument is the ViewState key, so only this image is dropped and the
            // others keep their slots.
            ViewState.Remove(e.CommandArgument.ToString());
            if (sender != null) phShowUploadedImages.Controls.Remove((ImageButton)sender);
        }

        /// <summary>
        /// Handles the OnClick event of the btnUpdateExistingSignature control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnUpdateExistingSignature_OnClick(object sender, EventArgs e)
        {
            // Applies the form to the loaded signature: uploads images that are not yet part of
            // it, copies the checkbox values and groups, saves through the service, then redirects
            // according to the clicked button.
            if (!IsPostBack) return;
            try
            {
                if (hfSignature.Value == null) return;
                // ValidatePage reloads _eMailSignature from the id in the session or hidden field;
                // this handler relies on it being non-null.
                ValidatePage();
                if (_primaryKeyExists == false) throw new Exception("Primary Key is not set. Please update configuration.");
                // Images loaded from the signature during populate are in ViewState too; the check
                // inside the loop skips any whose name and size already match a stored file.
                List<ImageObject> imageByteProp = GetImages();
                List<EMailSignatureFile> signatureFilesList = _eMailSignature.EMailSignatureFiles;
                if (imageByteProp != null)
                {
                    foreach (ImageObject image in imageByteProp)
                    {
                        if (_eMailSignature.EMailSignatureFiles.Exists(img =>
                            img.EMailSignatureFileName == image.ImageName &&
                            img.EMailSignatureFileLength == image.ImageBytes.Length)) continue;
                        // New image records take the existing signature's name, id and language
                        // code before their upload.
                        image.EMailSignatureFile.EMailSignatureName = _eMailSignature.EMailSignatureName;
                        image.EMailSignatureFile.EMailSignatureId = _eMailSignature.EMailSignatureItemId;
                        image.EMailSignatureFile.EMailSignatureLanguageCode = _eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode;
                        // Each new record is appended and the file names are normalized before its
                        // upload, so the uploaded name matches the name saved on the signature.
                        signatureFilesList.Add(image.EMailSignatureFile);
                        _eMailSignature = EMailSignature.NormalizeFileNames(_eMailSignature);
                        string md5Hash;

                        EMailSignatureFileTransferOperationResponse response = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                            .UploadEmailSignatureFile(image.EMailSignatureFile, out md5Hash, new MemoryStream(image.ImageBytes), false, true);
                        image.EMailSignatureFile.EMailSignatureFileMd5Hash = md5Hash;
                        // As in creation, success is recognised by comparing the result text with
                        // the Success status description; a failure aborts the update before any
                        // flag is saved.
                        if (response.EMailSignatureFileTransferOperationResponseResult != UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription())
                        {
                            Logger.Instance.WriteToLogFile("btnUpdateExistingSignature_OnClick: " + response.EMailSignatureFileTransferOperationResponseResult, EventSeverity.Error);
                            throw new Exception(response.EMailSignatureFileTransferOperationResponseResult);
                        }
                    }
                    //add dynamic content to signature object                                            
                    _eMailSignature.EMailSignatureFiles = signatureFilesList;
                }

                // Checkbox values overwrite the reloaded signature's flags, so the form is the
                // source of truth on save.
                _eMailSignature.EMailSignatureConfigureForReplyForward = chkUsedForReply.Checked;
                _eMailSignature.EMailSignatureConfigureForNewEmails = chkUsedForNewEmails.Checked;
                _eMailSignature.EMailSignatureIsPublished = chkPublished.Checked;
                _eMailSignature.EMailSignatureAutomaticallyConfigure = chkAutoConfigure.Checked;
                _eMailSignature.EMailSignatureEnforcePolicy = chkEnforcePolicy.Checked;
                // Groups are replaced rather than merged; an empty lbGroups saves the signature
                // with no groups.
                _eMailSignature.EMailSignatureConfigurationGroups.Clear();
                foreach (ListItem liItem in lbGroups.Items)
                {
                    _eMailSignature.EMailSignatureConfigurationGroups.Add(new EMailSignatureGroup(liItem.Text)
                    { EMailSignatureId = _eMailSignature.EMailSignatureItemId });
                }
                if (_eMailSignature.EMailSignatureUserHtml != null)
                {
                    _eMailSignature.EMailSignatureIsPublished = chkPublished.Checked;
                }

                UnifiedSignatureServiceOperationResponse response1 = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions
                    .UpdateEmailSignature(_eMailSignature);
                if (response1.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                {
                    throw new Exception(response1.UnifiedSignatureServiceOperationResponseOperationResult);
                }

                // The id is put back into the session for the page the user goes to next.
                Session.Add("SignatureId", hfSignature.Value);

                // The clicked button's CommandArgument picks the target: "Design" opens the
                // designer for this signature, "SaveChanges" returns to the details list, and any
                // other value stays on this page.
                switch (((Button)sender).CommandArgument)
                {
                    case "Design":
                        Session.Add("EmailSignatureToEdit", hfSignature.Value);
                        Response.Redirect("DesignSignature.aspx", false);
                        break;
                    case "SaveChanges":
                        Response.Redirect(SiteUrls.SignatureDetailsUrl, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"{PageName} - {"btnUpdateExistingSignature_OnClick: "}");
                lblMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Handles the OnClick event of the btnBackToSignaturesList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnBackToSignaturesList_OnClick(object sender, EventArgs e)
        {
            Response.Redirect(SiteUrls.SignatureDetailsUrl, false);
        }

        /// <summary>
        /// Handles the OnClick event of the btnBackToSignatureDetails control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void btnBackToSignatureDetails_OnClick(object sender, EventArgs e)
        {
            Response.Redirect(SiteUrls.SignatureDetailsUrl, false);
        }

        //
        // BEGIN POPUP
        //
        protected void btnShowADGroups_OnClick(object sender, EventArgs e)
        {
            // Opens the group search popup; the other popup handlers also call Show when they must
            // keep it open after their postback.
            ModalPopupExtender.Show();
        }

        /// <summary>
        /// Adds the clicked group to the top of the chosen list; Contains compares against a new
        /// ListItem built from the command argument, so a group already chosen is not added twice.
        /// </summary>
        protected void lbAddToGroup_OnClick(object sender, EventArgs e)
        {
            ModalPopupExtender.Show();
            LinkButton lbAddGroup = sender as LinkButton;
            if (lbAddGroup != null)
            {
                if (!lbChosenGroups.Items.Contains(new ListItem(lbAddGroup.CommandArgument)))
                {
                    lbChosenGroups.Items.Insert(0, lbAddGroup.CommandArgument);
                }
            }
        }

        protected void btnRemoveGroups_OnClick(object sender, EventArgs e)
        {
            // Items are collected first and removed afterwards because removing from the list box
            // collection while enumerating it would throw.
            List<ListItem> itemsToRemove = new List<ListItem>();
            Button removeGroup = sender as Button;
            // The "RemoveAll" argument clears the whole chosen list; any other button removes only
            // the selected items.
            if (removeGroup != null && string.Equals(removeGroup.CommandArgument, "RemoveAll"))
            {
                itemsToRemove.AddRange((from ListItem liItems in lbChosenGroups.Items select liItems));
            }
            else
            {
                itemsToRemove.AddRange(from ListItem liItems in lbChosenGroups.Items where liItems.Selected select liItems);
            }
            foreach (ListItem item in itemsToRemove)
            {
                lbChosenGroups.Items.Remove(item);
            }
        }

        protected void btnSearchGroup_OnClick(object sender, EventArgs e)
        {
            Button btnSearch = sender as Button;
            if (btnSearch == null) return;
            // An empty CommandArgument means a search, run only for terms up to 255 characters; a
            // button with an argument, or a longer term, clears the search and both grids.
            if (string.IsNullOrEmpty(btnSearch.CommandArgument) && (txtGroupSearch.Text.Length <= 255))
            {
                string searchTerms = "*";
                // The term is lowercased and wrapped in wildcards, so "Sales" becomes "*sales*";
                // an empty box searches with "*" alone.
                if (!string.IsNullOrEmpty(txtGroupSearch.Text)) searchTerms = $"*{txtGroupSearch.Text.ToLower()}*";
                // The term is kept in the session so grid paging can repeat the same search.
                Session["hfGroupSearch"] = searchTerms;
                List<EMailSignatureGroup> groups = AdGroupsManager.GetEMailSignatureGroups(searchTerms);
                BindMembersGrid(new List<EMailSignatureGroupMember>());
                BindGroupsGrid(groups);
            }
            else
            {
                Session.Remove("hfGroupSearch");
                txtGroupSearch.Text = string.Empty;
                BindMembersGrid(new List<EMailSignatureGroupMember>());
                BindGroupsGrid();
            }
        }

        /// <summary>
        /// Binds the groups grid from a one-column table of group account names; a null list binds
        /// an empty grid.
        /// </summary>
        private void BindGroupsGrid(List<EMailSignatureGroup> adGroups = null)
        {
            var lstAdGroups = (adGroups ?? new List<EMailSignatureGroup>());
            using (DataTable gridSource = new DataTable())
            {
                gridSource.Columns.AddRange(new[]
                {
                    new DataColumn("ADGroupName", typeof(string))
                });
                foreach (EMailSignatureGroup grp in lstAdGroups)
                {
                    DataRow dr = gridSource.Rows.Add(grp.EMailSignatureGroupSamAccountName);
                }
                gvADGroups.DataSource = gridSource;
            }
            gvADGroups.DataBind();
        }

        /// <summary>
        /// Paging repeats the search with the stored term and binds the new page; an empty stored
        /// term leaves the grid unchanged.
        /// </summary>
        protected void gvADGroups_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (string.IsNullOrEmpty(Session["hfGroupSearch"].ToString())) return;
            List<EMailSignatureGroup> lstAdGroups = AdGroupsManager.GetEMailSignatureGroups(Session["hfGroupSearch"].ToString());
            gvADGroups.PageIndex = e.NewPageIndex;
            BindGroupsGrid(lstAdGroups);
        }

        /// <summary>
        /// Looks the group up again by its account name and keeps the entry whose account name
        /// matches the command argument exactly, then shows its members.
        /// </summary>
        protected void lbShowMembers_OnClick(object sender, EventArgs e)
        {
            LinkButton lbGroupMembers = sender as LinkButton;
            ValidatePage();
            if (lbGroupMembers == null) return;
            EMailSignatureGroup adGroup = AdGroupsManager.GetEMailSignatureGroups(lbGroupMembers.CommandArgument)
                .Find(grp => string.Equals(grp.EMailSignatureGroupSamAccountName, lbGroupMembers.CommandArgument));
            List<EMailSignatureGroupMember> members = adGroup.EMailSignatureGroupMembers;
            BindMembersGrid(members);
        }

        /// <summary>
        /// The members were saved in ViewState by BindMembersGrid only when there was more than one
        /// page, which is the only case in which paging can be raised.
        /// </summary>
        protected void gvGroupMembers_OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvGroupMembers.PageIndex = e.NewPageIndex;
            List<EMailSignatureGroupMember> m = ViewState["members"] as List<EMailSignatureGroupMember>;
            BindMembersGrid(m);
        }

        /// <summary>
        /// Binds the member names and sets the summary label, which uses plural words only above
        /// one; for example 3 gives "Group Members: 3 Users" and 0 gives "Group Member: 0 User".
        /// </summary>
        private void BindMembersGrid(List<EMailSignatureGroupMember> members)
        {
            lblGroupMembers.Text = $@"Group {(members.Count > 1 ? "Members" : "Member")}: {members.Count} {(members.Count > 1 ? "Users" : "User")}";
            using (DataTable gridSource = new DataTable())
            {
                gridSource.Columns.AddRange(new[]
                {
                    new DataColumn("FullName", typeof(string))
                });
                foreach (var member in members)
                {
                    DataRow dtRow = gridSource.Rows.Add(member.EMailSignatureGroupMemberName);
                }
                gvGroupMembers.DataSource = gridSource;
            }
            gvGroupMembers.DataBind();
            // Keeping the list only when paging is possible keeps single-page member lists out of
            // ViewState.
            if (gvGroupMembers.PageCount > 1) ViewState["members"] = members;
        }

        /// <summary>
        /// Hides the popup and rebuilds lbGroups from the chosen list, skipping duplicates;
        /// lbGroups is the list the create and update handlers save.
        /// </summary>
        protected void btnClosePopup_OnClick(object sender, EventArgs e)
        {
            ModalPopupExtender.Hide();
            lbGroups.Items.Clear();  //Clear and rebind from the chosen box
            foreach (ListItem chosenItem in lbChosenGroups.Items)
            {
                if (!lbGroups.Items.Contains(chosenItem))
                {
                    lbGroups.Items.Add(chosenItem);
                }
            }
        }
        //
        // END POPUP
        //

    }
}
