/*
 * Entity Framework 6 context that maps signature, client, version and status-message entities to a
 * SQL Server database named by the "USConnectionString" connection string. Saving modified
 * signature items first stamps their change time and bumps their update number, then persists. The
 * model configuration sets primary keys and which child rows are deleted along with their parent.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Status;

namespace LordeTro.UnifiedSignature.Service.Classes
{
    public sealed class UnifiedEMailSignatureContext : DbContext
    {
        public UnifiedEMailSignatureContext() : base("name=USConnectionString")
        {
            SqlProviderServices SqlInstance = SqlProviderServices.Instance;
            // The initializer is registered for the context type as a whole, so it applies to
            // every instance, not just this one.
            Database.SetInitializer(new UnifiedEmailSignatureDatabaseInitializer());
        }

        public DbSet<EMailSignature> EMailSignatures { get; set; }
        public DbSet<EMailSignatureLanguage> EMailSignatureLanguages { get; set; }
        public DbSet<EMailSignatureFile> EMailSignatureFiles { get; set; }
        public DbSet<UnifiedSignatureServiceClient> UnifiedSignatureServiceClients { get; set; }
        public DbSet<UnifiedSignatureServiceClientEMailSignature> UnifiedSignatureServiceClientEMailSignatures { get; set; }
        public DbSet<UnifiedSignatureServiceClientVersion> UnifiedSignatureServiceClientVersions { get; set; }
        public DbSet<UnifiedSignatureServiceOperationStatusMessage> UnifiedSignatureServiceOperationStatusMessages { get; set; }

        public override int SaveChanges()
        {
            // Only entries in the Modified state are stamped; Added or Deleted items keep the
            // values the caller gave them.
            var Entries = ChangeTracker.Entries<EMailSignatureItem>();
            if (Entries != null)
            {
                foreach (var BE in Entries.Where(E => E.State == EntityState.Modified))
                {
                    // Local time is used, not UTC.
                    BE.Entity.EMailSignatureItemLastChanged = DateTime.Now;
                    EMailSignatureItem EMSI = BE.Entity;
                    long Version = EMSI.EMailSignatureItemUsn;
                    // Each save of a modified item raises its update number by one, e.g. 4 becomes
                    // 5, even when several saves occur in one session.
                    EMSI.EMailSignatureItemUsn = Version + 1;
                }
            }
            return base.SaveChanges();
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Deleting a signature cascades to its files and configuration groups; each child must
            // reference a signature through EMailSignatureId.
            modelBuilder.Entity<EMailSignature>().HasKey(p => p.EMailSignatureItemId).HasMany(p => p.EMailSignatureFiles).WithRequired().HasForeignKey(p => p.EMailSignatureId).WillCascadeOnDelete(true);
            modelBuilder.Entity<EMailSignature>().HasKey(p => p.EMailSignatureItemId).HasRequired(p => p.EMailSignatureLanguage);
            modelBuilder.Entity<EMailSignature>().HasKey(p => p.EMailSignatureItemId).HasMany(p => p.EMailSignatureConfigurationGroups).WithRequired().HasForeignKey(p => p.EMailSignatureId).WillCascadeOnDelete(true);
            modelBuilder.Entity<UnifiedSignatureServiceClientEMailSignature>().HasKey(p => p.UnifiedSignatureServiceClientEMailSignatureId).HasRequired(p => p.UnifiedSignatureServiceClientEMailSignatureLanguage);
            modelBuilder.Entity<UnifiedSignatureServiceClient>().HasKey(p => p.UnifiedSignatureServiceClientId).HasMany(p => p.UnifiedSignatureServiceClientEmailSignatures).WithRequired().HasForeignKey(p => p.UnifiedSignatureServiceClientEMailSignatureClientId).WillCascadeOnDelete(true);
            // No foreign key property is named here, so the IP address rows get a
            // convention-generated key column.
            modelBuilder.Entity<UnifiedSignatureServiceClient>().HasKey(p => p.UnifiedSignatureServiceClientId).HasMany(p => p.UnifiedSignatureServiceClientIpAddresses).WithRequired().WillCascadeOnDelete(true);
            // Many clients may share one installed version, and deleting that version does not
            // cascade to the clients referencing it.
            modelBuilder.Entity<UnifiedSignatureServiceClient>().HasKey(p => p.UnifiedSignatureServiceClientId).HasRequired(p => p.UnifiedSignatureServiceClientInstalledVersion).WithMany().WillCascadeOnDelete(false);
        }
    }
}
