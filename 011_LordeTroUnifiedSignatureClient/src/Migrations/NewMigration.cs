/*
 * Changes the signature schema's string columns between two maximum lengths: Up narrows them to
 * 2000 characters, and Down widens them back to 4000, keeping all of them non-nullable. The
 * language code is both a primary key and the target of a foreign key. So each direction first
 * removes the constraint, index and key that depend on it, alters every column, then rebuilds them
 * in reverse order. Entity Framework runs Up when migrating forward past this migration and Down
 * when rolling back.
 */
namespace LordeTro.UnifiedSignature.Client.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class NewMigration : DbMigration
    {
        public override void Up()
        {
            // The foreign key and its index must go first, because the primary key they reference
            // cannot be dropped while they exist, and the key column cannot be altered while it is
            // constrained.
            DropForeignKey("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages");
            DropIndex("dbo.UnifiedSignatureClientEMailSignatures", new[] { "EMailSignatureLanguage_EMailSignatueLanguageCode" });
            DropPrimaryKey("dbo.EMailSignatureLanguages");
            // Narrowing to 2000 fails if any stored value is longer, so existing rows must fit
            // before this runs.
            AlterColumn("dbo.EMailSignatureFiles", "EMailSignatureName", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.EMailSignatureFiles", "EMailSignatureLanguageCode", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.EMailSignatureFiles", "EMailSignatureFileName", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.EMailSignatureLanguages", "EMailSignatueLanguageCode", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.EMailSignatureLanguages", "EMailSignatueLanguageName", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureName", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", c => c.String(nullable: false, maxLength: 2000));
            AlterColumn("dbo.EMailSignatureGroups", "EMailSignatureGroupIdentifier", c => c.String(nullable: false, maxLength: 2000));
            // The key, index and foreign key are rebuilt after the alters, in the reverse order of
            // the drops, because the foreign key needs this primary key to exist.
            AddPrimaryKey("dbo.EMailSignatureLanguages", "EMailSignatueLanguageCode");
            CreateIndex("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode");
            // With cascade delete, removing a language row also removes every signature row whose
            // language code points at it.
            AddForeignKey("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages", "EMailSignatueLanguageCode", cascadeDelete: true);
        }
        
        /// <summary>
        /// Mirrors Up with the same drop and rebuild steps, restoring the 4000 limit and altering
        /// the columns in reverse order.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages");
            DropIndex("dbo.UnifiedSignatureClientEMailSignatures", new[] { "EMailSignatureLanguage_EMailSignatueLanguageCode" });
            DropPrimaryKey("dbo.EMailSignatureLanguages");
            AlterColumn("dbo.EMailSignatureGroups", "EMailSignatureGroupIdentifier", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureName", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.EMailSignatureLanguages", "EMailSignatueLanguageName", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.EMailSignatureLanguages", "EMailSignatueLanguageCode", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.EMailSignatureFiles", "EMailSignatureFileName", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.EMailSignatureFiles", "EMailSignatureLanguageCode", c => c.String(nullable: false, maxLength: 4000));
            AlterColumn("dbo.EMailSignatureFiles", "EMailSignatureName", c => c.String(nullable: false, maxLength: 4000));
            AddPrimaryKey("dbo.EMailSignatureLanguages", "EMailSignatueLanguageCode");
            CreateIndex("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode");
            AddForeignKey("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages", "EMailSignatueLanguageCode", cascadeDelete: true);
        }
    }
}
