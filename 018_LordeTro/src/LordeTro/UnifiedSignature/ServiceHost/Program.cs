/*
 * Entry point of the Windows service. It configures the shared logger (product name, a new log
 * file each day, Debug as the minimum severity) before anything is logged. Then it hands control
 * to the service control manager with a single UnifiedSignatureServiceHost.
 */
using System.ServiceProcess;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.ServiceHost.Properties;
using LordeTro.UnifiedSignature.ServiceHost.Service;

namespace LordeTro.UnifiedSignature.ServiceHost
{
    internal static class Program
    {
        private static void Main()
        {
            Logger.Instance.ProductName = "U-BTech Unified Signature Service";
            Logger.Instance.LogFile = "_LordeTroUnifiedSignatureService";
            Logger.Instance.UniqueLogFilePerDay = true;
            Logger.Instance.MinimumSeverity = EventSeverity.Debug;
            // A null or empty setting leaves the logger's default directory in place.
            if (!string.IsNullOrEmpty(Settings.Default.LoggingDirectory))
            {
                Logger.Instance.LogDir = Settings.Default.LoggingDirectory;
            }

            ServiceBase.Run(new UnifiedSignatureServiceHost());
        }
    }
}
