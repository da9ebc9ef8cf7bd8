using System;
using System.IO;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Agent.Classes;

namespace LordeTro.XtraBanner.Agent
{
    /// <summary>
    /// The class the transport service creates first (the one named when the agent is installed):
    /// it sets up the process-wide log from the agent's own .dll.config, then hands out an agent
    /// for each SmtpServer the service passes.
    /// </summary>
    public sealed class XtraBannerAgentFactory : RoutingAgentFactory
    {
        public XtraBannerAgentFactory()
        {
            EventSeverity loggingLevel;
            if (!Enum.TryParse(GlobalFunctions.GetConfigParam("LoggingLevel"), true, out loggingLevel))
            {
                loggingLevel = Properties.Settings.Default.LoggingLevel;
            }
            Logger.Instance.ProductName = "XtraBanner Transport Agent";
            Logger.Instance.EventLogName = "Application";
            Logger.Instance.LogDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fabrikam Software", "Logs");
            Logger.Instance.LogFile = "XtraBannerAgent";
            Logger.Instance.UniqueLogFilePerDay = true;
            Logger.Instance.MinimumSeverity = loggingLevel;
            Logger.Instance.WriteToLogFile($"Agent factory created, logging level {loggingLevel}.");
        }

        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            return new XtraBannerAgent(server);
        }
    }
}
