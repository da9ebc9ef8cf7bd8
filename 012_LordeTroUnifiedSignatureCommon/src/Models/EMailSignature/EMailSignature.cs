using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.IO;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Extensions;

namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    /// <summary>
    /// The Id lives in the EMailSignatureItem base class; KnownType there lets a signature travel
    /// where the base type is declared.
    /// </summary>
    [Serializable]
    [DataContract]
    /// <summary>
    /// This class holds instance information about an Email Signature
    /// </summary>
    public class EMailSignature : EMailSignatureItem
    {

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public EMailSignature() { }


        /// <summary>
        /// Constructor for an EMailSignature
        /// //
        /// // Note: You should only set EMailSignatureConfigureForNewEmails or
        /// //       EMailSignatureConfigureForReplyForward of the configuration groups.
        /// //       Not both.
        /// </summary>
        public EMailSignature(string eMailSignatureName,
                              EMailSignatureLanguage eMailSignatureLanguage,
                              List<EMailSignatureFile> eMailSignatureFiles,
                              bool eMailSignatureIsPublished = false,
                              bool eMailSignatureConfigureForNewEmails = false,
                              bool eMailSignatureConfigureForReplyForward = false
                             )
        {
            // Parameter Validation
            if(eMailSignatureName.IsNullOrWhiteSpace())
                throw new InvalidEMailSignatureException();

            // Language is mandatory at construction, matching the null check in IsValid, so a
            // signature built here never fails that check.
            if(eMailSignatureLanguage == null)
                throw new InvalidEMailSignatureException();

            // A null file list is treated as no files, giving an empty EMailSignatureFiles list
            // and a total length of 0.
            if(eMailSignatureFiles == null)
                eMailSignatureFiles = new List<EMailSignatureFile>();

            // First we need an EMailSignatureID
            EMailSignatureItemId = Guid.NewGuid();

            // Set the name
            EMailSignatureName = eMailSignatureName;

            // Set the language
            EMailSignatureLanguage = eMailSignatureLanguage;

            // Set IsPublished
            EMailSignatureIsPublished = eMailSignatureIsPublished;

            // Set ConfigureForNewEmails
            EMailSignatureConfigureForNewEmails = eMailSignatureConfigureForNewEmails;

            // Set ConfigureForReplyForward
            EMailSignatureConfigureForReplyForward = eMailSignatureConfigureForReplyForward;

            // Set a list of files
            EMailSignatureFiles = new List<EMailSignatureFile>();

            // It's empty, add each file
            this.EMailSignatureFiles.AddRange(eMailSignatureFiles);

            // Calculate the file sizes
            foreach (var eMailSignatureFile in this.EMailSignatureFiles)
            {
                // Ensure that it's valid
                if(!EMailSignatureFile.IsValid(eMailSignatureFile, true))

                    throw new InvalidEMailSignatureFileException();

                // Now set the signature item ID
                eMailSignatureFile.EMailSignatureItemId = this.EMailSignatureItemId;

                // Now set the signature ID
                eMailSignatureFile.EMailSignatureId = this.EMailSignatureItemId;

                // Now set the external ID
                eMailSignatureFile.EMailSignatureFileExternalId = eMailSignatureFile.EMailSignatureFileExternalId.ToString().ToLower();

                // Add the Length
                this.EMailSignatureTotalLength += eMailSignatureFile.EMailSignatureFileLength;
            }
        }



        /// <summary>
        /// Name of E-mail Signature
        /// </summary>
       [Required, MaxLength(2000)]
       [Column(Order = 1)]
       [DataMember]
       public string EMailSignatureName { get; set; }


        /// <summary>
        /// EMailSignatureLanguage
        /// </summary>
        [Required]
        [Column(Order = 2)]
        [DataMember]
        public EMailSignatureLanguage EMailSignatureLanguage { get; set; } //  Should always be set with defaults



        /// <summary>
        /// Holds the various files for this E-mail Signature
        /// </summary>
        [Required]
        [Column(Order = 3)]
        [DataMember]
        public List<EMailSignatureFile> EMailSignatureFiles { get; set; }



        /// <summary>
        /// A summary aggregation of the total length of all assets included in the signature
        /// </summary>
        [Required]
        [Column(Order = 4)]
        [DataMember]
        public long EMailSignatureTotalLength { get; set; }



        /// <summary>
        /// Determines if this signature should be considered for publish to the pipeline
        /// </summary>
        [Required]
        [Column(Order = 5)]
        [DataMember]
        public bool EMailSignatureIsPublished { get; set; }


        /// <summary>
        /// Used for auditing purposes, represents the date at which this email signature was published to the pipeline and architecture
        /// </summary>
        [Column(Order = 6)]
        [DataMember]
        public DateTime? EMailSignatureDatePublished { get; set; }



        /// <summary>
        /// Determines if this signature should be configured for use in new Emails
        /// </summary>
        [Required]
        [Column(Order = 7)]
        [DataMember]
        public bool EMailSignatureConfigureForNewEmails { get; set; }



        /// <summary>
        /// Determines if this signature should be configured for use in replies and forwards
        /// </summary>
        [Required]
        [Column(Order = 8)]
        [DataMember]
        public bool EMailSignatureConfigureForReplyForward { get; set; }


        /// <summary>
        /// If true the service will use a directory service to determine users for configuration
        /// </summary>
        [Required]
        [Column(Order = 9)]
        [DataMember]
        public bool EMailSignatureAutomaticallyConfigure { get; set; }



        /// <summary>
        /// If true the service will not allow users for configuration based on the supplied parameters
        /// </summary>
        [Required]
        [Column(Order = 10)]
        [DataMember]
        public bool EMailSignatureEnforcePolicy { get; set; }



        /// <summary>
        /// Holds configuration information about this signature
        /// //
        /// // Allows groups of users to be automatically assigned an e-mail signature... Specifically via distribution lists in Active Directory
        /// </summary>
        [Column(Order = 11)]
        [DataMember]
        public List<EMailSignatureGroup> EMailSignatureConfigurationGroups { get; set; }


        /// <summary>
        /// Indicates that a valid policy record was retrived from user store (Active Directory)
        /// //
        /// // This is a proposed value delivered by the service
        /// //
        /// // This is not-persistent, ony one record should be retrieved with a GUID
        /// </summary>
        [DataMember]
        [NotMapped]
        [MaxLength(2000)]
        public string EMailSignatureUserHtml { get; set; }


        /// <summary>
        /// Provides validation checking on the instance of the class
        /// </summary>
        /// <param name="eMailSignature"></param>
        /// <returns></returns>
        public static bool IsValid(EMailSignature eMailSignature)
        {
            // Null test
            if (eMailSignature == null)
            {
                // Each failed check writes a warning and returns at once, so only the first
                // problem found is logged.
                Logger.Instance.WriteToLogFile("Instance Object Is Null", EventSeverity.Warning);

                return false;   // Empty
            }


            // An all-empty Guid counts as having no Id; the parameterised constructor always
            // assigns a fresh one.
            if (eMailSignature.EMailSignatureItemId == Guid.Empty)  // Stop
            {
                Logger.Instance.WriteToLogFile("Instance Object EMailSignatureItemId == Guid.Empty", EventSeverity.Warning);

                return false;
            }


            // Whitespace-only names are rejected, the same rule the constructor applies before
            // throwing.
            if (string.IsNullOrWhiteSpace(eMailSignature.EMailSignatureName))  // Stop
            {
                Logger.Instance.WriteToLogFile("Instance Object EMailSignatureName is NullOrWhiteSpace", EventSeverity.Warning);

                return false;
            }


            if (eMailSignature.EMailSignatureLanguage == null)  // Stop
            {
                Logger.Instance.WriteToLogFile("Instance Object EMailSignatureLanguage == null", EventSeverity.Warning);

                return false;
            }

            // Files, groups and publishing flags are not checked here, so a valid signature may
            // still have no files.
            return true;
        }


        /// <summary>
        /// Takes an EmailSignature and "fixes" the file names to make sure that "\" are not in them.  Only really needed for
        /// one off situations.
        /// </summary>
        /// <param name="eMailSignature"></param>
        /// <returns></returns>
        public static EMailSignature NormalizeFileNames(EMailSignature eMailSignature)
        {
            // An invalid signature, including null, throws instead of returning false, so callers
            // must catch InvalidEMailSignatureException.
            if (!IsValid(eMailSignature))
            {
                throw new InvalidEMailSignatureException();
            }

            // A signature with no files also throws, even though it passes IsValid; only a lack of
            // .htm files is tolerated.
            if (eMailSignature.EMailSignatureFiles == null || eMailSignature.EMailSignatureFiles.Count == 0) // Stop
            {
                throw new InvalidEMailSignatureException();
            }
            // We don't want to throw an exception here as sometimes we'll find email signatures without this file.
            // We don't need to warn about it either.
            var htmlFiles = eMailSignature.EMailSignatureFiles.FindAll(file => file.EMailSignatureFileExtension == ".htm");


            // The extension test is exact and case-sensitive, so ".HTM" or ".html" files are never
            // picked up and the signature comes back unchanged.
            if (htmlFiles.Count == 0)

            {

                // The same instance is returned in every path; files are changed in place, not
                // copied.
                return eMailSignature; // Not going to waste cycles on this

            }

            // Setup external ID
            int extCounter = 1;

            // Now process files
            foreach (EMailSignatureFile htmlFile in htmlFiles)
            {
                // Ensure that it's valid
                if (!EMailSignatureFile.IsValid(htmlFile, true))
                {
                    throw new InvalidEMailSignatureFileException();
                }

                // Normalize and clean the file paths
                string cleanFileName = Path.GetFileName(Uri.UnescapeDataString(htmlFile.EMailSignatureFileRelativeServerPath));

                // Create assetid
                string ext = (extCounter++).ToString().PadLeft(2, '0');
                // The external Id is the publish time plus a two-digit counter, e.g. published 2
                // March 2023 14:05, second file: "2303021405" + "02" = "230302140502". With no
                // publish date, DateTime.MinValue gives "0001010000" as the prefix.
                string externalId = (eMailSignature.EMailSignatureDatePublished ?? DateTime.MinValue).ToString("yyMMddHHmm") + ext;

                // Lower-case the assets folder in the relative path
                var eMailSignatureFileRelativeServerPath = Regex.Replace(htmlFile.EMailSignatureFileRelativeServerPath, @"(\\assets\\|\/assets\/)", (r) => r.Value.ToLower());

                // Now get the file name
                var eMailSignatureFilePathAbsoluteServer = Path.GetFileName(cleanFileName);

                // Reset for each outer file so one file's match never leads to another file being
                // renamed.
                bool hasReplacement = false;
                // This inner loop scans every .htm file, not only the current one, so each
                // matching path is added to the current file's replace list.
                foreach (EMailSignatureFile inpFile in htmlFiles)
                {
                    // Ensure that it's valid
                    if (!EMailSignatureFile.IsValid(inpFile, true))
                    {
                        throw new InvalidEMailSignatureFileException();
                    }

                    // Normalize and clean the file paths
                    string find0 = Uri.UnescapeDataString(inpFile.EMailSignatureFileRelativeServerPath); // assets path
                    // Only an "assets" folder between two separators of the same kind, "\" or "/",
                    // is lower-cased; the rest of the path keeps its case.
                    string find1 = Regex.Replace(find0, @"(\\assets\\|\/assets\/)", (r) => r.Value.ToLower()); // assets path
                    // Takes the bare file name from the unescaped path, e.g. "x/assets/a%20b.htm"
                    // unescapes to "x/assets/a b.htm", giving "a b.htm".
                    string find2 = Path.GetFileName(find0); // file name

                    // Now process each.
                    if (string.Compare(find1, find2, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // A path that is only a file name compares equal and adds nothing; any
                        // folder part makes it count as a replacement.
                        hasReplacement = true;

                        // The three entries are added as a group in a fixed order: unescaped path,
                        // path with "assets" lower-cased, bare file name.
                        htmlFile.EMailSignatureFileFontReplaceFiles.Add(find0);
                        htmlFile.EMailSignatureFileFontReplaceFiles.Add(find1);
                        htmlFile.EMailSignatureFileFontReplaceFiles.Add(find2);

                        // Stops at the first entry with a folder part, so at most three entries
                        // are added per outer file each run.
                        break;
                    }
                }

                // Set ExternalID
                if (hasReplacement)
                {
                    // The names, paths and external Id change only when a replacement was found;
                    // otherwise the file keeps its old values, including its external Id.
                    htmlFile.EMailSignatureFileName = cleanFileName;
                    htmlFile.EMailSignatureFileRelativeServerPath = eMailSignatureFileRelativeServerPath;
                    htmlFile.EMailSignatureFilePathAbsoluteServer = eMailSignatureFilePathAbsoluteServer;
                    htmlFile.EMailSignatureFileExternalId = externalId;
                }

            }

            // The counter advances for every .htm file, updated or not, so external Id suffixes
            // can skip numbers.
            return eMailSignature;


        }


        /// <summary>
        /// Overrides ToString()
        /// </summary>
        /// <returns>serialized string</returns>
        public override string ToString()
        {

            return this.Serialize();

        }
    }
}
