using Microsoft.ManagementConsole;
using System.ComponentModel;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using System.ServiceModel;

namespace LordeTro.ExchangeTasks2013.AducSnapin
{
    /// <summary>
    /// Installer support class, provides necessary support for installutil program
    /// </summary>
    [RunInstaller(true)]
    public class InstallUtilSupport : SnapInInstaller
    {
    }
}
