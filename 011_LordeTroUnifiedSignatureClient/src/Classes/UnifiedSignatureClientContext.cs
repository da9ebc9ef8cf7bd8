using System;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Client.Models;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    ///     The <c>UnifiedSignatureClientContext</c> is the base class for performing operations against
    ///     the UnifiedSignature database.
    /// </summary>
    /// 
    /// <remarks>
    ///     In one place per appdomain, force EF to ensure that SQL Server is available.
    ///     Doing this allows MigrateDatabaseToLatestVersion to not throw provider not found error.
    ///     This is apparently not needed in EF versions less than 4.1.1.
    ///     If your provider is in the GAC and configured in machine.config
    ///     then this would not be necessary.
    /// 
    ///     Forcing EF to load the SQL Server provider removes any dependency on <see><cref>System.Data.SqlClient</cref></see>.
    /// </remarks>
    public sealed class UnifiedSignatureClientContext : DbContext
    {
        /// <summary>
        ///     Initializes a new instance of the <c>UnifiedSignatureClientContext</c> class.
        /// </summary> 
        /// <param name="contextNameOrConnectionString">The database connection string.</param> 
        public UnifiedSignatureClientContext(String contextNameOrConnectionString)
            : base(contextNameOrConnectionString)
        {
            // Reading SqlProviderServices.Instance makes the EntityFramework.SqlServer assembly a
            // hard reference, so it is loaded and copied with the client; the value itself is
            // never used.
            var ensureDLLIsCopied = System.Data.Entity.SqlServer.SqlProviderServices.Instance;
            // Database.SetInitializer is static and keyed by context type, so each new context
            // replaces the registration; it runs before the first query, not at construction.
            Database.SetInitializer<UnifiedSignatureClientContext>(new UnifiedSignatureClientDatabaseInitializer());
        }
                
        #region Client
        public DbSet<UnifiedSignatureClientEMailSignature> ClientEMailSignatures { get; set; }
        public DbSet<EMailSignatureLanguage> ClientEMailSignatureLanguages { get; set; }
        public DbSet<EMailSignatureFile> ClientEMailSignatureFiles { get; set; }  
        #endregion      

        public override int SaveChanges()
        {
            // Only tracked EMailSignatureItem entries that are Added, Modified or Deleted are
            // selected; the query is lazy and enumerates the change tracker when looped.
            var modifiedObjects = base.ChangeTracker.Entries<EMailSignatureItem>().Where(c => c.State != System.Data.Entity.EntityState.Unchanged);
            foreach (var item in modifiedObjects)
            {
            }
            return base.SaveChanges();
        }

        /// <summary>
        ///     For convenience, the model builder can be overridden to apply changes to our configuration.
        /// 
        ///     Note that messing up the model can make the model inconsistent with the database.
        /// </summary>
        /// 
        /// <param name="modelBuilder">a <c>DbModelBuilder</c> instance</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            #region Schemas

            // Deleting a signature cascades to its files; each file must have a signature, so a
            // file with no EMailSignatureId cannot be saved.
            modelBuilder.Entity<UnifiedSignatureClientEMailSignature>()
                .HasKey(ems => ems.EMailSignatureItemId)
                .HasMany(emsf => emsf.EMailSignatureFiles).WithRequired()
                .HasForeignKey(prdvpf => prdvpf.EMailSignatureId).WillCascadeOnDelete();


            // Every signature must reference a language; a signature without one fails validation
            // on save.
            modelBuilder.Entity<UnifiedSignatureClientEMailSignature>()
                .HasKey(ems => ems.EMailSignatureItemId)
                .HasRequired(emsl => emsl.EMailSignatureLanguage);

            // Configuration groups are owned like files: a required EMailSignatureId and cascading
            // delete with the signature.
            modelBuilder.Entity<UnifiedSignatureClientEMailSignature>()
                .HasKey(ems => ems.EMailSignatureItemId)
                .HasMany(emsg => emsg.EMailSignatureConfigurationGroups).WithRequired()
                .HasForeignKey(emsg => emsg.EMailSignatureId).WillCascadeOnDelete();

            #endregion
        }

    }
}
