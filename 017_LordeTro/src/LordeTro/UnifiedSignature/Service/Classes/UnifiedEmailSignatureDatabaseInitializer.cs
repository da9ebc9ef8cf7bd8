/*
 * Creates the e-mail signature database through Entity Framework when it does not yet exist, and
 * fills its language table with 55 culture codes and their display names. The initializer class
 * inherits the create-if-missing behaviour and overrides only the seeding step. Seeding upserts
 * the languages by their code, so it adds rows that are missing and overwrites the names of rows
 * that already exist. Signatures and other tables get no seed rows here, so they start empty in a
 * newly created database.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using System.Data.Entity.Migrations;
using System.Linq.Expressions;

namespace LordeTro.UnifiedSignature.Service.Classes
{
    /// <summary>
    /// The base class creates the schema and calls Seed only when the database is absent, so a
    /// database that already exists is neither changed nor re-seeded. Edits to the language list
    /// therefore reach only databases created after the edit. Getting them into existing databases
    /// needs another path, such as a migration or a manual update.
    /// </summary>
    public class UnifiedEmailSignatureDatabaseInitializer : CreateDatabaseIfNotExists<UnifiedEMailSignatureContext>
    {
        /// <summary>
        /// Passes nothing to the base constructor, so the default create-if-missing settings apply
        /// unchanged.
        /// </summary>
        public UnifiedEmailSignatureDatabaseInitializer()
            : base()
        { }

        /// <summary>
        /// Seeds the languages. (The signature seed of another model that stood here is gone:
        /// its signature and file types have none of the properties it set.)
        /// </summary>
        protected override void Seed(UnifiedEMailSignatureContext context)
        {
            // AddOrUpdate, the extension from System.Data.Entity.Migrations, matches each entry
            // against stored rows by the expression in its first argument, here
            // EMailSignatueLanguageCode, rather than by primary key. A stored row with the same
            // code gets its name overwritten, and a code with no stored row is inserted. For
            // example, if a row "de-DE" already existed, its name would become "German (Germany)"
            // and no second row would be added. In a database just created by this initializer,
            // the table is empty, so all 55 entries are inserted. Because the code is the match
            // key, changing a code in this list adds a new row and leaves the row with the old
            // code in place. Removing an entry from the list does not delete its stored row. The
            // property name is spelled EMailSignatueLanguageCode on the model and must be used as
            // it stands. The calls here only stage the rows in the context; the base initializer
            // saves the context after Seed returns, so nothing reaches the database before then.
            context.EMailSignatureLanguages.AddOrUpdate(od => od.EMailSignatueLanguageCode,
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "cy-GB", EMailSignatueLanguageName = "Welsh (United Kingdom)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "da-DK", EMailSignatueLanguageName = "Danish (Denmark)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "de-AT", EMailSignatueLanguageName = "German (Austria)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "de-CH", EMailSignatueLanguageName = "German (Switzerland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "de-DE", EMailSignatueLanguageName = "German (Germany)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "el-GR", EMailSignatueLanguageName = "Greek (Greece)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-AU", EMailSignatueLanguageName = "English (Australia)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-CA", EMailSignatueLanguageName = "English (Canada)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-GB", EMailSignatueLanguageName = "English (United Kingdom)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-IE", EMailSignatueLanguageName = "English (Ireland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-IN", EMailSignatueLanguageName = "English (India)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-NZ", EMailSignatueLanguageName = "English (New Zealand)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-PH", EMailSignatueLanguageName = "English (Philippines)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-US", EMailSignatueLanguageName = "English (United States)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-ZA", EMailSignatueLanguageName = "English (South Africa)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-AR", EMailSignatueLanguageName = "Spanish (Argentina)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-CL", EMailSignatueLanguageName = "Spanish (Chile)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-CO", EMailSignatueLanguageName = "Spanish (Colombia)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-CR", EMailSignatueLanguageName = "Spanish (Costa Rica)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-DO", EMailSignatueLanguageName = "Spanish (Dominican Republic)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-EC", EMailSignatueLanguageName = "Spanish (Ecuador)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-ES", EMailSignatueLanguageName = "Spanish (Spain)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-GT", EMailSignatueLanguageName = "Spanish (Guatemala)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-HN", EMailSignatueLanguageName = "Spanish (Honduras)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-MX", EMailSignatueLanguageName = "Spanish (Mexico)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-NI", EMailSignatueLanguageName = "Spanish (Nicaragua)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-PA", EMailSignatueLanguageName = "Spanish (Panama)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-PE", EMailSignatueLanguageName = "Spanish (Peru)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-PR", EMailSignatueLanguageName = "English (Puerto Rico)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-SV", EMailSignatueLanguageName = "Spanish (El Salvador)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-US", EMailSignatueLanguageName = "Spanish (United States)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-UY", EMailSignatueLanguageName = "Spanish (Uruguay)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-VE", EMailSignatueLanguageName = "Spanish (Venezuela)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fi-FI", EMailSignatueLanguageName = "Finnish (Finland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-BE", EMailSignatueLanguageName = "French (Belgium)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-CA", EMailSignatueLanguageName = "French (Canada)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-CH", EMailSignatueLanguageName = "French (Switzerland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-FR", EMailSignatueLanguageName = "French (France)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "it-CH", EMailSignatueLanguageName = "Italian (Switzerland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "it-IT", EMailSignatueLanguageName = "Italian (Italy)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ja-JP", EMailSignatueLanguageName = "Japanese (Japan)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ko-KR", EMailSignatueLanguageName = "Korean (South Korea)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "nb-NO", EMailSignatueLanguageName = "Norwegian (Bokmål) (Norway)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "nl-BE", EMailSignatueLanguageName = "Dutch (Belgium)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "nl-NL", EMailSignatueLanguageName = "Dutch (Netherlands)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "pl-PL", EMailSignatueLanguageName = "Polish (Poland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "pt-BR", EMailSignatueLanguageName = "Portuguese (Brazil)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "pt-PT", EMailSignatueLanguageName = "Portuguese (Portugal)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ru-RU", EMailSignatueLanguageName = "Russian (Russia)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "sv-FI", EMailSignatueLanguageName = "Swedish (Finland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "sv-SE", EMailSignatueLanguageName = "Swedish (Sweden)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "tr-TR", EMailSignatueLanguageName = "Turkish (Turkey)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "zh-CN", EMailSignatueLanguageName = "Chinese (Simplified, China)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "zh-HK", EMailSignatueLanguageName = "Chinese (Traditional, Hong Kong SAR (Special Administrative Region))" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "zh-TW", EMailSignatueLanguageName = "Chinese (Traditional, Taiwan)" });

            // Calls the inherited Seed after the languages are staged, which keeps the base
            // seeding hook in the chain. Any rows the base adds are saved in the same save as the
            // languages.
            base.Seed(context);
        }
    }
}
