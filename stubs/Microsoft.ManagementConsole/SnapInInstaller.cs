// Stand-in for SnapInInstaller of the MMC 3.0 SDK (Microsoft.ManagementConsole.dll). The real one
// writes the MMC registry keys of the [SnapInSettings] classes; here the console (stubs/mmc) is
// told the snap-in class on its command line, so there is nothing to register.
using System.Configuration.Install;

namespace Microsoft.ManagementConsole
{
    public class SnapInInstaller : Installer
    {
    }
}
