/*
 * Keeps per-site campaign statistics in a SQL database as counters grouped by campaign and day.
 * The constructor resolves the ADO.NET provider and a per-site connection string. The first
 * construction for a site id in the process also creates the database if needed and applies Entity
 * Framework migrations. The write methods use raw ADO.NET commands through private helpers. These
 * look up or insert rows and bump counters, all under one static lock. The read methods query the
 * same tables through the Entity Framework context with LINQ. A CampaignTimeUnits row, keyed by
 * campaign id and day, is the hub that every agent, recipient, sender and skip-reason counter
 * points to by its Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.CpServiceLib.Migrations;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    /// <summary>
    /// Implements IStatsStore for one site id, which is fixed at construction and used both to pick
    /// the database and to tag log lines.
    /// </summary>
    public class SqlStatsCountStore : IStatsStore
    {
        #region Private Methods

        /// <summary>
        /// Substituted into the connection string template and passed to every SqlStatsCountContext
        /// this instance creates.
        /// </summary>
        private readonly string _siteId;
        /// <summary>
        /// Bucket size passed to Floor for report and click timestamps, so every record falling in
        /// the same day resolves to the same CampaignTimeUnits row.
        /// </summary>
        private readonly TimeSpan _timeUnit = new TimeSpan(1, 0, 0, 0); // One Day

        // locker objects
        static readonly object _syncRoot = new Object();
        /// <summary>
        /// Static, so it serializes every read-then-insert or read-then-update sequence across all
        /// instances and all sites in the process; without it two threads could both see a row as
        /// missing and insert it twice.
        /// </summary>
        static readonly object _syncInsert = new Object();

        // the static field below persists the migrated sites between instances of this store object.
        private static volatile List<string> _migratedSiteIds = new List<string>();
        /// <summary>
        /// Resolved once in the constructor with the site id already substituted; the ADO.NET write
        /// paths open their connections with it.
        /// </summary>
        private volatile string _dbConnString;
        /// <summary>
        /// Provider factory from the SqlStatsContext connection-string entry, so the raw commands
        /// match the provider Entity Framework uses.
        /// </summary>
        private volatile DbProviderFactory _dbFactory;
        
        private void InsertRow(IDbConnection dbConnection, string tableName,
            IDictionary<string, object> parameters)
        {
            string cols = "";
            string paras = "";
            var command = dbConnection.CreateCommand();
            command.Parameters.Clear();
            foreach (var key in parameters.Keys)
            {
                cols += "[" + key + "],";
                paras += "@" + key + ",";
                var p = command.CreateParameter();
                p.ParameterName = "@" + key;
                p.Value = parameters[key];
                command.Parameters.Add(p);
            }
            // Each loop pass appends a trailing comma, so the last one is stripped here and in the
            // next line.
            cols = cols.TrimEnd(',');
            paras = paras.TrimEnd(',');
            string insertQuery = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", tableName, cols, paras);
            command.CommandText = insertQuery;
            command.ExecuteNonQuery();
            command.Dispose();
        }

        /// <summary>
        /// Single-column form used for lookup tables such as Agents, Senders and Recipients.
        /// </summary>
        private void InsertRow(IDbConnection dbConnection, string tableName,
            string columnName, object value)
        {
            InsertRow(dbConnection, tableName,
                new Dictionary<string, object>() { { columnName, value } });
        }

        /// <summary>
        /// Returns the Id of the row whose column equals the value, inserting the row first when
        /// none exists. The whole check, insert and re-read runs under _syncInsert. The scalar is
        /// cast straight to int, so the table's Id column must be an int.
        /// </summary>
        private int InsertOrGetExistingId(IDbConnection dbConnection, string tableName,
            string columnName, object value)
        {
            lock (_syncInsert)
            {
                var existsCommand = dbConnection.CreateCommand();
                existsCommand.Parameters.Clear();
                IDbDataParameter p = existsCommand.CreateParameter();
                p.ParameterName = "@" + columnName;
                p.Value = value;
                existsCommand.Parameters.Add(p);
                // get or create parameters
                existsCommand.CommandText = string.Format("SELECT [Id] FROM [{0}] WHERE [{1}]={2}",
                    tableName, columnName, p.ParameterName);
                var res = existsCommand.ExecuteScalar();
                // ExecuteScalar yields null when the SELECT returns no row, which is how absence
                // is detected here.
                if (res != null)
                {
                    return (int)res;
                }

                // item does not exist -> create it
                InsertRow(dbConnection, tableName, columnName, value);
                // Reruns the same SELECT with the same parameter to fetch the Id the database just
                // assigned to the inserted row.
                return (int)existsCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Two-column form of the lookup. The additional column is written only when a row is
        /// inserted and is never part of the match. For CampaignTimeUnits the match is CampaignId
        /// plus TimeUnit, and Clicks=0 is set only on a new row, so an existing row keeps its click
        /// count.
        /// </summary>
        private int InsertOrGetExistingId(IDbConnection dbConnection, string tableName,
            string column1Name, object column1Value, string column2Name, object column2Value,
            string additionalColumnName, object additionalColumnValue)
        {
            lock (_syncInsert)
            {
                var existsCommand = dbConnection.CreateCommand();
                existsCommand.Parameters.Clear();
                IDbDataParameter p = existsCommand.CreateParameter();
                p.ParameterName = "@" + column1Name;
                p.Value = column1Value;
                existsCommand.Parameters.Add(p);
                IDbDataParameter p2 = existsCommand.CreateParameter();
                p2.ParameterName = "@" + column2Name;
                p2.Value = column2Value;
                existsCommand.Parameters.Add(p2);
                // get or create parameters
                existsCommand.CommandText = string.Format("SELECT [Id] FROM [{0}] WHERE ([{1}]={2}) AND ([{3}]={4})",
                    tableName, column1Name, p.ParameterName, column2Name, p2.ParameterName);
                var res = existsCommand.ExecuteScalar();
                if (res != null)
                {
                    return (int)res;
                }

                // item does not exist -> create it
                var parameters = new Dictionary<string, object>() { { column1Name, column1Value }, { column2Name, column2Value } };
                // A null or empty name leaves the insert with just the two key columns.
                if (!String.IsNullOrEmpty(additionalColumnName))
                {
                    parameters.Add(additionalColumnName, additionalColumnValue);
                }
                InsertRow(dbConnection, tableName, parameters);
                return (int)existsCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Ensures a row exists for the pair of key values and counts one more occurrence of it. A
        /// missing row is inserted with Counter=1, and an existing one gets Counter+1. For example,
        /// the first report for a campaign-day and agent inserts 1, and the second makes it 2.
        /// </summary>
        private void AddOrIncreaseCounter(IDbConnection dbConnection, string tableName, string column1Name,
            object column1Value, string column2Name, object column2Value)
        {
            lock (_syncInsert)
            {
                var existsCommand = dbConnection.CreateCommand();
                existsCommand.Parameters.Clear();
                IDbDataParameter p = existsCommand.CreateParameter();
                p.ParameterName = "@" + column1Name;
                p.Value = column1Value;
                existsCommand.Parameters.Add(p);
                IDbDataParameter p2 = existsCommand.CreateParameter();
                p2.ParameterName = "@" + column2Name;
                p2.Value = column2Value;
                existsCommand.Parameters.Add(p2);
                // get or create parameters
                existsCommand.CommandText = string.Format("SELECT COUNT([{1}]) FROM [{0}] WHERE ([{1}]={2}) AND ([{3}]={4})",
                    tableName, column1Name, p.ParameterName, column2Name, p2.ParameterName);
                // COUNT always returns one row, so the value is the number of matches, and zero
                // selects the insert branch; the null test only guards the conversion.
                var res = existsCommand.ExecuteScalar();
                // if counter does not exist -> create it
                if (res == null || Convert.ToInt32(res) < 1)
                {
                    var parameters = new Dictionary<string, object>() { { column1Name, column1Value },
                        { column2Name, column2Value }, { "Counter", 1 }};
                    InsertRow(dbConnection, tableName, parameters);
                }
                    // otherwise -> increase it
                else
                {
                    var command = dbConnection.CreateCommand();
                    command.Parameters.Clear();
                    IDbDataParameter p3 = command.CreateParameter();
                    p3.ParameterName = "@" + column1Name;
                    p3.Value = column1Value;
                    command.Parameters.Add(p3);
                    IDbDataParameter p4 = command.CreateParameter();
                    p4.ParameterName = "@" + column2Name;
                    p4.Value = column2Value;
                    command.Parameters.Add(p4);
                    // The WHERE clause matches on both key columns, so every row with that pair is
                    // incremented.
                    command.CommandText = string.Format("UPDATE [{0}] SET [Counter]=([Counter]+1) WHERE ([{1}]={2}) AND ([{3}]={4})",
                        tableName, column1Name, p3.ParameterName, column2Name, p4.ParameterName);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Like AddOrIncreaseCounter but on CampaignTimeUnits, and it sets Clicks to the given
        /// value rather than adding to it, so a later call for the same campaign and day replaces
        /// the earlier count.
        /// </summary>
        private void OverwriteClickCounter(IDbConnection dbConnection, Guid campaignId, DateTime timeUnit, int clickCount)
        {
            lock (_syncInsert)
            {
                const string tableName = "CampaignTimeUnits";
                const string columnName1 = "CampaignId";
                var columnValue1 = campaignId;
                const string columnName2 = "TimeUnit";
                var columnValue2 = timeUnit;
                const string columnName3 = "Clicks";

                var existsCommand = dbConnection.CreateCommand();
                existsCommand.Parameters.Clear();
                IDbDataParameter p = existsCommand.CreateParameter();
                p.ParameterName = "@" + columnName1;
                p.Value = columnValue1;
                existsCommand.Parameters.Add(p);
                IDbDataParameter p2 = existsCommand.CreateParameter();
                p2.ParameterName = "@" + columnName2;
                p2.Value = columnValue2;
                existsCommand.Parameters.Add(p2);
                // get or create parameters
                existsCommand.CommandText = string.Format("SELECT COUNT([{1}]) FROM [{0}] WHERE ([{1}]={2}) AND ([{3}]={4})",
                    tableName, columnName1, p.ParameterName, columnName2, p2.ParameterName);
                var res = existsCommand.ExecuteScalar();
                // if entry does not exist -> create it
                if (res == null || Convert.ToInt32(res) < 1)
                {
                    var parameters = new Dictionary<string, object>() { { columnName1, columnValue1 },
                        { columnName2, columnValue2 }, { columnName3, clickCount } };
                    InsertRow(dbConnection, tableName, parameters);
                }
                else
                {
                    var command = dbConnection.CreateCommand();
                    command.Parameters.Clear();
                    IDbDataParameter p3 = command.CreateParameter();
                    p3.ParameterName = "@" + columnName1;
                    p3.Value = columnValue1;
                    command.Parameters.Add(p3);
                    IDbDataParameter p4 = command.CreateParameter();
                    p4.ParameterName = "@" + columnName2;
                    p4.Value = columnValue2;
                    command.Parameters.Add(p4);
                    IDbDataParameter p5 = command.CreateParameter();
                    p5.ParameterName = "@" + columnName3;
                    p5.Value = clickCount;
                    command.Parameters.Add(p5);
                    command.CommandText = string.Format("UPDATE [{0}] SET [{5}]={6} WHERE ([{1}]={2}) AND ([{3}]={4})",
                        tableName, columnName1, p3.ParameterName, columnName2, p4.ParameterName, columnName3, p5.ParameterName);
                    command.ExecuteNonQuery();
                }
            }
        }

        #endregion // Private Methods

        /// <summary>
        /// Constructing the store can throw. If creating the database or applying migrations fails,
        /// the exception is logged as critical and rethrown after the lock is released.
        /// </summary>
        public SqlStatsCountStore(string siteId)
        {
            _siteId = siteId;
            Exception cachedException = null;
            var loggingPrefix = string.Format("DB migration ({0}): ", siteId);
            // Reads the provider name from the SqlStatsContext connection string entry in the
            // application configuration.
            string providerName = System.Configuration.ConfigurationManager.ConnectionStrings["SqlStatsContext"].ProviderName;
            _dbFactory = DbProviderFactories.GetFactory(providerName);
            using (var context = new SqlStatsCountContext(_siteId))
            {
                // The configured connection string is treated as a template. Each "{0}" in it is
                // replaced by the site id, so different sites can point at different databases.
                _dbConnString = context.Database.Connection.ConnectionString.Replace("{0}", _siteId);
            }
            // Double-checked test: the unlocked check skips locking for sites already handled, and
            // the check inside the lock stops two threads from migrating the same site at once.
            if (!_migratedSiteIds.Contains(siteId))
            {
                lock (_syncRoot)
                {
                    if (!_migratedSiteIds.Contains(siteId))
                    {
                        // Registers the migrate-to-latest initializer for the context type, which
                        // applies to every later SqlStatsCountContext in the process.
                        Database.SetInitializer(new MigrateDatabaseToLatestVersion<SqlStatsCountContext, Configuration>());
                        using (var context = new SqlStatsCountContext(_siteId))
                        {
                            // create new database if it does not exist
                            if (!context.Database.Exists())
                            {
                                // When creation fails, the exception is kept and the migration
                                // step below is skipped.
                                Logger.Instance.WriteToLogFile(loggingPrefix +
                                        "database does not exist, creating a new one.", EventSeverity.Warning);
                                try
                                {
                                    context.Database.Create();
                                    // needed so initializer works properly
                                    // (http://stackoverflow.com/questions/3432165/entity-framework-database-creation-and-seeding)
                                    context.Agents.Count();
                                }
                                catch (Exception ex)
                                {
                                    Logger.Instance.WriteToLogFile(loggingPrefix + "error creating new database!",
                                        EventSeverity.Error);
                                    cachedException = ex;
                                }
                            }
                            if (cachedException == null)
                            {
                                Logger.Instance.WriteToLogFile(loggingPrefix + "inspecting database...");
                                // Points the migrator at the resolved per-site connection string,
                                // not at the unsubstituted template.
                                var migrator = new DbMigrator(new Configuration { TargetDatabase = new DbConnectionInfo(_dbConnString, providerName) });
                                try
                                {
                                    Logger.Instance.WriteToLogFile(loggingPrefix + "applying automatic migration.");
                                    migrator.Update();
                                    Logger.Instance.WriteToLogFile(loggingPrefix + "all updates completed successfully.");
                                }
                                catch (Exception ex)
                                {
                                    Logger.Instance.WriteToLogFile(loggingPrefix + "failed applying migrations!",
                                        EventSeverity.Warning);
                                    cachedException = ex;
                                }
                            }
                        }
                        // The site id is recorded whether or not creation or migration succeeded.
                        // Only the first construction for a site can throw from this block; later
                        // ones skip it entirely.
                        _migratedSiteIds.Add(siteId);                        
                    }
                }
            }
            if (cachedException != null)
            {
                Logger.Instance.WriteException(cachedException, loggingPrefix + "critical", EventSeverity.Critical);
                throw cachedException;
            }
        }

        #region IStore

        /// <summary>
        /// Opens one connection for the whole batch. It resolves the agent id (host name
        /// upper-cased) and the sender and recipient ids (addresses lower-cased) before the loop.
        /// Then, for each record, it finds or creates the campaign-day row and adds one to its four
        /// counters. The records sequence is enumerated three times, so it has to yield the same
        /// items each time. No transaction spans the loop, so an exception partway through leaves
        /// the earlier records' counters applied.
        /// </summary>
        public void AddReportRecords(string agentHostName, IEnumerable<MessageRecord> records)
        {
            DateTime startTs = DateTime.Now;
            int insertedRecordsCount = 0;
            using (var dbConnection = _dbFactory.CreateConnection())
            {
                dbConnection.ConnectionString = _dbConnString;
                dbConnection.Open();
                // Upper-casing makes host names that differ only in case share one Agents row.
                var agentId = InsertOrGetExistingId(dbConnection, "Agents",
                        "HostName", agentHostName.ToUpper());
                // pre-create all possibly used IDs (for performance)
                var sendersId = records.Select(r => r.Sender.ToLower()).Distinct().ToDictionary(
                    uniqueSender => uniqueSender,
                    uniqueSender => InsertOrGetExistingId(dbConnection, "Senders",
                        "Address", uniqueSender));
                // Lower-casing here must match the lookup keys used in the loop below. For
                // example, "A@x" and "a@x" resolve to the same Recipients row, and Distinct keeps
                // ToDictionary from seeing a duplicate key.
                var recipientsId = records.Select(r => r.Recipient.ToLower()).Distinct().ToDictionary(
                    uniqueRecipient => uniqueRecipient,
                    uniqueRecipient => InsertOrGetExistingId(dbConnection, "Recipients",
                        "Address", uniqueRecipient));
                foreach (var report in records)
                {
                    // Matches on campaign id and day bucket; Clicks=0 applies only when the row is
                    // new, so existing click counts are untouched.
                    int campaignTimeUnitId = InsertOrGetExistingId(dbConnection, "CampaignTimeUnits",
                        "CampaignId", report.CampaignId, "TimeUnit", report.TimeStamp.Floor(_timeUnit), "Clicks", 0);
                    // Each record adds one to each counter. Three records for the same campaign
                    // and day from one agent leave that AgentCounters row at 3.
                    AddOrIncreaseCounter(dbConnection, "AgentCounters",
                        "CampaignTimeUnitId", campaignTimeUnitId, "AgentId", agentId);
                    AddOrIncreaseCounter(dbConnection, "RecipientCounters",
                        "CampaignTimeUnitId", campaignTimeUnitId, "RecipientId", recipientsId[report.Recipient.ToLower()]);
                    AddOrIncreaseCounter(dbConnection, "SenderCounters",
                        "CampaignTimeUnitId", campaignTimeUnitId, "SenderId", sendersId[report.Sender.ToLower()]);
                    // The skip reason is stored as its byte value and used directly as the
                    // SkipReasonId key.
                    AddOrIncreaseCounter(dbConnection, "SkipReasonCounters",
                        "CampaignTimeUnitId", campaignTimeUnitId, "SkipReasonId", (byte)report.SkipReason);
                    // Counts records processed; it feeds only the log line.
                    insertedRecordsCount++;
                }
                dbConnection.Close();
            }
            Logger.Instance.WriteToLogFile(string.Format("AddReportRecords: Data for site '{0}' saved from {1}: " +
                "{2} Records added, took {3} milliseconds.", _siteId, agentHostName, insertedRecordsCount,
                DateTime.Now.Subtract(startTs).TotalMilliseconds));
        }

        /// <summary>
        /// Reports every stored campaign except Guid.Empty, summed over all its days.
        /// TotalRecipientsCount adds the recipient counters, and UniqueRecipientsCount counts
        /// distinct recipient ids. For example, counters (day1, r1, 2), (day2, r1, 1) and (day2,
        /// r2, 4) give a total of 7 and a unique count of 2. ClickCount is always 0 in this method.
        /// </summary>
        public IEnumerable<CampaignStats> GetCampaignStats()
        {
            var startTs = DateTime.Now;
            var res = new List<CampaignStats>();
            using (var dbContext = new SqlStatsCountContext(_siteId))
            {
                var relevantCampaignsIds = dbContext.CampaignTimeUnits.Select(c => c.CampaignId)
                    .Distinct().ToList();
                foreach (var campaignId in relevantCampaignsIds)
                {
                    if (campaignId == Guid.Empty)
                    {
                        continue;
                    }
                    // The Any test makes a campaign with no recipient counters report 0 rather
                    // than summing an empty set.
                    int totalRecipientsCount = dbContext.RecipientCounters
                        .Any(r => r.CampaignTimeUnit.CampaignId == campaignId) ?
                        dbContext.RecipientCounters.Where(r => r.CampaignTimeUnit.CampaignId == campaignId)
                        .Sum(r => r.Counter) : 0;
                    int uniqueRecipientsCount = dbContext.RecipientCounters
                        .Any(r => r.CampaignTimeUnit.CampaignId == campaignId) ?
                        dbContext.RecipientCounters.Where(r => r.CampaignTimeUnit.CampaignId == campaignId)
                        .Select(r => r.RecipientId).Distinct().Count() : 0;
                    res.Add(new CampaignStats
                    {
                        CampaignId = campaignId,
                        TotalRecipientsCount = totalRecipientsCount,
                        UniqueRecipientsCount = uniqueRecipientsCount,
                        ClickCount = 0
                    });
                }
            }
            Logger.Instance.WriteToLogFile(string.Format("GetCampaignStats: analyzed stats for {0} campaigns, took {1} milliseconds.",
                res.Count, DateTime.Now.Subtract(startTs).TotalMilliseconds));
            return res;
        }

        /// <summary>
        /// A null campaignIds means every campaign stored in CampaignTimeUnits. Ids that are
        /// Guid.Empty or that have no CampaignTimeUnits row are left out of the result. They still
        /// count toward the total shown in the log.
        /// </summary>
        public IEnumerable<CampaignStats> GetCampaignStatsWithClicks(IEnumerable<Guid> campaignIds)
        {
            DateTime startTs = DateTime.Now;
            var res = new List<CampaignStats>();
            int totalCampaignsCount = 0;
            using (var dbContext = new SqlStatsCountContext(_siteId))
            {
                var relevantCampaignsIds = campaignIds == null
                    ? dbContext.CampaignTimeUnits.Select(c => c.CampaignId)
                        .Distinct().ToList()
                    : campaignIds.ToList();
                totalCampaignsCount = relevantCampaignsIds.Count;
                foreach (var campaignId in relevantCampaignsIds)
                {
                    if (campaignId == Guid.Empty)
                    {
                        continue;
                    }
                    // This also ensures the Clicks sum below runs over at least one row.
                    if (!dbContext.CampaignTimeUnits.Any(c => c.CampaignId == campaignId))
                    {
                        continue;
                    }
                    // Computed once and reused for both recipient figures, instead of querying Any
                    // twice.
                    bool hasRecipientCounters = dbContext.RecipientCounters
                        .Any(r => r.CampaignTimeUnit.CampaignId == campaignId);
                    int totalRecipientsCount = hasRecipientCounters ?
                        dbContext.RecipientCounters.Where(r => r.CampaignTimeUnit.CampaignId == campaignId)
                        .Sum(r => r.Counter) : 0;
                    int uniqueRecipientsCount = hasRecipientCounters ?
                        dbContext.RecipientCounters.Where(r => r.CampaignTimeUnit.CampaignId == campaignId)
                        .Select(r => r.RecipientId).Distinct().Count() : 0;
                    // Adds the Clicks of every day row for the campaign, so the figure covers all
                    // days stored.
                    int clickCount = dbContext.CampaignTimeUnits.Where(c => c.CampaignId == campaignId)
                        .Sum(c => c.Clicks);
                    res.Add(new CampaignStats
                    {
                        CampaignId = campaignId,
                        TotalRecipientsCount = totalRecipientsCount,
                        UniqueRecipientsCount = uniqueRecipientsCount,
                        ClickCount = clickCount
                    });
                }
            }
            Logger.Instance.WriteToLogFile(string.Format("GetCampaignStatsWithClicks: analyzed stats for {0} of {1} campaigns, took {2} milliseconds.",
                res.Count, totalCampaignsCount, DateTime.Now.Subtract(startTs).TotalMilliseconds));
            return res;
        }

        /// <summary>
        /// Each key is a rule id mapped to its campaign ids. The rule's figures pool its own
        /// CampaignTimeUnits rows with those of its campaigns. Unique recipients are counted across
        /// the whole group, so recipient r1 reached through campaigns A and B counts once. Rules
        /// with no matching rows are left out. A null or empty map returns an empty list without
        /// logging.
        /// </summary>
        public IEnumerable<CampaignStats> GetRuleStatsWithClicks(IDictionary<Guid, IEnumerable<Guid>> ruleIds)
        {
            DateTime startTs = DateTime.Now;
            var res = new List<CampaignStats>();
            if (ruleIds == null || !ruleIds.Any())
            {
                return res;
            }
            using (var dbContext = new SqlStatsCountContext(_siteId))
            {
                foreach (var ruleId in ruleIds.Keys)
                {
                    var campaignIds = ruleIds[ruleId].ToList();
                    // Appends the rule id to a copy made by ToList, so the caller's sequence is
                    // not changed.
                    campaignIds.Add(ruleId); // all relevant campaigns, including the rule itself
                    // The Id list is materialized first so the recipient queries below can filter
                    // counters by CampaignTimeUnitId with Contains.
                    var relevantCampaignTimeUnitIds = dbContext.CampaignTimeUnits
                        .Where(c => campaignIds.Contains(c.CampaignId)).Select(c => c.Id).ToList();
                    if (relevantCampaignTimeUnitIds.Any())
                    {
                        int totalRecipientsCount = dbContext.RecipientCounters
                            .Any(r => relevantCampaignTimeUnitIds.Contains(r.CampaignTimeUnitId)) ?
                            dbContext.RecipientCounters.Where(r => relevantCampaignTimeUnitIds.Contains(r.CampaignTimeUnitId))
                            .Sum(r => r.Counter) : 0;
                        int uniqueRecipientsCount = dbContext.RecipientCounters
                            .Any(r => relevantCampaignTimeUnitIds.Contains(r.CampaignTimeUnitId)) ?
                            dbContext.RecipientCounters.Where(r => relevantCampaignTimeUnitIds.Contains(r.CampaignTimeUnitId))
                            .Select(r => r.RecipientId).Distinct().Count() : 0;
                        // Sums Clicks over all rows of the rule and its campaigns; rows are
                        // matched by campaign id, so a campaign listed twice is still counted
                        // once.
                        int clickCount = dbContext.CampaignTimeUnits.Where(c => campaignIds.Contains(c.CampaignId))
                            .Sum(c => c.Clicks);
                        res.Add(new CampaignStats
                        {
                            CampaignId = ruleId,
                            TotalRecipientsCount = totalRecipientsCount,
                            UniqueRecipientsCount = uniqueRecipientsCount,
                            ClickCount = clickCount
                        });
                    }
                }
            }
            Logger.Instance.WriteToLogFile(string.Format("GetRuleStatsWithClicks: analyzed stats for {0} of {1} rules, took {2} milliseconds.",
                res.Count, ruleIds.Count, DateTime.Now.Subtract(startTs).TotalMilliseconds));
            return res;
        }

        /// <summary>
        /// For each click record, ensures the campaign-day row exists and then sets its Clicks to
        /// the record's count. Records are applied in order, so for two records on the same
        /// campaign and day, such as 5 and then 3, the stored value ends as 3. All records share
        /// one connection.
        /// </summary>
        public void SaveClickRecords(IEnumerable<ClickRecord> clickRecords)
        {
            var startTs = DateTime.Now;
            int insertedRecordsCount = 0;
            using (var dbConnection = _dbFactory.CreateConnection())
            {
                dbConnection.ConnectionString = _dbConnString;
                dbConnection.Open();
                foreach (var c in clickRecords)
                {
                    int campaignTimeUnitId = InsertOrGetExistingId(dbConnection, "CampaignTimeUnits",
                        "CampaignId", c.CampaignId, "TimeUnit", c.Date.Floor(_timeUnit), "Clicks", 0);
                    // Floors the date with the same bucket as the line above, so the overwrite
                    // targets the row that was just found or created.
                    OverwriteClickCounter(dbConnection, c.CampaignId, c.Date.Floor(_timeUnit), c.ClickCount);
                    insertedRecordsCount++;
                }
                dbConnection.Close();
            }
            Logger.Instance.WriteToLogFile(string.Format("SaveClickRecords: Data for site '{0}' saved: " +
                "{1} Records added, took {2} milliseconds.", _siteId, insertedRecordsCount,
                DateTime.Now.Subtract(startTs).TotalMilliseconds));
        }

        #endregion // IStore
    }
}
