/*
 * Keeps one process-wide client that talks to the unified signature service over two net.tcp
 * channels: a duplex notification channel whose callbacks arrive on this object, and a file
 * transfer channel. Warmup must run first. It builds both endpoint addresses from the configured
 * host and ports, opens and subscribes the notification channel, opens the file transfer channel
 * and checks both, and only then loads the file store, the actions object and the data source
 * settings. Notifications enter through NotifyUpdate, move to a pool thread and are dispatched by
 * ServiceNotificationReceived, which may raise ConfigurationChanged or ConnectionChanged. A
 * faulted channel starts a revalidation that rebuilds and resubscribes.
 */
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Security.Principal;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Client.Classes;
using LordeTro.UnifiedSignature.Common.Classes;
using System.Linq;

namespace LordeTro.UnifiedSignature.Client.Models
{
    /// <summary>
    /// Client contract for communication with the unified signature service.
    /// Facilitates the communication between the unified signature client 
    /// implemenation and the unified signature service.
    /// May be accessed as a singletone, by its static Instance property.
    /// Implements callback contract for service notifications.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Singleton contract")]
    [System.ServiceModel.CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
    public sealed class UnifiedSignatureClient : UnifiedSignaturesServiceReference.IUnifiedEMailSignatureServiceCallback, IDisposable
    {
        /// <summary>
        /// Format string for the unified signature service notification WCF contract provider endpoint.
        /// </summary>
        private const string ServiceEndPointAddressFormat = @"{0}://{1}:{2}/UnifiedSignaturesService";

        /// <summary>
        /// Format string for the unified signature service file transfer WCF contract provider endpoint.
        /// </summary>
        private const string FileTransferEndPointAddressFormat = @"{0}://{1}:{2}/UnifiedSignatureServiceFileTranfer";

        /// <summary>
        /// Called upon unified signature service connection changes.
        /// </summary>
        public event ConnectionChangedEventHandler ConnectionChanged;

        /// <summary>
        /// Called upon subscribing client configuration changes.
        /// </summary>
        public event ConfigurationChangedEventHandler ConfigurationChanged;

        /// <summary>
        /// Notification result delegate.
        /// </summary>
        public delegate void NotifyDelegate(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem modifiedeEMailSignatureItem);

        /// <summary>
        /// Unified signature client notification WCF contract provider endpoint.
        /// </summary>
        private String _unifiedSignatureServiceEndPointAddress = "";

        /// <summary>
        /// Unified signature file transfer WCF contract provider endpoint.
        /// </summary>
        private String _unifiedSignatureServiceFileTransferEndPointAddress = "";

        /// <summary>
        /// Unified signature client notification contract notification delegate.
        /// </summary>
        private NotifyDelegate _notificationDelegate;

        /// <summary>
        /// Accesses the unified signature client singleton instance.
        /// </summary>
        public static UnifiedSignatureClient Instance
        {
            // Creation is lazy: nothing, including the Entity Framework setup in the constructor,
            // runs until this property is first read.
            get
            {
                // First check without the lock. Once the volatile field is set, later reads take
                // this fast path and skip SyncRoot, because the field is assigned in one place
                // only.
                if (_instance == null)
                {
                    // Only threads that saw null reach the lock, and they enter it one at a time.
                    lock (SyncRoot)
                    {
                        // Second check inside the lock. If two threads both saw null above, the
                        // first one constructs and stores the instance; the second finds it set
                        // and returns the same object, so the constructor runs once.
                        return _instance ??
                               (_instance = new UnifiedSignatureClient());
                    }
                }
                // Reached when the instance already existed at the first check; no lock is taken.
                return _instance;
            }
        }

        /// <summary>
        /// Static volatile sharable data field for singleton instance only. 
        /// </summary>
        private static volatile UnifiedSignatureClient _instance;
        /// <summary>
        /// A private lock object used only by the Instance getter, so no outside code can hold it
        /// and stall singleton creation.
        /// </summary>
        private static readonly object SyncRoot = new Object();

        /// <summary>
        /// Client logical name.
        /// </summary>
        public String UnifiedSignatureClientName { get; set; }

        /// <summary>
        /// Unified signature service client type.
        /// </summary>
        public UnifiedSignatureServiceClientType UnifiedSignatureClientType { get; set; }

        /// <summary>
        /// Unified signature service client service address.
        /// </summary>
        public String UnifiedSignatureClientServiceAddress { private get; set; }

        /// <summary>
        /// Unified signature service client service port number.
        /// </summary>
        public Int32 UnifiedSignatureClientServicePort { private get; set; }

        /// <summary>
        /// Unified signature service client file transfer service port number.
        /// </summary>
        public Int32 UnifiedSignatureClientFileTransferServicePort { private get; set; }

        /// <summary>
        /// Set whether to delete all existing signatures and replace with new upon update.
        /// </summary>
        public Boolean UnifiedSignatureServiceDeleteExistingSignatures { get; set; }

        /// <summary>
        /// Unified signature client action manager and tracker.
        /// </summary>
        public UnifiedSignatureClientActions UnifiedSignatureClientActions { get; private set; }

        /// <summary>
        /// WPF Windows account client logged in as.
        /// </summary>
        public WindowsIdentity UnifiedSignatureClientWindowsIdentity { get; private set; }

        /// <summary>
        /// Data source user attributes templates.
        /// </summary>
        public DataSourceUserAttributes UnifiedSignatureClientDataSourceUserAttributes { get; set; }

        /// <summary>
        /// Data source provider type.
        /// </summary>
        public DataSourceProviderType UnifiedSignatureClientDataSourceProviderType { get; set; }

        /// <summary>
        /// Unified signature service client information.
        /// Constructed upon deployment.
        /// </summary>
        public UnifiedSignatureServiceClientInformation UnifiedSignatureServiceClientInformation { get; private set; }

        /// <summary>
        /// Unified signature service channel.
        /// </summary>
        internal UnifiedSignaturesServiceReference.UnifiedEMailSignatureServiceClient UnifiedSignatureServiceClient { get; private set; }

        /// <summary>
        /// Unified signature service file transfer channel.
        /// </summary>
        internal UnifiedSignaturesFileTransferServiceReference.UnifiedEMailSignatureFileTransferClient UnifiedSignatureServiceFileTransferClient { get; private set; }

        /// <summary>
        /// Unified signature client's signatures file store.
        /// </summary>
        internal UnifiedSignatureClientFileStore UnifiedSignatureClientFileStore { get; private set; }

        /// <summary>
        /// Unified signature service client state management class.
        /// CTor.
        /// </summary>
        [SuppressMessage("Build", "ForCA1306:State fields should be initialized.", Justification = "Fields dynamically initialized from configuration")]
        private UnifiedSignatureClient()
        {
            // Registers the client's Entity Framework configuration while the singleton is built.
            // The constructor only runs inside the Instance lock, so through this class the call
            // is made once per application domain.
            DbConfiguration.SetConfiguration(new UnifiedSignatureClientDbConfiguration());
            // Starts with an empty information object, so the property is not null before the
            // first Subscribe replaces it with the service's reply.
            UnifiedSignatureServiceClientInformation = new UnifiedSignatureServiceClientInformation();
            // The service address and ports start from the client settings (this machine, 5791 and
            // 5792 unless the host's configuration file says otherwise); hosts may still set them.
            UnifiedSignatureClientServiceAddress = Properties.Settings.Default.UnifiedSignatureServiceAddress;
            // The Init methods later refuse ports of 1024 or lower, so a setting of 0 or 1024
            // stops Warmup with an exception.
            UnifiedSignatureClientServicePort = Properties.Settings.Default.UnifiedSignatureServicePort;
            // This is a separate port for the file transfer endpoint; that endpoint shares the
            // service address with the notification endpoint.
            UnifiedSignatureClientFileTransferServicePort = Properties.Settings.Default.UnifiedSignatureFileTransferServicePort;
            // The identity is captured once, at construction. Its Name is later used to look up
            // the user's signature for configuration requests, while Subscribe reads the current
            // identity afresh each time.
            UnifiedSignatureClientWindowsIdentity = WindowsIdentity.GetCurrent();
            // Routes each notification that NotifyUpdate accepts to ServiceNotificationReceived;
            // without this call NotifyUpdate would log and drop every one.
            SetNotificationDelegate(ServiceNotificationReceived);
        }

        /// <summary>
        /// Unified signature service client managed disposal.
        /// Unsubscribes the client channel and releases all resources.
        /// </summary>
        public void Dispose()
        {
            // Reads the channel through Instance, which is the same object as this, because the
            // private constructor is only called from the Instance getter.
            var serviceClient = Instance.UnifiedSignatureServiceClient;
            // There is nothing to release when Warmup never created the notification channel.
            if (serviceClient == null) return;
            // Asks the service to remove this subscriber over the existing channel; the channel
            // object itself is neither closed nor aborted here.
            Boolean result = serviceClient.Unsubscribe();
        }

        /// <summary>
        /// Initializes the configuration settings of the client and opens the service connection.
        /// </summary>
        private static void InitUnifiedSignatureService()
        {
            // Any failure below, including the settings check, is logged with its stack trace and
            // rethrown, so Warmup stops before the file transfer channel is touched.
            try
            {
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Load latest settings version.",
                        "InitUnifiedSignatureService: "),
                    EventSeverity.Information);

                // Settings rule: a null or empty address, or a port of 1024 or less, counts as
                // missing. For example, port 1024 is refused and port 1025 is accepted.
                if (String.IsNullOrEmpty(Instance.UnifiedSignatureClientServiceAddress) ||
                    Instance.UnifiedSignatureClientServicePort <= 1024)
                {
                    // Logged at Error here, then logged a second time by the catch below before
                    // the exception propagates.
                    Logger.Instance.WriteToLogFile(
                            String.Format("{0}No connection settings were found in the config file.",
                        "InitUnifiedSignatureService: "),
                    EventSeverity.Error);
                    // Thrown before any address is built, so the endpoint field keeps whatever
                    // value it held before.
                    throw new Exception(String.Format("{0}No connection settings were found in the config file.",
                        "InitUnifiedSignatureService: "));
                }

                // Builds the notification endpoint: for example, address host1 and port 6000 give
                // scheme net.tcp, host host1, port 6000 and path UnifiedSignaturesService. The
                // result is kept in a field because ValidateUnifiedSignatureServiceConnection
                // reuses it to rebuild the channel.
                Instance._unifiedSignatureServiceEndPointAddress = String.Format(ServiceEndPointAddressFormat,
                    "net.tcp",
                    Instance.UnifiedSignatureClientServiceAddress,
                    Instance.UnifiedSignatureClientServicePort);

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Endpoint address is: {1}",
                        "InitUnifiedSignatureService: ",
                        Instance._unifiedSignatureServiceEndPointAddress),
                                                                   EventSeverity.Information);

