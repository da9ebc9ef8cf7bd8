/*
 * Wraps the duplex WCF client for the configuration point's transport rules service and keeps one
 * shared instance, ClientProxy, for the management console. OpenTransportRulesService must run
 * first. It builds the net.tcp channel, subscribes this machine, checks the channel, loads the
 * user's global permissions and sets the connected flag that many wrappers check before calling
 * out. Most wrappers clear _isConnected before their service call and set it from the channel
 * state afterwards, so a call that throws can leave it false unless its catch resets it. Faulted
 * channels are rebuilt by ReopenTransportRulesService, which VerifyConfigurationPoint and many
 * wrappers call. Errors are logged and then, depending on the method, returned as message text,
 * replaced by a default value or rethrown, while server notifications arriving at NotifyUpdate are
 * passed on through the static UpdateEvent.
 */
using System.ServiceModel;
using System.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.FileIo;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.Common.Models.Signatures;
using LordeTro.XtraBanner.MMC.ConfigurationPoint;
using LordeTro.Exceptions;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.XtraBanner.MMC.Properties;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.XtraBanner.MMC.Models
{
    /// <summary>
    /// With no synchronization context and Multiple concurrency, WCF can run NotifyUpdate on a
    /// worker thread, and can run several calls at the same time. UpdateEvent handlers that touch
    /// UI must marshal back to the UI thread themselves.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ConfigurationPointProxy : ITransportRulesServiceCallback, IDisposable
    {
        /// <summary>
        /// Static, so subscribers receive notifications whichever ConfigurationPointProxy instance
        /// WCF delivers the callback to. Both the open and reopen paths give WCF a fresh instance
        /// as the callback target, not ClientProxy.
        /// </summary>
        internal static event UpdateEventHandler UpdateEvent;
        /// <summary>
        /// Null until the first OpenTransportRulesService. Each call to that method replaces it
        /// with a new instance, and VerifyConfigurationPoint reports false while it is null.
        /// </summary>
        private static ConfigurationPointProxy _clientProxy;
        /// <summary>
        /// Read by the guarded wrappers below, which skip the service call and return their default
        /// while it is false. Most calls clear it before contacting the service and restore it from
        /// the channel state afterwards.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Assigned by OpenTransportRulesService and replaced wholesale by
        /// ReopenTransportRulesService. Dispose and the unguarded wrappers dereference it without a
        /// null check, so an open must have reached the client construction first.
        /// </summary>
        private TransportRulesServiceClient _serviceClient;

        internal static ConfigurationPointProxy ClientProxy
        {
            get { return _clientProxy; }
        }

        /// <summary>
        /// Set by the open and reopen paths only after Subscribe and TestState both return. A throw
        /// from either leaves the previous value in place.
        /// </summary>
        internal IEnumerable<GlobalPermission> GlobalPermissions { get; private set; }

        /// <summary>
        /// Only asks the service to drop the subscription on the current channel. _serviceClient
        /// must already have been assigned by an open or reopen, or this call throws.
        /// </summary>
        public void Dispose()
        {
            _serviceClient.Unsubscribe();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The null check means a notification that arrives before anyone subscribes to UpdateEvent
        /// is logged and then dropped.
        /// </summary>
        public void NotifyUpdate(NotificationType notificationType, string siteId)
        {
            Logger.Instance.WriteToLogFile("NotifyUpdate: received notification from CP", EventSeverity.Information);

            if (UpdateEvent == null)
            {
                Logger.Instance.WriteToLogFile("NotifyUpdate: delegate is null, ignoring", EventSeverity.Information);
                return;
            }

            UpdateEvent(notificationType, siteId);
        }

        internal delegate void UpdateEventHandler(NotificationType notificationType, string siteId);

        /// <summary>
        /// Returns null on success and the exception message on failure, so callers must test for
        /// null rather than for an empty string. Creating _clientProxy before any network work lets
        /// both catches set _clientProxy._isConnected without a null check. A failed open therefore
        /// still leaves ClientProxy non-null, with its flag false.
        /// </summary>
        internal static string OpenTransportRulesService(string endPointAddress, string userName, string password)
        {
            try
            {
                _clientProxy = new ConfigurationPointProxy();

                // The callback target is a separate new proxy, not _clientProxy. Notifications
                // still reach subscribers because UpdateEvent is static.
                var context = new InstanceContext(new ConfigurationPointProxy());

                // Raises MaxReceivedMessageSize from the 64 KB default to one below
                // Int32.MaxValue, so large replies such as rule lists, stats or configuration are
                // not rejected by the size quota.
                var bindings = new NetTcpBinding
                {
                    MaxReceivedMessageSize = 2147483646L,
                    ReceiveTimeout = new TimeSpan(0, 0, 15),
                    SendTimeout = new TimeSpan(0, 0, 15)
                };

                if (bindings.ReliableSession != null) // null under Mono, which has no reliable session
                {
                    bindings.ReliableSession.Enabled = true;
                    bindings.ReliableSession.InactivityTimeout = TimeSpan.FromMinutes(1);
                }

                _clientProxy._serviceClient = new TransportRulesServiceClient(context, bindings, new EndpointAddress(endPointAddress));

                // Explicit Windows credentials are applied only when a user name is given. With an
                // empty or null name the client keeps its default Windows credentials.
                if (_clientProxy._serviceClient.ClientCredentials != null && !String.IsNullOrEmpty(userName))
                {
                    _clientProxy._serviceClient.ClientCredentials.Windows.ClientCredential = new NetworkCredential(userName, password);
                }

                // Sends the machine name, the Mmc client type and the executing assembly's
                // version. A throw from this call or from either of the next two skips the rest
                // and lands in the catches.
                _clientProxy._serviceClient.Subscribe(new ClientInfo
                {
                    HostName = Environment.MachineName,
                    ClientType = ClientType.Mmc,
                    Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
                });

                _clientProxy._serviceClient.TestState();

                _clientProxy.GlobalPermissions = _clientProxy._serviceClient.GetCurrentUserGlobalPermissions();

                // Reached only after Subscribe, TestState and the permissions query have all
                // returned without throwing.
                _clientProxy._isConnected = true;
                return null;
            }
            catch (EndpointNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "OpenTransportRulesService", EventSeverity.Warning);
                _clientProxy._isConnected = false;
                return ex.Message;
            }  
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "OpenTransportRulesService");
                _clientProxy._isConnected = false;
                return ex.Message;
            }
        }

        /// <summary>
        /// Rebuilds the channel after a fault and returns the new connection state. Abort is used
        /// on the old client because a faulted channel cannot be closed gracefully, and Abort tears
        /// it down locally without a server round trip. The flag is cleared at once, so the guarded
        /// wrappers skip their calls until the rebuild has finished.
        /// </summary>
        internal bool ReopenTransportRulesService()
        {
            try
            {
                _serviceClient.Abort();
                _isConnected = false;
                var context = new InstanceContext(new ConfigurationPointProxy());
                // Only the message size and the reliable session are set here, so the send,
                // receive and inactivity timeouts take the NetTcpBinding defaults, not the values
                // OpenTransportRulesService sets.
                var bindings = new NetTcpBinding
                {
                    MaxReceivedMessageSize = 2147483646L
                };
                if (bindings.ReliableSession != null) // null under Mono, which has no reliable session
                    bindings.ReliableSession.Enabled = true;
                // The address and credentials must be read from the aborted client before
                // _serviceClient is overwritten on the next statement.
                var address = _serviceClient.Endpoint.Address;
                var credential = _serviceClient.ClientCredentials != null ? _serviceClient.ClientCredentials.Windows.ClientCredential : null;
                // Alternate credentials given at first open are copied across, so the new channel
                // connects as the same account.
                _serviceClient = new TransportRulesServiceClient(context, bindings, address);

                if (_serviceClient.ClientCredentials != null && credential != null && !String.IsNullOrEmpty(credential.UserName))
                {
                    _serviceClient.ClientCredentials.Windows.ClientCredential = credential;
                }

                // Subscribes again on the new channel, with the same client information as the
                // first open.
                _serviceClient.Subscribe(new ClientInfo
                {
                    HostName = Environment.MachineName,
                    ClientType = ClientType.Mmc,
                    Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
                });

                _serviceClient.TestState();

                // Writes to the shared ClientProxy instance. This is the same object as this one
                // whenever the reopen was started through ClientProxy.
                _clientProxy.GlobalPermissions = _clientProxy._serviceClient.GetCurrentUserGlobalPermissions();

                _isConnected = true;
            }
            catch (EndpointNotFoundException ex)
            {
                Logger.Instance.WriteException(ex, "ReopenTransportRulesService", EventSeverity.Warning);
                _isConnected = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ReopenTransportRulesService");
                _isConnected = false;
            }

            return _isConnected;
        }

        /// <summary>
        /// Returns false before any open. A Faulted channel gets one reopen attempt, and its
        /// outcome becomes the result. In any other channel state the flag from the last call is
        /// returned unchanged, without contacting the service.
        /// </summary>
        internal static bool VerifyConfigurationPoint()
        {
            if (ClientProxy == null)
            {
                return false;
            }

            if (ClientProxy._serviceClient != null && ClientProxy._serviceClient.State == CommunicationState.Faulted)
            {
                ClientProxy.ReopenTransportRulesService();
            }

            return ClientProxy._isConnected;
        }

        /// <summary>
        /// Returns the configured alternate user when CpUseAltCred is set. Otherwise it joins
        /// Environment.UserDomainName and Environment.UserName with a backslash, as in
        /// "DOMAIN\name".
        /// </summary>
        internal string GetUserName()
        {
            return Settings.Default.CpUseAltCred ? Settings.Default.CpUser : Environment.UserDomainName + @"\" + Environment.UserName;
        }

        /// <summary>
        /// Unguarded, so the service is called even while _isConnected is false. FaultException
        /// derives from CommunicationException and must be caught first. Both are logged at Warning
        /// and rethrown. Any other exception is logged and swallowed, so the method returns null
        /// with _isConnected left false.
        /// </summary>
        internal IEnumerable<Rule> GetBannerRules(string siteId)
        {
            try
            {
                _isConnected = false;

                var res = _serviceClient.GetRules(siteId);

                // Counts as connected only if the channel is still Opened after the call returns.
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return res;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetBannerRules Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "GetBannerRules", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetBannerRules");
            }

            return null;
        }

        /// <summary>
        /// Returns String.Empty on success and the exception message on any failure. isEdit selects
        /// UpdateRule for an existing rule and CreateRule for a new one. Only the FaultException
        /// branch restores _isConnected. After a CommunicationException or any other exception it
        /// stays false, so guarded wrappers skip their calls until an open or reopen sets it again.
        /// </summary>
        internal string SaveBannerRule(Rule bannerRule, bool isEdit, string siteId)
        {
            try
            {
                _isConnected = false;

                if (isEdit)
                {
                    _serviceClient.UpdateRule(bannerRule, siteId);
                }
                else
                {
                    _serviceClient.CreateRule(bannerRule, siteId);
                }

                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return String.Empty;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "SaveBannerRule Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return ex.Message;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "SaveBannerRule Communication", EventSeverity.Warning);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "SaveBannerRule");
                return ex.Message;
            }
        }

        /// <summary>
        /// Uses the same result and flag rules as SaveBannerRule. The id list is sent as given, so
        /// an empty list still makes a service call.
        /// </summary>
        internal string DeleteBannerRules(List<Guid> ruleIdList, string siteId)
        {
            try
            {
                _isConnected = false;
                _serviceClient.RemoveRules(ruleIdList, siteId);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return String.Empty;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "DeleteBannerRules Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return ex.Message;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "DeleteBannerRules Communication", EventSeverity.Warning);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "DeleteBannerRules");
                return ex.Message;
            }
        }

        /// <summary>
        /// ruleState is forwarded as the new state for every id in ruleIdList. The result is an
        /// empty string or the error text, as in SaveBannerRule.
        /// </summary>
        internal string ChangeRulesState(List<Guid> ruleIdList, bool ruleState, string siteId)
        {
            try
            {
                _isConnected = false;
                _serviceClient.ChangeRulesState(ruleIdList, ruleState, siteId);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return String.Empty;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "ChangeRulesState Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return ex.Message;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "ChangeRulesState Communication", EventSeverity.Warning);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ChangeRulesState");
                return ex.Message;
            }
        }

        /// <summary>
        /// increasePriority is forwarded as the direction flag for the listed rules. The result
        /// follows the same empty-string-or-message rule as the other rule wrappers.
        /// </summary>
        internal string ChangeRulesPriority(List<Guid> ruleIdList, bool increasePriority, string siteId)
        {
            try
            {
                _isConnected = false;
                _serviceClient.ChangeRulesPriority(ruleIdList, increasePriority, siteId);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return String.Empty;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "ChangeRulesPriority Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return ex.Message;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "ChangeRulesPriority Communication", EventSeverity.Warning);
                return ex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ChangeRulesPriority");
                return ex.Message;
            }
        }

        /// <summary>
        /// Streams the local file to the service under md5Name, with a length read from disk.
        /// FileInfo.Length throws for a missing file before the flag is touched, so that failure
        /// returns null with _isConnected unchanged. Otherwise it returns the text the service
        /// writes into errorMessage, empty on success. On an exception after the flag is cleared it
        /// returns null with _isConnected left false.
        /// </summary>
        internal string UploadFile(string filePath, string md5Name, AbsolutePosition position, string siteId)
        {
            try
            {
                var fileInfo = new FileInfo(filePath);
                var errorMessage = "";
                var remoteFileParameters = new RemoteFileParameters
                {
                    FileName = md5Name,
                    AbsolutePosition = position,
                    Length = fileInfo.Length
                };

                _isConnected = false;

                // The using block closes the local file once UploadFile returns or throws.
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    _serviceClient.UploadFile(ref errorMessage, remoteFileParameters, siteId, stream);
                }

                if (!String.IsNullOrEmpty(errorMessage))
                {
                    Logger.Instance.WriteToLogFile("UploadFile: " + errorMessage, EventSeverity.Information);
                }

                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return errorMessage;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "UploadFile", EventSeverity.Warning);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UploadFile");
            }

            return null;
        }

        /// <summary>
        /// Caches downloads under the temp path in an XtraBanner folder, keyed only by md5Name. A
        /// non-empty file already there counts as downloaded, and null is returned without a
        /// service call. Otherwise it returns the service's string: empty or null means the content
        /// was written, other text is a service-side problem. Any exception returns null.
        /// </summary>
        internal string DownloadFile(string filePath, string md5Name, AbsolutePosition position, string siteId)
        {
            try
            {
                var tempfolder = Path.Combine(Path.GetTempPath(), "XtraBanner");

                if (!Directory.Exists(tempfolder))
                {
                    Directory.CreateDirectory(tempfolder);
                }

                var localFilePath = Path.Combine(tempfolder, md5Name);
                var localFileInfo = new FileInfo(localFilePath);
                if (localFileInfo.Exists && localFileInfo.Length > 0)
                {
                    return null;
                }

                _isConnected = false;
                Stream stream;
                RemoteFileParameters remoteFileParameters;
                // siteId is passed by reference, so any change the service makes to it is visible
                // only inside this method.
                var retVal = _serviceClient.DownloadFile(md5Name, position, ref siteId, out remoteFileParameters, out stream);

                // Only an empty or null reply means the stream holds file content. Any other text
                // is logged, no file is written, and the text is returned.
                if (String.IsNullOrEmpty(retVal))
                {
                    try
                    {
                        using (var writeStream = new FileStream(localFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // Copies at most 65000 bytes per Read until Read returns 0, which
                            // marks the end of the stream. A 150000-byte file takes three reads of
                            // 65000, 65000 and 20000 bytes.
                            var buffer = new byte[65000];
                            int n;

                            while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                writeStream.Write(buffer, 0, n);
                            }

                            writeStream.Close();
                            stream.Close();
                        }
                    }
                    catch
                    {
                        File.Delete(localFilePath);
                        throw;
                    }
                }
                else
                {
                    Logger.Instance.WriteToLogFile("DownloadFile: " + retVal, EventSeverity.Information);
                }

                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return retVal;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "DownloadFile", EventSeverity.Warning);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "DownloadFile");
            }

            return null;
        }

        /// <summary>
        /// Guarded: returns null without contacting the service while _isConnected is false. A null
        /// campaignIds is forwarded as null, and any other sequence is copied into a list. On
        /// failure the flag follows the channel state, and a Faulted channel is reopened so the
        /// next call can succeed, but this call still returns null.
        /// </summary>
        internal IEnumerable<CampaignStats> GetCampaignStatsWithClicks(IEnumerable<Guid> campaignIds, string siteId)
        {
            List<CampaignStats> result = null;

            if (_isConnected)
            {
                try
                {
                    result = _serviceClient.GetCampaignStatsWithClicks(campaignIds == null ? null : campaignIds.ToList(), siteId);
                    // Set true directly after a successful call, without reading the channel
                    // state.
                    _isConnected = true;
                }
                catch (Exception ex)
                {
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetCampaignStatsWithClicks");
                }
            }

            return result;
        }

        /// <summary>
        /// Same guard and failure handling as GetCampaignStatsWithClicks, but only the site id is
        /// sent.
        /// </summary>
        internal IEnumerable<CampaignStats> GetRuleStatsWithClicks(string siteId)
        {
            List<CampaignStats> result = null;

            if (_isConnected)
            {
                try
                {
                    result = _serviceClient.GetRuleStatsWithClicks(siteId);
                    _isConnected = true;
                }
                catch (Exception ex)
                {
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetRuleStatsWithClicks");
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null while disconnected or after a non-fault exception. A FaultException becomes
        /// a one-element list whose entry has ClientType.Error and carries the fault message in
        /// UserName, so callers must check ClientType before treating entries as agents. This
        /// method never reopens a faulted channel.
        /// </summary>
        internal IEnumerable<ClientInfo> GetConnectedAgents(string siteId = "")
        {
            List<ClientInfo> clients = null;

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    clients = _serviceClient.GetConnectedAgents(siteId);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;

                    return clients;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetConnectedAgents Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return new List<ClientInfo> { new ClientInfo{ClientType = ClientType.Error, HostName = String.Empty, UserName = ex.Message} };
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "GetConnectedAgents");
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
            }

            return clients;
        }

        /// <summary>
        /// Returns null while disconnected or when the call throws. The module defaults to "Base".
        /// </summary>
        internal LicenseInfo GetLicenseInfo(string moduleName = "Base")
        {
            LicenseInfo licenseInformation = null;
            Logger.Instance.WriteToLogFile(String.Format("Getting License Info For Module: {0}", moduleName), EventSeverity.Information);
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    licenseInformation = _serviceClient.GetLicenseInfo(moduleName);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    Logger.Instance.WriteToLogFile(String.Format("PipeProxy.State == CommunicationState.Opened: {0}", _isConnected), EventSeverity.Information);
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteToLogFile(String.Format("Error While Retrieving License Info For Module: {0}", moduleName), EventSeverity.Error);
                    // _isConnected was cleared before the call and is not reset in this catch. It
                    // becomes true again only if the channel is Faulted and
                    // ReopenTransportRulesService succeeds.
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetLicenseInfo");
                }
            }

            Logger.Instance.WriteToLogFile(String.Format("Retrieved License Info For Module: {0}", moduleName), EventSeverity.Information);
            return licenseInformation;
        }

        /// <summary>
        /// Returns the service's dictionary as received, or null while disconnected or after a
        /// failure. On failure the flag stays false unless a reopen of a Faulted channel succeeds.
        /// </summary>
        internal IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            IDictionary<string, LicenseInfo> licenseInformation = null;
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    licenseInformation = _serviceClient.GetAllLicensesInfo();
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return licenseInformation;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetAllLicensesInfo");
                }
            }

            return licenseInformation;
        }

        /// <summary>
        /// Returns an empty string on success and a fixed message when the service returns false.
        /// Any exception gives its message. While disconnected it also returns String.Empty, the
        /// same value as a successful removal. Fault and communication errors restore the flag from
        /// the channel state, and other exceptions reopen a Faulted channel.
        /// </summary>
        internal string RemoveLicense(string moduleName = "Base")
        {
            string ret;
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    var retval = _serviceClient.RemoveLicense(moduleName);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    ret = retval ? String.Empty : "Failed removing existing license";
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "RemoveLicense Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    ret = ex.Message;
                }
                catch (CommunicationException ex)
                {
                    Logger.Instance.WriteException(ex, "RemoveLicense Communication", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    ret = ex.Message;
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "RemoveLicense");
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    ret = ex.Message;
                }
            }
            else
            {
                return String.Empty;
            }

            return ret;
        }

        /// <summary>
        /// Returns null while disconnected or on failure. After a successful call the flag is set
        /// true directly, as in IsLicenseValidated.
        /// </summary>
        internal string GetMachineCode()
        {
            string machineCode = null;

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    machineCode = _serviceClient.GetMachineCode();
                    _isConnected = true;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetMachineCode");
                }
            }

            return machineCode;
        }

        /// <summary>
        /// Returns false both when the service reports the license as not validated and when the
        /// call is skipped or throws.
        /// </summary>
        internal bool IsLicenseValidated(string moduleName = "Base")
        {
            var isValidated = false;

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    isValidated = _serviceClient.IsLicenseValidated(moduleName);
                    _isConnected = true;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "IsLicenseValidated");
                }
            }

            return isValidated;
        }

        /// <summary>
        /// Starts from an empty LicenseInfo, which is returned unchanged while disconnected or
        /// after a non-fault exception. A FaultException returns a LicenseInfo whose only content
        /// is the fault message in UserData. The service operation used is ReplaceLicenseV2.
        /// </summary>
        internal LicenseInfo ReplaceLicense(string newLicense)
        {
            var result = new LicenseInfo();

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    result = _serviceClient.ReplaceLicenseV2(newLicense);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "ReplaceLicense Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    result = new LicenseInfo {UserData = ex.Message};
                    return result;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "ReplaceLicense");
                }
            }

            return result;
        }

        /// <summary>
        /// The result is typed Object. It is a SiteSecurityConfiguration (the fetched one, or an
        /// empty one while disconnected or after a non-fault exception), or a string holding the
        /// fault message, so callers must test the runtime type. Only the Security part of the
        /// returned SiteConfig is kept.
        /// </summary>
        internal Object GetSiteSecurity(string siteId)
        {
            var result = new SiteSecurityConfiguration();

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    result = _serviceClient.GetSiteConfig(false, true, false, siteId).Security;
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetSiteSecurity Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetSiteSecurity");
                }
            }

            return result;
        }

        /// <summary>
        /// Returns String.Empty on success and the exception message on failure. While disconnected
        /// it returns LocalizedResources.ERROR_OPEN_CONFIG_FILE without calling the service.
        /// </summary>
        internal string SetSiteSecurity(SiteSecurityConfiguration securityConfiguration, string siteId)
        {
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    _serviceClient.SetSiteSecurity(securityConfiguration, siteId);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return String.Empty;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "SetSiteSecurity Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "SetSiteSecurity");
                    return ex.Message;
                }
            }

            return LocalizedResources.ERROR_OPEN_CONFIG_FILE;
        }

        /// <summary>
        /// Uses the same Object convention as GetSiteSecurity: a SiteConfig, or a fault-message
        /// string. basicOnly is forwarded as the third flag, and the first two are fixed at false.
        /// </summary>
        internal Object GetSiteConfig(bool basicOnly, string siteId)
        {
            var result = new SiteConfig();

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
#pragma warning disable 618
                    // Compiler warning 618 (use of an obsolete member) is silenced for this call
                    // only.
                    result = _serviceClient.GetSiteConfig(false, false, basicOnly, siteId);
#pragma warning restore 618
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetSiteConfig Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetSiteConfig");
                }
            }

            return result;
        }

        /// <summary>
        /// Same result rules as SetSiteSecurity: empty on success, the message on failure,
        /// ERROR_OPEN_CONFIG_FILE while disconnected.
        /// </summary>
        internal string SetSiteConfig(SiteConfig config, string siteId)
        {
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
#pragma warning disable 618
                    _serviceClient.SetSiteConfig(config, siteId);
#pragma warning restore 618
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return String.Empty;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "SetSiteConfig Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "SetSiteConfig");
                    return ex.Message;
                }
            }

            return LocalizedResources.ERROR_OPEN_CONFIG_FILE;
        }

        /// <summary>
        /// Unguarded. recipientTypes must be non-null, because ToList on null throws
        /// ArgumentNullException. That falls to the last catch, which logs it and returns null with
        /// _isConnected left false. Fault and communication errors are rethrown after logging.
        /// </summary>
        internal IEnumerable<IObjectSearchResult> GetObjectSearchResultsV2(UniqueIdFormat uniqueIdFormat, IEnumerable<RecipientType> recipientTypes, string filter, int maxResults, string siteId, bool isSecurity, string selectedScope)
        {
            try
            {
                _isConnected = false;
                var retVal = _serviceClient.GetObjectSearchResultsV2(uniqueIdFormat, recipientTypes.ToList(), filter, maxResults, siteId, isSecurity, selectedScope);

                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return retVal;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetObjectSearchResults Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "GetObjectSearchResults", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetObjectSearchResults");
            }

            return null;
        }

        /// <summary>
        /// Returns a List&lt;Site&gt; (empty while disconnected or after a non-fault exception), or
        /// the fault message as a string. Callers must test the runtime type.
        /// </summary>
        internal Object GetSites()
        {
            var result = new List<Site>();

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    result = _serviceClient.GetSites();
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetSites Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetSites");
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a GlobalConfig, empty when the call is skipped or fails without a fault, or the
        /// fault message as a string. includeSecurity is forwarded unchanged.
        /// </summary>
        internal Object GetGlobalConfig(bool includeSecurity)
        {
            var result = new GlobalConfig();

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    result = _serviceClient.GetGlobalConfig(includeSecurity);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetGlobalConfig Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetGlobalConfig");
                }
            }

            return result;
        }

        /// <summary>
        /// Returns String.Empty on success, the exception message on failure and
        /// ERROR_OPEN_CONFIG_FILE while disconnected.
        /// </summary>
        internal string SetGlobalConfig(GlobalConfig config)
        {
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
#pragma warning disable 618
                    _serviceClient.SetGlobalConfig(config);
#pragma warning restore 618
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return String.Empty;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "SetGlobalConfig Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "SetGlobalConfig");
                    return ex.Message;
                }
            }

            return LocalizedResources.ERROR_OPEN_CONFIG_FILE;
        }

        /// <summary>
        /// Uses the same three-way result as SetGlobalConfig, for the global security settings.
        /// </summary>
        internal string SetGlobalSecurity(GlobalSecurityConfiguration config)
        {
            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
#pragma warning disable 618
                    _serviceClient.SetGlobalSecurity(config);
#pragma warning restore 618
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return String.Empty;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "SetGlobalSecurity Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "SetGlobalSecurity");
                    return ex.Message;
                }
            }

            return LocalizedResources.ERROR_OPEN_CONFIG_FILE;
        }

        /// <summary>
        /// Returns a List&lt;SitePermission&gt; (empty while disconnected or after a non-fault
        /// exception), or the fault message as a string.
        /// </summary>
        internal Object GetCurrentUserPermissions(string siteId)
        {
            var result = new List<SitePermission>();

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    result = _serviceClient.GetCurrentUserPermissions(siteId);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetCurrentUserPermissions Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return ex.Message;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetCurrentUserPermissions");
                }
            }

            return result;
        }

        /// <summary>
        /// RecipientType.Unknown stands for not connected, a fault, or an unknown address alike.
        /// </summary>
        internal RecipientType GetUserType(string emailAddress, string siteId)
        {
            var userType = RecipientType.Unknown;

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    userType = _serviceClient.GetUserType(emailAddress, siteId);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetUserType Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    // A fault returns at once without any reopen attempt. Other exceptions reopen
                    // a Faulted channel first.
                    return userType;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetUserType");
                }
            }

            return userType;
        }

        /// <summary>
        /// Returns null while disconnected, after a fault and after any other failure. Only the
        /// last case attempts a reopen.
        /// </summary>
        internal IEnumerable<string> GetSearchScopes(string siteId)
        {
            IEnumerable<string> scopes = null;

            if (_isConnected)
            {
                try
                {
                    _isConnected = false;
                    scopes = _serviceClient.GetSearchScopes(siteId);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                }
                catch (FaultException ex)
                {
                    Logger.Instance.WriteException(ex, "GetSearchScopes Fault", EventSeverity.Warning);
                    _isConnected = _serviceClient.State == CommunicationState.Opened;
                    return scopes;
                }
                catch (Exception ex)
                {
                    if (_serviceClient.State == CommunicationState.Faulted)
                    {
                        ReopenTransportRulesService();
                    }
                    Logger.Instance.WriteException(ex, "GetSearchScopes");
                }
            }

            return scopes;
        }

        /// <summary>
        /// Unguarded. Fault and communication errors are logged and rethrown with the flag restored
        /// from the channel state. Other exceptions return null with the flag left false.
        /// </summary>
        internal DirectoryCache GetDirectoryStatus(string siteId)
        {
            try
            {
                _isConnected = false;

                var res = _serviceClient.GetDirectoryStatus(siteId);

                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return res;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetDirectoryStatus Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "GetDirectoryStatus", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetDirectoryStatus");
            }

            return null;
        }

        /// <summary>
        /// includeData defaults to false and is forwarded unchanged. Failure handling matches
        /// GetDirectoryStatus.
        /// </summary>
        internal DataSourceCache GetSignatureDataSourceAndStatus(string siteId, bool includeData = false)
        {
            try
            {
                _isConnected = false;

                var res = _serviceClient.GetSignatureDataSourceAndStatus(siteId, includeData);

                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return res;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetSignatureDataSourceAndStatus Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "GetSignatureDataSourceAndStatus", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetSignatureDataSourceAndStatus");
            }

            return null;
        }

        /// <summary>
        /// Makes two service calls in order, data source contents then email signatures. If the
        /// first throws, the second is never made. Every catch rethrows, and the catches differ
        /// only in log text and severity. The FaultException&lt;LordeTroFaultException&gt; catch
        /// has to precede plain FaultException, because the generic type derives from it.
        /// </summary>
        internal void ForceOneSignDataRefresh(string siteId)
        {
            try
            {
                _isConnected = false;
#pragma warning disable 618
                _serviceClient.FetchDataSourceContents(siteId);
                _serviceClient.FetchEmailSignatures(siteId);
#pragma warning restore 618
                _isConnected = _serviceClient.State == CommunicationState.Opened;
            }
            catch (FaultException<LordeTroFaultException> ex)
            {
                Logger.Instance.WriteException(ex, "ForceDataSourceAndEmailSignaturesUpdate LordeTroFaultException", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "ForceDataSourceAndEmailSignaturesUpdate Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "ForceOneSignDataRefresh", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                // Other errors (a timeout among them) are rethrown too, so the caller sees the
                // refresh fail.
                Logger.Instance.WriteException(ex, "ForceOneSignDataRefresh");
                throw;
            }
        }

        /// <summary>
        /// Asks the service to fetch the pattern detection rules for the site. Every error is
        /// logged and rethrown, so the caller always learns of a failed refresh.
        /// </summary>
        internal void ForceOneSignPatternDetectionRulesRefresh(string siteId)
        {
            try
            {
                _isConnected = false;
#pragma warning disable 618
                _serviceClient.FetchPatternDetectionRules(siteId);
#pragma warning restore 618
                _isConnected = _serviceClient.State == CommunicationState.Opened;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "ForceOneSignPatternDetectionRulesRefresh Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "ForceOneSignPatternDetectionRulesRefresh", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ForceOneSignPatternDetectionRulesRefresh");
                throw;
            }
        }

        /// <summary>
        /// Unguarded. Fault and communication errors are rethrown after logging. Any other
        /// exception returns null with the flag left false.
        /// </summary>
        internal List<XtraBannerSignature> GetEmailSignaturesForSite(string siteId)
        {
            try
            {
                _isConnected = false;
#pragma warning disable 618
                var signatures = _serviceClient.GetEmailSignaturesForSite(siteId);
#pragma warning restore 618
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                return signatures;
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteException(ex, "GetSignatureDataSourceAndStatus Fault", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (CommunicationException ex)
            {
                Logger.Instance.WriteException(ex, "GetSignatureDataSourceAndStatus", EventSeverity.Warning);
                _isConnected = _serviceClient.State == CommunicationState.Opened;
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetSignatureDataSourceAndStatus");
            }

            return null;
        }
    }
}
