using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq.Expressions;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    /// Initializer for the client's local database. Since it derives from
    /// CreateDatabaseIfNotExists, Seed runs only in the call that creates the database file; an
    /// existing database is left as it is, so languages added to this list never reach a client
    /// whose database already exists unless that database is recreated or the same rows are written
    /// in another way.
    /// </summary>
    public class UnifiedSignatureClientDatabaseInitializer : CreateDatabaseIfNotExists<UnifiedSignatureClientContext>
    {
        
        /// <summary>
        /// Fills the language table with a fixed list of code and display-name pairs when the
        /// database is first built. Entity Framework calls this after the schema has been created
        /// and saves the context itself once Seed returns, so no SaveChanges call is needed here.
        /// </summary>
        protected override void Seed(UnifiedSignatureClientContext context)
        {
            // AddOrUpdate matches existing rows by the two-letter code, not by primary key, so
            // each code must appear only once in this array; a repeated code makes the match
            // ambiguous and the seed throws. Because the code is the match key, changing a code
            // here adds a new row rather than renaming the old one, while changing only a display
            // name overwrites that column on the row with the same code. Every property of a
            // matched row is copied from the array, so any column not set here is written back as
            // its default. The property name EMailSignatueLanguageCode is spelled as the model
            // declares it and must stay that way for the expression to compile.
            context.EMailSignatureLanguages.AddOrUpdate(lang => lang.EMailSignatueLanguageCode, new EMailSignatureLanguage[]
            {
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HE", EMailSignatureLanguageName = "Hebrew"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "AR", EMailSignatureLanguageName = "Arabic"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "EN", EMailSignatureLanguageName = "English"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "RU", EMailSignatureLanguageName = "Russian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "AF", EMailSignatureLanguageName = "Afrikanns"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SQ", EMailSignatureLanguageName = "Albanian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HY", EMailSignatureLanguageName = "Armenian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "EU", EMailSignatureLanguageName = "Basque"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "BN", EMailSignatureLanguageName = "Bengali"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "BG", EMailSignatureLanguageName = "Bulgarian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "CA", EMailSignatureLanguageName = "Catalan"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "KM", EMailSignatureLanguageName = "Cambodian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ZH", EMailSignatureLanguageName = "Chinese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HR", EMailSignatureLanguageName = "Croation"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "CS", EMailSignatureLanguageName = "Czech"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "DA", EMailSignatureLanguageName = "Danish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "NL", EMailSignatureLanguageName = "Dutch"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ET", EMailSignatureLanguageName = "Estonian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FJ", EMailSignatureLanguageName = "Fiji"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FI", EMailSignatureLanguageName = "Finnish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FR", EMailSignatureLanguageName = "French"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "KA", EMailSignatureLanguageName = "Georgian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "DE", EMailSignatureLanguageName = "German"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "EL", EMailSignatureLanguageName = "Greek"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "GU", EMailSignatureLanguageName = "Gujarati"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HI", EMailSignatureLanguageName = "Hindi"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "HU", EMailSignatureLanguageName = "Hungarian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "IS", EMailSignatureLanguageName = "Icelandic"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ID", EMailSignatureLanguageName = "Indonesian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "GA", EMailSignatureLanguageName = "Irish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "IT", EMailSignatureLanguageName = "Italian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "JA", EMailSignatureLanguageName = "Japanese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "JW", EMailSignatureLanguageName = "Javanese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "KO", EMailSignatureLanguageName = "Korean"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "LA", EMailSignatureLanguageName = "Latin"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "LV", EMailSignatureLanguageName = "Latvian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "LT", EMailSignatureLanguageName = "Lithuanian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MK", EMailSignatureLanguageName = "Macedonian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MS", EMailSignatureLanguageName = "Malay"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ML", EMailSignatureLanguageName = "Malayalam"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MT", EMailSignatureLanguageName = "Maltese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MI", EMailSignatureLanguageName = "Maori"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MR", EMailSignatureLanguageName = "Marathi"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "MN", EMailSignatureLanguageName = "Mongolian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "NE", EMailSignatureLanguageName = "Nepali"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "NO", EMailSignatureLanguageName = "Norwegian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "FA", EMailSignatureLanguageName = "Persian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "PL", EMailSignatureLanguageName = "Polish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "PT", EMailSignatureLanguageName = "Portuguese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "PA", EMailSignatureLanguageName = "Punjabi"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "QU", EMailSignatureLanguageName = "Quechua"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "RO", EMailSignatureLanguageName = "Romanian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SM", EMailSignatureLanguageName = "Samoan"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SR", EMailSignatureLanguageName = "Serbian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SK", EMailSignatureLanguageName = "Slovak"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SL", EMailSignatureLanguageName = "Slovenian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "ES", EMailSignatureLanguageName = "Spanish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SW", EMailSignatureLanguageName = "Swahili"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "SV", EMailSignatureLanguageName = "Swedish "},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TA", EMailSignatureLanguageName = "Tamil"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TT", EMailSignatureLanguageName = "Tatar"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TE", EMailSignatureLanguageName = "Telugu"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TH", EMailSignatureLanguageName = "Thai"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "BO", EMailSignatureLanguageName = "Tibetan"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TO", EMailSignatureLanguageName = "Tonga"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "TR", EMailSignatureLanguageName = "Turkish"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "UK", EMailSignatureLanguageName = "Ukranian"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "UR", EMailSignatureLanguageName = "Urdu"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "UZ", EMailSignatureLanguageName = "Uzbek"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "VI", EMailSignatureLanguageName = "Vietnamese"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "CY", EMailSignatureLanguageName = "Welsh"},
                new EMailSignatureLanguage(){EMailSignatueLanguageCode = "XH", EMailSignatureLanguageName = "Xhosa"},
                
            });
            // The base Seed does nothing; calling it keeps the usual override pattern and adds no
            // rows. The languages above are saved only after this method returns, so an exception
            // thrown anywhere in Seed means none of them are stored.
            base.Seed(context);
        }

    }
}
