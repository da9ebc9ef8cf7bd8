/*
 * Turns signature HTML into a saved, VML-ready HTML file with an image folder and a filelist.xml,
 * and adds exception types and extension helpers for data-source user attributes.
 * SaveEmailSignatureVml loads templates into static fields and swaps the html and head tags. It
 * then hands the content to UpdateHtmlImageInformation, which points img sources at a URL prefix,
 * or copies local images and rebuilds their tags from the image template, recording each copy in a
 * shared list. SetFileList reads that list to write filelist.xml beside the images. The local-path
 * rewrite relies on the static fields SaveEmailSignatureVml sets, so that method must run first.
 * Signature methods log failures and return null, false or empty, while ExtractPrimaryKey and the
 * two string converters log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.HtmlParser;
using LordeTro.Signatures.Common.Models;
using LordeTro.Signatures.Common.Properties;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// Static class with static state: the fields below are shared by every caller and are reset
    /// only at the start of each SaveEmailSignatureVml call.
    /// </summary>
    public static class EMailSignatureConfigurator
    {
        #region Fields
        /// <summary>
        /// Replacement text for the opening html tag, loaded from resources on each VML save.
        /// </summary>
        private static string _emailSignatureHtmlTags;
        /// <summary>
        /// Replacement text for the opening head tag, loaded from resources on each VML save.
        /// </summary>
        private static string _emailSignatureHeadTags;
        /// <summary>
        /// Markup template with {{{...}}} placeholders that SetEmailSignatureImageElement fills for
        /// each rewritten local image; it stays null until SaveEmailSignatureVml has run.
        /// </summary>
        private static string _emailSignatureImageTemplate;
        /// <summary>
        /// Images copied during the current VML save, keyed by their resolved source path;
        /// SetFileList turns them into filelist.xml entries. While it is null, the local-path
        /// branch of UpdateHtmlImageInformation throws on first use, and that method then returns
        /// null.
        /// </summary>
        private static List<EMailSignatureImageItem> _emailSignatureImageItems;
        #endregion

        #region Public methods
        /// <summary>
        /// Returns the transformed HTML, whether or not it is written to disk, or null on any
        /// failure. The images path is optional: with none, image sources are left as they are and
        /// no file list entries are added.
        /// </summary>
        public static string SaveEmailSignatureVml(string emailSignatureHtmlContent, string emailSignatureHtmlPath,
            string emailSignatureImagesPath, string emailSignatureFileName, bool generateFile = true, bool forWebBrowserControlPreview = false)
        {
            try
            {
                // Works on a local copy because the content goes through several Replace passes
                // before it is returned.
                string temp = emailSignatureHtmlContent;

                if (!Directory.Exists(emailSignatureHtmlPath))
                {
                    Directory.CreateDirectory(emailSignatureHtmlPath);
                }

                // Only created when given, because an empty images path means image rewriting is
                // skipped.
                if (!string.IsNullOrEmpty(emailSignatureImagesPath))
                {
                    if (!Directory.Exists(emailSignatureImagesPath))
                    {
                        Directory.CreateDirectory(emailSignatureImagesPath);
                    }
                }

                // Get templates
                _emailSignatureHtmlTags = Resources.htmlTags;
                _emailSignatureHeadTags = Resources.headTags;
                // The preview flag picks the image template, so the same content can render in an
                // embedded browser preview instead of the mail client.
                _emailSignatureImageTemplate = !forWebBrowserControlPreview ? Resources.ImageTemplate : Resources.WebBrowserControlImageTemplate;
                // Modify HTML element of the signature content
                temp = temp.Replace("<html>", _emailSignatureHtmlTags);

                // Replace the HEAD element with the required head tags.
                temp = temp.Replace("<head>", _emailSignatureHeadTags);

                // Update image information as required for VML attributes and nodes.
                _emailSignatureImageItems = new List<EMailSignatureImageItem>();

                // The image list must be emptied just before this call, because the rewrite
                // appends to it and SetFileList reads it afterwards. A null result makes the next
                // Replace throw, and the catch below then returns null.
                temp = UpdateEmailSignatureImageInformation(temp, emailSignatureImagesPath);

                // Replace the filename placeholder
                temp = temp.Replace("{{{FileName}}}", Path.GetFileNameWithoutExtension(emailSignatureFileName));

                // Generate file list
                SetFileList(emailSignatureFileName, emailSignatureImagesPath, _emailSignatureImageItems);

                // With generateFile false, filelist.xml and the copied images are still produced;
                // only the HTML file itself is skipped.
                if (generateFile)
                {
                    // Write out the HTML file to the destination folder
                    File.WriteAllText(Path.Combine(emailSignatureHtmlPath, emailSignatureFileName), temp, Encoding.Unicode);
                }


                return temp;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SaveEmailSignatureVml: ", EventSeverity.Error);

                // Callers must treat null as failure; the exception itself is only logged.
                return null;
            }
        }

        /// <summary>
        /// Writes the content unchanged as UTF-16 and returns true, or false after logging any
        /// exception. Unlike the VML variant, the images path is required here: a null or empty
        /// value makes CreateDirectory throw, so the method returns false.
        /// </summary>
        public static bool SaveEmailSignatureHtml(string emailSignatureHtmlContent, string emailSignatureHtmlPath,
            string emailSignatureImagesPath, string emailSignatureFileName)
        {
            try
            {
                if (!Directory.Exists(emailSignatureHtmlPath))
                {
                    Directory.CreateDirectory(emailSignatureHtmlPath);
                }

                if (!Directory.Exists(emailSignatureImagesPath))
                {
                    Directory.CreateDirectory(emailSignatureImagesPath);
                }

                // Write out the HTML file to the destination folder
                File.WriteAllText(Path.Combine(emailSignatureHtmlPath, emailSignatureFileName), emailSignatureHtmlContent, Encoding.Unicode);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SaveEmailSignatureHtml: ", EventSeverity.Error);
                
                return false;
            }
        }

        /// <summary>
        /// Public entry to the img rewrite with comment skipping on. For local paths it relies on
        /// SaveEmailSignatureVml having set the shared image list and template, and it returns null
        /// on failure.
        /// </summary>
        public static string UpdateEmailSignatureImageInformation(string emailSignatureHtmlContent, string newImageLocation)
        {
            try
            {
                string updatedContent = UpdateHtmlImageInformation(emailSignatureHtmlContent, newImageLocation, "img", true);

                return updatedContent;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UpdateEmailSignatureImageInformation: ", EventSeverity.Error);

                return null;
            }
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Two modes, chosen by newImagePath. A URL prefix rewrites src values in place. A folder
        /// path copies each resolvable local or matching image into that folder and swaps the whole
        /// tag for the template output. Empty content throws and is logged, so the caller receives
        /// null.
        /// </summary>
        private static string UpdateHtmlImageInformation(string emailSignatureHtmlContent, string newImagePath,
            string imageHtmlTag, bool skipComments = true)
        {
            // Declared outside the loops so it can serve as the out target of ParseNext on every
            // iteration.
            HtmlTag imgtag;

            try
            {
                // Copy the parameter received to a local variable as we will be modifying it.
                string html = emailSignatureHtmlContent;

                // Check if data is provided.
                if (String.IsNullOrEmpty(html))
                {
                    // Caught by this method's own catch, so the caller sees null, not this
                    // exception.
                    throw new Exception("Email Signature Body cannot be null or empty.");
                }

                // Instantiate parser object
                var parser = new HtmlParser(html);

                // Check if new image location is provided.
                if (string.IsNullOrEmpty(newImagePath))
                {
                    // No target location means nothing to rewrite; the content comes back
                    // unchanged and the image list stays empty.
                    return html;
                }
                
                // If image location is a URL then set the URL as the source.
                if ((newImagePath.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)) ||
                    (newImagePath.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Reset parser
                    parser.Reset(html);
                    // Holds every src already handled. Replace rewrites all occurrences at once,
                    // and the new URI contains the old one, so a second pass over a repeated src
                    // would prepend the prefix again.
                    var rewrittenImageUris = new HashSet<string>();

                    // Now parse and get relevant images.
                    while (parser.ParseNext(imageHtmlTag, out imgtag, skipComments: skipComments))
                    {
                        // Local variables
                        string oldImageUri;

                        // Check if performing operation is required.
                        if ((imgtag != null) && imgtag.Attributes.TryGetValue("src", out oldImageUri))
                        {
                            // HashSet.Add returns false for a src seen before, which skips the
                            // repeat.
                            if ((!string.IsNullOrEmpty(oldImageUri)) && rewrittenImageUris.Add(oldImageUri))
                            {
                                if ((!oldImageUri.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)) &&
                                    (!oldImageUri.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    string newImageUri = string.Format("{0}/{1}", newImagePath,
                                        oldImageUri.Replace('\\', '/'));
                                    html = html.Replace(oldImageUri, newImageUri);
                                }
                                else
                                {
                                    string imageName = oldImageUri.Substring(oldImageUri.LastIndexOf('/') + 1);
                                    html = html.Replace(oldImageUri, string.Format("{0}/{1}", newImagePath, imageName));
                                }
                            }
                        }
                    }
                }
                else
                {
                    parser.Reset(html);
                    while (parser.ParseNext(imageHtmlTag, out imgtag, skipComments: skipComments))
                    {
                        // Local variables
                        var directoryInformation = new DirectoryInfo(newImagePath);
                        string href;
                        string imageHrefUri;
                        string imageHrefTitle;
                        string imageDimensions;
                        string emailSignatureImage;

                        // Check if performing operation is required.
                        string imageUri;
                        // Tags without a src, or with an empty one, are left untouched. The three
                        // branches below resolve the source to a full local path in href, and skip
                        // the tag if no existing file is found.
                        if ((imgtag != null) && imgtag.Attributes.TryGetValue("src", out imageUri))
                        {
                            if ((!string.IsNullOrEmpty(imageUri)))
                            {
                                // Check to require to if image is in local path or hosted path.
                                if ((imageUri.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)) ||
                                    (imageUri.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    // A remote src can only be served from the target folder. If
                                    // that folder does not exist, the whole rewrite fails and
                                    // returns null.
                                    if (!directoryInformation.Exists)
                                    {
                                        throw new Exception("Image Files in the HTML body are pointing to a non-local location and the local files path provided was not found.");
                                    }

                                    // Takes the text after the last slash as the file name and
                                    // looks for it in the target folder; the tag is skipped if the
                                    // file is absent.
                                    string imageName = imageUri.Substring(imageUri.LastIndexOf('/') + 1);
                                    FileInfo fileInformation = new FileInfo(Path.Combine(directoryInformation.FullName, imageName));
                                    if (!fileInformation.Exists)
                                    {
                                        continue;
                                    }

                                    href = fileInformation.FullName;
                                }
                                else if (imageUri.StartsWith("file://", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    href = new Uri(imageUri).LocalPath;
                                    if (string.IsNullOrEmpty(href))
                                    {
                                        continue;
                                    }

                                    if (!File.Exists(href))
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Any other src is treated as a path; a relative one resolves
                                    // against the process's current directory.
                                    href = new FileInfo(imageUri).FullName;
                                    if ((string.IsNullOrEmpty(href)) ||
                                        (!File.Exists(href)))
                                    {
                                        continue;
                                    }
                                }

                                // Processes the image information.
                                if (!_emailSignatureImageItems.Exists(item => item.EmailSignatureImageItemOldUri == href))
                                {
                                    string fileName = new FileInfo(href).Name;
                                    imageHrefTitle = Path.GetFileNameWithoutExtension(href);
                                    // The new reference is relative to the HTML file: with target
                                    // folder "C:\Sigs\Mine_files" and source "D:\art\logo.png", it
                                    // becomes "Mine_files\logo.png", and the title becomes "logo".
                                    imageHrefUri = string.Format("{0}\\{1}", directoryInformation.Name, fileName);
                                    string filePath = Path.Combine(newImagePath, fileName); 
                                    var fileInformation = new FileInfo(filePath);
                                    // A file already in the target folder under that name is kept
                                    // rather than overwritten, so two sources with the same file
                                    // name both point to the first copy.
                                    if (!fileInformation.Exists)
                                    {
                                        // Copy the image to the new path.
                                        File.Copy(href, filePath, true);
                                    }

                                    // Recording the source path here lets a later img with the
                                    // same source reuse this entry and not copy again. It also
                                    // gives SetFileList one entry per distinct source.
                                    _emailSignatureImageItems.Add(new EMailSignatureImageItem(href, imageHrefUri, imageHrefTitle, fileName));
                                }
                                else
                                {
                                    // Repeated source: reuses the reference and title stored for
                                    // its first occurrence.
                                    imageHrefUri = _emailSignatureImageItems.Find(item => item.EmailSignatureImageItemOldUri == href).EmailSignatureImageItemNewUri;
                                    imageHrefTitle = _emailSignatureImageItems.Find(item => item.EmailSignatureImageItemOldUri == href).EmailSignatureImageItemNewTitle;
                                }

                                // Retrieve Image Attributes
                                string htmlImageStyle = string.Empty;
                                // The original style is kept, so the template can copy it into
                                // both its HTML and VML parts.
                                if (imgtag.Attributes.ContainsKey("style"))
                                {
                                    htmlImageStyle = imgtag.Attributes["style"];
                                }

                                // Compute Image Dimensions based on the style (if required), so that the image can be sized per details available.
                                imageDimensions = string.Empty;
                                // Lowercased and split on semicolons. Only declarations that start
                                // with "width:" or "height:" after trimming are read, and the
                                // first run of digits is taken: "width: 120px; height: 40.5px"
                                // gives 120 and 40.
                                string[] imageStyles = htmlImageStyle.ToLower().Split(';');
                                int imageWidth = -1;
                                int imageHeight = -1;
                                foreach (string strLine in imageStyles)
                                {
                                    if (strLine.Trim().StartsWith("width:"))
                                    {
                                        Match match = System.Text.RegularExpressions.Regex.Match(strLine, @"\d+");
                                        if (match.Success)
                                        {
                                            imageWidth = Convert.ToInt32(match.Value);
                                        }
                                    }
                                    else if (strLine.Trim().StartsWith("height:"))
                                    {

                                        Match match = System.Text.RegularExpressions.Regex.Match(strLine, @"\d+");
                                        if (match.Success)
                                        {
                                            imageHeight = Convert.ToInt32(match.Value);
                                        }
                                    }
                                }
                                // Both values are needed. With only one of them, imageDimensions
                                // stays empty and the template gets no size.
                                if ((imageWidth > -1) && (imageHeight > -1))
                                {
                                    imageDimensions = string.Format("width={0} height={1}", imageWidth, imageHeight);
                                }

                                // Replace exiting image with updated image for HTML.
                                emailSignatureImage = SetEmailSignatureImageElement(imageHrefUri, imageHrefTitle,
                                    emailSignatureImageStyle: htmlImageStyle,
                                    imageDimensions: imageDimensions);
                                string id = string.Empty;
                                if (imgtag.Attributes.ContainsKey("id"))
                                {
                                    id = imgtag.Attributes["id"];
                                }
                                // An img whose id equals this literal keeps its tag, and only its
                                // src text is swapped for the relative reference. Every other tag
                                // is replaced by the template output, and because Replace is used,
                                // each identical copy of that tag text is replaced too.
                                html = id == "U-BTech" ? html.Replace(imageUri, imageHrefUri) : html.Replace(imgtag.StringValue, emailSignatureImage);
                            }
                        }
                    }
                }

                return html;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UpdateHtmlImageInformation: ", EventSeverity.Error);

                return null;
            }
        }

        /// <summary>
        /// Fills the image template's placeholders. The shape id slot receives the image title. For
        /// style "width:120px;" the HTML part gets "style='width:120px;'", and the VML part gets
        /// the same style followed by the two fixed VML settings. With no style, both slots are
        /// emptied.
        /// </summary>
        private static string SetEmailSignatureImageElement(string emailSignatureImageName, string emailSignatureImageShapeId,
            string emailSignatureImageStyle, string imageDimensions = "")
        {
            try
            {
                return _emailSignatureImageTemplate
                   .Replace("{{{ImageDimensions}}}", imageDimensions)
                   .Replace("{{{ShapeId}}}", emailSignatureImageShapeId)
                   .Replace("{{{ImageName}}}", emailSignatureImageName)
                   .Replace("{{{StyleHTML}}}",
                       !string.IsNullOrEmpty(emailSignatureImageStyle) ? string.Format("style='{0}'", emailSignatureImageStyle) : string.Empty)
                   .Replace("{{{StyleVML}}}",
                       !string.IsNullOrEmpty(emailSignatureImageStyle) ? string.Format("style='{0} visibility:visible; mso-wrap-style:square;'", emailSignatureImageStyle) : string.Empty);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SetEmailSignatureImageElement: ", EventSeverity.Error);

                // An empty string here would be swapped in for the img tag by the caller, so the
                // image would vanish from the output.
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds filelist.xml from the resource template and writes it, as UTF-16, into the images
        /// folder. Errors are logged and swallowed, so a VML save still returns its HTML when this
        /// step fails.
        /// </summary>
        private static void SetFileList(string filename, string folder, List<EMailSignatureImageItem> images)
        {
            try
            {
                string fileListContent = Resources.filelist;

                if (string.IsNullOrEmpty(fileListContent))
                {
                    throw new Exception("Could not read the required data from the filelist.xml template.");
                }

                // Each entry is inserted just before the last carriage return, so it lands above
                // the template's final line. The inserted newline begins with that same carriage
                // return in Windows output, so the next entry goes after it and the list keeps its
                // order. A template with no carriage return makes Insert throw, and the catch logs
                // it.
                foreach (EMailSignatureImageItem item in images)
                {
                    // Add the image to the File List whilst maintaining valid XML format.
                    var lastPosition = fileListContent.LastIndexOf("\r", StringComparison.Ordinal);
                    fileListContent = fileListContent.Insert(lastPosition, Environment.NewLine + "  <o:File HRef=\"" + item.EmailSignatureImageItemNewFileName + "\" />");
                }
                
                // Replace the filename placeholder
                fileListContent = fileListContent.Replace("{{{FileName}}}", filename);

                // Now save the updated content to the file in the target folder.
                File.WriteAllText(Path.Combine(folder, "filelist.xml"), fileListContent, Encoding.Unicode);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SetFileList: ", EventSeverity.Error);
            }
        }
        #endregion
    }

    #region DataSource Exceptions
    /// <summary>
    /// Each exception below overrides Message with fixed text, so no message is passed to the base
    /// constructor.
    /// </summary>
    public sealed class DataSourceProviderNotConnectedException : Exception
    {

        public DataSourceProviderNotConnectedException() { }

        public override string Message
        {
            get
            {
                return "Cannot perform without a successful connection being established first.";
            }
        }
    }

    public sealed class DataSourceProviderNotConfiguredException : Exception
    {
        public DataSourceProviderNotConfiguredException() { }

        public override string Message
        {
            get
            {
                return "No Data Source Provider was configured. Cannot continue.";
            }
        }
    }

    public sealed class DataSourceProviderCustomDictionaryException : Exception
    {
        private string _data;

        /// <summary>
        /// The data text is appended to the message; "N/A" shows when none is supplied.
        /// </summary>
        public DataSourceProviderCustomDictionaryException(string data = "N/A")
        {
            _data = data;
        }

        public override string Message
        {
            get
            {
                return string.Format("Custom Dictionary cannot be null and must have at least one mapped attribute with value. Data: {0}", _data);
            }
        }
    }

    public sealed class DataSourceProviderInvalidNetworkCredentialsException : Exception
    {
        public DataSourceProviderInvalidNetworkCredentialsException() { }

        public override string Message
        {
            get
            {
                return "Data Source Provider Network Credentials cannot be null.";
            }
        }
    }

    public sealed class DataSourceProviderInvalidUserIdentifierException : Exception
    {
        public DataSourceProviderInvalidUserIdentifierException() { }

        public override string Message
        {
            get
            {
                return "User Identifier cannot be null or empty.";
            }
        }
    }

    public sealed class DataSourceProviderInvalidUserNameException : Exception
    {
        public DataSourceProviderInvalidUserNameException() { }

        public override string Message
        {
            get
            {
                return "User Name cannot be null or empty.";
            }
        }
    }

    public sealed class DataSourceProviderInvalidPropertyNameException : Exception
    {
        public DataSourceProviderInvalidPropertyNameException() { }

        public override string Message
        {
            get
            {
                return "Property Name cannot be null or empty.";
            }
        }
    }

    public sealed class DataSourceProviderInvalidGroupIdentifierException : Exception
    {
        public DataSourceProviderInvalidGroupIdentifierException() { }

        public override string Message
        {
            get
            {
                return "Group Name cannot be null or empty.";
            }
        }
    }

    /// <summary>
    /// The message text uses the "\n\r" order as written.
    /// </summary>
    public sealed class InvalidDataSourcePrimaryKeyException : Exception
    {
        public InvalidDataSourcePrimaryKeyException() { }

        public override string Message
        {
            get
            {
                return "Invalid Primary Key Exception. Possible reasons are:" +
                    "\n\rDictionary does not contain a primary key." +
                    "\n\r";
            }
        }
    }
    #endregion


    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns the text of the first Description attribute on the enum member, or the member
        /// name when it has none. The value must be a named member: for an undefined value, such as
        /// a cast number, GetField returns null and the call throws.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            // Get the Description attribute value for the enum value
            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attributes.Length == 0)
            {
                return value.ToString();
            }
            else
            {
                return attributes[0].Description;
            }
        }

        /// <summary>
        /// Joins each entry's PlaceHolderValue with commas, in enumeration order. Trim removes
        /// every leading and trailing comma, so empty values at either end disappear: "", "a", ""
        /// gives "a".
        /// </summary>
        public static string ConvertDataSourceUserAttributesToString(this DataSourceUserAttributes userAttributes)
        {
            string attributesString = string.Empty;
            // Null or empty attributes give an empty string; other exceptions are logged and
            // rethrown.
            try
            {
                if ((userAttributes == null) || (userAttributes.Count == 0))
                {
                    return attributesString;
                }

                foreach (KeyValuePair<string, PlaceHolderDictionaryValue> kvp in userAttributes)
                {
                    attributesString += string.Format("{0},", kvp.Value.PlaceHolderValue);
                }
                
                return attributesString.Trim(new char[] { ',' });
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConvertDataSourceUserAttributesToString: ", EventSeverity.Error);
                throw;
            }
        }

        public static string ConvertDataSourceUserAttributeValuesToString(this DataSourceUserAttributes userAttributes)
        {
            string attributesValueString = string.Empty;
            try
            {
                if ((userAttributes == null) || (userAttributes.Count == 0))
                {
                    return attributesValueString;
                }

                var attributesValueStrBuilder = new StringBuilder();
                foreach (KeyValuePair<string, PlaceHolderDictionaryValue> kvp in userAttributes)
                {
                    // Same joining as above, applied to the default values; only the last comma is
                    // cut, so an empty first or last value keeps its place.
                    attributesValueStrBuilder.Append(string.Format("{0},", kvp.Value.PlaceHolderDefaultValue));
                }

                attributesValueString = attributesValueStrBuilder.ToString();
                
                // Count is above zero here, so at least one trailing comma exists to cut: "a", "b"
                // builds "a,b," and returns "a,b".
                return attributesValueString.Substring(0, attributesValueString.Length - 1);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConvertDataSourceUserAttributeValuesToString", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Function to get the Primary Key along with its Value from the supplied dictionary.
        /// Use this function to ensure that the key-value pair provided exist.
        /// </summary>
        /// <param name="userAttributes"></param>
        /// <returns></returns>
        public static KeyValuePair<string, string> ExtractPrimaryKey(this DataSourceUserAttributes userAttributes)
        {
            try
            {
                // No attributes counts as an unconfigured provider, not a missing key.
                if (userAttributes == null)
                {
                    throw new DataSourceProviderNotConfiguredException();
                }

                // The first entry marked primary wins if several are. With none, FirstOrDefault
                // yields a default pair with a null Key.
                var primaryKey = userAttributes.FirstOrDefault(pair => pair.Value.PlaceHolderIsPrimary);

                // The key is checked before the value because a default pair also has a null
                // Value, and reading its PlaceHolderValue would throw.
                if (string.IsNullOrEmpty(primaryKey.Key))
                {
                    throw new InvalidDataSourcePrimaryKeyException();
                }

                if (string.IsNullOrEmpty(primaryKey.Value.PlaceHolderValue))
                {
                    throw new InvalidDataSourcePrimaryKeyException();
                }

                return new KeyValuePair<string, string>(primaryKey.Key, primaryKey.Value.PlaceHolderValue);
                }
                catch (Exception ex)
            {
                // Both exception types are logged and then rethrown to the caller unchanged.
                Logger.Instance.WriteException(ex, "GetPrimaryKey: ", EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Runs the same three checks as ExtractPrimaryKey but returns false instead of throwing,
        /// so a true result means ExtractPrimaryKey will pass those checks for the same attributes.
        /// </summary>
        public static bool IsPrimaryKeyExists(this DataSourceUserAttributes userAttributes)
        {
            try
            {
                if (userAttributes == null)
                {
                    return false;
                }

                var primaryKey = userAttributes.FirstOrDefault(pair => pair.Value.PlaceHolderIsPrimary);

                if (string.IsNullOrEmpty(primaryKey.Key))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(primaryKey.Value.PlaceHolderValue))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "IsPrimaryKeyExists", EventSeverity.Error);

                // Any unexpected exception is logged and reported as no primary key.
                return false;
            }
        }

    }
}
