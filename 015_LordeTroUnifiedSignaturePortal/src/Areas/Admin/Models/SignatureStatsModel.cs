/*
 * Dashboard statistics that HomeController's Index fills with signature and client counts and
 * per-language entries.
 */
using System.Collections.Generic;

namespace LordeTro.UnifiedSignature.Portal.Areas.Admin.Models
{
    public class SignatureStatsModel
    {
        public SignatureStatsModel()
        {
            // Starts empty, so the view has a list even when there are no signatures and Index
            // never replaces it.
            this.SignatureLanguages = new List<SignatureLanguage>();
        }

        public int TotalSignatures
        {
            get;
            set;
        }

        public int UnpublishedSignatures
        {
            get;
            set;
        }

        public int TotalClients
        {
            get;
            set;
        }

        public List<SignatureLanguage> SignatureLanguages
        {
            get;
            set;
        }
    }

    public class SignatureLanguage
    {
        public string Language
        {
            get;
            set;
        }

        public int CountSignatures
        {
            get;
            set;
        }

        /// <summary>
        /// A "#RRGGBB" hex string that HomeController builds from a KnownColor entry.
        /// </summary>
        public string Color
        {
            get;
            set;
        }
    }
}
