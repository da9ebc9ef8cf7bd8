using LordeTro.UnifiedSignature.Common.ServerFunctions;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    /// Entity Framework uses this factory at design time to build the context, for example for
    /// migrations. It always points at the default database path.
    /// </summary>
    class UnifiedSignatureClientContextFactory : System.Data.Entity.Infrastructure.IDbContextFactory<UnifiedSignatureClientContext>
    {
        public UnifiedSignatureClientContext Create()
        {
            return new UnifiedSignatureClientContext(GlobalSystemValues.GetConnectionString(GlobalSystemValues.DefaultBaseDatabasePath));
        }
    }
}
