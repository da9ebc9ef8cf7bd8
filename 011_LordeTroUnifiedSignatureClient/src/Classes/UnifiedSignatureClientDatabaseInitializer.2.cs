using System.Data.Entity;
using LordeTro.Common.Classes.Infrastructure.ConnectionStrings;
using LordeTro.UnifiedSignature.Client.Classes;
using System.Data.SqlServerCe;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Client.Models;
using System.Resources;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    ///     The UnifiedSignatureClientDatabaseInitializer is responsible for providing the current
    ///     database with default input records.
    /// </summary>
    public sealed class UnifiedSignatureClientDatabaseInitializer : IDatabaseInitializer<UnifiedSignatureClientContext>
    {
        #region Initialize methods
        /// <summary>
        ///     Initializes database by providing it with default input records.
        /// </summary>
        /// <param name="context">Database context.</param> 
        public void InitializeDatabase(UnifiedSignatureClientContext context)
        {

        }
        #endregion        
    }
}
