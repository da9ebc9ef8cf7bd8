/*
 * Lists the image files of a stored signature for display. Page_Load calls PopulatePage, which
 * first has ValidatePage load the signature from the id in session key "EmailSignatureToEdit".
 * PopulatePage then collects each image file entry with its public URL and local path, and reads
 * every image back into a base64 data URI stored on its ImageObject. Page_Load binds _images to
 * lvImages whatever happened, so a failure shows an empty or partial list with the message in
 * lblError.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web.UI;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Portal.Models;
using LordeTro.Shared.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace LordeTro.UnifiedSignature.Portal.Pages.Signatures
{
    public partial class LoadImage : BasePage
    {
        private const string PageName = "LoadImage - {0}";
        private EMailSignature _eMailSignature;
        /// <summary>
        /// Filled by PopulatePage and bound to lvImages once it returns; it starts empty on each
        /// request because ASP.NET creates a new page object per request.
        /// </summary>
        private readonly List<ImageObject> _images = new List<ImageObject>();

        /// <summary>
        /// There is no try here. PopulatePage catches and logs its own errors, including a
        /// missing signature.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.PopulatePage();

            this.lvImages.DataSource = _images;
            this.lvImages.DataBind();

        }

        private void PopulatePage()
        {
            // ValidatePage handles its own errors, so a bad session id only leaves _eMailSignature
            // unset, and the check below reports that.
            this.ValidatePage();

            try
            {
                if (_eMailSignature == null) throw new Exception("EmailSignature has no data");
                // pnlNoImages is shown only when the signature has no files at all; if it has
                // files but none are images, the loop adds nothing and the panel stays hidden.
                if (_eMailSignature.EMailSignatureFiles.Count <= 0)
                {
                    //if there are no files we show the
                    //panel with message that no image files
                    //were found on the signature
                    this.pnlNoImages.Visible = true;
                    return;
                }

                // Entries are sorted by file type and only image files are kept.
                foreach (var eMailSignatureFile in _eMailSignature.EMailSignatureFiles.OrderBy(emsf => emsf.EMailSignatureFileType))
                {
                    if (eMailSignatureFile.EMailSignatureFileType != UnifiedSignatureServiceEmailSignatureFileType.ImageFile) continue;

                    var emailSignatureFolderName = String.Format("{0}_{1}", eMailSignatureFile.EMailSignatureName,
                        eMailSignatureFile.EMailSignatureLanguageCode);

                    if (Request.ApplicationPath == null) throw new Exception("Request.Application is null");

                    var nullableUrl = Request.Url.Scheme + "://" + Request.Url.Authority +
                                      Request.ApplicationPath.TrimEnd(new[] { '/' }) + "/Signatures/" +
                                      emailSignatureFolderName + "/" + emailSignatureFolderName + "/" +
                                      eMailSignatureFile.EMailSignatureFileName;

                    var localFullName = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient
                        .UnifiedSignatureClientActions.GetLocalEmailSignatureFileFullName(eMailSignatureFile);

                    // A missing file ends the method: images already added stay in _images, but
                    // the second loop, which fills their data URIs, is skipped.
                    if (!File.Exists(localFullName))
                        throw new Exception(String.Format("The file {0} was not found", localFullName));

                    var extension = Path.GetExtension(localFullName);

                    _images.Add(new ImageObject(eMailSignatureFile.EMailSignatureFileName, extension, localFullName, null, null, null, nullableUrl));

                }

                foreach (var imageObject in _images)
                {
                    string imageBase64;

                    var imageStream = String.Empty;

                    // The extension is matched case-insensitively. Any other extension, ".jpeg"
                    // included, leaves the prefix empty, so ImageStream holds bare base64.
                    switch (imageObject.ImageType.ToLower())
                    {
                        case ".jpg":imageStream = "data:image/jpg;base64,";
                            break;
                        case ".png": imageStream = "data:image/png;base64,";
                            break;
                        case ".gif": imageStream = "data:image/gif;base64,";
                            break;
                    }

                    using (var m = new MemoryStream())
                    {
                        // Image.FromFile keeps the file open until disposed; saving in RawFormat
                        // writes the image in its own format into memory.
                        using (var imageToSave = Image.FromFile(imageObject.ImageLocalLocation))
                        {
                            imageToSave.Save(m, imageToSave.RawFormat);
                        }
                        imageBase64 = Convert.ToBase64String(m.ToArray());
                    }

                    imageStream += imageBase64;

                    imageObject.ImageStream = imageStream;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, String.Format("{0} - {1}", PageName, "PopulatePage: "));
                this.lblError.Text = ex.Message;
            }
            
        }

        private void ValidatePage()
        {
            try
            {
                var eMailSignatureId = Session["EmailSignatureToEdit"];

                if (eMailSignatureId == null) throw new Exception("SignatureID Sessions is null");

                Guid signatureGuid;

                var wasParsed = Guid.TryParse(eMailSignatureId.ToString(), out signatureGuid);

                if (!wasParsed) throw new Exception("SignatureID Guid is invalid");

                _eMailSignature = UnifiedSignatureServicePortal.Instance.UnifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignature(signatureGuid, false);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, String.Format("{0} - {1}", PageName, "ValidatePage: "));
                // On failure, a script is registered to run when the form is submitted, and
                // PopulatePage then reports the signature as missing.
                Page.ClientScript.RegisterOnSubmitStatement(typeof(Page), "closePage", "window.onunload = CloseWindow();");
            }
        }
    }
}
