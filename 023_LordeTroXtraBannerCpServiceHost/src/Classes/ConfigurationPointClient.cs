/*
 * Wraps a duplex WCF proxy to the transport rules service so that no remote call here throws to
 * its caller. Each Get and Fetch method follows one pattern. If the shared proxy is missing or
 * Faulted, it is aborted and rebuilt, then the call is made. A TimeoutException aborts and
 * rebuilds the proxy without retrying, and any other failure is logged. When a call fails,
 * value-returning methods hand back an empty list or 0, so callers see the same result for a
 * failure as for a genuine empty or zero answer. The class is also the callback target handed to
 * every proxy it creates.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.CpServiceHost.ConfigurationPoint;

namespace LordeTro.XtraBanner.CpServiceHost.Classes
{
    /// <summary>
    /// Implementing the callback contract lets this same instance be passed to InstanceContext and
    /// receive server-initiated calls on every proxy it builds.
    /// </summary>
    public sealed class ConfigurationPointClient : ITransportRulesServiceCallback
    {
        /// <summary>
        /// The one proxy all calls share; it stays null if the constructor failed, and it is
        /// replaced whenever it is found Faulted or a call times out.
        /// </summary>
        private TransportRulesServiceClient _proxy;

        public ConfigurationPointClient()
        {
            try
            {
                // Passing this as the InstanceContext makes this object the receiver of duplex
                // callbacks from the service.
                _proxy = new TransportRulesServiceClient(new InstanceContext(this));
            }
            catch (Exception ex)
            {
                // A construction failure is only logged and leaves _proxy null. The Get and Fetch
                // methods build a proxy on first use, while Warmup has no null check, so its call
                // then fails inside its own try and is only logged.
                Logger.Instance.WriteToLogFile("ConfigurationPointClient: Failed initialization!" +
                                               $" > {ex.Message}", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Callback from the service with an empty body, so update notifications sent to this
        /// client have no effect here.
        /// </summary>
        public void NotifyUpdate(NotificationType notificationType, string siteId)
        {
        }

        /// <summary>
        /// Makes two real round trips so the channel is opened and the service has answered once
        /// before regular use. Any failure, including a null or faulted proxy, is logged and not
        /// rethrown, and this method never rebuilds the proxy.
        /// </summary>
        public void Warmup()
        {
            try
            {
                Logger.Instance.WriteToLogFile("Service connectivity check: connecting as a client to pre-initialize");

                _proxy.TestState();

                Logger.Instance.WriteToLogFile("Service connectivity check: requesting list of sites");

                var sites = _proxy.GetSites();

                Logger.Instance.WriteToLogFile("Service connectivity check: received " + sites.Count + " sites");
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile("ConfigurationPointClient: Failed warmup!" + 
                    $" > {ex.Message}", EventSeverity.Error);
            }
        }

        public List<Site> GetAllSites()
        {
            try
            {
                // A Faulted channel cannot be used again, so it is aborted and replaced before the
                // call; other states such as Closed are not checked here.
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("GetAllSites: proxy state is Faulted, re-creating.");

                    // Abort is used rather than Close, since Close on a faulted channel throws;
                    // the null-conditional covers the case where the constructor never assigned a
                    // proxy.
                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("GetAllSites: requesting fetch interval value");

                try
                {
                    // On success this returns straight out of both try blocks, skipping the
                    // fallback list below.
                    return _proxy.GetSites();
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("GetAllSites: proxy timeout, re-creating.");

                    // The timed-out proxy is discarded and a fresh one is stored for the next
                    // call. This call is not retried and falls through to the empty list; if the
                    // new constructor throws, the outer catch logs it.
                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile("GetAllSites: Failed to get fetch interval!" +
                    $" > {ex.Message}", EventSeverity.Error);
            }

            // Reached after a timeout or any other exception; a new list is created each time, so
            // a caller may modify it freely.
            return new List<Site>();
        }

        /// <summary>
        /// Uses the same recovery pattern as GetAllSites. It returns the service value on success
        /// and 0 after a timeout or any error, so 0 reaches the caller both for a real zero and for
        /// a failure.
        /// </summary>
        public int GetAnalyticsFetchInterval()
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("GetAnalyticsFetchInterval: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("GetAnalyticsFetchInterval: requesting fetch interval value");

                try
                {
                    return _proxy.GetAnalyticsFetchInterval();
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("GetAnalyticsFetchInterval: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile("GetAnalyticsFetchInterval: Failed to get fetch interval!" +
                    $" > {ex.Message}", EventSeverity.Error);
            }

            return 0;
        }

        /// <summary>
        /// Per-site variant; siteId is passed through to the service without checks, and failures
        /// yield 0 as in GetAnalyticsFetchInterval.
        /// </summary>
        public int GetEmailSignaturesFetchInterval(string siteId)
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("GetEmailSignaturesFetchInterval: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("GetEmailSignaturesFetchInterval: requesting fetch interval value");

                try
                {
                    return _proxy.GetEmailSignaturesFetchInterval(siteId);
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("GetEmailSignaturesFetchInterval: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile("GetEmailSignaturesFetchInterval: Failed to get fetch interval!" +
                    $" > {ex.Message}", EventSeverity.Error);
            }

            return 0;
        }

        /// <summary>
        /// Same handling as GetEmailSignaturesFetchInterval, but for the data source contents
        /// interval of the given site.
        /// </summary>
        public int GetDataSourceContentsFetchInterval(string siteId)
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("GetDataSourceContentsFetchInterval: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("GetDataSourceContentsFetchInterval: requesting fetch interval value");

                try
                {
                    return _proxy.GetDataSourceContentsFetchInterval(siteId);
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("GetDataSourceContentsFetchInterval: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile("GetDataSourceContentsFetchInterval: Failed to get fetch interval!" +
                    $" > {ex.Message}", EventSeverity.Error);
            }

            return 0;
        }

        /// <summary>
        /// Asks the service to perform an analytics fetch. There is no result, so success or
        /// failure shows only in the log, and failures here are logged as Warning rather than
        /// Error.
        /// </summary>
        public void FetchAnalyticsData()
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("FetchAnalyticsData: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("FetchAnalyticsData: requesting analytics data fetch");

                try
                {
                    // A timeout means no reply arrived in time, so whether the service finished
                    // the work is unknown. The proxy is rebuilt and the request is not sent again.
                    _proxy.FetchAnalyticsData();
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("FetchAnalyticsData: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile($"FetchAnalyticsData: Failed to fetch data! > {ex.Message}",
                    EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Uses the same fire-and-log pattern as FetchAnalyticsData, for directory data.
        /// </summary>
        public void FetchDirectoryData()
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("FetchDirectoryData: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("FetchDirectoryData: requesting directory data fetch");

                try
                {
                    _proxy.FetchDirectoryData();
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("FetchDirectoryData: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile($"FetchDirectoryData: Failed to fetch data! > {ex.Message}",
                    EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Triggers an email signature fetch for one site, with the same rebuild-on-fault and
        /// rebuild-on-timeout handling and Warning-level logging.
        /// </summary>
        public void FetchEmailSignatures(string siteId)
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("FetchEmailSignatures: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("FetchEmailSignatures: requesting email signatures data.");

                try
                {
                    _proxy.FetchEmailSignatures(siteId);
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("FetchEmailSignatures: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile($"FetchEmailSignatures: Failed to fetch data! > {ex.Message}",
                    EventSeverity.Warning);
            }
        }

        /// <summary>
        /// Triggers a data source contents fetch for one site, with handling identical to
        /// FetchEmailSignatures.
        /// </summary>
        public void FetchDataSourceContents(string siteId)
        {
            try
            {
                if (_proxy == null || _proxy.State == CommunicationState.Faulted)
                {
                    Logger.Instance.WriteToLogFile("FetchDataSourceContents: proxy state is Faulted, re-creating.");

                    _proxy?.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }

                Logger.Instance.WriteToLogFile("FetchDataSourceContents: requesting data source contents.");

                try
                {
                    _proxy.FetchDataSourceContents(siteId);
                }
                catch (TimeoutException)
                {
                    Logger.Instance.WriteToLogFile("FetchDataSourceContents: proxy timeout, re-creating.");

                    _proxy.Abort();

                    _proxy = new TransportRulesServiceClient(new InstanceContext(this));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile($"FetchDataSourceContents: Failed to fetch data! > {ex.Message}",
                    EventSeverity.Warning);
            }
        }
    }
}
