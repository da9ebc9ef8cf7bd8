// Stand-in for OUTLOOK.EXE, Microsoft Outlook as the host of a COM add-in.
//
//   mono outlook.exe <add-in assembly> [<module class>]
//
// Outlook creates the add-in's module (the class, or the one ADXAddinModule class of the assembly),
// connects it (AddinInitialize), shows its explorer window with the module's ribbon tabs, then tells it
// that start-up is complete (AddinStartupComplete). Closing the window begins shutdown
// (AddinBeginShutdown) and disconnects it (AddinFinalize). File > Options shows the module's options page.
// The add-in's settings are read from this program's config file (outlook.exe.config), as Mono reads
// settings from the entry program's config; without one their defaults apply.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace Outlook
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: outlook <add-in assembly> [<module class>]");
                return 2;
            }

            string assemblyPath = Path.GetFullPath(args[0]);
            string assemblyDir = Path.GetDirectoryName(assemblyPath);
            // The add-in's references are found beside it, as for a registered COM add-in.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string candidate = Path.Combine(assemblyDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };

            Type moduleType;
            try
            {
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                moduleType = args.Length == 2
                    ? assembly.GetType(args[1], true)
                    : assembly.GetTypes().Single(t => typeof(ADXAddinModule).IsAssignableFrom(t) && !t.IsAbstract);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("outlook: cannot load the add-in: " + ex);
                return 1;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var application = new OutlookApplication();
            using (var explorer = new ExplorerWindow(application, moduleType))
            {
                Application.Run(explorer);
            }
            // Like Outlook's process, it ends with its window, whatever threads an add-in left running.
            Environment.Exit(0);
            return 0;
        }
    }
}
