/*
 * Configures Entity Framework migrations for the stats-count context and, after each update, tries
 * to add five indexes through raw SQL. Each attempt's success is counted and the total is logged.
 */
using System.Data.Entity;
using System.Data.Entity.Migrations;
using LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.XtraBanner.CpServiceLib.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<SqlStatsCountContext>
    {
        public Configuration()
        {
            // Lets Entity Framework apply model changes to the schema without hand-written
            // migration classes.
            AutomaticMigrationsEnabled = true;
        }

        /// <summary>
        /// Runs after every migration update, so it must tolerate repeats: an index that already
        /// exists makes its CREATE fail and simply isn't counted.
        /// </summary>
        protected override void Seed(SqlStatsCountContext context)
        {
            Logger.Instance.WriteToLogFile("Configuration.Seed: creating missing indexes", EventSeverity.Debug);

            int nrOfCreatedIndeces = 0;
            
            //  create OUR OWN TABLE indeces

            if (CreateCustomIndex(context, "CampaignTimeUnits", "CampaignId", false))
            {
                nrOfCreatedIndeces++;
            }
            if (CreateCustomIndex(context, "CampaignTimeUnits", "TimeUnit", false))
            {
                nrOfCreatedIndeces++;
            }
            // The unique index stops two rows from sharing the same value in this column.
            if (CreateCustomIndex(context, "Agents", "HostName", true))
            {
                nrOfCreatedIndeces++;
            }
            if (CreateCustomIndex(context, "Senders", "Address", true))
            {
                nrOfCreatedIndeces++;
            }
            if (CreateCustomIndex(context, "Recipients", "Address", true))
            {
                nrOfCreatedIndeces++;
            }

            // Zero means all five attempts threw, for example because every index already existed.
            if (nrOfCreatedIndeces == 0)
            {
                Logger.Instance.WriteToLogFile("Configuration.Seed: index creation was not required.", EventSeverity.Debug);
            }
            else 
            {
                Logger.Instance.WriteToLogFile(string.Format("Configuration.Seed: successfully created {0} missing indexes in database {1}.", 
                                                             nrOfCreatedIndeces, context.Database.Connection.Database), EventSeverity.Information);
            }
        }

        private bool CreateCustomIndex(SqlStatsCountContext context, string tableName, string columnName, bool isUnique)
        {
            try
            {
                // For example, ("CampaignTimeUnits", "CampaignId", false) builds "CREATE  INDEX
                // IX_CampaignTimeUnits_CampaignId ON CampaignTimeUnits (CampaignId ASC)".
                context.Database.ExecuteSqlCommand(string.Format("CREATE {0} INDEX IX_{1}_{2} ON {1} ({2} ASC)", isUnique ? "UNIQUE" : "", tableName, columnName));
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
}
