/*
 * Represents a task defined in an XML file, whose PowerShell script blocks are run against one
 * Exchange object through an IExchangeConnection. LoadTask deserializes the file and attaches the
 * connection. When the task is marked as signed, LoadTask also checks its XML signature against a
 * bundled public certificate. SaveTask writes the task back and can sign it with a certificate
 * from the current user's store. Before a block runs, GetCommonParameters prepends a cleanup line
 * and $UB_ variables for the object, BuildExecuteScript adds one $UB_ variable per parameter
 * field, and BuildScriptToRun expands $AutoProperty placeholders. GetData fills field values from
 * script output, and those values later feed the scripts built for RunTask and IsValidInput.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using Resources = LordeTro.ExchangeTasks.Properties.Resources;

namespace LordeTro.ExchangeTasks.Models.CustomTasks
{
    #region Task Properties

    /// <summary>
    /// Serialized with XmlSerializer, so the public read-write properties form the file format;
    /// XmlIgnore members, the connection and the read-only SignatureValid are not stored.
    /// </summary>
    public class CustomTask : ICloneable
    {
        #region Variables

        /// <summary>
        /// Scripts longer than this many characters are cut before RunTask logs them.
        /// </summary>
        private const int MaxScriptLengthToLog = 300;

        /// <summary>
        /// Placeholder written inside script blocks; for a field named Size it reads
        /// $AutoProperty.[Size], which BuildScriptToRun replaces with a parameter argument or
        /// removes.
        /// </summary>
        private const string AutoPropertyFormat = "$AutoProperty.[{0}]";
        /// <summary>
        /// Every generated PowerShell variable starts with this prefix, both the common ones and
        /// one per field, e.g. field Size becomes $UB_Size.
        /// </summary>
        private const string PropertyPrefix = "$UB_";
        /// <summary>
        /// Prepended by GetCommonParameters to every script so $UB_ variables left in the session
        /// by an earlier script are removed before new ones are set.
        /// </summary>
        private const string CleanParameters = "Get-Variable UB_* | Remove-Variable\n";

        private Bitmap _picture;
        /// <summary>
        /// Set only by LoadTask, and only when the loaded file has Signed set; otherwise stays
        /// false.
        /// </summary>
        private bool _signatureValid;

        /// <summary>
        /// Stays null for instances made with the public constructor; LoadTask and Clone set it,
        /// and the script-running methods call it directly.
        /// </summary>
        private IExchangeConnection _exchangeConnection;

        public string Name { get; set; }

        public string UniqueId { get; set; }

        public TaskScope Scope { get; set; }

        public string Category { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        public string Disclaimer { get; set; }

        /// <summary>
        /// Written into the XML by SaveTask before signing, so LoadTask knows whether to verify;
        /// whether the signature actually checks out is held in SignatureValid.
        /// </summary>
        public bool Signed { get; set; }
        public bool SignatureValid { get { return _signatureValid; } }

        [XmlIgnore]
        public Bitmap Picture
        {
            get { return _picture; }
            set { _picture = value; }
        }

        //Store Picture in XML as byte array
        [XmlElement("Picture")]
        public byte[] PictureByteArray
        {
            get
            {
                if (_picture != null)
                {
                    // Converts through the TypeDescriptor converter registered for the bitmap's
                    // type; XmlSerializer then writes the byte array as base64.
                    return (byte[])TypeDescriptor.GetConverter(_picture.GetType()).ConvertTo(_picture, typeof(byte[]));
                }
                return null;
            }

            set
            {
                if (value != null)
                {
                    // The MemoryStream is not disposed because a Bitmap created from a stream
                    // needs that stream for as long as the image is used.
                    _picture = new Bitmap(new MemoryStream(value));
                }
                else
                {
                    _picture = null;
                }
            }
        }

        /// <summary>
        /// Input fields of the task; each Name maps to a $UB_ variable, an $AutoProperty
        /// placeholder and an output column read by GetData.
        /// </summary>
        public FieldCollection Fields { get; set; }

        public string ExecuteScriptBlock { get; set; }

        public string GetDataScriptBlock { get; set; }

        public string IsApplicableScriptBlock { get; set; }

        public string ValidationBlock { get; set; }

        /// <summary>
        /// Not stored in the XML; set only by LoadTask.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Used by XmlSerializer; leaves the connection null.
        /// </summary>
        public CustomTask()
        {
        }

        private CustomTask(IExchangeConnection exchangeConnection)
        {
            this._exchangeConnection = exchangeConnection;
        }

        /// <summary>
        /// Load task from xml file
        /// </summary>
        /// <param name="xmlFilePath"></param> <param name="exchangeConnection"></param>
        /// <returns></returns>
        public static CustomTask LoadTask(string xmlFilePath, IExchangeConnection exchangeConnection)
        {
            // Fallback holding the connection, returned only when the deserialized object is null
            // or not a CustomTask.
            CustomTask customTask = new CustomTask(exchangeConnection);

            using (StreamReader reader = new StreamReader(xmlFilePath))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(CustomTask));
                object obj = deserializer.Deserialize(reader);
                if (obj != null && obj is CustomTask)
                {
                    customTask = (CustomTask)obj;
                    // Deserialization creates a new instance through the public constructor, so
                    // the connection has to be attached afterwards.
                    customTask._exchangeConnection = exchangeConnection;
                }

                if (customTask.Signed)
                {
                    // validate task signature
                    customTask._signatureValid = VerifyXmlFile(xmlFilePath);
                }

                if (File.Exists(xmlFilePath))
                {
                    // Resolves a relative path against the current directory, so FilePath holds an
                    // absolute path whenever the file exists.
                    customTask.FilePath = Path.GetFullPath(xmlFilePath);
                }
                else
                {
                    customTask.FilePath = xmlFilePath;
                }

                return customTask;
            }
        }

        /// <summary>
        /// Verify an XML File
        /// </summary>
        /// <param name="FileName">File to verify</param>
        /// <returns>True/False</returns>
        public static bool VerifyXmlFile(String FileName)
        {
            // Any failure, including the null-argument check below, a missing file, malformed XML
            // or a missing Signature element, is caught and reported as false instead of being
            // thrown.
            try
            {
                // Check arguments.
                if (FileName == null)
                {
                    throw new ArgumentNullException("FileName");                    
                }

                // Only files signed with the private key matching this embedded certificate pass;
                // CheckSignature is called with verifySignatureOnly true, so the certificate
                // itself is not chain-validated, and only the first Signature element is checked.
                var certificate = new X509Certificate2(Resources.publicOnly);

                // Create a new XML document.
                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver stops loading from fetching external DTDs or entities.
                xmlDocument.XmlResolver = null;

                // Load the passed XML file using its name.
                xmlDocument.Load(FileName);

                // Create a new SignedXml XML object
                SignedXml signedXml = new SignedXml(xmlDocument);

                // Find the signature node and create the new element.
                XmlNodeList nodeList = xmlDocument.GetElementsByTagName("Signature");

                // Load the signature node.
                signedXml.LoadXml((XmlElement)nodeList[0]);

                // Check the signature using the public certificate
                return signedXml.CheckSignature(certificate, true);
                
            }

            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs IsApplicableScriptBlock for the object and reads the first output value. An empty
        /// block means every object is applicable. Only the common parameters are prepended, not
        /// field variables; no output or any exception means not applicable.
        /// </summary>
        public bool IsApplicable(IExchangeObject exObj)
        {
            try
            {
                if (string.IsNullOrEmpty(this.IsApplicableScriptBlock) == true)
                {
                    return true;
                }

                string psScript = GetCommonParameters(this.IsApplicableScriptBlock, exObj) + BuildScriptToRun(this.IsApplicableScriptBlock);
                IEnumerable<PsObj> resultList = _exchangeConnection.RunCommand(psScript, null);
                if (resultList == null || resultList.Count() == 0)
                {
                    return false;
                }

                // Only the first returned object counts, compared without case, so output True
                // followed by False gives true; a null first value throws and is caught, giving
                // false.
                return (resultList.First().Value.ToLower() == "true");
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, this.IsApplicableScriptBlock);
                return false;
            }
        }

        /// <summary>
        /// Runs GetDataScriptBlock and copies output columns whose names match field names into the
        /// fields' Value. It then returns the connection's errors as newline-separated text. It
        /// returns an empty string when there are no errors or no block is set.
        /// </summary>
        public string GetData(IExchangeObject exObj)
        {
            if (string.IsNullOrEmpty(this.GetDataScriptBlock) == true)
            {
                return string.Empty;
            }

            string psScript = GetCommonParameters(this.GetDataScriptBlock, exObj) + BuildScriptToRun(this.GetDataScriptBlock);
            IEnumerable<PsObj> resultList = _exchangeConnection.RunCommand(psScript, null);
            if (resultList != null)
            {
                // Every field is reset first, so a field missing from all output rows ends up
                // $false if Boolean and null otherwise instead of keeping an older value.
                foreach (BaseField field in this.Fields)
                {
                    // Set Default value for Boolean fields
                    if (field.Type == FieldType.Boolean)
                    {
                        field.Value = "$false";
                    }
                    else
                    {
                        field.Value = null;
                    }
                }

                // Rows are applied in order, so when several rows carry the same column the last
                // non-null value wins.
                foreach (PsObj row in resultList)
                {
                    if (row != null)
                    {
                        foreach (BaseField field in this.Fields)
                        {
                            if (row[field.Name] != null)
                            {
                                if (field.Type == FieldType.DateTime)
                                {
                                    field.Value = null;

                                    DateTime dt = new DateTime();
                                    // A failed parse leaves dt at its default, so the field
                                    // becomes "0"; a parsed date is stored as its tick count,
                                    // which BuildExecuteScript later emits behind a [DateTime]
                                    // cast.
                                    DateTime.TryParse(row[field.Name], out dt);
                                    field.Value = dt.Ticks.ToString();
                                }
                                else if (field.Type == FieldType.RecipientList)
                                {
                                    // Converts a pipe-separated value into a PowerShell array
                                    // literal, which BuildExecuteScript inserts unquoted.
                                    field.Value = GetRecipientListValue(row[field.Name]);
                                }
                                else
                                {
                                    field.Value = row[field.Name] ?? string.Empty;
                                }
                            }
                        }
                    }
                }
            }

            // Errors are read from the default session (null id), the same one RunCommand used
            // above.
            IEnumerable<string> errorList = _exchangeConnection.GetErrors(null);
            if (errorList != null && errorList.Count() > 0)
            {
                string errorsMsg = string.Empty;
                foreach (string error in errorList)
                {
                    errorsMsg = errorsMsg + error + Environment.NewLine;
                    Logger.Instance.WriteToLogFile(error, EventSeverity.Debug);
                }

                return errorsMsg;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when no validation block is set. Otherwise it runs the block with the same
        /// variables as the execute script and returns each non-null output value as one message,
        /// so an empty collection means the script produced no messages.
        /// </summary>
        public ICollection<string> IsValidInput(IExchangeObject exObj)
        {
            if (string.IsNullOrEmpty(this.ValidationBlock) == true)
            {
                return null;
            }

            // BuildExecuteScript returns an empty string when exObj is null, so validation then
            // sends an empty script.
            string psScript = this.BuildExecuteScript(exObj, ValidationBlock);
            IEnumerable<PsObj> outputList = _exchangeConnection.RunCommand(psScript, null);

            Collection<string> errorList = new Collection<string>();
            foreach (PsObj item in outputList)
            {
                if (item.Value != null)
                {
                    errorList.Add(item.Value);
                }
            }

            return errorList;
        }

        /// <summary>
        /// Builds and runs the execute script, logs it, and turns the output into a TaskResult.
        /// Output lines are joined by newlines in Result and the status is Success when output
        /// comes back. The status becomes Failed, with an Errors text, when the connection reports
        /// any error.
        /// </summary>
        public TaskResult RunTask(IExchangeObject exObj)
        {
            TaskResult result = new TaskResult(exObj.DisplayName, exObj.RecipientTypeDetails);
            string psScript = BuildExecuteScript(exObj, ExecuteScriptBlock);

            Logger.Instance.WriteToLogFile(string.Format("Run Task: {0} on {1}", Name, exObj.DisplayName), EventSeverity.Warning);
            string logScript = psScript;
            // Example: a 450-character script is logged as its first 300 characters plus the
            // truncation marker.
            if (psScript.Length > MaxScriptLengthToLog)
            {
                // do not log more than MaxScriptLengthToLog chars to the log
                logScript = logScript.Substring(0, MaxScriptLengthToLog) + " ...(script truncated)";
            }

            Logger.Instance.WriteToLogFile(logScript);

            string scriptSessionGuid = null;
            // The first OnlineConnections field carries the session id used for both the run and
            // the error lookup; without such a field both use the default session (null).
            if (this.Fields.Any(t => { return t.Type == FieldType.OnlineConnections; }))
            {
                scriptSessionGuid = this.Fields.First(t => { return t.Type == FieldType.OnlineConnections; }).Value;
            }

            IEnumerable<PsObj> resultList = _exchangeConnection.RunCommand(psScript, scriptSessionGuid);
            // When RunCommand returns null, Status keeps the default left by the TaskResult
            // constructor unless errors follow.
            if (resultList != null)
            {
                result.Status = TaskStatus.Success;

                foreach (PsObj row in resultList)
                {
                    if (row != null)
                    {
                        result.Result = result.Result + row.Value + Environment.NewLine;
                    }
                }
            }

            IEnumerable<string> errorList = _exchangeConnection.GetErrors(scriptSessionGuid);
            if (errorList != null && errorList.Count() > 0)
            {
                string errorsMsg = "Errors: " + Environment.NewLine;
                foreach (string error in errorList)
                {
                    errorsMsg = errorsMsg + error + Environment.NewLine;
                    Logger.Instance.WriteToLogFile(error, EventSeverity.Debug);
                }

                result.Errors = result.Errors + errorsMsg;
                // Errors override a Success set above, even when output was also returned.
                result.Status = TaskStatus.Failed;
            }

            return result;
        }

        /// <summary>
        /// Uses the main execute block; the two-argument overload also serves validation with
        /// another block.
        /// </summary>
        public string BuildExecuteScript(IExchangeObject exObj)
        {
            return BuildExecuteScript(exObj, this.ExecuteScriptBlock);
        }

        /// <summary>
        /// Produces the full script text: the common $UB_ variables, then one assignment for each
        /// field with SetParameter that is not a Label, then the block with placeholders expanded.
        /// Returns an empty string for an empty block or a null object.
        /// </summary>
        public string BuildExecuteScript(IExchangeObject exObj, string scriptBlock)
        {
            if (string.IsNullOrEmpty(scriptBlock) == true)
            {
                return string.Empty;
            }

            if (exObj == null)
            {
                return string.Empty;
            }

            string psScript = this.GetCommonParameters(scriptBlock, exObj);
            foreach (BaseField field in this.Fields)
            {
                if (field.SetParameter && field.Type != FieldType.Label)
                {
                    string fieldParameter = field.Value;
                    // Each case turns the stored string into a PowerShell expression; an empty
                    // value becomes $null in every case.
                    switch (field.Type)
                    {
                        case FieldType.String:
                        case FieldType.List:
                        case FieldType.ObjectSelection:
                        case FieldType.Recipient:
                        case FieldType.SizeBytes:
                        case FieldType.ServerAndDatabaseSelection:
                        case FieldType.Picture:
                            // Escaped and single-quoted, e.g. field Title with value Sales yields
                            // $UB_Title='Sales'; when escaping leaves the text unchanged.
                            fieldParameter = string.IsNullOrEmpty(field.Value) ? "$null" : string.Format("'{0}'", PsHelpers.PowerShellEscape(field.Value));
                            break;
                        case FieldType.RecipientList:
                            // Already an array literal built by GetRecipientListValue, so it goes
                            // in without quotes.
                            fieldParameter = string.IsNullOrEmpty(field.Value) ? "$null" : field.Value;
                            break;
                        case FieldType.MultiValueString:
                        case FieldType.EmailAddresses:
                        case FieldType.UserLicense:
                            // Inserted as raw PowerShell text without quoting or escaping.
                            fieldParameter = string.IsNullOrEmpty(field.Value) ? "$null" : field.Value;
                            break;
                        case FieldType.RuleWizard:
                            // Wrapped in double quotes without escaping, so PowerShell expands any
                            // variables inside the value.
                            fieldParameter = string.IsNullOrEmpty(field.Value) ? "$null" : string.Format("\"{0}\"", field.Value);
                            break;
                        case FieldType.Boolean:
                        case FieldType.RadioButton:
                            if (string.IsNullOrEmpty(field.Value))
                            {
                                fieldParameter = "$null";
                            }
                            else
                            {
                                // Matching ignores case; any other value, such as $false set by
                                // GetData, passes through as is.
                                if (field.Value.ToLower() == "false")
                                {
                                    fieldParameter = "$false";
                                }

                                if (field.Value.ToLower() == "true")
                                {
                                    fieldParameter = "$true";
                                }
                            }

                            break;
                        case FieldType.DateTime:
                            // GetData stores a tick count here, so an unparsed date becomes
                            // [DateTime]0.
                            fieldParameter = string.IsNullOrEmpty(field.Value) ? "$null" : string.Format("[DateTime]{0}", field.Value);
                            break;
                        case FieldType.FileFolderSelection:
                            if (string.IsNullOrEmpty(field.Value))
                            {
                                fieldParameter = "$null";
                            }
                            else
                            {
                                string fieldValue = field.Value;

                                // With a folder chosen, each object gets its own file: folder
                                // C:\Export and display name Sales Team give C:\Export\Sales
                                // Team.pst.
                                if (field is FileFolderSelectionField && (field as FileFolderSelectionField).IsFolderSelected)
                                {
                                    // Use the Mailbox DisplayName plus pst file extension as a concatenation to path selected
                                    fieldValue = Path.Combine(fieldValue, exObj.DisplayName + ".pst");
                                }

                                fieldParameter = string.Format("'{0}'", PsHelpers.PowerShellEscape(fieldValue));
                            }

                            break;
                        default:
                            fieldParameter = string.IsNullOrEmpty(field.Value) ? "$null" : string.Format("'{0}'", PsHelpers.PowerShellEscape(field.Value));
                            break;
                    }

                    // Each assignment ends with "; " and a newline, e.g. $UB_Size='10'; for a
                    // SizeBytes field.
                    psScript += PropertyPrefix + field.Name + "=" + fieldParameter + "; " + Environment.NewLine;
                }
            }

            // Assignments come first so the block can use the variables.
            return psScript + this.BuildScriptToRun(scriptBlock);
        }

        /// <summary>
        /// Expands placeholders only for fields that are not ReadOnly; ReadOnly fields'
        /// placeholders stay in the text. A field with SetParameter becomes -Name:$UB_Name,
        /// pointing at the variable BuildExecuteScript assigned; a field without it is removed.
        /// </summary>
        private string BuildScriptToRun(string scriptToRun)
        {
            string psScript = scriptToRun;
            foreach (BaseField field in this.Fields)
            {
                if (!field.ReadOnly)
                {
                    string autoPropertyField = string.Format(AutoPropertyFormat, field.Name);
                    if (psScript.Contains(autoPropertyField))
                    {
                        if (field.SetParameter)
                        {
                            string fieldScriptLine = string.Format("-{0}:{1}{0}", field.Name, PropertyPrefix);
                            if ((field is BooleanField && (field as BooleanField).SwitchParameter) || (field is RadioButtonField && (field as RadioButtonField).SwitchParameter))
                            {
                                // A switch parameter is written bare, e.g. -Enabled, only when the
                                // value is exactly the string $true; any other value removes the
                                // placeholder.
                                fieldScriptLine = field.Value == "$true" ? string.Format("-{0}", field.Name) : string.Empty;
                            }

                            psScript = psScript.Replace(autoPropertyField, fieldScriptLine);
                        }
                        else
                        {
                            psScript = psScript.Replace(autoPropertyField, string.Empty);
                        }

                        // Removing a placeholder can leave double spaces; one pass collapses each
                        // pair, so three spaces become two.
                        psScript = psScript.Replace("  ", " ");
                    }
                }
            }

            return psScript;
        }

        #endregion

        #region Read/Write Task Info

        /// <summary>
        /// Overwrites the file with the serialized task, with Signed as currently set.
        /// </summary>
        public void SaveTask(string xmlFilePath)
        {
            using (StreamWriter writer = new StreamWriter(xmlFilePath))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CustomTask));
                serializer.Serialize(writer, this);
            }
        }

        public void SaveTask(string xmlFilePath, bool signXmlFile, string certificateSubject)
        {
            // Set before saving so the flag is part of the content that gets signed.
            Signed = signXmlFile;

            this.SaveTask(xmlFilePath);

            if (!signXmlFile)
            {
                return;
            }

            // Signs in place, using the same path as input and output.
            this.SignXmlFile(xmlFilePath, xmlFilePath, certificateSubject);
        }

        /// <summary>
        /// Adds an enveloped XML signature over the whole document using the private key of the
        /// current user's certificate whose subject matches exactly. The result is written to
        /// signedFileName.
        /// </summary>
        public void SignXmlFile(string fileName, string signedFileName, string subjectName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (string.IsNullOrEmpty(signedFileName))
            {
                throw new ArgumentNullException("signedFileName");
            }

            if (string.IsNullOrEmpty(subjectName))
            {
                throw new ArgumentNullException("subjectName");
            }

            X509Certificate2 certificate;
            try
            {
                certificate = this.GetCertificateBySubject(subjectName);
            }
            catch (CryptographicException)
            {
                // When no certificate matches, a message box is shown and the file stays as
                // SaveTask wrote it, unsigned.
                MessageBox.Show("Cryptographoic exception", "Error finding certificate with subject " + subjectName, MessageBoxButtons.OK);
                return;
            }

            XmlDocument doc = new XmlDocument();
            // Insignificant whitespace is dropped on load, and the writer below does not reformat,
            // so the saved text matches what was signed.
            doc.PreserveWhitespace = false;
            using (XmlTextReader reader = new XmlTextReader(fileName))
            {
                reader.XmlResolver = null;
                doc.Load(reader);
                reader.Close();
            }

            SignedXml signedXml = new SignedXml(doc);
            signedXml.SigningKey = certificate.PrivateKey;

            // Create a reference to be signed.
            Reference reference = new Reference();
            // An empty URI references the whole document containing the signature.
            reference.Uri = string.Empty;

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            // The enveloped transform leaves the Signature element out of the digest, so appending
            // it afterwards does not change what was signed.
            reference.AddTransform(env);

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            // Append the element to the XML document.
            XmlElement signedElement = signedXml.GetXml();
            // The signature becomes the last child of the root element, where VerifyXmlFile finds
            // it by tag name.
            doc.DocumentElement.AppendChild(doc.ImportNode(signedElement, true));
            if (doc.FirstChild is XmlDeclaration)
            {
                // The XML declaration is removed before writing; the writer uses UTF-8 without a
                // byte order mark.
                doc.RemoveChild(doc.FirstChild);
            }

            using (XmlTextWriter writer = new XmlTextWriter(signedFileName, new UTF8Encoding(false)))
            {
                doc.WriteTo(writer);
                writer.Close();
            }
        }

        /// <summary>
        /// Returns the first certificate in the current user's My store whose Subject equals the
        /// argument exactly, so CN=Tasks matches only a subject that is just CN=Tasks. Throws
        /// CryptographicException when none matches, which SignXmlFile catches.
        /// </summary>
        private X509Certificate2 GetCertificateBySubject(string certificateSubject)
        {
            if (certificateSubject == null)
            {
                throw new ArgumentNullException("certificateSubject");
            }

            X509Certificate2 cert = null;

            X509Store collection = new X509Store("My", StoreLocation.CurrentUser);
            try
            {
                collection.Open(OpenFlags.OpenExistingOnly);
                foreach (X509Certificate2 info in collection.Certificates)
                {
                    if (info.Subject == certificateSubject)
                    {
                        cert = info;
                        break;
                    }
                }

                if (cert == null)
                {
                    throw new CryptographicException("The certificate could not be found.");
                }
            }
            finally
            {
                // Closed in finally so the store is released even when no certificate is found.
                collection.Close();
            }

            return cert;
        }
        #endregion

        /// <summary>
        /// Copies the definition and shares the connection and Picture bitmap with the source.
        /// Fields are copied through FieldCollection.Clone. UniqueId, Disclaimer, Signed and
        /// FilePath are not copied and start at their defaults.
        /// </summary>
        public object Clone()
        {
            return new CustomTask
            {
                Name = this.Name,
                Scope = this.Scope,
                Category = this.Category,
                Author = this.Author,
                Description = this.Description,
                _exchangeConnection = this._exchangeConnection,
                ExecuteScriptBlock = this.ExecuteScriptBlock,
                GetDataScriptBlock = this.GetDataScriptBlock,
                ValidationBlock = this.ValidationBlock,
                IsApplicableScriptBlock = this.IsApplicableScriptBlock,
                Picture = this.Picture,
                Fields = this.Fields.Clone() as FieldCollection
            };
        }

        /// <summary>
        /// Builds the prefix shared by every script: the UB_ cleanup line, then a $UB_ assignment
        /// for each common variable the block mentions. Without an object, only $UB_ConnectionType
        /// can be set.
        /// </summary>
        private string GetCommonParameters(string scriptBlock, IExchangeObject exObj)
        {
            // Common Parameters for Custom Tasks and Queries
            string commonScript = CleanParameters;

            // Both sides are lowercased, so a block writing $ub_connectiontype still gets the
            // assignment.
            if (scriptBlock.ToLower().Contains("$UB_ConnectionType".ToLower()))
            {
                commonScript += string.Format("$UB_ConnectionType = '{0}'; {1}", _exchangeConnection.ConnectionType, Environment.NewLine);
            }

            if (exObj != null)
            {
                if (scriptBlock.ToLower().Contains("$UB_Identity".ToLower()))
                {
                    // Identity, alias and distinguished name are escaped inside single quotes; the
                    // recipient type values are inserted without escaping.
                    commonScript += string.Format("$UB_Identity = '{0}'; {1}", PsHelpers.PowerShellEscape(exObj.Id), Environment.NewLine);
                }

                if (scriptBlock.ToLower().Contains("$UB_Identity".ToLower()))
                {
                    commonScript += string.Format("$UB_Identity = '{0}'; {1}", PsHelpers.PowerShellEscape(exObj.Id), Environment.NewLine);
                }

                if (scriptBlock.ToLower().Contains("$UB_ExchangeAlias".ToLower()))
                {
                    commonScript += string.Format("$UB_ExchangeAlias = '{0}'; {1}", PsHelpers.PowerShellEscape(exObj.ExchangeAlias), Environment.NewLine);
                }

                if (scriptBlock.ToLower().Contains("$UB_RecipientType".ToLower()))
                {
                    commonScript += string.Format("$UB_RecipientType = '{0}'; {1}", exObj.RecipientDisplayType, Environment.NewLine);
                }

                if (scriptBlock.ToLower().Contains("$UB_RecipientTypeDetails".ToLower()))
                {
                    commonScript += string.Format("$UB_RecipientTypeDetails = '{0}'; {1}", exObj.RecipientTypeDetails, Environment.NewLine);
                }

                if (scriptBlock.ToLower().Contains("$UB_DistinguishedName".ToLower()))
                {
                    commonScript += string.Format("$UB_DistinguishedName = '{0}'; {1}", PsHelpers.PowerShellEscape(exObj.OriginalDistinguishedName), Environment.NewLine);
                }

                // At Debug logging, verbose output is switched on for the script, and only when an
                // object is given.
                if (Logger.Instance.MinimumSeverity == EventSeverity.Debug)
                {
                    commonScript += string.Format("set-variable VerbosePreference -value Continue;{0}", Environment.NewLine);
                }
            }

            return commonScript;
        }

        /// <summary>
        /// Turns a pipe-separated string into a PowerShell array literal, with each piece escaped,
        /// single-quoted and comma-joined inside @( ). For a|b this gives @('a','b') when escaping
        /// leaves the pieces unchanged. Null or empty input gives an empty string, which
        /// BuildExecuteScript turns into $null.
        /// </summary>
        private static string GetRecipientListValue(string itemValue)
        {
            string recipientList = "";
            if (!string.IsNullOrEmpty(itemValue))
            {
                string[] taskArray = itemValue.Split(Convert.ToChar("|"));
                string taskString = string.Empty;
                foreach (string item in taskArray)
                {
                    taskString += string.Format("'{0}',", PsHelpers.PowerShellEscape(item));
                }

                // Removes the comma left after the last piece.
                taskString = taskString.TrimEnd(new char[] { ',' });

                if (!string.IsNullOrEmpty(taskString))
                {
                    recipientList = string.Format("@({0})", taskString);
                }
            }

            return recipientList;
        }
    }
    #endregion
}
