/*
 * Keeps one lazily created portal object per process that configures the shared Logger and the
 * UnifiedSignatureClient from application settings, then warms up and checks the client's service
 * connections. The private constructor does all configuration once, on the first read of Instance.
 * InitializeUnifiedSignatureServicePortal then runs Warmup, which throws if either connection
 * check fails. Failures are logged and rethrown, so callers see the original exception.
 */
using System;
using System.ServiceModel;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;

namespace LordeTro.UnifiedSignature.Portal.Models
{
    internal class UnifiedSignatureServicePortal : IDisposable

    {
        #region Members
        internal readonly UnifiedSignatureClient UnifiedSignatureClient;
        #endregion Members

        #region Constructor

        /// <summary>
        /// Runs once per process, inside the Instance lock; Logger settings are applied before the
        /// client is touched, so logging during warmup uses the configured file and severity.
        /// </summary>
        private UnifiedSignatureServicePortal()
        {
            Logger.Instance.ProductName = "U-BTech Unified Signature Portal";
            Logger.Instance.LogFile = "_LordeTroUnifiedSignatureServicePortal";
            Logger.Instance.UniqueLogFilePerDay = true;
            Logger.Instance.MinimumSeverity = Properties.Settings.Default.LoggingLevel;
            // An empty LoggingDirectory setting leaves the Logger's current directory unchanged.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.LoggingDirectory))
            {
                Logger.Instance.LogDir = Properties.Settings.Default.LoggingDirectory;
            }
            // Stores UnifiedSignatureClient.Instance; the type, name, address and ports below are
            // written onto that object.
            UnifiedSignatureClient = UnifiedSignatureClient.Instance;
            UnifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal;
            UnifiedSignatureClient.UnifiedSignatureClientName = "U-BTech Unified Signature Management Portal";

            UnifiedSignatureClient.UnifiedSignatureClientServiceAddress  = Properties.Settings.Default.UnifiedSignatureServiceAddress;
            UnifiedSignatureClient.UnifiedSignatureClientServicePort  = Properties.Settings.Default.UnifiedSignatureServicePort;
            UnifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort  = Properties.Settings.Default.UnifiedSignatureFileTransferServicePort;
        }

        #endregion Constructor

        #region Instance definition

        /// <summary>
        /// Calls Warmup through the Instance property; with a private constructor, Instance is the
        /// only place this object is created, so both refer to it. Failures go to the event viewer
        /// and are rethrown with throw;, which keeps the stack trace.
        /// </summary>
        internal void InitializeUnifiedSignatureServicePortal()
        {
            try
            {
                 Instance.Warmup();
            }
            catch (Exception e)
            {

                Logger.Instance.WriteToEventViewer(string.Format("{0}{1}: {2}\n\r{3}", "InitializeUnifiedSignatureServicePortal: ", e.Source, e.Message, e.StackTrace));
                throw;
            }

        }

        /// <summary>
        /// volatile makes a fully constructed instance visible to threads that read _instance
        /// outside the lock.
        /// </summary>
        private static volatile UnifiedSignatureServicePortal _instance;
        private static readonly object SyncRoot = new Object();

        internal static UnifiedSignatureServicePortal Instance
        {
            get
            {
                // Double-checked locking: the unlocked check skips the lock once the instance
                // exists, and the check inside the lock stops two threads that both saw null from
                // building two instances.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)

                            return _instance = new UnifiedSignatureServicePortal();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Warms the client, then requires both the main and the file-transfer connection checks to
        /// pass before warming it again; a false check becomes an exception. A FaultException is
        /// logged as Error and anything else as Critical, and both are rethrown.
        /// </summary>
        private void Warmup()
        {
            try
            {
                UnifiedSignatureClient.Warmup();

                if (!UnifiedSignatureClient.ValidateUnifiedSignatureServiceConnection("Warmup: "))
                    throw new Exception(string.Format("{0}UpdaterServiceAgent - ValidateUpdaterServiceConnection: Failed warmup!", "Warmup: "));

                if (!UnifiedSignatureClient.ValidateUnifiedSignatureFileTransferServiceConnection("Warmup: "))
                    throw new Exception(string.Format("{0}UpdaterServiceAgent - ValidateUpdaterServiceFileTransferConnection: Failed warmup!", "Warmup: "));

                Logger.Instance.WriteToLogFile(string.Format("{0}Warming up and initializing database.", "Warmup: "));
                UnifiedSignatureClient.Warmup();
                Logger.Instance.WriteToLogFile(string.Format("{0}Warmup and initialization completed.", "Warmup: "));
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}UpdaterServiceClientProxy: FaultException. > {1}", "Warmup: ", ex.Message), EventSeverity.Error);
                throw; 
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}UpdaterServiceAgent: Failed warmup! > {1}", "Warmup: ", ex.Message), EventSeverity.Critical);
                throw;
            }
        }

        #endregion Instance definition

        public void Dispose()
        {
            UnifiedSignatureClient?.Dispose();
        }
    }
}
