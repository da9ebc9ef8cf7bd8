/*
 * Sets up Entity Framework migrations for UnifiedEMailSignatureContext, applying model changes to
 * the schema automatically without hand-written migration classes.
 */
using System.Data.Entity.Migrations;
using LordeTro.UnifiedSignature.Service.Classes;

namespace LordeTro.UnifiedSignature.Service.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<UnifiedEMailSignatureContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
        }

        /// <summary>
        /// Left empty, so no data is inserted after migrations run.
        /// </summary>
        protected override void Seed(UnifiedEMailSignatureContext context)
        {
        }
    }
}
