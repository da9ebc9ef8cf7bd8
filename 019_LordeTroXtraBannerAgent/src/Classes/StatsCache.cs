/*
 * Holds one shared MessageRecordCollection of stats records and sends its contents to the
 * Configuration Point on a timer. The first read of Instance creates the collection and runs
 * Initialize, which sets UpdateMessageRecords as the collection's update trigger, starts a timer
 * that calls it through a delegate, passes the configured record count to the collection and
 * registers overflow handlers that log. UpdateMessageRecords locks the collection and clears it
 * only after the proxy accepts the records.
 */
using System;
using System.Linq;
using System.Threading;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.XtraBanner.Agent.Classes
{

    /// <summary>
    /// Returns true when pending records were sent and cleared.
    /// </summary>
    public delegate bool UpdateDelegate();

    public class StatsCache
    {
        private const int MinUpdateInterval = 5;
        private const int StatsCacheSize = 1000;

        private static MessageRecordCollection _instance;
        private static Timer _updateTimer;
        private static UpdateDelegate _updateDelegate;

        private StatsCache()
        {
        }

        /// <summary>
        /// Created lazily under SyncRoot, with a second null check inside the lock so only one
        /// thread builds and initializes the collection.
        /// </summary>
        public static MessageRecordCollection Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MessageRecordCollection(StatsCacheSize);
                            // _instance is assigned before this call, so the Instance read inside
                            // Initialize returns the new collection instead of creating another.
                            Initialize();
                            return _instance;
                        }
                    }
                }
                return _instance;
            }

        }

        private static void Initialize()
        {
            Logger.Instance.WriteToLogFile("MessageRecordCollection: Initializing... ", EventSeverity.Information);

            _instance.SetUpdateTrigger(UpdateMessageRecords);

            // StatsUpdateInterval is taken as seconds by CreateUpdateThread; StatsUpdateCount is
            // handed to the collection's SetUpdateInterval.
            int updateInterval = GlobalFunctions.GetConfigParamInt("StatsUpdateInterval");
            int updateCount = GlobalFunctions.GetConfigParamInt("StatsUpdateCount");

            CreateUpdateThread(updateInterval, UpdateMessageRecords);
            Instance.SetUpdateInterval(updateCount);

            _instance.SetOverflowEvents(StatsOverflowStart, StatsOverflowExit, true);
        }


        private static void StatsOverflowStart(object sender, OverflowEventArgs e)
        {
            try
            {
                Logger.Instance.WriteToLogFile("StatsOverflowStart: entered buffer overflow state ",EventSeverity.Error);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "StatsOverflowStart"); 
            }
        }

        private static void StatsOverflowExit(object sender, OverflowEventArgs e)
        {
            try
            {
                int missed = 0;
                // A null argument is reported as 0 missed records.
                if (e != null) {missed = e.Missed;}

                Logger.Instance.WriteToLogFile(string.Format("StatsOverflowExit: missed {0} stats records ", missed), EventSeverity.Warning);
                Logger.Instance.WriteToEventViewer(string.Format("StatsOverflowExit: missed {0} stats records ", missed), EventSeverity.Warning, 1);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "StatsOverflowExit");
            }
        }

        /// <summary>
        /// Intervals below 5 are raised to 5. The timer first fires after StatsCacheSize, 1000 ms,
        /// then every updateInterval × 1000 ms, so the interval is in seconds: a configured 3
        /// becomes 5, a 5000 ms period. An existing timer is kept and the new arguments are
        /// ignored.
        /// </summary>
        private static void CreateUpdateThread(int updateInterval, UpdateDelegate updateDelegate)
        {
            try
            {
                if (updateInterval < MinUpdateInterval)
                {
                    updateInterval = MinUpdateInterval;
                }

                if (_updateTimer == null)
                {
                    _updateTimer = new Timer(UpdateStatsThread, null, StatsCacheSize, updateInterval * StatsCacheSize);
                    _updateDelegate = updateDelegate;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "CreateUpdateThread");
            }
        }

        /// <summary>
        /// Timer callback; exceptions are logged here so a failing upload does not go unhandled on
        /// the timer's thread.
        /// </summary>
        private static void UpdateStatsThread(object state)
        {
            try
            {
                if (_updateDelegate != null)
                {
                    _updateDelegate();
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "UpdateStatsThread");
            }
        }

        /// <summary>
        /// Returns true only when records existed and SaveStats reported success, after which the
        /// collection is cleared; on an empty collection, a false result or an exception the
        /// records stay for the next tick and false is returned. Holding the collection's lock
        /// keeps the send and the clear together for other code that locks the same object.
        /// </summary>
        private static bool UpdateMessageRecords()
        {
            lock (_instance)
            {
                try
                {
                   if (_instance.Count() > 0)
                   {
                       Logger.Instance.WriteToLogFile(string.Format("UpdateMessageRecords: Saving {0} records", _instance.Count()), EventSeverity.Information);

                       if (ConfigurationPointProxy.Instance.SaveStats(_instance.GetMessageCollection()))
                       {
                           Logger.Instance.WriteToLogFile(string.Format("UpdateMessageRecords: successfully sent {0} stats records to CP", _instance.Count()), EventSeverity.Information);
                           _instance.Clear();
                           return true;
                       }
                   }


                }
                catch (Exception e)
                {
                    Logger.Instance.WriteException(e, "UpdateMessageRecords");
                }

            }
            return false;
        }

        private static readonly object SyncRoot = new Object();

    }


}
