/*
 * Sets up the shared UnifiedSignatureClient instance as the client of the Windows service host. It
 * reads the service address and both ports from freshly reloaded application settings. It also
 * exposes the warm-up call that the host makes after opening its WCF endpoints. Errors during
 * construction are logged rather than thrown, so if the failure comes before the client is
 * assigned, the field stays null.
 */
using System;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.ServiceHost.Properties;
using LordeTro.UnifiedSignature.Client.Models;

namespace LordeTro.UnifiedSignature.ServiceHost.Classes
{
    internal sealed class UnifiedSignaturesServiceProxy
    {
        private readonly UnifiedSignatureClient _unifiedSignatureClient;

        internal UnifiedSignaturesServiceProxy()
        {
            try
            {
                Logger.Instance.WriteToLogFile("UnifiedSignaturesServiceProxy: "
                                               , EventSeverity.Debug);

                _unifiedSignatureClient = UnifiedSignatureClient.Instance;
                // Reload rereads the stored settings, so the address and ports copied below match
                // the configuration on disk rather than any values already cached in memory.
                Settings.Default.Reload();
                _unifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost;
                _unifiedSignatureClient.UnifiedSignatureClientName = "Unified Signature Service Windows Service Host";
                _unifiedSignatureClient.UnifiedSignatureClientServiceAddress = Settings.Default.UnifiedSignatureServiceAddress;
                _unifiedSignatureClient.UnifiedSignatureClientServicePort = Settings.Default.UnifiedSignatureServicePort;
                _unifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort = Settings.Default.UnifiedSignatureFileTransferServicePort;
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}Failed initialization! > {1}"
                                                             , "UnifiedSignaturesServiceProxy: "
                                                             , exception.Message)
                                               , EventSeverity.Error);
            }
        }

        /// <summary>
        /// Forwards to the client's Warmup, and any exception from it reaches the caller unchanged.
        /// </summary>
        internal void WarmUpUnifiedSignatureServices()
        {
            _unifiedSignatureClient.Warmup();
        }
    }
}
