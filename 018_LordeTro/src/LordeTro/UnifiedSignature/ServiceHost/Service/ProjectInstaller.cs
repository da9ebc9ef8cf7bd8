/*
 * Installer that installation tools find through RunInstaller(true); its designer part registers
 * an automatic LocalSystem service.
 */
using System.ComponentModel;

namespace LordeTro.UnifiedSignature.ServiceHost.Service
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
