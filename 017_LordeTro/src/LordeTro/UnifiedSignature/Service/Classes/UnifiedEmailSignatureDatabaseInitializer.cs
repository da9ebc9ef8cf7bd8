using System;
using System.Collections.Generic;
using System.Data.Entity;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using System.Data.Entity.Migrations;
using System.Linq.Expressions;

namespace LordeTro.UnifiedSignature.Service.Classes
{
    /// <summary>
    /// Runs only when the database does not exist yet. Seed is therefore called once, at creation,
    /// and an existing database is never reseeded by this class.
    /// </summary>
    public class UnifiedEmailSignatureDatabaseInitializer : CreateDatabaseIfNotExists<UnifiedEMailSignatureContext>
    {
        public UnifiedEmailSignatureDatabaseInitializer()
            : base()
        { }

        /// <summary>
        /// Order matters here. Languages must be added before SeedEMailSignatures, because that
        /// method looks up a language through Find on the same context.
        /// </summary>
        protected override void Seed(UnifiedEMailSignatureContext context)
        {
            // AddOrUpdate matches each row by language code, not by primary key. A code that
            // appears twice in this list makes the match ambiguous and the seed fails. Keep codes
            // unique when adding cultures.
            context.EMailSignatureLanguages.AddOrUpdate(od => od.EMailSignatueLanguageCode,
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "cy-GB", EMailSignatureLanguageName = "Welsh (United Kingdom)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "da-DK", EMailSignatureLanguageName = "Danish (Denmark)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "de-AT", EMailSignatureLanguageName = "German (Austria)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "de-CH", EMailSignatureLanguageName = "German (Switzerland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "de-DE", EMailSignatureLanguageName = "German (Germany)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "el-GR", EMailSignatureLanguageName = "Greek (Greece)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-AU", EMailSignatureLanguageName = "English (Australia)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-CA", EMailSignatureLanguageName = "English (Canada)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-GB", EMailSignatureLanguageName = "English (United Kingdom)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-IE", EMailSignatureLanguageName = "English (Ireland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-IN", EMailSignatureLanguageName = "English (India)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-NZ", EMailSignatureLanguageName = "English (New Zealand)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-PH", EMailSignatureLanguageName = "English (Philippines)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-US", EMailSignatureLanguageName = "English (United States)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "en-ZA", EMailSignatureLanguageName = "English (South Africa)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-AR", EMailSignatureLanguageName = "Spanish (Argentina)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-CL", EMailSignatureLanguageName = "Spanish (Chile)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-CO", EMailSignatureLanguageName = "Spanish (Colombia)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-CR", EMailSignatureLanguageName = "Spanish (Costa Rica)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-DO", EMailSignatureLanguageName = "Spanish (Dominican Republic)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-EC", EMailSignatureLanguageName = "Spanish (Ecuador)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-ES", EMailSignatureLanguageName = "Spanish (Spain)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-GT", EMailSignatureLanguageName = "Spanish (Guatemala)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-HN", EMailSignatureLanguageName = "Spanish (Honduras)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-MX", EMailSignatureLanguageName = "Spanish (Mexico)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-NI", EMailSignatureLanguageName = "Spanish (Nicaragua)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-PA", EMailSignatureLanguageName = "Spanish (Panama)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-PE", EMailSignatureLanguageName = "Spanish (Peru)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-PR", EMailSignatureLanguageName = "English (Puerto Rico)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-SV", EMailSignatureLanguageName = "Spanish (El Salvador)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-US", EMailSignatureLanguageName = "Spanish (United States)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-UY", EMailSignatureLanguageName = "Spanish (Uruguay)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "es-VE", EMailSignatureLanguageName = "Spanish (Venezuela)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fi-FI", EMailSignatureLanguageName = "Finnish (Finland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-BE", EMailSignatureLanguageName = "French (Belgium)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-CA", EMailSignatureLanguageName = "French (Canada)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-CH", EMailSignatureLanguageName = "French (Switzerland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "fr-FR", EMailSignatureLanguageName = "French (France)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "it-CH", EMailSignatureLanguageName = "Italian (Switzerland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "it-IT", EMailSignatureLanguageName = "Italian (Italy)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ja-JP", EMailSignatureLanguageName = "Japanese (Japan)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ko-KR", EMailSignatureLanguageName = "Korean (South Korea)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "nb-NO", EMailSignatureLanguageName = "Norwegian (Bokmål) (Norway)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "nl-BE", EMailSignatureLanguageName = "Dutch (Belgium)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "nl-NL", EMailSignatureLanguageName = "Dutch (Netherlands)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "pl-PL", EMailSignatureLanguageName = "Polish (Poland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "pt-BR", EMailSignatureLanguageName = "Portuguese (Brazil)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "pt-PT", EMailSignatureLanguageName = "Portuguese (Portugal)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ru-RU", EMailSignatureLanguageName = "Russian (Russia)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "sv-FI", EMailSignatureLanguageName = "Swedish (Finland)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "sv-SE", EMailSignatureLanguageName = "Swedish (Sweden)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "tr-TR", EMailSignatureLanguageName = "Turkish (Turkey)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "zh-CN", EMailSignatureLanguageName = "Chinese (Simplified, China)" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "zh-HK", EMailSignatureLanguageName = "Chinese (Traditional, Hong Kong SAR (Special Administrative Region))" },
                new EMailSignatureLanguage() { EMailSignatueLanguageCode = "zh-TW", EMailSignatureLanguageName = "Chinese (Traditional, Taiwan)" });

            // Nothing has been saved at this point. The signature step relies on Find returning
            // the language entities that the call above is tracking, not on rows in the database.
            SeedEMailSignatures(context);

            // The initializer saves the context after Seed returns, so all entities above are
            // written together in one SaveChanges.
            base.Seed(context);
        }

        /// <summary>
        /// Builds one signature and its file rows. It expects the language list to be already
        /// tracked by the context.
        /// </summary>
        private void SeedEMailSignatures(UnifiedEMailSignatureContext context)
        {
            #region NORDAREX Email
            // The Id is fixed rather than generated, so the file rows below can reference it and
            // the later AddOrUpdate matches on this key. Timestamps use local time from
            // DateTime.Now.
            EMailSignature signature = new EMailSignature()
            {
                Id = new Guid("00000000-0000-0000-0000-000000000001"),
                NORDAREXCode = "020990000001",
                Version = 1,
                IsActive = true,
                CreatedDate = DateTime.Now,
                Status = (int)LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                StatusDate = DateTime.Now,
                Language = context.EMailSignatureLanguages.Find("de-AT"),
                ActiveEMailSignatureFiles = new List<EMailSignatureFile>(),
                EMailSignatureHistories = new List<EMailSignatureHistory>()
            };

            // This replaces the empty list from the initializer above. It has to come after the
            // signature object exists, because every file copies the signature's Id, code and
            // language. If the "de-AT" lookup returned null, reading Language here would throw a
            // NullReferenceException.
            signature.ActiveEMailSignatureFiles = new List<EMailSignatureFile>() {
                new EMailSignatureFile()
                {
                    // File ids are random on every run. Since Seed runs only at creation, each new
                    // database gets different file ids while the signature id stays the same.
                    Id = Guid.NewGuid(),
                    NORDAREXCode = signature.NORDAREXCode,
                    EMailSignatureId = signature.Id,
                    EMailSignatureLanguageCode = signature.Language.EMailSignatueLanguageCode,
                    StatusDate = DateTime.Now,
                    Path = @"https://olympus.nordarex.net:444/signature/tr-tr/",
                    FilePath = @"https://olympus.nordarex.net:444/signature/tr-tr/",
                    Version = 1,
                    FileType = LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    IsAdded = true,
                    Status = (int)LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    Signature = "4433f2d748f3ab5cba6c2d572d00a520"
                },
                new EMailSignatureFile()
                {
                    Id = Guid.NewGuid(),
                    NORDAREXCode = signature.NORDAREXCode,
                    EMailSignatureId = signature.Id,
                    EMailSignatureLanguageCode = signature.Language.EMailSignatueLanguageCode,
                    StatusDate = DateTime.Now,
                    Path = @"https://olympus.nordarex.net:444/signature/de-de/",
                    FilePath = @"https://olympus.nordarex.net:444/signature/de-de/",
                    Version = 1,
                    FileType = LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    IsAdded = true,
                    Status = (int)LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    Signature = "4433f2d748f3ab5cba6c2d572d00a520"
                },
                new EMailSignatureFile()
                {
                    Id = Guid.NewGuid(),
                    NORDAREXCode = signature.NORDAREXCode,
                    EMailSignatureId = signature.Id,
                    EMailSignatureLanguageCode = signature.Language.EMailSignatueLanguageCode,
                    StatusDate = DateTime.Now,
                    Path = @"https://olympus.nordarex.net:444/signature/en-en/",
                    FilePath = @"https://olympus.nordarex.net:444/signature/en-en/",
                    Version = 1,
                    FileType = LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    IsAdded = true,
                    Status = (int)LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    Signature = "4433f2d748f3ab5cba6c2d572d00a520"
                },
                new EMailSignatureFile()
                {
                    Id = Guid.NewGuid(),
                    NORDAREXCode = signature.NORDAREXCode,
                    EMailSignatureId = signature.Id,
                    EMailSignatureLanguageCode = signature.Language.EMailSignatueLanguageCode,
                    StatusDate = DateTime.Now,
                    Path = @"https://olympus.nordarex.net:444/signature/fr-fr/",
                    FilePath = @"https://olympus.nordarex.net:444/signature/fr-fr/",
                    Version = 1,
                    FileType = LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    IsAdded = true,
                    Status = (int)LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    Signature = "4433f2d748f3ab5cba6c2d572d00a520"
                },
                new EMailSignatureFile()
                {
                    Id = Guid.NewGuid(),
                    NORDAREXCode = signature.NORDAREXCode,
                    EMailSignatureId = signature.Id,
                    EMailSignatureLanguageCode = signature.Language.EMailSignatueLanguageCode,
                    StatusDate = DateTime.Now,
                    Path = @"https://olympus.nordarex.net:444/signature/it-it/",
                    FilePath = @"https://olympus.nordarex.net:444/signature/it-it/",
                    Version = 1,
                    FileType = LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    IsAdded = true,
                    Status = (int)LordeTro.UnifiedSignature.Common.Classes.UnifiedSignatureServiceEmailSignatureFileType.Active,
                    Signature = "4433f2d748f3ab5cba6c2d572d00a520"
                },
            };

            // With no identifier expression, AddOrUpdate matches the signature on its primary key,
            // which is the fixed Id. The attached file list is added with it through the
            // navigation property.
            context.EMailSignatures.AddOrUpdate(signature);
            #endregion
        }
    }
}
