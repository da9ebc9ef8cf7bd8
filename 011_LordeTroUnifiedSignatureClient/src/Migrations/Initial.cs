/*
 * Creates the schema for email signatures under Entity Framework migrations, with Down reversing
 * Up. Up builds four tables: language codes, signatures that each require a language, and attached
 * files and groups that each point to a signature through EMailSignatureId. Every foreign key
 * cascades on delete. Deleting a language therefore removes its signatures, and those deletes in
 * turn remove the signatures' files and groups.
 */
namespace LordeTro.UnifiedSignature.Client.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Initial : DbMigration
    {
        /// <summary>
        /// Each foreign key column also gets an index, so looking up the files or groups of one
        /// signature does not scan the whole table.
        /// </summary>
        public override void Up()
        {
            // Each file row is keyed by its own EMailSignatureItemId Guid. EMailSignatureId only
            // links the row to its owning signature, so one signature can have many files.
            CreateTable(
                "dbo.EMailSignatureFiles",
                c => new
                    {
                        EMailSignatureItemId = c.Guid(nullable: false),
                        EMailSignatureId = c.Guid(nullable: false),
                        Content = c.String(nullable: false, maxLength: 2000),
                        FilePath = c.String(nullable: false, maxLength: 2000),
                        Name = c.String(nullable: false, maxLength: 2000),
                        FileType = c.Int(nullable: false),
                        Size = c.Long(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        LastWriteTime = c.String(maxLength: 2000),
                        DataItemVersion = c.Long(nullable: false),
                        CreateTime = c.DateTime(),
                    })
                .PrimaryKey(t => t.EMailSignatureItemId)
                .ForeignKey("dbo.UnifiedSignatureClientEMailSignatures", t => t.EMailSignatureId, cascadeDelete: true)
                .Index(t => t.EMailSignatureId);
            
            // The primary key is the language code string itself, not a generated id.
            CreateTable(
                "dbo.EMailSignatureLanguages",
                c => new
                    {
                        EMailSignatueLanguageCode = c.String(nullable: false, maxLength: 2000),
                        LanguageName = c.String(nullable: false, maxLength: 2000),
                    })
                .PrimaryKey(t => t.EMailSignatueLanguageCode);
            
            // The language column is not nullable, so a signature row cannot be inserted without
            // an existing language code.
            CreateTable(
                "dbo.UnifiedSignatureClientEMailSignatures",
                c => new
                    {
                        EMailSignatureItemId = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 2000),
                        DataItemVersion = c.Long(nullable: false),
                        IsShared = c.Boolean(nullable: false),
                        LastWriteTime = c.DateTime(),
                        IsUseSystemSignature = c.Boolean(nullable: false),
                        IsSaveToSentItemsFolder = c.Boolean(nullable: false),
                        IsAlwaysUseAccount = c.Boolean(nullable: false),
                        IsAlwaysIncludeOriginalMail = c.Boolean(nullable: false),
                        IsDefaultForNewMessages = c.Boolean(nullable: false),
                        IsDefaultForReplies = c.Boolean(nullable: false),
                        CurrentSignatureStyleId = c.Int(nullable: false),
                        CurrentBackgroundColor = c.Int(nullable: false),
                        CreateTime = c.Long(nullable: false),
                        DeletedTime = c.DateTime(),
                        EMailSignatureLanguage_EMailSignatueLanguageCode = c.String(nullable: false, maxLength: 2000),
                    })
                .PrimaryKey(t => t.EMailSignatureItemId)
                .ForeignKey("dbo.EMailSignatureLanguages", t => t.EMailSignatureLanguage_EMailSignatueLanguageCode, cascadeDelete: true)
                .Index(t => t.EMailSignatureLanguage_EMailSignatueLanguageCode);
            
            // Each row links one signature to one GroupId. Nothing here makes the signature and
            // group pair unique, so duplicate pairs are allowed.
            CreateTable(
                "dbo.EMailSignatureGroups",
                c => new
                    {
                        EMailSignatureItemId = c.Guid(nullable: false),
                        EMailSignatureId = c.Guid(nullable: false),
                        GroupId = c.String(nullable: false, maxLength: 2000),
                        DataItemVersion = c.Long(nullable: false),
                        CreateTime = c.DateTime(),
                    })
                .PrimaryKey(t => t.EMailSignatureItemId)
                .ForeignKey("dbo.UnifiedSignatureClientEMailSignatures", t => t.EMailSignatureId, cascadeDelete: true)
                .Index(t => t.EMailSignatureId);
            
        }
        
        /// <summary>
        /// Undoes Up in dependency order: foreign keys first, then their indexes, then the tables.
        /// </summary>
        public override void Down()
        {
            // Removing every foreign key first means no table is still referenced by another when
            // the DropTable calls run.
            DropForeignKey("dbo.UnifiedSignatureClientEMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages");
            DropForeignKey("dbo.EMailSignatureFiles", "EMailSignatureId", "dbo.UnifiedSignatureClientEMailSignatures");
            DropForeignKey("dbo.EMailSignatureGroups", "EMailSignatureId", "dbo.UnifiedSignatureClientEMailSignatures");
            // These are exactly the indexes Up created for the three foreign key columns. They are
            // dropped before their tables.
            DropIndex("dbo.EMailSignatureGroups", new[] { "EMailSignatureId" });
            DropIndex("dbo.UnifiedSignatureClientEMailSignatures", new[] { "EMailSignatureLanguage_EMailSignatueLanguageCode" });
            DropIndex("dbo.EMailSignatureFiles", new[] { "EMailSignatureId" });
            // Once the keys and indexes are gone, the four tables can be dropped in this order.
            DropTable("dbo.EMailSignatureGroups");
            DropTable("dbo.UnifiedSignatureClientEMailSignatures");
            DropTable("dbo.EMailSignatureLanguages");
            DropTable("dbo.EMailSignatureFiles");
        }
    }
}
