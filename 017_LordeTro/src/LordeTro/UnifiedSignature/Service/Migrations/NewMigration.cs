/*
 * Reshapes string column lengths across the signature, request, contract, message, attachment and
 * define-value tables, with Down putting back the previous lengths. Both directions follow the
 * same order: drop the foreign keys and indexes that reference T_Requests.Filed, drop its primary
 * key, alter the columns, then rebuild key, indexes and foreign keys. The key and its dependants
 * are rebuilt because Filed and the columns pointing at it change length while they take part in
 * those constraints.
 */
namespace LordeTro.UnifiedSignature.Service.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class NewMigration : DbMigration
    {
        /// <summary>
        /// Narrows most columns from the 128-character limit that Down restores to 64 or 38, so
        /// existing rows longer than the new limit stop the alteration; a 40-character Filed fits
        /// 128 but not 38.
        /// </summary>
        public override void Up()
        {
            // Foreign keys go first because they depend on both the referencing indexes and the
            // primary key of T_Requests.
            DropForeignKey("dbo.T_Contracts", "Request_Filed", "dbo.T_Requests");
            DropForeignKey("dbo.T_Attachments", "RequestFiled", "dbo.T_Requests");
            DropIndex("dbo.T_Contracts", new[] { "Request_Filed" });
            DropIndex("dbo.T_Attachments", new[] { "RequestFiled" });
            DropPrimaryKey("dbo.T_Requests");
            AlterColumn("dbo.T_Signatures", "Initiator", c => c.String(nullable: false, maxLength: 64));
            AlterColumn("dbo.T_Signatures", "SignerAddress", c => c.String(nullable: false, maxLength: 64));
            AlterColumn("dbo.T_Signatures", "Sign", c => c.String(nullable: false, maxLength: 256));
            // Filed and both columns that reference it (Request_Filed, RequestFiled) get the same
            // 38-character length, so the foreign keys added at the end join columns of equal
            // type.
            AlterColumn("dbo.T_Requests", "Filed", c => c.String(nullable: false, maxLength: 38));
            AlterColumn("dbo.T_Requests", "ContractIndex", c => c.String(nullable: false, maxLength: 64));
            AlterColumn("dbo.T_Contracts", "Initiator", c => c.String(nullable: false, maxLength: 64));
            AlterColumn("dbo.T_Contracts", "Request_Filed", c => c.String(nullable: false, maxLength: 38));
            // Message and Sign are widened rather than narrowed (128 to 1024 and 256), so existing
            // values always fit.
            AlterColumn("dbo.T_Messages", "Message", c => c.String(nullable: false, maxLength: 1024));
            AlterColumn("dbo.T_Attachments", "Name", c => c.String(nullable: false, maxLength: 64));
            AlterColumn("dbo.T_Attachments", "RequestFiled", c => c.String(nullable: false, maxLength: 38));
            AlterColumn("dbo.T_DefineValue", "Desc1", c => c.String(nullable: false, maxLength: 256));
            AlterColumn("dbo.T_DefineValue", "Desc2", c => c.String(nullable: false, maxLength: 256));
            // The key, indexes and foreign keys are rebuilt only after every column has its final
            // length; cascadeDelete removes contracts and attachments along with their request.
            AddPrimaryKey("dbo.T_Requests", "Filed");
            CreateIndex("dbo.T_Contracts", "Request_Filed");
            CreateIndex("dbo.T_Attachments", "RequestFiled");
            AddForeignKey("dbo.T_Contracts", "Request_Filed", "dbo.T_Requests", "Filed", cascadeDelete: true);
            AddForeignKey("dbo.T_Attachments", "RequestFiled", "dbo.T_Requests", "Filed", cascadeDelete: true);
        }
        
        /// <summary>
        /// Undoes Up in reverse order, dropping the same constraints before restoring the earlier
        /// column definitions.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.T_Attachments", "RequestFiled", "dbo.T_Requests");
            DropForeignKey("dbo.T_Contracts", "Request_Filed", "dbo.T_Requests");
            DropIndex("dbo.T_Attachments", new[] { "RequestFiled" });
            DropIndex("dbo.T_Contracts", new[] { "Request_Filed" });
            DropPrimaryKey("dbo.T_Requests");
            // Without a maxLength these columns return to an unbounded string type.
            AlterColumn("dbo.T_DefineValue", "Desc2", c => c.String(nullable: false));
            AlterColumn("dbo.T_DefineValue", "Desc1", c => c.String(nullable: false));
            AlterColumn("dbo.T_Attachments", "RequestFiled", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Attachments", "Name", c => c.String(nullable: false));
            AlterColumn("dbo.T_Messages", "Message", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Contracts", "Request_Filed", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Contracts", "Initiator", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Requests", "ContractIndex", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Requests", "Filed", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Signatures", "Sign", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Signatures", "SignerAddress", c => c.String(nullable: false, maxLength: 128));
            AlterColumn("dbo.T_Signatures", "Initiator", c => c.String(nullable: false, maxLength: 128));
            AddPrimaryKey("dbo.T_Requests", "Filed");
            CreateIndex("dbo.T_Attachments", "RequestFiled");
            CreateIndex("dbo.T_Contracts", "Request_Filed");
            AddForeignKey("dbo.T_Attachments", "RequestFiled", "dbo.T_Requests", "Filed", cascadeDelete: true);
            AddForeignKey("dbo.T_Contracts", "Request_Filed", "dbo.T_Requests", "Filed", cascadeDelete: true);
        }
    }
}
