/*
 * Keeps one shared WCF duplex connection from the transport agent to the configuration service and
 * wraps each service call the agent makes. The singleton reads the endpoint address and Windows
 * credentials from the assembly's configuration file once, when it is built. Each public operation
 * then calls ValidateConnection, which reuses, tests or rebuilds the client before the call.
 * Failures are logged and turned into null, false or an empty sequence instead of exceptions, and
 * an authorization fault disables later calls. The service pushes change notices back through
 * NotifyUpdate, which refreshes cached data and forwards the notice to one registered delegate.
 */
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using SautinSoft;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.XtraBanner.Agent.ConfigurationPoint;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.FileIo;
using LordeTro.XtraBanner.Common.Models.PatternDetection;
using LordeTro.XtraBanner.Common.Models.Reporting;
using System.Configuration;

namespace LordeTro.XtraBanner.Agent.Classes
{
    internal sealed class ConfigurationPointProxy : ITransportRulesServiceCallback, IDisposable
    {
        #region Members & Ctor

        /// <summary>
        /// Current service client. ValidateConnection sets it to null whenever it is not usable,
        /// before building a new one.
        /// </summary>
        private TransportRulesServiceClient _client;
        /// <summary>
        /// UTC time of the last failed connect attempt. The default DateTime.MinValue lets the
        /// first attempt through, and ValidateConnection will not retry until ReconnectInterval has
        /// passed since this time.
        /// </summary>
        private DateTime _lastConnectionFaulted;
        /// <summary>
        /// Set when any call returns an AuthorizationFault. Nothing in this class clears it, so
        /// once it is true every later call is refused for the life of the singleton.
        /// </summary>
        private bool _noAuthorization;
        /// <summary>
        /// Endpoint address and binding name filled by GetEndPoint; both stay empty until a
        /// matching endpoint is found.
        /// </summary>
        private string _endPointAddress = "";
        private string _endPointBinding = "";
        /// <summary>
        /// Windows credentials from the application settings; they are applied to the client only
        /// when both are non-empty.
        /// </summary>
        private string _userName = "";
        private string _userPassword = "";
        /// <summary>
        /// The single receiver for forwarded update notices; NotifyUpdate does nothing at all while
        /// it is null.
        /// </summary>
        private NotifyDelegate _notificationDelegate;

        /// <summary>
        /// Credentials are read before the endpoint, and both come from the same configuration
        /// file. Neither opens a connection; that first happens on the first service call.
        /// </summary>
        private ConfigurationPointProxy()
        {
            GetUserCredentials();
            GetEndPoint();
        }

        #endregion

        #region Singleton

        /// <summary>
        /// volatile so that the unlocked null check in Instance sees a fully published object.
        /// </summary>
        private static volatile ConfigurationPointProxy _instance;
        /// <summary>
        /// One minute: the minimum pause after a failed connect before ValidateConnection tries
        /// again.
        /// </summary>
        private static readonly TimeSpan ReconnectInterval = new TimeSpan(0, 1, 0);
        private static object _syncRoot = new object();

        internal static ConfigurationPointProxy Instance
        {
            get
            {
                // The outer test skips the lock once the instance exists. The inner test stops two
                // threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            return _instance = new ConfigurationPointProxy();
                    }
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// Reads the client endpoints of the configuration file that belongs to the assembly
        /// holding GlobalFunctions. It keeps the address and binding name of the endpoint whose
        /// contract is ConfigurationPoint.ITransportRulesService; if several match, the last one
        /// wins. It returns early once both values are set, and leaves them empty if the
        /// serviceModel group or a matching endpoint is missing.
        /// </summary>
        private void GetEndPoint()
        {
            if (!string.IsNullOrEmpty(_endPointAddress) && !string.IsNullOrEmpty(_endPointBinding)) return;
            var clientSettingsSection = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(GlobalFunctions)).Location);
            Logger.Instance.WriteToLogFile("GetEndPoint: Open Configuration file: " + clientSettingsSection, EventSeverity.Debug);
            ServiceModelSectionGroup serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(clientSettingsSection);
            if (serviceModelSectionGroup == null) return;
            foreach (ChannelEndpointElement endpoint in serviceModelSectionGroup.Client.Endpoints)
            {
                Logger.Instance.WriteToLogFile("GetEndPoint: Contract is: " + endpoint.Contract, EventSeverity.Debug);
                if (endpoint.Contract != "ConfigurationPoint.ITransportRulesService") continue;
                _endPointAddress = endpoint.Address.ToString();
                _endPointBinding = endpoint.Binding;
                Logger.Instance.WriteToLogFile("GetEndPoint: Endpoint address is: " + _endPointAddress, EventSeverity.Debug);
            }
        }

