/*
 * Pairs a language code with its display name, and is both a serialized data contract and an
 * entity keyed on the code.
 */
namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;

    [DataContract]
    public sealed class EMailSignatureLanguage
    {
        public EMailSignatureLanguage() { }

        /// <summary>
        /// Copies both arguments as given and does no checks of its own.
        /// </summary>
        public EMailSignatureLanguage(string emailSignatueLanguageCode, string emailSignatueLanguageName) 
        {
            EMailSignatueLanguageCode = emailSignatueLanguageCode;
            EMailSignatueLanguageName = emailSignatueLanguageName;
        }
        
        [DataMember]
        [Key]
        [Column(Order = 0)]
        [MaxLength(2000)]
        [Required]
        public string EMailSignatueLanguageCode { get; set; }
        [DataMember]
        [MaxLength(2000)]
        [Required]
        public string EMailSignatueLanguageName { get; set; }

        /// <summary>
        /// Puts the name first and the code in parentheses, so name "English" with code "en" gives
        /// "Lang: English (en)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Lang: {0} ({1})", EMailSignatueLanguageName, EMailSignatueLanguageCode);
        }
    }
}
