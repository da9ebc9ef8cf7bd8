/*
 * Entity Framework 6 context over the stats count tables, with one DbSet per entity. The site
 * constructor loads the "SqlStatsContext" connection string and fills in the site id before any
 * query runs, so one configured string serves each site.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    public class SqlStatsCountContext : DbContext
    {
        public SqlStatsCountContext()
        {
            // Reading SqlProviderServices.Instance gives this assembly a compile-time reference to
            // the Entity Framework SQL Server provider.
            SqlProviderServices _dummySqlProviderServices = SqlProviderServices.Instance;
        }
        public SqlStatsCountContext(string siteId)
            : base("SqlStatsContext")
        {
            SqlProviderServices _dummySqlProviderServices = SqlProviderServices.Instance;
            // Replaces every "{0}" in the configured string with siteId; for example, a database
            // "Stats_{0}" with site "7" becomes "Stats_7".
            this.Database.Connection.ConnectionString = this.Database.Connection.ConnectionString.Replace("{0}", siteId);
            Shared.Infrastructure.Logger.Instance.WriteToLogFile("new connection string set for site: " + siteId);
        }

        public DbSet<CampaignTimeUnit> CampaignTimeUnits { get; set; }
        public DbSet<Agent> Agents { get; set; }
        public DbSet<Sender> Senders { get; set; }
        public DbSet<Recipient> Recipients { get; set; }
        public DbSet<AgentCounter> AgentCounters { get; set; }
        public DbSet<SenderCounter> SenderCounters { get; set; }
        public DbSet<RecipientCounter> RecipientCounters { get; set; }
        public DbSet<SkipReasonCounter> SkipReasonCounters { get; set; }
    }
}
