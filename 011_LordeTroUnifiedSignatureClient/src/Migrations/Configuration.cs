/*
 * Configures Entity Framework migrations for the client context with automatic migrations off, so
 * the schema changes only through explicit migrations; seeding adds nothing.
 */
namespace LordeTro.UnifiedSignature.Client.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using Classes;

    internal sealed class Configuration : DbMigrationsConfiguration<UnifiedSignatureClientContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(UnifiedSignatureClientContext context)
        {
        }
    }
}
