/*
 * Rebuilds the email signature database from its model classes and then loads a fixed list of
 * languages into it. The base class drops and recreates the database each time this initializer
 * runs, so any stored data is lost on every run. After the rebuild, the seed step stages one
 * language record per code and name pair on the context. The initializer then saves those staged
 * records, so the language table is filled right after the schema exists.
 */
using System.Data.Entity;
using System.Data.Entity.Migrations;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Service.Classes
{
	/// <summary>
	/// SQLCe中创建一个初始值设定项，根据模型类重新创建数据库，并将应用程序特定的种子数据放入数据库中。
	/// </summary>
	public class SQLCeDatabaseInitializer : DropCreateDatabaseAlways<UnifiedEMailSignatureContext>
	{
		/// <summary>
		/// Takes no arguments and adds nothing to the base constructor, so an instance behaves like
		/// DropCreateDatabaseAlways for the email signature context. A public parameterless
		/// constructor also lets Entity Framework create the initializer by its type name from
		/// application configuration, not only from code that calls Database.SetInitializer.
		/// </summary>
		public SQLCeDatabaseInitializer()
			: base()
		{
		}

		/// <summary>
		/// Entity Framework calls this only after the base class has deleted and recreated the
		/// database, so every table starts empty when it runs. It calls no SaveChanges because the
		/// base initializer saves the context after Seed returns. The staged languages and anything
		/// base.Seed adds therefore go into the database together in one save.
		/// </summary>
		protected override void Seed(UnifiedEMailSignatureContext context)
		{
			// AddOrUpdate uses the lambda's property, the three-letter language code, as the match
			// key. For each entity it looks for a row with the same code: if one exists its name
			// is overwritten, otherwise the entity is inserted. For example, "AFK" is not present
			// in the freshly created table, so it is inserted with the name "Afrikaans". Because
			// the database was just rebuilt, each entry here becomes an insert. Matching by code
			// matters only if this seed runs against a table that already has rows. In that case
			// existing codes keep their rows and only their names change. The names are stored
			// exactly as written, so the text shown to users for each code comes straight from
			// this list.
			context.EMailSignatureLanguages.AddOrUpdate(
			p => p.EMailSignatueLanguageCode,
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "AFK", EMailSignatueLanguageName = "Afrikaans" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "SQI", EMailSignatueLanguageName = "Albanian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "GSW", EMailSignatueLanguageName = "Alsatian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "AMH", EMailSignatueLanguageName = "Amharic" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ARA", EMailSignatueLanguageName = "阿拉伯语" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ARG", EMailSignatueLanguageName = "Aragonese" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "HYE", EMailSignatueLanguageName = "Armenian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "RUP", EMailSignatueLanguageName = "Aromanian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ASM", EMailSignatueLanguageName = "Assamese" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "AST", EMailSignatueLanguageName = "Asturian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "AZE", EMailSignatueLanguageName = "Azerbaijani" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "EUS", EMailSignatueLanguageName = "Basque" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "BEL", EMailSignatueLanguageName = "Belarusian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "BEN", EMailSignatueLanguageName = "Bengali" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "BRX", EMailSignatueLanguageName = "博多" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "BOS", EMailSignatueLanguageName = "Bosnian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "BRE", EMailSignatueLanguageName = "Breton" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "BUL", EMailSignatueLanguageName = "Bulgarian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "MYA", EMailSignatueLanguageName = "Burmese" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "CAT", EMailSignatueLanguageName = "Catalan" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "CEB", EMailSignatueLanguageName = "Cebuano" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KHM", EMailSignatueLanguageName = "Central Khmer" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "CHR", EMailSignatueLanguageName = "Cherokee" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "CHV", EMailSignatueLanguageName = "Chuvash" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "COS", EMailSignatueLanguageName = "Corsican" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "HRV", EMailSignatueLanguageName = "Croatian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "CES", EMailSignatueLanguageName = "Czech" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "DAN", EMailSignatueLanguageName = "Danish" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "DIV", EMailSignatueLanguageName = "Dhivehi" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "NLD", EMailSignatueLanguageName = "Dutch" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "DZO", EMailSignatueLanguageName = "Dzongkha" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ENG", EMailSignatueLanguageName = "英语" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "EPO", EMailSignatueLanguageName = "世界语" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "EST", EMailSignatueLanguageName = "Estonian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "FAS", EMailSignatueLanguageName = "Persian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "FIN", EMailSignatueLanguageName = "Finnish" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "FRA", EMailSignatueLanguageName = "French" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "FUR", EMailSignatueLanguageName = "Friulian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "FUL", EMailSignatueLanguageName = "Fulah" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "GLG", EMailSignatueLanguageName = "Galician" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KAT", EMailSignatueLanguageName = "Georgian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "DEU", EMailSignatueLanguageName = "German" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ELL", EMailSignatueLanguageName = "Greek" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "GRN", EMailSignatueLanguageName = "Guarani (Paraguay)" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "GUJ", EMailSignatueLanguageName = "Gujarati" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "HAT", EMailSignatueLanguageName = "Haitian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "HEB", EMailSignatueLanguageName = "希伯来语" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "HIN", EMailSignatueLanguageName = "Hindi" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "HUN", EMailSignatueLanguageName = "Hungarian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ISL", EMailSignatueLanguageName = "Icelandic" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "IND", EMailSignatueLanguageName = "Indonesian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "INA", EMailSignatueLanguageName = "Interlingua" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "IKU", EMailSignatueLanguageName = "Inuktitut" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "GLE", EMailSignatueLanguageName = "Irish" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "ITA", EMailSignatueLanguageName = "Italian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "JPN", EMailSignatueLanguageName = "日语" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "JAV", EMailSignatueLanguageName = "Javanese" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KAL", EMailSignatueLanguageName = "Kalaallisut" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KNN", EMailSignatueLanguageName = "Konkani" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KAN", EMailSignatueLanguageName = "Kannada" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KAS", EMailSignatueLanguageName = "Kashmiri" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KAZ", EMailSignatueLanguageName = "Kazakh" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KIR", EMailSignatueLanguageName = "Kirghiz" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KIR", EMailSignatueLanguageName = "Kyrgyz" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "RKI", EMailSignatueLanguageName = "藏缅语族" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KOK", EMailSignatueLanguageName = "Konkani" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KOR", EMailSignatueLanguageName = "Korean" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "KUR", EMailSignatueLanguageName = "Kurdish" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "LAO", EMailSignatueLanguageName = "Lao" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "LAV", EMailSignatueLanguageName = "Latvian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "LIJ", EMailSignatueLanguageName = "Ligurian" },
			new EMailSignatureLanguage() { EMailSignatueLanguageCode = "LIN", EMailSignatueLanguageName = "Lingala" }
			);

			// Called last so that whatever the base class contributes to seeding runs after the
			// languages are staged on the same context. It shares the single save that follows
			// this method. Removing the call would leave the staged language rows in place but
			// skip any seeding done by the base class.
			base.Seed(context);
		}
	}
}