        private void GetUserCredentials()
        {
            try
            {
                // Both values come from applicationSettings through GetConfigParam, which gives an
                // empty string for a missing key.
                _userName = GlobalFunctions.GetConfigParam("username");
                _userPassword = GlobalFunctions.GetConfigParam("userPassword");
                Logger.Instance.WriteToLogFile("GetUserCredentials: User=" + _userName, EventSeverity.Debug);
            }
            catch (Exception ex)
            {
                // A read failure is only logged. The fields keep whatever they held, so the
                // connection is later opened without explicit credentials.
                Logger.Instance.WriteException(ex, "GetUserCredentials [" + _userName + "]");
            }
        }

        /// <summary>
        /// Only tells the service to drop this subscription; the client itself is not closed here.
        /// </summary>
        public void Dispose()
        {
            if (_client != null)
            {
                _client.Unsubscribe();
            }
        }

        /// <summary>
        /// Returns true only when _client is ready for a call. An open client is checked with
        /// TestState and that result is returned. A client that is not open, or whose check threw,
        /// is aborted if faulted and discarded; a new one is then built, opened, tested and
        /// subscribed. Any failure during that rebuild records the time in _lastConnectionFaulted
        /// and returns false.
        /// </summary>
        private bool ValidateConnection(string callingFunctionName)
        {
            string prefix = callingFunctionName != null ? (callingFunctionName + "/") : "";
            try
            {
                // Back-off: a connect failure at time t makes every call before t + 60 s return
                // false at once, without trying to connect.
                if ((DateTime.UtcNow - _lastConnectionFaulted) < ReconnectInterval)
                {
                    return false;
                }

                if (_noAuthorization)
                {
                    return false;
                }

                if (_client != null)
                {
                    if (_client.State == CommunicationState.Opened)
                    {
                        Logger.Instance.WriteToLogFile(prefix + "OpenConnection: connection is already open", EventSeverity.Debug);
                        try
                        {
                            // A false result is returned as is; only an exception falls through to
                            // rebuilding the client.
                            return _client.TestState();
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.WriteException(ex, "OpenConnection: aborting faulted connection.", EventSeverity.Debug);
                            _client.Abort();
                        }
                    }
                    else
                    {
                        Logger.Instance.WriteToLogFile(prefix + "OpenConnection: CommunicationState is " + _client.State, EventSeverity.Debug);
                    }

                    if (_client.State == CommunicationState.Faulted)
                    {
                        Logger.Instance.WriteToLogFile(prefix + "OpenConnection: aborting faulted connection", EventSeverity.Debug);
                        _client.Abort();
                    }
                    // Dropping the reference here means every path below starts from a fresh
                    // client.
                    _client = null;
                }

                // The near-maximum message size lets very large replies through. The 30-minute
                // receive timeout and the 10-minute reliable-session inactivity timeout keep an
                // idle duplex channel open for callbacks.
                NetTcpBinding m_binding = new NetTcpBinding()
                {
                    MaxReceivedMessageSize = int.MaxValue - 1,
                };
                m_binding.ReceiveTimeout = new TimeSpan(0, 30, 0);
                if (m_binding.ReliableSession != null) // null under Mono, which has no reliable session
                {
                    m_binding.ReliableSession.Enabled = true;
                    m_binding.ReliableSession.InactivityTimeout = new TimeSpan(0, 10, 0);
                }

                // InstanceContext(this) routes service callbacks to NotifyUpdate on this
                // singleton; the address is the one GetEndPoint found.
                _client = new TransportRulesServiceClient(new InstanceContext(this), m_binding, new EndpointAddress(_endPointAddress));

                if (!string.IsNullOrEmpty(_userName) && !string.IsNullOrEmpty(_userPassword) && _client.ClientCredentials != null)
                {
                    _client.ClientCredentials.Windows.ClientCredential = new NetworkCredential(_userName, _userPassword);
                    Logger.Instance.WriteToLogFile("OpenConnection: Set Client Credentials for User " + _userName, EventSeverity.Debug);
                }

                Logger.Instance.WriteToLogFile(prefix + "OpenConnection: openning connection", EventSeverity.Debug);
                _client.Open();

                Logger.Instance.WriteToLogFile(prefix + "OpenConnection: testing connection state", EventSeverity.Debug);

                // The result is not checked here; only an exception stops the setup.
                _client.TestState();

                Logger.Instance.WriteToLogFile(prefix + "OpenConnection: subscribing", EventSeverity.Debug);

                // Registers this host as an agent with its machine name and assembly version, so
                // the service can send update notices to it.
                _client.Subscribe(new ClientInfo
                {
                    HostName = Environment.MachineName,
                    ClientType = ClientType.Agent,
                    Version = Assembly.GetExecutingAssembly().GetName().Version
                });

                // A later channel fault triggers a reconnect through InnerChannelFaulted. The
                // back-off applies only if a connect attempt failed within the last minute.
                _client.InnerChannel.Faulted += InnerChannelFaulted;
                return true;
            }
            catch (EndpointNotFoundException ex1)
            {
                Logger.Instance.WriteException(ex1, prefix + "OpenConnection: Endpoint not found", EventSeverity.Warning);
                // Starts the one-minute back-off.
                _lastConnectionFaulted = DateTime.UtcNow;
                if (_client != null && _client.State != CommunicationState.Created) // under Mono a client that never got a channel stays Created, and Abort would connect again
                    _client.Abort();
                return false;
            }
            catch (TimeoutException ex2)
            {
                Logger.Instance.WriteException(ex2, prefix + "OpenConnection: Timeout", EventSeverity.Warning);
                _lastConnectionFaulted = DateTime.UtcNow;
                if (_client != null && _client.State != CommunicationState.Created)
                    _client.Abort();
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, prefix + "OpenConnection failure. CurrentState: " + (_client != null ? _client.State.ToString() : "null"));
                _lastConnectionFaulted = DateTime.UtcNow;
                if (_client != null && _client.State != CommunicationState.Created)
                    _client.Abort();
                return false;
            }
        }

        /// <summary>
        /// Runs when the open channel faults and tries to reconnect at once. The result is ignored;
        /// if the reconnect fails, the next service call tries again.
        /// </summary>
        private void InnerChannelFaulted(object sender, EventArgs e)
        {
            Logger.Instance.WriteToLogFile("The channel faulted!", EventSeverity.Debug);
            ValidateConnection("InnerChannelFaulted");
        }

        #region Configuration

        /// <summary>
        /// Returns the site's configuration, or null if the connection cannot be validated or the
        /// call fails.
        /// </summary>
        internal AgentSiteData GetAgentSiteData(string siteId)
        {
            if (!ValidateConnection("GetAgentSiteData"))
            {
                return null;
            }

            try
            {
                return _client.GetAgentSiteData(siteId);
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetAgentSiteData");
                // An authorization fault blocks all later calls through _noAuthorization; other
                // faults only fail this call.
                if (ex.Code.Name == "AuthorizationFault")
                {
                    _noAuthorization = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetAgentSiteData");
            }

            return null;
        }

        #endregion Configuration

        #region File I/O

        /// <summary>
        /// Fetches the file named md5Name from the service and writes it to filePath/md5Name,
        /// replacing any existing file. siteId is passed by ref so the service may change it, but
        /// the changed value stays local. Returns false when the reply has zero length or no
        /// stream; in that case no file is created.
        /// </summary>
        internal bool DownloadFile(string filePath, string md5Name, AbsolutePosition absolutePosition, string siteId)
        {
            if (!ValidateConnection("DownloadFile"))
            {
                return false;
            }

            try
            {
                string fullPath = Path.Combine(filePath, md5Name);
                Stream remoteStreamData;
                RemoteFileParameters remoteFileParameters;
                string exceptionString = _client.DownloadFile(md5Name, absolutePosition, ref siteId, out remoteFileParameters, out remoteStreamData);

                // A non-empty error text from the service is only logged; the reply is still used
                // if it carries data.
                if (!string.IsNullOrEmpty(exceptionString))
                {
                    Logger.Instance.WriteToLogFile(string.Format("DownloadFile: {0} {1}", md5Name, exceptionString), EventSeverity.Warning);
                }

                if (remoteFileParameters.Length == 0 || remoteStreamData == null)
                {
                    return false;
                }

                using (var fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Copies in 65000-byte chunks. An exception partway through is logged and
                    // returns false, and the bytes already written stay on disk.
                    var bytes = new byte[65000];
                    int bytesRead;
                    while ((bytesRead = remoteStreamData.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        fileStream.Write(bytes, 0, bytesRead);
                    }

                    fileStream.Close();
                    remoteStreamData.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "DownloadFile");
            }

            return false;
        }
        #endregion File I/O

        #region Reporting

        /// <summary>
        /// Sends the records under this machine's name; true means the call returned without error.
        /// </summary>
        internal bool SaveStats(List<MessageRecord> messageRecords)
        {
            if (!ValidateConnection("SaveStats"))
            {
                return false;
            }

            try
            {
                _client.SaveStats(Environment.MachineName, messageRecords);
                return true;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "SaveStats");
                if (ex.Code.Name == "AuthorizationFault")
                {
                    _noAuthorization = true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SaveStats");
                return false;
            }
        }

        #endregion Reporting

        #region Directory

        /// <summary>
        /// Returns the agent's data even when the license check fails; that case is only reported
        /// to the event log and the log file.
        /// </summary>
        internal AgentData GetAgentData()
        {
            if (!ValidateConnection("GetAgentData"))
            {
                return null;
            }

            try
            {
                AgentData agentData = _client.GetAgentData();

                // The license is queried only when the reply lists no sites. Zero sites plus an
                // unvalidated Base license gives the warning, while one or more sites skips the
                // check.
                if (!agentData.Sites.Any() && !_client.IsLicenseValidated("Base"))
                {
                    Logger.Instance.WriteToEventViewer("GetAgentData ValidateLicense: currently installed license is invalid, expired or the organization's mailbox quota was exceeded", EventSeverity.Warning, 1);
                    Logger.Instance.WriteToLogFile("GetAgentData ValidateLicense: currently installed license is invalid, expired or the organization's mailbox quota was exceeded", EventSeverity.Warning);
                }

                return agentData;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetAgentData");
                if (ex.Code.Name == "AuthorizationFault")
                {
                    _noAuthorization = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetAgentData");
            }

            return null;
        }

        /// <summary>
        /// Sends the excluded address for the site; true means the call returned without error, and
        /// an authorization fault also blocks later calls.
        /// </summary>
        internal bool AddOrUpdateExcludedRecipient(ExcludedAddress address, string siteId)
        {
            if (!ValidateConnection("AddOrUpdateExcludedRecipient"))
            {
                return false;
            }

            try
            {
                _client.AddOrUpdateExcludedRecipient(address, siteId);
                return true;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "AddOrUpdateExcludedRecipient");
                if (ex.Code.Name == "AuthorizationFault")
                {
                    _noAuthorization = true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AddOrUpdateExcludedRecipient");
                return false;
            }
        }

        /// <summary>
        /// Replaces the shared XtraBannerAgent.DataSourceCache only when the reply has at least one
        /// data-source entry; an empty or missing reply keeps the previous cache. It runs on its
        /// own thread when started from NotifyUpdate.
        /// </summary>
        internal void GetDataSourceContents(string siteId)
        {
            if (!ValidateConnection("GetDataSourceContents"))
            {
                return;
            }

            try
            {
                DataSourceCache dataSourceCache = _client.GetSignatureDataSourceAndStatus(siteId, true);

                if (dataSourceCache != null && dataSourceCache.DataSource != null && dataSourceCache.DataSource.Any())
                {
                    XtraBannerAgent.DataSourceCache = dataSourceCache;
                    // The in-memory provider is built from the new cache's data, so it is
                    // recreated each time the cache is replaced.
                    XtraBannerAgent.DataSourceCache.InMemoryDataSourceProvider = new InMemoryDataSourceProvider(XtraBannerAgent.DataSourceCache.DataSource);
                }
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetDataSourceContents");
                if (ex.Code.Name == "AuthorizationFault")
                {
                    _noAuthorization = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetDataSourceContents");
            }
        }

        #endregion

        #region PatternDetection

        /// <summary>
        /// Returns an empty sequence rather than null when the connection or the call fails, so
        /// callers can enumerate the result directly.
        /// </summary>
        public IEnumerable<PatternDetectionRule> GetPatternDetectionRules(string siteId)
        {
            if (!ValidateConnection("GetPatternDetectionRules"))
            {
                return Enumerable.Empty<PatternDetectionRule>();
            }

            try
            {
                return _client.GetPatternDetectionRules(siteId);
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetPatternDetectionRules");
                if (ex.Code.Name == "AuthorizationFault")
                {
                    _noAuthorization = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetPatternDetectionRules");
            }

            return Enumerable.Empty<PatternDetectionRule>();
        }
        #endregion

        #region ITransportRulesServiceCallback

        /// <summary>
        /// Called by the service through the duplex callback. Statistics notices are dropped.
        /// Data-source and pattern-rule reloads start on new threads, so this callback returns
        /// without waiting for them. Signature image downloads run here, before the delegate is
        /// called. Every other notice type goes only to the delegate.
        /// </summary>
        public void NotifyUpdate(NotificationType notificationType, string siteId)
        {
            string siteIdNotification = string.IsNullOrEmpty(siteId) ? string.Empty : (" for site " + siteId);

            Logger.Instance.WriteToLogFile(string.Format("NotifyUpdate({0}) is received{1}", notificationType, siteIdNotification), EventSeverity.Debug);

            // With no delegate set, even the reloads below are skipped.
            if (_notificationDelegate == null)
            {
                Logger.Instance.WriteToLogFile("NotifyUpdate: delegate is null, ignoring", EventSeverity.Debug);
                return;
            }

            if (notificationType == NotificationType.StatisticsUpdate)
            {
                Logger.Instance.WriteToLogFile("NotifyUpdate: update type is irrelevant for agents, ignoring", EventSeverity.Debug);
                return;
            }

            if (notificationType == NotificationType.DataSourceUpdate)
            {
                // The reload may still be running when the delegate below is called.
                new Thread(() => GetDataSourceContents(siteId)).Start();
            }

            if (notificationType == NotificationType.PatternRulesUpdate)
            {
                new Thread(()=>PatternDetectionRuleHandler.Instance.LoadActiveRules(siteId)).Start();
            }

            if (notificationType == NotificationType.EmailSignatureUpdate)
            {
                AgentConfig.Instance.PreDownloadImageFiles();
            }

            _notificationDelegate(notificationType, siteId);
        }

        internal delegate void NotifyDelegate(NotificationType notificationType, string siteId);

        /// <summary>
        /// Replaces any earlier delegate; only one receiver is kept.
        /// </summary>
        internal void SetNotificationDelegate(NotifyDelegate notificationDelegate)
        {
            _notificationDelegate = notificationDelegate;
        }

        #endregion ITransportRulesServiceCallback

    }
}
