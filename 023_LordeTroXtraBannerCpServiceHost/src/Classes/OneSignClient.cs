/*
 * Configures the unified signature client from this service's saved settings and exposes one
 * warm-up call on it. The constructor must run first. It takes the client from
 * UnifiedSignatureClient.Instance, reloads settings and sets the client type, name, address and
 * ports that the warm-up then relies on.
 */
using System;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;

namespace LordeTro.XtraBanner.CpServiceHost.Classes
{
    internal sealed class OneSignClient
    {
        private readonly UnifiedSignatureClient _unifiedSignatureClient;

        internal OneSignClient()
        {
            try
            {
                Logger.Instance.WriteToLogFile(nameof(OneSignClient) + ": ");

                _unifiedSignatureClient = UnifiedSignatureClient.Instance;

                // Reload replaces cached setting values with the persisted ones, so the address
                // and ports read below reflect the current stored configuration.
                Properties.Settings.Default.Reload();

                _unifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient;
                _unifiedSignatureClient.UnifiedSignatureClientName = "Unified Signature Service Windows Service Host";
                _unifiedSignatureClient.UnifiedSignatureClientServiceAddress = Properties.Settings.Default.UnifiedSignatureServiceAddress;
                _unifiedSignatureClient.UnifiedSignatureClientServicePort = Properties.Settings.Default.UnifiedSignatureServicePort;
                _unifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort = Properties.Settings.Default.UnifiedSignatureFileTransferServicePort;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteToLogFile($"{nameof(OneSignClient)}: " +
                                               $"Failed initialization! > {ex.Message}", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Has no try block, so exceptions from Warmup reach the caller. If the constructor failed
        /// before the instance was assigned, the field is null here.
        /// </summary>
        internal void WarmUpUnifiedSignatureServices()
        {
            _unifiedSignatureClient.Warmup();
        }
    }
}
