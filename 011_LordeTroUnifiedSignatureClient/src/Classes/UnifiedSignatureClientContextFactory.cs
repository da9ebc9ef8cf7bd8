using LordeTro.UnifiedSignature.Client.Models;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    /// Entity Framework uses this factory at design time to build the context, for example for
    /// migrations. It always points at the client file store's database.
    /// </summary>
    class UnifiedSignatureClientContextFactory : System.Data.Entity.Infrastructure.IDbContextFactory<UnifiedSignatureClientContext>
    {
        public UnifiedSignatureClientContext Create()
        {
            return new UnifiedSignatureClientContext(UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString());
        }
    }
}
