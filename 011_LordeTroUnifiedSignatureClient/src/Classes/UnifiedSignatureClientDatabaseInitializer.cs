/*
 * Fills a new client database with a fixed list of e-mail signature languages, each a two-letter
 * code paired with a display name. It is an Entity Framework 6 initializer for
 * UnifiedSignatureClientContext: when the context is initialized and finds no database, Entity
 * Framework creates one, calls Seed, and then saves the context's changes. Seed registers every
 * language through AddOrUpdate, matching rows by code, so the data lands in the
 * ClientEMailSignatureLanguages set. Seed does not run against a database that already exists, so
 * entries added to the list later will not reach existing installations.
 */
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq.Expressions;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    /// Deriving from CreateDatabaseIfNotExists means this class never drops or rebuilds a database.
    /// It only acts when the database is absent at initialization. The class must be registered as
    /// the context's initializer, for example through Database.SetInitializer, before anything
    /// first uses UnifiedSignatureClientContext. Otherwise none of the seeding below happens. It
    /// holds no state of its own, and all of its work goes through the context passed to Seed.
    /// </summary>
    public class UnifiedSignatureClientDatabaseInitializer : CreateDatabaseIfNotExists<UnifiedSignatureClientContext>
    {
        
        /// <summary>
        /// Entity Framework calls this once, right after it creates the schema, with the same
        /// context instance it will then save. For that reason the method only stages entities and
        /// does not call SaveChanges itself. If anything in here throws, the inherited initializer
        /// skips the save step, so no language rows are written by it.
        /// </summary>
        protected override void Seed(UnifiedSignatureClientContext context)
        {
            // AddOrUpdate takes the code selector as an expression tree, which is what the
            // System.Linq.Expressions import supports, and uses it as the identity for matching.
            // For each array entry it looks up a row whose EMailSignatueLanguageCode equals that
            // entry's code. If one exists, the entry's values are copied onto it as an update. If
            // not, the entry is added. In a freshly created database no row with code "HE" exists
            // yet, so "HE"/"Hebrew" is inserted, and the same holds for each code. Matching on
            // code rather than on a key value makes running the call again update rows instead of
            // duplicating them. Names are stored exactly as written, including the trailing space
            // in "Swedish ".
            context.ClientEMailSignatureLanguages.AddOrUpdate(lang => lang.EMailSignatueLanguageCode, new EMailSignatureLanguage[]
            {
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HE", EMailSignatueLanguageName = "Hebrew"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "AR", EMailSignatueLanguageName = "Arabic"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "EN", EMailSignatueLanguageName = "English"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "RU", EMailSignatueLanguageName = "Russian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "AF", EMailSignatueLanguageName = "Afrikanns"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SQ", EMailSignatueLanguageName = "Albanian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HY", EMailSignatueLanguageName = "Armenian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "EU", EMailSignatueLanguageName = "Basque"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "BN", EMailSignatueLanguageName = "Bengali"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "BG", EMailSignatueLanguageName = "Bulgarian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "CA", EMailSignatueLanguageName = "Catalan"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "KM", EMailSignatueLanguageName = "Cambodian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ZH", EMailSignatueLanguageName = "Chinese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HR", EMailSignatueLanguageName = "Croation"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "CS", EMailSignatueLanguageName = "Czech"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "DA", EMailSignatueLanguageName = "Danish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "NL", EMailSignatueLanguageName = "Dutch"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ET", EMailSignatueLanguageName = "Estonian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FJ", EMailSignatueLanguageName = "Fiji"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FI", EMailSignatueLanguageName = "Finnish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FR", EMailSignatueLanguageName = "French"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "KA", EMailSignatueLanguageName = "Georgian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "DE", EMailSignatueLanguageName = "German"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "EL", EMailSignatueLanguageName = "Greek"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "GU", EMailSignatueLanguageName = "Gujarati"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HI", EMailSignatueLanguageName = "Hindi"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HU", EMailSignatueLanguageName = "Hungarian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "IS", EMailSignatueLanguageName = "Icelandic"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ID", EMailSignatueLanguageName = "Indonesian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "GA", EMailSignatueLanguageName = "Irish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "IT", EMailSignatueLanguageName = "Italian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "JA", EMailSignatueLanguageName = "Japanese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "JW", EMailSignatueLanguageName = "Javanese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "KO", EMailSignatueLanguageName = "Korean"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "LA", EMailSignatueLanguageName = "Latin"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "LV", EMailSignatueLanguageName = "Latvian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "LT", EMailSignatueLanguageName = "Lithuanian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MK", EMailSignatueLanguageName = "Macedonian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MS", EMailSignatueLanguageName = "Malay"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ML", EMailSignatueLanguageName = "Malayalam"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MT", EMailSignatueLanguageName = "Maltese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MI", EMailSignatueLanguageName = "Maori"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MR", EMailSignatueLanguageName = "Marathi"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MN", EMailSignatueLanguageName = "Mongolian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "NE", EMailSignatueLanguageName = "Nepali"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "NO", EMailSignatueLanguageName = "Norwegian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FA", EMailSignatueLanguageName = "Persian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "PL", EMailSignatueLanguageName = "Polish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "PT", EMailSignatueLanguageName = "Portuguese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "PA", EMailSignatueLanguageName = "Punjabi"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "QU", EMailSignatueLanguageName = "Quechua"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "RO", EMailSignatueLanguageName = "Romanian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SM", EMailSignatueLanguageName = "Samoan"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SR", EMailSignatueLanguageName = "Serbian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SK", EMailSignatueLanguageName = "Slovak"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SL", EMailSignatueLanguageName = "Slovenian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ES", EMailSignatueLanguageName = "Spanish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SW", EMailSignatueLanguageName = "Swahili"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SV", EMailSignatueLanguageName = "Swedish "},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TA", EMailSignatueLanguageName = "Tamil"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TT", EMailSignatueLanguageName = "Tatar"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TE", EMailSignatueLanguageName = "Telugu"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TH", EMailSignatueLanguageName = "Thai"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "BO", EMailSignatueLanguageName = "Tibetan"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TO", EMailSignatueLanguageName = "Tonga"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TR", EMailSignatueLanguageName = "Turkish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "UK", EMailSignatueLanguageName = "Ukranian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "UR", EMailSignatueLanguageName = "Urdu"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "UZ", EMailSignatueLanguageName = "Uzbek"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "VI", EMailSignatueLanguageName = "Vietnamese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "CY", EMailSignatueLanguageName = "Welsh"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "XH", EMailSignatueLanguageName = "Xhosa"},
                
            });
            // The base Seed of Entity Framework's initializer is an empty hook, so this call adds
            // no data. Keeping it means the method still follows the framework's normal override
            // pattern, and any later base class placed between this one and
            // CreateDatabaseIfNotExists still gets its own seeding called. It runs after the
            // languages are staged, and the save happens only after this method returns.
            base.Seed(context);
        }

    }
}
