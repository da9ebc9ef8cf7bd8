using System;
using System.Configuration;
using System.IO;
using System.ServiceProcess;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.CpServiceHost.Service;

namespace LordeTro.XtraBanner.CpServiceHost
{
    internal static class Program
    {
        private static void Main()
        {
            Logger.Instance.ProductName = "XtraBanner Configuration Point Service";
            Logger.Instance.LogFile = "_LordeTroXtraBannerCpServiceHost";
            Logger.Instance.UniqueLogFilePerDay = true;
            Logger.Instance.MinimumSeverity = EventSeverity.Information;

            // Relative paths in the configuration are taken from the program's folder, and the
            // statistics databases (|DataDirectory|) go to the data folder the service library's
            // settings name.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var libSettings = ConfigurationManager.GetSection("applicationSettings/LordeTro.XtraBanner.CpServiceLib.Properties.Settings") as ClientSettingsSection;
            var dataFolder = libSettings?.Settings.Get("DataFolder")?.Value.ValueXml.InnerText;
            if (!string.IsNullOrEmpty(dataFolder))
            {
                Directory.CreateDirectory(dataFolder);
                AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetFullPath(dataFolder));
            }

            ServiceBase.Run(new XtraBannerCpServiceHost());
        }
    }
}
