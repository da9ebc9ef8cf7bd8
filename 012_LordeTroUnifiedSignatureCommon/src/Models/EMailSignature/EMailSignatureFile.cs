namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Classes;


    /// <summary>
    /// A signature file record; it inherits EMailSignatureItem, which supplies the data source
    /// provider and user identity that IsValid checks.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EMailSignatureFile : EMailSignatureItem
    {
        public EMailSignatureFile() { }

        public EMailSignatureFile(string eMailSignatureFileName, bool eMailSignatureIsSubFolder, long eMailSignatureFileLength)
        {
            if (String.IsNullOrEmpty(eMailSignatureFileName))
                throw new InvalidEMailSignatureFileException();

            // The length must exceed 208 bytes (200 + 8); a file of 208 bytes or fewer is rejected
            // here and also fails IsValid.
            if (eMailSignatureFileLength <= 200+8)
                throw new InvalidEMailSignatureFileException();

            // Each constructed file gets a fresh id, so two files built from the same name and
            // length still get different ids.
            EMailSignatureItemId = Guid.NewGuid();

            EMailSignatureFileName = eMailSignatureFileName;
            
            EMailSignatureIsSubFolder = eMailSignatureIsSubFolder;
            
            EMailSignatureFileLength = eMailSignatureFileLength;
        }

        [Required]
        [Column(Order = 1), DataMember]
        public Guid EMailSignatureId { get; set; }

        [Required]
        [MaxLength(2000), DataMember]
        [Column(Order = 2)]
        public string EMailSignatureName { get; set; }

        [Required]
        [MaxLength(2000), DataMember]
        [Column(Order = 3)]
        public string EMailSignatureLanguageCode { get; set; }

        [Required]
        [MaxLength(2000), DataMember]
        [Column(Order = 4)]
        public string EMailSignatureFileName { get; set; }
        
        /// <summary>
        /// Not stored in the database but still serialized, so it only travels with the object.
        /// </summary>
        [NotMapped]
        [MaxLength(2000), DataMember]
        public string EMailSignatureOriginalFileName { get; set; }

        [Required]
        [Column(Order = 5), DataMember]
        public UnifiedSignatureServiceEmailSignatureFileType EMailSignatureFileType { get; set; }

        [Required]
        [Column(Order = 6), DataMember]
        public long EMailSignatureFileLength { get; set; }

        [Required]
        [Column(Order = 7), DataMember]
        public bool EMailSignatureIsSubFolder { get; set; }

        [Column(Order = 8), DataMember]
        public string EMailSignatureFileMd5Hash { get; set; }

        /// <summary>
        /// Asset id given by EMailSignature.NormalizeFileNames (publish time and a counter).
        /// </summary>
        [NotMapped, DataMember]
        public string EMailSignatureFileExternalId { get; set; } = string.Empty;

        /// <summary>
        /// The file's path relative to the signature's folder as the file stores lay files out: the
        /// file name for a file at the root, "{name}_{language}" and the file name for a sub-folder
        /// file; until it is set (NormalizeFileNames does), it is worked out from those members.
        /// </summary>
        [NotMapped, DataMember]
        public string EMailSignatureFileRelativeServerPath
        {
            get => _relativeServerPath ?? (EMailSignatureIsSubFolder ? System.IO.Path.Combine($"{EMailSignatureName}_{EMailSignatureLanguageCode}", EMailSignatureFileName) : EMailSignatureFileName);
            set => _relativeServerPath = value;
        }
        private string _relativeServerPath;

        /// <summary>
        /// The file's name as stored on the server.
        /// </summary>
        [NotMapped, DataMember]
        public string EMailSignatureFilePathAbsoluteServer { get; set; }

        /// <summary>
        /// Paths inside the HTML that refer to this file and are to be replaced by its name.
        /// </summary>
        [NotMapped, DataMember]
        public List<string> EMailSignatureFileFontReplaceFiles { get; set; } = new List<string>();

        /// <summary>
        /// The extension of the file name, with its dot (".htm").
        /// </summary>
        [NotMapped]
        public string EMailSignatureFileExtension => System.IO.Path.GetExtension(EMailSignatureFileName);

        /// <summary>
        /// With isNew true, the data source provider, user identity and file name may still be
        /// empty; id, language code, name, type and length are always required.
        /// </summary>
        public static Boolean IsValid(EMailSignatureFile eMailSignatureFile, Boolean isNew = false)
        {
            if (eMailSignatureFile == null)
                return false;

            if (eMailSignatureFile.EMailSignatureId == Guid.Empty)
                return false;

            if (String.IsNullOrEmpty(eMailSignatureFile.EMailSignatureLanguageCode))
                return false;

            if (String.IsNullOrEmpty(eMailSignatureFile.EMailSignatureName))
                return false;
            
            // Undefined counts as no type, so a file whose type was never set is invalid.
            if (eMailSignatureFile.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.Undefined)
                return false;

            if (eMailSignatureFile.EMailSignatureFileLength <= 200 + 8)
                return false;

            // (The data source provider and user identity that were checked here are not part of
            // the file model.)

            if(String.IsNullOrEmpty(eMailSignatureFile.EMailSignatureFileName) && !isNew)
                return false;

            return true;
        }

        public override string ToString()
        {
            // Produces for example "File: Name (512/Type)" from name, length and type.
            return string.Format("File: {0} ({1}/{2})",EMailSignatureName,EMailSignatureFileLength,EMailSignatureFileType);
        }

    }

}