                // Opens, tests and subscribes the duplex channel; any exception it raises lands in
                // the catch below.
                Instance.OpenUnifiedSignatureService(Instance._unifiedSignatureServiceEndPointAddress);
            }
            catch (Exception ex)
            {
                // Writes source, message and stack trace as one entry, with the \n\r pair
                // separating the trace from the message.
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}{1}: {2}\n\r{3}",
                        "InitUnifiedSignatureService: ",
                        ex.Source,
                        ex.Message,
                        ex.StackTrace));
                // The bare throw keeps the original stack trace for Warmup's own catch.
                throw;
            }
        }

        /// <summary>
        /// Initializes the configuration settings of the client file transfer channel and opens it.
        /// </summary>
        private void InitUnifiedSignatureFileTransferService()
        {
            // Follows the same pattern as InitUnifiedSignatureService; although this is an
            // instance method, it works on Instance, which is this object.
            try
            {
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Load latest settings version.",
                        "InitUnifiedSignatureFileTransferService: "),
                    EventSeverity.Information);

                // Same rule, checked on the file transfer port; the shared address is checked
                // again.
                if (String.IsNullOrEmpty(Instance.UnifiedSignatureClientServiceAddress) ||
                    Instance.UnifiedSignatureClientFileTransferServicePort <= 1024)
                {
                    Logger.Instance.WriteToLogFile(
                            String.Format("{0}No connection settings were found in the config file.",
                            "InitUnifiedSignatureFileTransferService: "),
                    EventSeverity.Error);
                    // Stops Warmup before any file transfer channel exists, so Warmup's validation
                    // calls are not reached.
                    throw new Exception(String.Format("{0}No connection settings were found in the config file.",
                        "InitUnifiedSignatureFileTransferService: "));
                }

                // Uses the same address with the file transfer port and path. The result is stored
                // so ValidateUnifiedSignatureFileTransferServiceConnection can rebuild the channel
                // from it.
                Instance._unifiedSignatureServiceFileTransferEndPointAddress = String.Format(FileTransferEndPointAddressFormat,
                    "net.tcp",
                    Instance.UnifiedSignatureClientServiceAddress,
                    Instance.UnifiedSignatureClientFileTransferServicePort);

                Logger.Instance.WriteToLogFile(
    String.Format("{0}Endpoint address is: {1}",
        "InitUnifiedSignatureFileTransferService: ",
        Instance._unifiedSignatureServiceFileTransferEndPointAddress),
                                                   EventSeverity.Information);

                // Creates and tests the file transfer channel.
                Instance.OpenUnifiedSignatureFileTransferService(Instance._unifiedSignatureServiceFileTransferEndPointAddress);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}{1}: {2}\n\r{3}",
                        "InitUnifiedSignatureFileTransferService: ",
                        ex.Source,
                        ex.Message,
                        ex.StackTrace));
                // Rethrown unchanged to Warmup.
                throw;
            }
        }

        /// <summary>
        /// Opens the connection with the unified signature service.
        /// </summary>
        /// <param name="endPointAddress">Connection destination address/URL.</param>
        private void OpenUnifiedSignatureService(String endPointAddress)
        {
            // Every step from binding setup to the final test sits in one try, so a failure at
            // Open, Subscribe or any test is logged here and rethrown.
            try
            {
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Creating service instance context and parameters.",
                        "OpenUnifiedSignatureService: "),
                    EventSeverity.Information);

                // A coded fallback binding, used only when the configuration has no NetTCPService
                // endpoint. With TimeSpan(h, m, s), open and close may take up to 5 min 30 s, and
                // each send or receive up to 5 h 30 min.
                var customBinding = new CustomBinding {
                    CloseTimeout = new TimeSpan(0, 5, 30),
                    OpenTimeout = new TimeSpan(0, 5, 30),
                    ReceiveTimeout = new TimeSpan(5, 30, 0),
                    SendTimeout = new TimeSpan(5, 30, 0)
                };
                // Binary encoding with its own fresh reader quotas, so the limits set below apply
                // to this element.
                var binaryMEBE = new BinaryMessageEncodingBindingElement
                {
                    ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas()
                };
                // Reader limits: nesting up to 32 levels, strings up to Int32.MaxValue characters,
                // arrays up to 16384 elements (a 20000-element byte array would exceed this), 4096
                // bytes per read, and 16384 characters of names in the name table.
                binaryMEBE.ReaderQuotas.MaxDepth = 32;
                binaryMEBE.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binaryMEBE.ReaderQuotas.MaxArrayLength = 16384;
                binaryMEBE.ReaderQuotas.MaxBytesPerRead = 4096;
                binaryMEBE.ReaderQuotas.MaxNameTableCharCount = 16384;
                var bReBE = new ReliableSessionBindingElement
                {
                    Ordered = true,
                    InactivityTimeout = new TimeSpan(0, 10, 0),
                    FlowControlEnabled = true,
                    MaxPendingChannels = 128
                };

                // Transport limits: messages and buffers up to Int32.MaxValue bytes, with buffered
                // transfer so each message is held whole in memory. In buffered mode MaxBufferSize
                // and MaxReceivedMessageSize are kept equal, as WCF requires.
                var tcpBE = new TcpTransportBindingElement
                {
                    MaxBufferPoolSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                    ConnectionBufferSize = 8192,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    ChannelInitializationTimeout = new TimeSpan(0, 1, 0),
                    MaxBufferSize = int.MaxValue,
                    MaxPendingConnections = 100,
                    MaxOutputDelay = new TimeSpan(0, 1, 0),
                    MaxPendingAccepts = 5,
                    TransferMode = TransferMode.Buffered,
                    ListenBacklog = 10,
                    PortSharingEnabled = false,
                    TeredoEnabled = false
                };

                // Encoding goes first and transport last, because WCF requires the transport
                // element at the bottom of a custom binding's stack.
                customBinding.Elements.Add(binaryMEBE);
                // No reliable session: Mono's WCF cannot build a ReliableSessionBindingElement
                // (NotImplementedException), so the binding goes without bReBE; the service host
                // binds the same way.
                customBinding.Elements.Add(tcpBE);

                // A channel opened before is let go: left open, each holds a session of the service,
                // and once the service's sessions are used up a new Open waits for one.
                Instance.UnifiedSignatureServiceClient?.Abort();

                // Configuration first, code second: the named endpoint lets the app config supply
                // the binding, while the address given here is used in both cases.
                try
                {
                    // The InstanceContext wraps this singleton and makes it the callback object,
                    // so the service's NotifyUpdate calls arrive on this class.
                    Instance.UnifiedSignatureServiceClient = new UnifiedSignaturesServiceReference.
                           UnifiedEMailSignatureServiceClient(new InstanceContext(Instance),
                                                              "NetTCPService", new EndpointAddress(endPointAddress));
                }
                catch (System.InvalidOperationException)
                {
                    // Reached when the configuration has no endpoint named NetTCPService; the
                    // coded binding built above takes its place.
                    Instance.UnifiedSignatureServiceClient = new UnifiedSignaturesServiceReference.
                           UnifiedEMailSignatureServiceClient(new InstanceContext(Instance),
                                                              customBinding, new EndpointAddress(endPointAddress));
                }

                // Must be opened before any service call; Subscribe and the state checks below depend
                // on an open duplex channel.
                Instance.UnifiedSignatureServiceClient.Open();

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}OpenConnection: testing connection state.",
                        "OpenUnifiedSignatureService: "),
                    EventSeverity.Information);

                // A service round trip before subscribing. If it throws, Subscribe is not
                // attempted and the catch below rethrows.
                bool state = Instance.UnifiedSignatureServiceClient.TestState();


                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Created service instance context, subscribing to service notifications.",
                        "OpenUnifiedSignatureService: "),
                    EventSeverity.Information);

                // Registers this client for callbacks and stores the service's reply as the client
                // information. The descriptor sends the current name, the Windows user name (empty
                // when no identity is returned), the OS version string plus platform, the machine
                // name, the client type and this assembly's version.
                Instance.UnifiedSignatureServiceClientInformation = Instance.UnifiedSignatureServiceClient.Subscribe(
                    new UnifiedSignatureServiceClientInformation
                    {
                        UnifiedSignatureServiceClientInformationName = Instance.UnifiedSignatureClientName,
                        UnifiedSignatureServiceClientInformationUserName = WindowsIdentity.GetCurrent() == null
                            ? string.Empty : WindowsIdentity.GetCurrent().Name,
                        UnifiedSignatureServiceClientOperatingSystem =
                            String.Format("{0} {1}", Environment.OSVersion.VersionString, Environment.OSVersion.Platform),
                        UnifiedSignatureServiceClientInformationHostName = Environment.MachineName,
                        UnifiedSignatureServiceClientInformationClientType = Instance.UnifiedSignatureClientType,
                        UnifiedSignatureServiceClientInformationVersion =
                            System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
                    });
                // Adopts the name from the service's reply; later resubscriptions in
                // ValidateUnifiedSignatureServiceConnection send this name back.
                Instance.UnifiedSignatureClientName = Instance.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationName;
                // Attached only after Subscribe succeeds, so if setup throws earlier this channel
                // never gets the handler. Later faults call InnerChannelFaulted.
                Instance.UnifiedSignatureServiceClient.InnerChannel.Faulted += InnerChannelFaulted;

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Successfully subscribed to service, running test checks.",
                        "OpenUnifiedSignatureService: "),
                    EventSeverity.Information);

                bool stateCheck2 = Instance.UnifiedSignatureServiceClient.TestState();
                // TestState is the final round trip; if it throws, the catch below logs and rethrows,
                // and the channel stays assigned but unusable.
                Instance.UnifiedSignatureServiceClient.TestState();

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Connection test passed, connection to service is successful.",
                                  "OpenUnifiedSignatureService: "),
                                  EventSeverity.Information);
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                // An unreachable service is logged at Error and rethrown;
                // InitUnifiedSignatureService logs it again before Warmup receives it.
                Logger.Instance.WriteException(
                    endpointNotFoundException,
                    "OpenUnifiedSignatureService: ",
                    EventSeverity.Error);
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure, including timeouts and service faults, takes this path.
                Logger.Instance.WriteException(
                    ex,
                    "OpenUnifiedSignatureService: ");
                throw;
            }
        }

        /// <summary>
        /// Opens the connection with the unified signature service file transfer service.
        /// </summary>
        /// <param name="endPointAddress">Connection destination address/URL.</param>
        private void OpenUnifiedSignatureFileTransferService(String endPointAddress)
        {
            // Same structure as OpenUnifiedSignatureService, except that this channel is created
            // without an InstanceContext and is never subscribed.
            try
            {
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Creating service instance context and parameters.",
                        "OpenUnifiedSignatureFileTransferService: "),
                    EventSeverity.Information);

                // Shorter limits than the notification channel: open and close up to 30 s, and
                // each send or receive up to 30 min, which bounds how long one buffered file call
                // may run.
                var customBinding = new CustomBinding
                {
                    CloseTimeout = new TimeSpan(0, 0, 30),
                    OpenTimeout = new TimeSpan(0, 0, 30),
                    ReceiveTimeout = new TimeSpan(0, 30, 0),
                    SendTimeout = new TimeSpan(0, 30, 0)
                };
                var binaryMEBE = new BinaryMessageEncodingBindingElement
                {
                    ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas()
                };
                // Same reader limits as the notification binding.
                binaryMEBE.ReaderQuotas.MaxDepth = 32;
                binaryMEBE.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binaryMEBE.ReaderQuotas.MaxArrayLength = 16384;
                binaryMEBE.ReaderQuotas.MaxBytesPerRead = 4096;
                binaryMEBE.ReaderQuotas.MaxNameTableCharCount = 16384;

                // Buffered transfer mode: Mono's net.tcp carries one streamed request per channel
                // and fails the next ("Preamble Ack Record is expected"), so file payloads are
                // buffered whole (MaxBufferSize allows it); the service host binds the same way.
                // This binding has no reliable session element either.
                var tcpBE = new TcpTransportBindingElement
                {
                    MaxBufferPoolSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                    ConnectionBufferSize = 8192,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    ChannelInitializationTimeout = new TimeSpan(0, 1, 0),
                    MaxBufferSize = int.MaxValue,
                    MaxPendingConnections = 100,
                    MaxOutputDelay = new TimeSpan(0, 1, 0),
                    MaxPendingAccepts = 5,
                    TransferMode = TransferMode.Buffered,
                    ListenBacklog = 10,
                    PortSharingEnabled = false,
                    TeredoEnabled = false
                };

                // Encoding before transport, as in the notification binding.
                customBinding.Elements.Add(binaryMEBE);
                customBinding.Elements.Add(tcpBE);

                // As above: a channel opened before is let go.
                Instance.UnifiedSignatureServiceFileTransferClient?.Abort();

                try
                {
                    // Config endpoint "NetTCPFileTransfer" is preferred; a missing entry throws
                    // InvalidOperationException and the coded buffered binding is used instead.
                    Instance.UnifiedSignatureServiceFileTransferClient = new UnifiedSignaturesFileTransferServiceReference.
                           UnifiedEMailSignatureFileTransferClient("NetTCPFileTransfer", new EndpointAddress(endPointAddress));
                }
                catch (System.InvalidOperationException)
                {
                    // Reached when the configuration lacks the named endpoint; the client is built
                    // from the coded binding and has no callback object.
                    Instance.UnifiedSignatureServiceFileTransferClient = new UnifiedSignaturesFileTransferServiceReference.
                           UnifiedEMailSignatureFileTransferClient(customBinding, new EndpointAddress(endPointAddress));
                }

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Created service instance context and parameters.",
                        "OpenUnifiedSignatureFileTransferService: "),
                    EventSeverity.Information);

                // The handler is attached before the first call here, whereas the notification
                // channel gets its handler only after Subscribe.
                Instance.UnifiedSignatureServiceFileTransferClient.InnerChannel.Faulted += InnerChannelFaulted;
                // There is no explicit Open: the client opens on its first call, so this test both
                // opens the channel and proves the connection.
                Instance.UnifiedSignatureServiceFileTransferClient.TestState();

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Connection test passed, connection to service is successful.",
                                  "OpenUnifiedSignatureFileTransferService: "),
                                  EventSeverity.Information);
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                // Logged at Error and rethrown; InitUnifiedSignatureFileTransferService logs it
                // once more.
                Logger.Instance.WriteException(
                    endpointNotFoundException,
                    "OpenUnifiedSignatureFileTransferService: ",
                    EventSeverity.Error);
                throw;
            }
            catch (Exception ex)
            {
                // All other failures are logged and rethrown.
                Logger.Instance.WriteException(
                    ex,
                    "OpenUnifiedSignatureFileTransferService: ");
                throw;
            }
        }

        /// <summary>
        /// Called when service notification returned, forwards it to the 
        /// notification delegate updater.
        /// </summary>
        /// <param name="unifiedSignatureServiceNotificationType">Notification type.</param>
        /// <param name="modifiedEMailSignatureItem">Modified signature item 
        /// in update grid delivery.</param>
        private void ServiceNotificationReceived(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType,
            EMailSignatureItem modifiedEMailSignatureItem)
        {
            // Runs on a pool thread queued by NotifyUpdate, so every exception must be caught
            // here; an unhandled exception on a pool thread would end the process.
            try
            {
                // Notification types with no case here fall through the switch and are ignored.
                switch (unifiedSignatureServiceNotificationType)
                {
                    // A restart request, an approval and a block change the connection and raise
                    // ConnectionChanged rather than ConfigurationChanged.
                    case UnifiedSignatureServiceNotificationType.ServiceRestartRequested:
                        // The restart completes before ConnectionChanged is raised, so listeners
                        // see the state after the restart.
                        UnifiedSignatureServiceOperationStatus status = UnifiedSignatureClientActions.Instance.RestartService();
                        OnConnectionChanged(EventArgs.Empty);
                        break;
                    // Approval changes no local signature; listeners are only told that the
                    // connection state changed.
                    case UnifiedSignatureServiceNotificationType.UnifiedSignatureClientApproved:
                        OnConnectionChanged(EventArgs.Empty);
                        break;
                    case UnifiedSignatureServiceNotificationType.EmailSignatureConfigurationChanged:
                        // The item is cast with "as"; a non-EMailSignature payload reaches
                        // RunEmailSignatureLogic as null. The second argument (configure published
                        // signatures automatically) is true only for the Outlook add-in.
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(modifiedEMailSignatureItem as EMailSignature,
                            Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
                        // Raised after the action returns, so listeners read the updated
                        // configuration. If the action throws, the event is skipped and the
                        // exception is logged.
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // A rename is handled exactly like a configuration change.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureRenamed:
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(modifiedEMailSignatureItem as EMailSignature,
                            Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // For a new signature the single-argument overload is used, without the
                    // Outlook flag, and no ConfigurationChanged event follows.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureAdded:
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(
                            modifiedEMailSignatureItem as EMailSignature);
                        break;
                    // A removal on the service side is unconfigured locally without raising
                    // ConfigurationChanged, unlike EmailSignatureRemovalRequested below, which
                    // does raise it.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureRemoved:
                        UnifiedSignatureServiceOperationResponse response =
                            UnifiedSignatureClientActions.Instance.UnConfigureEmailSignature(
                            modifiedEMailSignatureItem
                                as EMailSignature);
                        break;
                    // The new file is downloaded; no event is raised for this type.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureFileAdded:
                        UnifiedSignatureServiceOperationResponse response2 =
                            UnifiedSignatureClientActions.Instance.DownloadEMailSignature(
                            modifiedEMailSignatureItem
                                as EMailSignature);
                        break;
                    // Removing a file is applied as an update of the carried signature, not as a
                    // deletion.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureFileRemoved:
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(modifiedEMailSignatureItem as EMailSignature,
                            Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // A published signature goes through the same update path, then listeners are
                    // notified.
                    case UnifiedSignatureServiceNotificationType.EmailSignaturePublished:
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(modifiedEMailSignatureItem as EMailSignature,
                            Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // Two steps: the signature is first updated locally, then fetched again for
                    // the current Windows user and configured. The second step reads
                    // EMailSignatureItemId directly, so a null item throws there and ends in the
                    // catch below.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureConfigurationRequested:
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(modifiedEMailSignatureItem as EMailSignature);
                        // Uses the identity captured in the constructor and the provider type
                        // loaded in Warmup, so this case relies on Warmup having completed.
                        UnifiedSignatureClientActions.Instance.ConfigureEMailSignature(UnifiedSignatureClientActions.Instance.GetEmailSignatureForUser(
                            modifiedEMailSignatureItem.EMailSignatureItemId, UnifiedSignatureClientWindowsIdentity.Name, UnifiedSignatureClientDataSourceProviderType));
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // A requested removal is unconfigured locally, then listeners are told.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureRemovalRequested:
                        UnifiedSignatureClientActions.Instance.UnConfigureEmailSignature(modifiedEMailSignatureItem as EMailSignature);
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // The signature is downloaded again on request, then listeners are notified.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureRedownloadRequested:
                        UnifiedSignatureClientActions.Instance.ReDownloadEmailSignature(modifiedEMailSignatureItem as EMailSignature);
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // An unpublished signature goes through the same update path, so the local
                    // store follows the service.
                    case UnifiedSignatureServiceNotificationType.EmailSignatureUnpublished:
                        UnifiedSignatureClientActions.Instance.RunEmailSignatureLogic(modifiedEMailSignatureItem as EMailSignature,
                                                              Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn);
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                    // For a blocked client only the connection event is raised; no local signature
                    // is touched here.
                    case UnifiedSignatureServiceNotificationType.UnifiedSignatureClientBlocked:
                        OnConnectionChanged(EventArgs.Empty);
                        break;
                }
            }
            catch (Exception exception)
            {
                // Logged as Critical and swallowed. NotifyUpdate has already returned to the
                // service before this method runs.
                Logger.Instance.WriteException(
                    exception,
                    "ServiceNotificationReceived: ",
                    EventSeverity.Critical);
            }
        }

        /// <summary>
        /// Raises the ConnectionChanged event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnConnectionChanged(EventArgs e)
        {
            // Copied to a local first, so a handler removed on another thread between the check
            // and the call cannot leave a null delegate. Handlers run synchronously on the thread
            // raising the event.
            ConnectionChangedEventHandler handler = ConnectionChanged;
            // No subscribers, so there is nothing to raise.
            if (handler == null) return;
            // The singleton is passed as sender. An exception from a handler propagates to the
            // caller; in ServiceNotificationReceived it is logged and swallowed.
            handler(this, e);
        }

        /// <summary>
        /// Raises the ConfigurationChanged event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnConfigurationChanged(EventArgs e)
        {
            // Uses the same local-copy pattern as OnConnectionChanged.
            ConfigurationChangedEventHandler handler = ConfigurationChanged;
            if (handler == null) return;
            handler(this, e);
        }

        /// <summary>
        /// Notify delegate from the unified signature contract containing
        /// the type of notification and the E-Mail signature item's notification.
        /// The function delegates the processing of the arguments to the subscribed
        /// client.
        /// </summary>
        /// <param name="unifiedSignatureServiceNotificationType">E-Mail signature
        /// notification type.</param>
        /// <param name="modifiedeEMailSignatureItem">E-Mail signature modifier E-Mail signature item.</param>
        public void NotifyUpdate(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem modifiedeEMailSignatureItem)
        {
            // This is the entry point for the service's callback, invoked on a WCF thread; the
            // class's callback behavior allows several such calls at once.
            Logger.Instance.WriteToLogFile(String.Format("{0}: {1} has been received.", "NotifyUpdate: ",
                unifiedSignatureServiceNotificationType), EventSeverity.Information);
            // The constructor sets the delegate, so this branch only matters if the field is ever
            // cleared.
            if (_notificationDelegate == null)
            {
                Logger.Instance.WriteToLogFile(String.Format("{0}notification delegate is null, ignoring...", "NotifyUpdate: "),
                    EventSeverity.Information);
                // Returns quietly, and the notification is lost.
                return;
            }
            // Handed to a pool thread: under Mono a handler that calls the service back from the
            // callback thread never receives its reply.
            var notificationDelegate = _notificationDelegate;
            // The work is queued and the callback returns at once. Separate notifications may then
            // run concurrently on different pool threads and finish in any order; the local copy
            // fixes which delegate handles this one.
            System.Threading.ThreadPool.QueueUserWorkItem(state => notificationDelegate(unifiedSignatureServiceNotificationType, modifiedeEMailSignatureItem));
        }

        /// <summary>
        /// Sets the notification result delegate to be used, 
        /// as the unification client  notification processor.
        /// </summary>
        /// <param name="notificationDelegate">Notification result delegate.</param>
        private void SetNotificationDelegate(NotifyDelegate notificationDelegate)
        {
            // A single field write; NotifyUpdate copies the field to a local before queueing.
            _notificationDelegate = notificationDelegate;
        }

        /// <summary>
        /// Initializes the connection with the single side of the service.
        /// </summary>
        public void Warmup()
        {
            // Must come first: it builds and stores the notification endpoint address, opens the
            // duplex channel and subscribes. Any failure throws out of Warmup.
            InitUnifiedSignatureService();
            // Runs only after the notification channel has succeeded, because
            // InitUnifiedSignatureService rethrows on failure.
            InitUnifiedSignatureFileTransferService();
            // With the channel just opened, this takes the already-open path and returns
            // TestState's answer, so a false result fails Warmup.
            if (!ValidateUnifiedSignatureServiceConnection("Warmup: "))
            {
                throw new Exception(String.Format("{0}Unified Signature Service Tester - ValidateUnifiedSignatureServiceConnection: Failed warmup!",
                                                  "Warmup: "));
            }
            // The same check for the file transfer channel.
            if (!ValidateUnifiedSignatureFileTransferServiceConnection("Warmup: "))
            {
                throw new Exception(String.Format("{0}Unified Signature Service Tester - ValidateUnifiedSignatureFileTransferServiceConnection: Failed warmup!",
                                                  "Warmup: "));
            }
            try
            {
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Warming up and initializing database.",
                        "Warmup: "),
                                                                   EventSeverity.Information);
                // One more round trip on each channel before the singletons are touched.
                UnifiedSignatureServiceClient.TestState();
                Boolean fileTransferState = UnifiedSignatureServiceFileTransferClient.TestState();
                // The file store and actions properties stay null until this point.
                UnifiedSignatureClientFileStore = UnifiedSignatureClientFileStore.Instance;
                UnifiedSignatureClientActions = UnifiedSignatureClientActions.Instance;
                // The file store receives the client type as the text that GetEnumDescription
                // returns.
                UnifiedSignatureClientFileStore.UnifiedSignatureClientType = UnifiedSignatureClientType.GetEnumDescription();
                // The data source settings are read through the actions object assigned just
                // above; the provider type is used later for configuration-request notifications.
                UnifiedSignatureClientDataSourceUserAttributes = UnifiedSignatureClientActions.GetConfiguredDataSourceUserAttributes();
                UnifiedSignatureClientDataSourceProviderType = UnifiedSignatureClientActions.GetConfiguredDataSourceProviderType();
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Warmup and initialization completed.",
                        "Warmup: "),
                                                                   EventSeverity.Information);

            }
            catch (System.ServiceModel.FaultException faultException)
            {
                // A service fault is logged as a Warning and rethrown. This catch must come before
                // the general one, because C# rejects a catch for a subtype placed after a catch
                // for its base type.
                Logger.Instance.WriteToLogFile(String.Format(
                    "{0}Unified Signature Service Tester: FaultException. > {1}",
                                  "Warmup: ",
                                  faultException.Message), EventSeverity.Warning);
                throw;
            }
            catch (Exception ex)
            {
                // Covers failures inside this try only; the warmup-check exceptions thrown above
                // lie outside it and propagate without this entry.
                Logger.Instance.WriteToLogFile(
                    String.Format("{0}Unified Signature Service Tester: Failed warmup! > {1}",
                        "Warmup: ",
                        ex.Message),
                    EventSeverity.Error);
                // Rethrown so the host sees that Warmup failed.
                throw;
            }
        }

        /// <summary>
        /// Validates the connection availability first checking its state and then establishing
        /// a new connection if it had not been opened.
        /// </summary>
        /// <param name="callingFunctionName">Function name for tracking and logging.</param>
        /// <returns>Connection is available flag.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Time constraint")]
        public Boolean ValidateUnifiedSignatureServiceConnection(String callingFunctionName)
        {
            // Builds the log prefix: for example, "Warmup: " becomes "Warmup: /", and null becomes
            // empty.
            String queueText = callingFunctionName != null ? callingFunctionName + "/" : "";
            try
            {
                // An existing channel is kept only if it is open and answering; in any other state
                // it is dropped and the method falls through to a rebuild.
                if (UnifiedSignatureServiceClient != null)
                {
                    // An open channel is trusted only after the service reports this client's state;
                    // a throwing call aborts it and falls through to a rebuild.
                    if (UnifiedSignatureServiceClient.State == CommunicationState.Opened)
                    {
                        Logger.Instance.WriteToLogFile(
                            String.Format("{0}{1}connection is already open.",
                                queueText,
                                "ValidateUnifiedSignatureServiceConnection: "),
                            EventSeverity.Information);
                        try
                        {
                            // The answer is returned as is, so an open channel whose TestState
                            // returns false is reported as unavailable without being rebuilt.
                            return UnifiedSignatureServiceClient.TestState();
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.WriteException(
                                ex,
                                String.Format("{0}{1}aborting faulted connection.",
                                    queueText,
                                    "ValidateUnifiedSignatureServiceConnection: "),
                                EventSeverity.Information);
                            // Abort moves the channel to Closed, so the Faulted check below is
                            // skipped and the channel is dropped and rebuilt.
                            UnifiedSignatureServiceClient.Abort();
                        }
                    }
                    else
                    {
                        // Covers Created, Opening, Closing, Closed or Faulted: the state is
                        // logged, then handled below.
                        Logger.Instance.WriteToLogFile(
                                String.Format("{0}{1}CommunicationState is {2}",
                                    queueText,
                                    "ValidateUnifiedSignatureServiceConnection: ",
                                    UnifiedSignatureServiceClient.State),
                                EventSeverity.Information);
                    }
                    // Only a faulted channel is aborted; a channel in any other non-open state is
                    // dropped without a call.
                    if (UnifiedSignatureServiceClient.State == CommunicationState.Faulted)
                    {
                        Logger.Instance.WriteToLogFile(
                            String.Format("{0}{1}Aborting faulted connection.",
                                queueText,
                                "ValidateUnifiedSignatureServiceConnection: "),
                            EventSeverity.Information);
                        UnifiedSignatureServiceClient.Abort();
                    }
                    // Cleared before rebuilding, so if construction below throws, the catches find
                    // null and skip Abort.
                    UnifiedSignatureServiceClient = null;
                }

                // The same coded binding as in OpenUnifiedSignatureService; the two must stay in
                // step so a rebuilt channel behaves like the first one.
                var customBinding = new CustomBinding {
                    CloseTimeout = new TimeSpan(0, 5, 30),
                    OpenTimeout = new TimeSpan(0, 5, 30),
                    ReceiveTimeout = new TimeSpan(5, 30, 0),
                    SendTimeout = new TimeSpan(5, 30, 0)
                };
                var binaryMEBE = new BinaryMessageEncodingBindingElement
                {
                    ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas()
                };
                // Same reader limits as the first notification binding.
                binaryMEBE.ReaderQuotas.MaxDepth = 32;
                binaryMEBE.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binaryMEBE.ReaderQuotas.MaxArrayLength = 16384;
                binaryMEBE.ReaderQuotas.MaxBytesPerRead = 4096;
                binaryMEBE.ReaderQuotas.MaxNameTableCharCount = 16384;
                var bReBE = new ReliableSessionBindingElement
                {
                    Ordered = true,
                    InactivityTimeout = new TimeSpan(0, 10, 0),
                    FlowControlEnabled = true,
                    MaxPendingChannels = 128
                };

                // Same transport settings: buffered transfer with Int32.MaxValue limits.
                var tcpBE = new TcpTransportBindingElement
                {
                    MaxBufferPoolSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                    ConnectionBufferSize = 8192,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    ChannelInitializationTimeout = new TimeSpan(0, 1, 0),
                    MaxBufferSize = int.MaxValue,
                    MaxPendingConnections = 100,
                    MaxOutputDelay = new TimeSpan(0, 1, 0),
                    MaxPendingAccepts = 5,
                    TransferMode = TransferMode.Buffered,
                    ListenBacklog = 10,
                    PortSharingEnabled = false,
                    TeredoEnabled = false
                };

                customBinding.Elements.Add(binaryMEBE);
                // No reliable session: Mono's WCF cannot build a ReliableSessionBindingElement
                // (NotImplementedException), so the binding goes without bReBE; the service host
                // binds the same way.
                customBinding.Elements.Add(tcpBE);

                // Tries the config endpoint NetTCPService first, then the coded binding if the
                // configuration lacks it.
                try
                {
                    // Uses the endpoint stored by InitUnifiedSignatureService. That field keeps
                    // its empty initial value until the method has run, and any failure from it
                    // ends in the general catch with false.
                    UnifiedSignatureServiceClient = new UnifiedSignaturesServiceReference.
                           UnifiedEMailSignatureServiceClient(new InstanceContext(Instance),
                                                              "NetTCPService", new EndpointAddress(Instance._unifiedSignatureServiceEndPointAddress));
                }
                catch (System.InvalidOperationException)
                {
                    UnifiedSignatureServiceClient = new UnifiedSignaturesServiceReference.
                                                UnifiedEMailSignatureServiceClient(new InstanceContext(Instance),
                                                                                   customBinding, new EndpointAddress(Instance._unifiedSignatureServiceEndPointAddress));
                }

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}OpenConnection: openning connection",
                        queueText),
                    EventSeverity.Information);

                // An unreachable host or a timeout most often shows up here, and each is handled
                // by a specific catch below.
                UnifiedSignatureServiceClient.Open();

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}OpenConnection: testing connection state",
                        queueText),
                    EventSeverity.Information);

                // Tests the new channel before resubscribing.
                Boolean state = UnifiedSignatureServiceClient.TestState();

                // A rebuilt duplex channel is a new session, so the client subscribes again, using
                // the name kept from the last reply and the same descriptor fields as
                // OpenUnifiedSignatureService.
                Instance.UnifiedSignatureServiceClientInformation = Instance.UnifiedSignatureServiceClient.Subscribe(
                    new UnifiedSignatureServiceClientInformation
                    {
                        UnifiedSignatureServiceClientInformationName = Instance.UnifiedSignatureClientName,
                        UnifiedSignatureServiceClientInformationUserName = WindowsIdentity.GetCurrent() != null
                            ? WindowsIdentity.GetCurrent().Name : string.Empty,
                        UnifiedSignatureServiceClientOperatingSystem =
                            String.Format("{0} {1}", Environment.OSVersion.VersionString, Environment.OSVersion.Platform),
                        UnifiedSignatureServiceClientInformationHostName = Environment.MachineName,
                        UnifiedSignatureServiceClientInformationClientType = Instance.UnifiedSignatureClientType,
                        UnifiedSignatureServiceClientInformationVersion =
                            System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
                    });
                Instance.UnifiedSignatureClientName = Instance.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationName;
                // The new channel gets its own fault handler; the handler on the dropped channel
                // is not removed.
                Instance.UnifiedSignatureServiceClient.InnerChannel.Faulted += Instance.InnerChannelFaulted;

                // True is returned only after open, test and subscribe have all completed.
                return true;
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                // Failures are reported as false instead of thrown, so InnerChannelFaulted and
                // Warmup can act on the result.
                Logger.Instance.WriteException(
                    endpointNotFoundException,
                    queueText + "OpenConnection: Endpoint not found",
                    EventSeverity.Error);
                // The property is null when the failure came before a new channel was assigned;
                // otherwise the half-built channel is aborted. It then stays assigned in Closed
                // state, so the next call drops it at the state checks and rebuilds.
                if (UnifiedSignatureServiceClient != null)
                {
                    UnifiedSignatureServiceClient.Abort();
                }
                return false;
            }
            catch (TimeoutException timeoutException)
            {
                // With the coded binding, a timeout means Open took longer than 5 min 30 s or a
                // call took longer than 5 h 30 min.
                Logger.Instance.WriteException(
                    timeoutException,
                    queueText + "OpenConnection: Timeout",
                    EventSeverity.Error);
                if (UnifiedSignatureServiceClient != null)
                {
                    UnifiedSignatureServiceClient.Abort();
                }
                return false;
            }
            catch (Exception ex)
            {
                // The message adds the channel's current state, or nothing when no channel is
                // assigned.
                Logger.Instance.WriteException(
                    ex,
                    queueText + "OpenConnection failure. CurrentState: " +
                    (UnifiedSignatureServiceClient != null ? UnifiedSignatureServiceClient.State.ToString() : String.Empty));
                if (UnifiedSignatureServiceClient != null)
                {
                    UnifiedSignatureServiceClient.Abort();
                }
                return false;
            }
        }

        /// <summary>
        /// Validates the connection availability first checking its state and then establishing
        /// a new connection if it had not been opened.
        /// </summary>
        /// <param name="callingFunctionName">Function name for tracking and logging.</param>
        /// <returns>Connection is available flag.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Time constraint")]
        public Boolean ValidateUnifiedSignatureFileTransferServiceConnection(String callingFunctionName)
        {
            // Same prefix rule as the notification check.
            String queueText = callingFunctionName != null ? callingFunctionName + "/" : "";
            try
            {
                // Same rebuild rules as the notification channel; this channel has no
                // subscription, so liveness is judged by TestState alone.
                if (UnifiedSignatureServiceFileTransferClient != null)
                {
                    if (UnifiedSignatureServiceFileTransferClient.State == CommunicationState.Opened)
                    {
                        Logger.Instance.WriteToLogFile(
                            String.Format("{0}{1}connection is already open.",
                                queueText,
                                "ValidateUnifiedSignatureFileTransferServiceConnection: "),
EventSeverity.Information);
                        try
                        {
                            // An open channel whose TestState returns false is reported as
                            // unavailable and kept, not rebuilt.
                            return UnifiedSignatureServiceFileTransferClient.TestState();
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.WriteException(
                                ex,
                                String.Format("{0}{1}aborting faulted connection.",
                                    queueText,
                                    "ValidateUnifiedSignatureFileTransferServiceConnection: "),
                                EventSeverity.Information);
                            // Aborted after a throwing test; the channel is then Closed and falls
                            // through to the rebuild.
                            UnifiedSignatureServiceFileTransferClient.Abort();
                        }
                    }
                    else
                    {
                        Logger.Instance.WriteToLogFile(
                                String.Format("{0}{1}CommunicationState is {2}",
                                    queueText,
                                    "ValidateUnifiedSignatureFileTransferServiceConnection: ",
                                    UnifiedSignatureServiceFileTransferClient.State),
                                EventSeverity.Information);
                    }
                    // A faulted channel is aborted before being dropped.
                    if (UnifiedSignatureServiceFileTransferClient.State == CommunicationState.Faulted)
                    {
                        Logger.Instance.WriteToLogFile(
                            String.Format("{0}{1}Aborting faulted connection.",
                                queueText,
                                "ValidateUnifiedSignatureFileTransferServiceConnection: "),
                            EventSeverity.Information);
                        UnifiedSignatureServiceFileTransferClient.Abort();
                    }
                    // Cleared so that a throwing constructor below leaves null for the catches.
                    UnifiedSignatureServiceFileTransferClient = null;
                }

                // Must stay identical to the binding in OpenUnifiedSignatureFileTransferService,
                // including buffered transfer and no reliable session.
                var customBinding = new CustomBinding
                {
                    CloseTimeout = new TimeSpan(0, 0, 30),
                    OpenTimeout = new TimeSpan(0, 0, 30),
                    ReceiveTimeout = new TimeSpan(0, 30, 0),
                    SendTimeout = new TimeSpan(0, 30, 0)
                };
                // Reader limits equal to those of the other bindings.
                var binaryMEBE = new BinaryMessageEncodingBindingElement
                {
                    ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas()
                };
                binaryMEBE.ReaderQuotas.MaxDepth = 32;
                binaryMEBE.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binaryMEBE.ReaderQuotas.MaxArrayLength = 16384;
                binaryMEBE.ReaderQuotas.MaxBytesPerRead = 4096;
                binaryMEBE.ReaderQuotas.MaxNameTableCharCount = 16384;

                var tcpBE = new TcpTransportBindingElement
                {
                    MaxBufferPoolSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                    ConnectionBufferSize = 8192,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    ChannelInitializationTimeout = new TimeSpan(0, 1, 0),
                    MaxBufferSize = int.MaxValue,
                    MaxPendingConnections = 100,
                    MaxOutputDelay = new TimeSpan(0, 1, 0),
                    MaxPendingAccepts = 5,
                    TransferMode = TransferMode.Buffered,
                    ListenBacklog = 10,
                    PortSharingEnabled = false,
                    TeredoEnabled = false
                };

                customBinding.Elements.Add(binaryMEBE);
                customBinding.Elements.Add(tcpBE);

                try
                {
                    // Tries the config endpoint NetTCPFileTransfer first, then the coded binding
                    // when it is missing; both use the stored file transfer address.
                    UnifiedSignatureServiceFileTransferClient = new UnifiedSignaturesFileTransferServiceReference.
                           UnifiedEMailSignatureFileTransferClient("NetTCPFileTransfer", new EndpointAddress(Instance._unifiedSignatureServiceFileTransferEndPointAddress));
                }
                catch (System.InvalidOperationException)
                {
                    UnifiedSignatureServiceFileTransferClient = new UnifiedSignaturesFileTransferServiceReference.
                                                UnifiedEMailSignatureFileTransferClient(customBinding, new EndpointAddress(Instance._unifiedSignatureServiceFileTransferEndPointAddress));
                }

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}OpenConnection: openning connection",
                        queueText),
                    EventSeverity.Information);

                // Opened explicitly here, whereas OpenUnifiedSignatureFileTransferService relies
                // on the first call to open the channel.
                UnifiedSignatureServiceFileTransferClient.Open();

                Logger.Instance.WriteToLogFile(
                    String.Format("{0}OpenConnection: testing connection state",
                        queueText),
                    EventSeverity.Information);

                // The TestState result is ignored; reaching the next line already proves the round
                // trip succeeded.
                Boolean state = UnifiedSignatureServiceFileTransferClient.TestState();
                // This channel has no subscription, so attaching the fault handler completes the
                // rebuild.
                UnifiedSignatureServiceFileTransferClient.InnerChannel.Faulted += Instance.InnerChannelFaulted;

                return true;
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                // Same failure handling as the notification check: log, abort any assigned
                // channel, return false.
                Logger.Instance.WriteException(
                    endpointNotFoundException,
                    queueText + "OpenConnection: Endpoint not found",
                    EventSeverity.Error);
                if (UnifiedSignatureServiceFileTransferClient != null)
                {
                    UnifiedSignatureServiceFileTransferClient.Abort();
                }
                return false;
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Instance.WriteException(
                    timeoutException,
                    queueText + "OpenConnection: Timeout",
                    EventSeverity.Error);
                if (UnifiedSignatureServiceFileTransferClient != null)
                {
                    UnifiedSignatureServiceFileTransferClient.Abort();
                }
                return false;
            }
            catch (Exception ex)
            {
                // The message includes the channel's state when one is assigned.
                Logger.Instance.WriteException(
                    ex,
                    queueText + "OpenConnection failure. CurrentState: " +
                    (UnifiedSignatureServiceFileTransferClient != null ? UnifiedSignatureServiceFileTransferClient.State.ToString() : String.Empty));
                if (UnifiedSignatureServiceFileTransferClient != null)
                {
                    UnifiedSignatureServiceFileTransferClient.Abort();
                }
                return false;
            }
        }

        /// <summary>
        /// Called when communication channel had faulted.
        /// Revalidates both service connections and raises the
        /// connection changed event.
        /// </summary>
        /// <param name="sender">Invoking object.</param>
        /// <param name="e">Invocation arguments.</param>
        private void InnerChannelFaulted(object sender, EventArgs e)
        {
            // WCF raises this for either channel, because both the open and the validation paths
            // attach this handler.
            Logger.Instance.WriteToLogFile(
                String.Format("{0}The channel faulted!",
                    "InnerChannelFaulted: "),
                EventSeverity.Information);
    
            // Both channels are checked whichever one faulted: a faulted channel is aborted and
            // rebuilt, while a healthy one just answers TestState. Validation catches its own
            // errors, so this handler does not throw from them.
            Boolean tcpResult = ValidateUnifiedSignatureServiceConnection("InnerChannelFaulted: ");
            // Runs even when the notification check returned false; neither result changes what
            // follows, because the event below is raised either way.
            Boolean fileTransferResult = ValidateUnifiedSignatureFileTransferServiceConnection("InnerChannelFaulted: ");
            // Listeners are told about every fault, with the original EventArgs passed through, so
            // the arguments say nothing about whether the rebuild succeeded.
            OnConnectionChanged(e);
        }
    }
}
