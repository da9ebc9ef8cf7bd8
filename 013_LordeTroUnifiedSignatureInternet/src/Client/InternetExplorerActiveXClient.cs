using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using LordeTro.Forms.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.InternetExplorerActiveX.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.InternetExplorerActiveX.Client
{
    /// <summary>
    ///     Use this component in HTML, JavaScript, Visual Basic, and Visual Basic for Applications (VBA) to add the
    ///     Unified Signature to documents you open or create in Internet Explorer.
    /// </summary>
    [Guid("BFEDFD81-30D2-4C41-BBC4-CA6F45AF3D6F")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof (IActiveXClientInterfaceEvents), typeof (IActiveXClientInterface))]
    [ComDefaultInterface(typeof (IActiveXClientInterface))]
    [ProgId("LordeTro.UnifiedSignature.InternetExplorerActiveX.InternetExplorerActiveXClient")]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class InternetExplorerActiveXClient : UserControl, IObjectSafety, IActiveXClientInterface, IDisposable
    {
        /// <summary>
        ///     Occurs when anything goes wrong.
        /// </summary>
        [ComVisible(true)]
        public delegate void OnActiveXClientEventHandler(string message);

        /// <summary>
        ///     Reference to unified signature service client.
        /// </summary>
        private readonly UnifiedSignatureClient _unifiedSignatureClient;

        /// <summary>
        ///     The Unified Signature Internet Explorer BHO registry
        /// </summary>
        private const string InternetExplorerBhoRegistry =
            @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";

        /// <summary>
        ///     The interfacesafe for untrusted caller
        /// </summary>
        private const int InterfacesafeForUntrustedCaller = 0x00000001;

        /// <summary>
        ///     The interfacesafe for untrusted data
        /// </summary>
        private const int InterfacesafeForUntrustedData = 0x00000002;

        /// <summary>
        ///     The s ok
        /// </summary>
        private const int SOk = 0x00000000;

        /// <summary>
        ///     The e fail
        /// </summary>
        private const int EFail = unchecked((int) 0x80004005);

        /// <summary>
        ///     The forms user interaction
        /// </summary>
        private readonly FormsUserInteraction _formsUserInteraction = new FormsUserInteraction();

        /// <summary>
        ///     Initializes a new instance of the <see cref="InternetExplorerActiveXClient" /> class.
        /// </summary>
        public InternetExplorerActiveXClient()
        {
            Logger.Instance.WriteToLogFile("Creating ActiveX instance.");
            InitializeComponent();
            try
            {
                Logger.Instance.ProductName = "U-BTech Unified Signature Service Internet Explorer ActiveX Client";
                Logger.Instance.LogFile = "_LordeTroUnifiedSignatureServiceInternetExplorerActiveXClient";
                Logger.Instance.UniqueLogFilePerDay = true;
                //
                // Start Unified Signature ActiveX Client
                //
                _unifiedSignatureClient = UnifiedSignatureClient.Instance;
                _unifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX;
                _unifiedSignatureClient.UnifiedSignatureClientName = "U-BTech Unified Signature Service Internet Explorer ActiveX";
                Logger.Instance.WriteToLogFile("ActiveX instance was created successfully.");
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "InternetExplorerActiveXClient: ");
                _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName, ex.Message,
                    EventSeverity.Error);
                HandleOnActiveXClientEvent(ex.Message);
            }
        }


        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            _unifiedSignatureClient.Dispose();
            base.Dispose();
        }

        /// <summary>
        ///     Occurs when anything goes wrong.
        /// </summary>
        public event OnActiveXClientEventHandler OnActiveXClientEvent;

        /// <summary>
        ///     Initializes the client with the given service configuration.
        /// </summary>
        /// <param name="loggerSeverity">Level of filter for logging events.</param>        
        /// <param name="unifiedSignatureServiceAddress">The unified signature service address.</param>
        /// <param name="unifiedSignatureServicePort">The unified signature service port.</param>
        /// <param name="unifiedSignatureFileTransferServicePort">The unified signature file transfer service port.</param>
        /// <param name="unifiedSignatureServiceDeleteExistingSignatures">if set to <c>true</c> [unified signature service delete existing signatures].</param>
        [ComVisible(true)]
        public void Initialize(int loggerSeverity = 0, string unifiedSignatureServiceAddress = "localhost",
            int unifiedSignatureServicePort = 5791, int unifiedSignatureFileTransferServicePort = 5792,
            bool unifiedSignatureServiceDeleteExistingSignatures = false)
        {
            try
            {
                //
                // Check parameters
                //
                if ((loggerSeverity < 0) || (loggerSeverity > 4))
                    throw new Exception("Invalid logger severity configuration was specified.");
                if (String.IsNullOrEmpty(unifiedSignatureServiceAddress))
                    throw new Exception("Unified Signature Service Address cannot be null or empty.");
                if ((unifiedSignatureServicePort < 1) || (unifiedSignatureServicePort > UInt16.MaxValue))
                    throw new Exception("The Unified Signature Service Port provided was not valid.");
                if ((unifiedSignatureFileTransferServicePort < 1) || (unifiedSignatureFileTransferServicePort > UInt16.MaxValue))
                    throw new Exception("The Unified Signature File Transfer Service Port provided was not valid.");
                //
                // Setup client to use custom configuration
                //
                Logger.Instance.MinimumSeverity = (EventSeverity) loggerSeverity;
                _unifiedSignatureClient.UnifiedSignatureClientServiceAddress = unifiedSignatureServiceAddress;
                _unifiedSignatureClient.UnifiedSignatureClientServicePort = unifiedSignatureServicePort;
                _unifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort =
                    unifiedSignatureFileTransferServicePort;
                _unifiedSignatureClient.UnifiedSignatureServiceDeleteExistingSignatures =
                    unifiedSignatureServiceDeleteExistingSignatures;
                _unifiedSignatureClient.Warmup();
                //
                // Let us call a method to wake up the client...get all the available signatures
                //
                _unifiedSignatureClient.UnifiedSignatureClientActions.GetEMailSignatures();
                // Fake progress status
                for (var i = 0; i < 100; i++)
                {
                    _formsUserInteraction.ShowProgress("Initializing and connecting to Unified Signature Service...",
                        "Connecting...", "Connecting...", true, i);
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "Initialize: ");
                _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName, ex.Message,
                    EventSeverity.Error);
                HandleOnActiveXClientEvent(ex.Message);
            }
        }
        /// <summary>
        /// Configures the signature for the given user
        /// </summary>
        /// <param name="eMailSignatureGuid">The email signature unique identifier.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="customDictionary">The custom signature dictionary.</param>
        [ComVisible(true)]
        public void ConfigureSignature(string userName, string eMailSignatureGuid,string customDictionary = null)
        {
            try
            {
                if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(customDictionary))
                    throw new Exception("No user name was provided and custom dictionary is empty.");
                EMailSignature emailSignature = _unifiedSignatureClient.UnifiedSignatureClientActions.
                        GetEMailSignature(Guid.Parse(eMailSignatureGuid));
                //
                // Check if signature is valid
                //
                if (!EMailSignature.IsValid(emailSignature))
                    throw new InvalidEMailSignatureException();
                //
                // Check if Unified Signature Service while automatically configure the selected e-mail signature
                //
                if (!_unifiedSignatureClient.UnifiedSignatureClientActions.
                    ShouldConfigureEmailSignatureForUser(emailSignature, ""))
                {
                    _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName,
                        "Email Signature configuration cannot continue." + "\n\r" +
                        "The selected Email Signature was assigned to the current user.", EventSeverity.Warning);
                    return;
                }
                //
                // Check if Email Signature is published
                //
                if (!emailSignature.EMailSignatureIsPublished)
                {
                    _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName,
                        "Email Signature configuration cannot continue." + "\n\r" +
                        "The selected Email Signature was not published.", EventSeverity.Warning);
                    return;
                }

                EMailSignature cfgSignature = null;
                // Fake progress status
                for (var i = 0; i < 100; i++)
                {
                    _formsUserInteraction.ShowProgress("Configuring selected Email Signature...", "Configuring...",
                        "Configuring...", true, i);
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                //
                // Get the selected Email Signature used for the user signature configuration
                //
                if (!string.IsNullOrEmpty(userName))
                {
                    _unifiedSignatureClient.UnifiedSignatureClientDataSourceProviderType =
                    _unifiedSignatureClient.UnifiedSignatureClientActions.GetConfiguredDataSourceProviderType();

                    cfgSignature = _unifiedSignatureClient.UnifiedSignatureClientActions.
                        GetEmailSignatureForUser(emailSignature.EMailSignatureItemId,
                        userName, _unifiedSignatureClient.
                        UnifiedSignatureClientDataSourceProviderType);
                }

                if (!string.IsNullOrEmpty(customDictionary) && cfgSignature == null)
                {
                    string[] dictionaryentries = customDictionary.Split(',');
                    Dictionary<string, string> custdata = new Dictionary<string, string>();
                    foreach (string srecord in dictionaryentries)
                    {
                        string[] parts = srecord.Split(new[] { ':' }, 2);
                        if (parts.Length < 2)
                            continue;
                        custdata.Add(parts[0], parts[1].Replace("&#44;", ","));
                    }
                    cfgSignature = _unifiedSignatureClient.UnifiedSignatureClientActions.
                        GetEmailSignatureForUser(emailSignature.EMailSignatureItemId,
                        LordeTro.Signatures.Common.Classes.DataSourceProviderType.CustomDictionary.GetEnumDescription(), 
                        LordeTro.Signatures.Common.Classes.DataSourceProviderType.CustomDictionary, custdata);
                }
                //
                // Check if Email Signatures are available to configure
                //
                if (cfgSignature == null || !cfgSignature.EMailSignatureIsPublished)
                {
                    _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName,
                        "Email Signature configuration cannot continue." + "\n\r" +
                        "No published Email Signature was found for the user.", EventSeverity.Warning);
                    return;
                }
                var configureResponse = _unifiedSignatureClient.UnifiedSignatureClientActions.
                    ConfigureEMailSignature(cfgSignature);
                if (configureResponse.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                    throw new Exception(configureResponse.UnifiedSignatureServiceOperationResponseOperationResult);
                //
                // Send state to Unified Signature Service Host
                //
                _unifiedSignatureClient.UnifiedSignatureClientActions.
                    SendUnifiedSignatureServiceClientState(
                    UnifiedSignatureServiceClientState.Active,
                    _unifiedSignatureClient.UnifiedSignatureClientActions.
                    GetConfiguredClientEmailSignaturesForService());

                _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName,
                    "Email Signature configuration completed successfully." + "\n\r" +
                    "Please restart Microsoft Outlook so the configuration can be finalized." + "\n\r" +
                    "You can close this browser window or select another published email signature to configure.",
                    EventSeverity.Information);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "ConfigureSignatures: ");
                _formsUserInteraction.ShowMessage(_unifiedSignatureClient.UnifiedSignatureClientName, ex.Message,
                    EventSeverity.Error);
                HandleOnActiveXClientEvent(ex.Message);
            }
        }

        /// <summary>
        ///     Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // InternetExplorerActiveXClient
            // 
            Name = "InternetExplorerActiveXClient";
            Size = new System.Drawing.Size(10, 10);
            ResumeLayout(false);
        }

        /// <summary>
        ///     Handles the on Active X client event.
        /// </summary>
        /// <param name="message">The message</param>
        private void HandleOnActiveXClientEvent(string message)
        {
            if (OnActiveXClientEvent != null)
                OnActiveXClientEvent(message);
            Logger.Instance.WriteToLogFile("Event Fired!");
        }

        /// <summary>
        ///     Gets the interface safety options.
        /// </summary>
        /// <param name="riid">The riid</param>
        /// <param name="pdwSupportedOptions">The pdw supported options</param>
        /// <param name="pdwEnabledOptions">The pdw enabled options</param>
        /// <returns>-</returns>
        public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            pdwSupportedOptions = InterfacesafeForUntrustedData;
            pdwEnabledOptions = InterfacesafeForUntrustedData;
            //Not declared safe for scripting by untrusted callers
            return SOk;
        }

        /// <summary>
        ///     Sets the interface safety options.
        /// </summary>
        /// <param name="riid">The riid</param>
        /// <param name="dwOptionSetMask">The dw option set mask</param>
        /// <param name="dwEnabledOptions">The dw enabled options</param>
        /// <returns>-</returns>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return (dwOptionSetMask & dwEnabledOptions & InterfacesafeForUntrustedCaller) != 0 ? EFail : SOk;
        }

        /// <summary>
        ///     Registers the internet explorer ActiveX client.
        /// </summary>
        /// <param name="type">The type</param>
        [ComRegisterFunction]
        public static void RegisterInternetExplorerActiveXClient(Type type)
        {
            Logger.Instance.WriteToLogFile("Registering ActiveX.");
            try
            {
                var clsid = type.GUID.ToString("B");
                var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    InternetExplorerBhoRegistry, true) ??
                                  Microsoft.Win32.Registry.LocalMachine.CreateSubKey(
                                      InternetExplorerBhoRegistry);

                if (registryKey != null)
                {
                    var key = registryKey.OpenSubKey(clsid) ?? registryKey.CreateSubKey(clsid);
                    if (key != null)
                    {
                        key.SetValue("Installed", 1);
                        key.SetValue("Default", "U-BTech Unified Signature Service Internet Explorer ActiveX Client");
                        key.Close();
                    }
                    registryKey.Close();
                    Logger.Instance.WriteToLogFile("ActiveX was registered successfully.");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RegisterInternetExplorerActiveXClient: ");
            }
        }

        /// <summary>
        ///     Uns the register internet explorer active x client.
        /// </summary>
        /// <param name="type">The type</param>
        [ComUnregisterFunction]
        public static void UnRegisterInternetExplorerActiveXClient(Type type)
        {
            Logger.Instance.WriteToLogFile("UnRegistering ActiveX.");
            try
            {
                var clsid = type.GUID.ToString("B");
                var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                    InternetExplorerBhoRegistry, true);

                if (registryKey != null)
                    registryKey.DeleteSubKey(clsid, false);
                Logger.Instance.WriteToLogFile("ActiveX was unregistered successfully.");
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UnRegisterInternetExplorerActiveXClient: ");
            }
        }
    }
}
