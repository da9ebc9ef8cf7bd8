/*
 * Holds one lazily created, process-wide portal object that, on first access, sets up the shared
 * logger and points the shared signature client at the service address and ports from settings.
 * Callers reach it through Instance. InitializeUnifiedSignatureServicePreviewPortal then runs a
 * warmup that checks both the signature service connection and its file-transfer service
 * connection, logging and rethrowing any failure. Pages use the exposed client to fetch data, and
 * Dispose releases that client.
 */
using System;
using System.ServiceModel;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.PreviewPortal.Properties;

namespace LordeTro.UnifiedSignature.PreviewPortal.Models
{
    internal class UnifiedSignatureServicePreviewPortal : IDisposable
    {
        #region Fields

        internal readonly UnifiedSignatureClient UnifiedSignatureClient;
        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock in the double-checked
        /// Instance getter sees a fully assigned reference.
        /// </summary>
        private static volatile UnifiedSignatureServicePreviewPortal _instance;
        private static readonly object SyncRoot = new object();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Private, so the only way to create the object is through Instance, and it runs at most
        /// once per process. The logger is configured before the client so that later code logging
        /// through Logger.Instance already uses these settings.
        /// </summary>
        private UnifiedSignatureServicePreviewPortal()
        {
            #region Configure LordeTro Logger
            Logger.Instance.ProductName = @"U-BTech Unified Signature Service Preview and Configuration Portal";
            Logger.Instance.LogFile = @"_LordeTroUnifiedSignatureServicePreviewConfigurationPortal";
            Logger.Instance.UniqueLogFilePerDay = true;
            Logger.Instance.MinimumSeverity = Settings.Default.LoggingLevel;
            // When LoggingDirectory is empty or missing, the logger keeps its own directory.
            if (!String.IsNullOrEmpty(Settings.Default.LoggingDirectory))
                Logger.Instance.LogDir = Settings.Default.LoggingDirectory;
            #endregion Configure LordeTro Logger

            #region Create Unified Signature Client
            // The client comes from its own shared Instance, so the settings below apply to that
            // single client object.
            UnifiedSignatureClient = UnifiedSignatureClient.Instance;
            UnifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal;
            UnifiedSignatureClient.UnifiedSignatureClientName = @"U-BTech Unified Signature Service Preview and Configuration Portal";
            UnifiedSignatureClient.UnifiedSignatureClientServiceAddress = Settings.Default.UnifiedSignatureServiceAddress;
            UnifiedSignatureClient.UnifiedSignatureClientServicePort = Settings.Default.UnifiedSignatureServicePort;
            UnifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort = Settings.Default.UnifiedSignatureFileTransferServicePort;
            #endregion Create Unified Signature Client
        }

        #endregion //Constructors

        #region Properties

        internal static UnifiedSignatureServicePreviewPortal Instance
        {
            get
            {
                // This is double-checked locking. The outer test skips the lock once the object
                // exists. The inner test stops a thread that waited on the lock from building a
                // second instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new UnifiedSignatureServicePreviewPortal();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion //Properties

        #region Methods

        public void Dispose()
        {
            if (UnifiedSignatureClient != null)
                UnifiedSignatureClient.Dispose();
        }

        /// <summary>
        /// Warms up Instance rather than this object. Any failure is written to the event viewer
        /// with its source, message and stack trace, then rethrown so the caller sees it.
        /// </summary>
        internal void InitializeUnifiedSignatureServicePreviewPortal()
        {
            try
            {
                Instance.Warmup();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToEventViewer($@"{"InitializeUnifiedSignatureServicePreviewPortal: "}{ex.Source}: {ex.Message}" + "\n\r" + $"{ex.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// Throws unless both connection checks pass. The client warmup runs once before the checks
        /// and again after them, between two log entries. A WCF FaultException is logged as Error;
        /// anything else, including the check failures thrown here, is logged as Critical. Both are
        /// rethrown.
        /// </summary>
        private void Warmup()
        {
            try
            {
                UnifiedSignatureClient.Warmup();
                if (!UnifiedSignatureClient.ValidateUnifiedSignatureServiceConnection(@"Warmup: "))
                {
                    throw new Exception(
                    string.Format($"{@"Warmup: "}{@"UnifiedSignatureServiceClient - ValidateUnifiedSignatureServiceConnection: Failed warmup!"}"));
                }

                if (!UnifiedSignatureClient.ValidateUnifiedSignatureFileTransferServiceConnection(@"Warmup: "))
                {
                    throw new Exception(
                    string.Format($"{@"Warmup: "}{@"UnifiedSignatureServiceClient - ValidateUnifiedSignatureFileTransferServiceConnection: Failed warmup!"}"));
                }

                Logger.Instance.WriteToLogFile($"{@"Warmup: "}{@"Warming up and initializing database."}", EventSeverity.Information);
                UnifiedSignatureClient.Warmup();
                Logger.Instance.WriteToLogFile($"{@"Warmup: "}{@"Warmup and initialization completed."}", EventSeverity.Information);
            }
            catch (FaultException ex)
            {
                Logger.Instance.WriteToLogFile($@"{@"Warmup: "}{@"UnifiedSignatureServiceClient: FaultException. > "}{ex.Message}", EventSeverity.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile($@"{@"Warmup: "}{@"UnifiedSignatureServiceClient: Failed warmup! > "}{ex.Message}", EventSeverity.Critical);
                throw;
            }
        }

        #endregion //Methods
    }
}
