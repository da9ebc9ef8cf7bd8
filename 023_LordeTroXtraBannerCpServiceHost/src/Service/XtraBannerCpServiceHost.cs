using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.CpServiceHost.Classes;
using LordeTro.XtraBanner.CpServiceLib.Models;

namespace LordeTro.XtraBanner.CpServiceHost.Service
{
    /// <summary>
    /// Hosts the configuration point service (endpoint and binding from the configuration file),
    /// warms up the signature client and runs the fetch jobs through a local client of the service:
    /// analytics and directory data on the analytics fetch interval, and per site the e-mail
    /// signatures and data source contents on that site's intervals (all in minutes).
    /// </summary>
    public class XtraBannerCpServiceHost : ServiceBase
    {
        // How often the schedule is looked at; each job runs once its own interval has passed.
        private static readonly TimeSpan ScheduleTick = TimeSpan.FromMinutes(1);

        private readonly Dictionary<string, DateTime> _lastRuns = new Dictionary<string, DateTime>();
        private IContainer components = null;
        private System.ServiceModel.ServiceHost _transportRulesServiceHost;
        private ConfigurationPointClient _configurationPointClient;
        private Timer _fetchTimer;
        private int _fetching;

        public XtraBannerCpServiceHost()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            RunWcfService();
            _fetchTimer = new Timer(state => RunDueFetchJobs(), null, TimeSpan.Zero, ScheduleTick);
        }

        protected override void OnStop()
        {
            try
            {
                _fetchTimer?.Dispose();
                _transportRulesServiceHost?.Close(TimeSpan.FromSeconds(10));
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile("OnStop: XtraBanner Configuration Point Service: Failed shutdown! > " + exception.Message,
                                               EventSeverity.Error);
                _transportRulesServiceHost?.Abort();
            }
        }

        private void RunWcfService()
        {
            try
            {
                // A host left from an earlier start is closed first so its port is free.
                _transportRulesServiceHost?.Close();
                _transportRulesServiceHost = null;
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile("RunWcfService: XtraBanner Configuration Point Service: Failed shutdown! > " + exception.Message,
                                               EventSeverity.Error);
            }

            _transportRulesServiceHost = new System.ServiceModel.ServiceHost(typeof(TransportRulesService));
            _transportRulesServiceHost.Description.Behaviors.Add(new RemoteEndpointBehavior());

            try
            {
                // The host must be open before the warm-up, which calls it the way a client would.
                _transportRulesServiceHost.Open();
                _configurationPointClient = new ConfigurationPointClient();
                _configurationPointClient.Warmup();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile("RunWcfService: XtraBanner Configuration Point Service: Failed service connectivity check! > " + exception.Message,
                                               EventSeverity.Error);
                // Rethrowing fails OnStart, so the service reports a failed start instead of
                // running without its host.
                throw;
            }

            try
            {
                new OneSignClient().WarmUpUnifiedSignatureServices();
            }
            catch (Exception exception)
            {
                // Sites without the signature service work on; the fetch jobs connect again.
                Logger.Instance.WriteToLogFile("RunWcfService: Unified Signature Service warm-up failed > " + exception.Message,
                                               EventSeverity.Warning);
            }
        }

        private void RunDueFetchJobs()
        {
            // A round still running (a slow fetch) makes the next tick skip.
            if (Interlocked.Exchange(ref _fetching, 1) == 1) return;
            try
            {
                var now = DateTime.UtcNow;
                var analyticsInterval = _configurationPointClient.GetAnalyticsFetchInterval();
                RunIfDue("analytics", analyticsInterval, now, _configurationPointClient.FetchAnalyticsData);
                RunIfDue("directory", analyticsInterval, now, _configurationPointClient.FetchDirectoryData);
                foreach (var site in _configurationPointClient.GetAllSites())
                {
                    var siteId = site.Id;
                    RunIfDue("signatures:" + siteId, _configurationPointClient.GetEmailSignaturesFetchInterval(siteId), now,
                        () => _configurationPointClient.FetchEmailSignatures(siteId));
                    RunIfDue("datasource:" + siteId, _configurationPointClient.GetDataSourceContentsFetchInterval(siteId), now,
                        () => _configurationPointClient.FetchDataSourceContents(siteId));
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile("RunDueFetchJobs: " + exception.Message, EventSeverity.Error);
            }
            finally
            {
                Interlocked.Exchange(ref _fetching, 0);
            }
        }

        // Runs the job when it has not run yet or its interval (minutes) has passed; an interval
        // of 0 means the client could not get one, and the job waits for the next tick.
        private void RunIfDue(string job, int intervalMinutes, DateTime now, Action fetch)
        {
            if (intervalMinutes <= 0) return;
            DateTime lastRun;
            if (_lastRuns.TryGetValue(job, out lastRun) && now - lastRun < TimeSpan.FromMinutes(intervalMinutes)) return;
            _lastRuns[job] = now;
            Logger.Instance.WriteToLogFile($"RunDueFetchJobs: running '{job}' (every {intervalMinutes} minutes)");
            fetch();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region InitializeComponent

        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "XtraBannerCpService";
        }

        #endregion InitializeComponent
    }
}
