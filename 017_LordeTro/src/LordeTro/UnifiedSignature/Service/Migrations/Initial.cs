/*
 * Defines the database schema for e-mail signatures and the service clients that use them, as an
 * Entity Framework code-first migration. Up builds nine tables: languages, signatures with their
 * items and subjects, clients with their versions, IP addresses and assigned signatures, and a
 * table of operation status messages. Down removes the same schema in dependency order: every
 * foreign key first, then the foreign-key indexes, then the tables. Both methods only queue schema
 * operations, which Entity Framework's migrator turns into SQL when the migration is applied or
 * rolled back.
 */
namespace LordeTro.UnifiedSignature.Service.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Initial : DbMigration
    {
        /// <summary>
        /// Each chained PrimaryKey, ForeignKey and Index call adds a constraint or index to the
        /// table just created. Columns with nullable: false become NOT NULL and strings with
        /// maxLength get that limit, so inserts that omit a required value or exceed a length fail
        /// in the database.
        /// </summary>
        public override void Up()
        {
            // Each item belongs to one signature through EMailSignatureId, which is indexed for
            // lookups by signature. SignDateTime and MessageId may be NULL, while the hash, its
            // algorithm identifier, subject, sizes and signing order must always be set.
            CreateTable(
                "dbo.EMailSignatureItems",
                c => new
                    {
                        EMailSignatureItemId = c.Guid(nullable: false),
                        EMailSignatureId = c.Guid(nullable: false),
                        SignatureHashValue = c.String(nullable: false, maxLength: 128),
                        SignatureHashValueAlgorithmOid = c.String(nullable: false, maxLength: 32),
                        Subject = c.String(nullable: false, maxLength: 256),
                        SigningOrder = c.Int(nullable: false),
                        BodySize = c.Long(nullable: false),
                        IsEncrypted = c.Boolean(nullable: false),
                        MessageId = c.String(maxLength: 256),
                        AttachmentsSize = c.Long(nullable: false),
                        SignDateTime = c.DateTime(),
                    })
                .PrimaryKey(t => t.EMailSignatureItemId)
                .ForeignKey("dbo.EMailSignatures", t => t.EMailSignatureId)
                .Index(t => t.EMailSignatureId);
            
            // Keyed by the language code itself rather than a generated id, so a code of up to 5
            // characters such as en-US is the row's identity; other tables refer to it by the
            // exact name EMailSignatueLanguageCode.
            CreateTable(
                "dbo.EMailSignatureLanguages",
                c => new
                    {
                        EMailSignatueLanguageCode = c.String(nullable: false, maxLength: 5),
                        EMailSignatureLanguageName = c.String(nullable: false, maxLength: 64),
                    })
                .PrimaryKey(t => t.EMailSignatueLanguageCode);
            
            // The key column here is named EMailSignatureItemId, and EMailSignatureItems and
            // EMailSignatureSubjects point at it through their EMailSignatureId columns. Every
            // signature must reference a language through a 5-character column matching the key in
            // EMailSignatureLanguages. SignatureText is capped at 4000 characters, the largest
            // fixed length SQL Server allows for nvarchar.
            CreateTable(
                "dbo.EMailSignatures",
                c => new
                    {
                        EMailSignatureItemId = c.Guid(nullable: false),
                        SignatureText = c.String(nullable: false, maxLength: 4000),
                        SignatureVersion = c.Long(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(),
                        IsForNewMessages = c.Boolean(nullable: false),
                        IsForReplies = c.Boolean(nullable: false),
                        IsForForwards = c.Boolean(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        Revision = c.Long(nullable: false),
                        ModifiedDateTime = c.DateTime(),
                        EMailSignatureLanguage_EMailSignatueLanguageCode = c.String(nullable: false, maxLength: 5),
                    })
                .PrimaryKey(t => t.EMailSignatureItemId)
                .ForeignKey("dbo.EMailSignatureLanguages", t => t.EMailSignatureLanguage_EMailSignatueLanguageCode)
                .Index(t => t.EMailSignatureLanguage_EMailSignatueLanguageCode);
            
            // Like items, each subject must reference a signature, and its own key column is also
            // named EMailSignatureItemId.
            CreateTable(
                "dbo.EMailSignatureSubjects",
                c => new
                    {
                        EMailSignatureItemId = c.Guid(nullable: false),
                        EMailSignatureId = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 256),
                        Revision = c.Long(nullable: false),
                        ModifiedDateTime = c.DateTime(),
                    })
                .PrimaryKey(t => t.EMailSignatureItemId)
                .ForeignKey("dbo.EMailSignatures", t => t.EMailSignatureId)
                .Index(t => t.EMailSignatureId);
            
            // Links a client to a named signature in a given language; both references are
            // required and each gets its own index. UnifiedSignatureServiceClientId is a separate
            // Guid column with no foreign key or index, so the database does not check it against
            // the clients table.
            CreateTable(
                "dbo.UnifiedSignatureServiceClientEMailSignatures",
                c => new
                    {
                        UnifiedSignatureServiceClientEMailSignatureId = c.Guid(nullable: false),
                        UnifiedSignatureServiceClientId = c.Guid(nullable: false),
                        UnifiedSignatureServiceClientEMailSignatureLanguage_EMailSignatueLanguageCode = c.String(nullable: false, maxLength: 5),
                        UnifiedSignatureServiceClientEMailSignatureClientId = c.Guid(nullable: false),
                        EMailSignatureName = c.String(nullable: false, maxLength: 256),
                    })
                .PrimaryKey(t => t.UnifiedSignatureServiceClientEMailSignatureId)
                .ForeignKey("dbo.EMailSignatureLanguages", t => t.UnifiedSignatureServiceClientEMailSignatureLanguage_EMailSignatueLanguageCode)
                .ForeignKey("dbo.UnifiedSignatureServiceClients", t => t.UnifiedSignatureServiceClientEMailSignatureClientId)
                .Index(t => t.UnifiedSignatureServiceClientEMailSignatureClientId)
                .Index(t => t.UnifiedSignatureServiceClientEMailSignatureLanguage_EMailSignatueLanguageCode);
            
            // The Guid key has no database default, so the application supplies each client's id;
            // the three counters are required ints.
            CreateTable(
                "dbo.UnifiedSignatureServiceClients",
                c => new
                    {
                        UnifiedSignatureServiceClientId = c.Guid(nullable: false),
                        MachineName = c.String(nullable: false, maxLength: 256),
                        IsActive = c.Boolean(nullable: false),
                        SignatureCount = c.Int(nullable: false),
                        LastContactDateTime = c.DateTime(),
                        SuccessCount = c.Int(nullable: false),
                        ErrorCount = c.Int(nullable: false),
                        UserName = c.String(nullable: false, maxLength: 256),
                        DomainName = c.String(nullable: false, maxLength: 256),
                    })
                .PrimaryKey(t => t.UnifiedSignatureServiceClientId);
            
            // The int key is declared without identity: true, so the database generates no value
            // and each insert must supply a unique id; every version row must belong to a client.
            CreateTable(
                "dbo.UnifiedSignatureServiceClientVersions",
                c => new
                    {
                        UnifiedSignatureServiceClientVersionId = c.Int(nullable: false),
                        Version = c.String(nullable: false, maxLength: 32),
                        UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => t.UnifiedSignatureServiceClientVersionId)
                .ForeignKey("dbo.UnifiedSignatureServiceClients", t => t.UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId)
                .Index(t => t.UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId);
            
            // 45 characters fits the longest textual IPv6 form, one with an embedded IPv4 address.
            // As with versions, the int key is not database-generated and each row must reference
            // a client.
            CreateTable(
                "dbo.UnifiedSignatureServiceClientIpAddresses",
                c => new
                    {
                        UnifiedSignatureServiceClientIpAddressId = c.Int(nullable: false),
                        IpAddress = c.String(nullable: false, maxLength: 45),
                        UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => t.UnifiedSignatureServiceClientIpAddressId)
                .ForeignKey("dbo.UnifiedSignatureServiceClients", t => t.UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId)
                .Index(t => t.UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId);
            
            // Every column except the key may be NULL and the client id has no foreign key, so a
            // status message can be stored for an unknown client or none at all.
            CreateTable(
                "dbo.UnifiedSignatureServiceOperationStatusMessages",
                c => new
                    {
                        UnifiedSignatureServiceOperationStatusMessageId = c.Int(nullable: false),
                        UnifiedSignatureServiceClientId = c.Guid(),
                        Operation = c.String(maxLength: 256),
                        Status = c.String(maxLength: 64),
                        Message = c.String(maxLength: 4000),
                        Details = c.String(maxLength: 4000),
                    })
                .PrimaryKey(t => t.UnifiedSignatureServiceOperationStatusMessageId);
            
        }
        
        /// <summary>
        /// A table cannot be dropped while a foreign key still points at it, so all seven
        /// constraints go before any DropTable runs; dropping the tables deletes every row they
        /// hold.
        /// </summary>
        public override void Down()
        {
            // The three constraints into UnifiedSignatureServiceClients come first, then the two
            // into EMailSignatureLanguages and the two into EMailSignatures; their order among
            // themselves does not matter as long as all precede the table drops.
            DropForeignKey("dbo.UnifiedSignatureServiceClientIpAddresses", "UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId", "dbo.UnifiedSignatureServiceClients");
            DropForeignKey("dbo.UnifiedSignatureServiceClientVersions", "UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId", "dbo.UnifiedSignatureServiceClients");
            DropForeignKey("dbo.UnifiedSignatureServiceClientEMailSignatures", "UnifiedSignatureServiceClientEMailSignatureClientId", "dbo.UnifiedSignatureServiceClients");
            DropForeignKey("dbo.UnifiedSignatureServiceClientEMailSignatures", "UnifiedSignatureServiceClientEMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages");
            DropForeignKey("dbo.EMailSignatures", "EMailSignatureLanguage_EMailSignatueLanguageCode", "dbo.EMailSignatureLanguages");
            DropForeignKey("dbo.EMailSignatureItems", "EMailSignatureId", "dbo.EMailSignatures");
            DropForeignKey("dbo.EMailSignatureSubjects", "EMailSignatureId", "dbo.EMailSignatures");
            // Removes the seven indexes Up created, one on each foreign-key column, before their
            // tables are dropped.
            DropIndex("dbo.UnifiedSignatureServiceClientIpAddresses", new[] { "UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId" });
            DropIndex("dbo.UnifiedSignatureServiceClientVersions", new[] { "UnifiedSignatureServiceClient_UnifiedSignatureServiceClientId" });
            DropIndex("dbo.UnifiedSignatureServiceClientEMailSignatures", new[] { "UnifiedSignatureServiceClientEMailSignatureLanguage_EMailSignatueLanguageCode" });
            DropIndex("dbo.UnifiedSignatureServiceClientEMailSignatures", new[] { "UnifiedSignatureServiceClientEMailSignatureClientId" });
            DropIndex("dbo.EMailSignatureSubjects", new[] { "EMailSignatureId" });
            DropIndex("dbo.EMailSignatures", new[] { "EMailSignatureLanguage_EMailSignatueLanguageCode" });
            DropIndex("dbo.EMailSignatureItems", new[] { "EMailSignatureId" });
            // With no constraints left, the tables can be dropped in this order; a foreign key
            // added in Up needs a matching DropForeignKey earlier in Down, or rollback fails at
            // the drop of the referenced table.
            DropTable("dbo.UnifiedSignatureServiceOperationStatusMessages");
            DropTable("dbo.UnifiedSignatureServiceClientIpAddresses");
            DropTable("dbo.UnifiedSignatureServiceClientVersions");
            DropTable("dbo.UnifiedSignatureServiceClients");
            DropTable("dbo.UnifiedSignatureServiceClientEMailSignatures");
            DropTable("dbo.EMailSignatureSubjects");
            DropTable("dbo.EMailSignatures");
            DropTable("dbo.EMailSignatureLanguages");
            DropTable("dbo.EMailSignatureItems");
        }
    }
}
