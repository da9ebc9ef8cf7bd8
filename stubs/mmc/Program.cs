// Stand-in for mmc.exe, the Microsoft Management Console (the host program of MMC 3.0 snap-ins).
//
//   mono mmc.exe <snap-in assembly> <snap-in class> [<snap-in class> ...] [--extends]
//                [--object <LDAP path> [--class <objectClass>]] ...
//
// Each class is created as MMC creates it: a SnapIn shows its RootNode; a NamespaceExtension or
// PropertySheetExtension (or --extends) gets the console's directory-users node to extend. That
// node lists the --object entries (objectClass "user" unless --class follows); their Properties
// open the pages of every PropertySheetExtension, which read them as DSOBJECTNAMES.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Mmc
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var positional = new List<string>();
            var objects = new List<DirectoryObject>();
            bool extends = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--extends":
                        extends = true;
                        break;
                    case "--object":
                        if (++i >= args.Length) return Usage();
                        objects.Add(new DirectoryObject(args[i], "user"));
                        break;
                    case "--class":
                        if (++i >= args.Length || objects.Count == 0) return Usage();
                        objects[objects.Count - 1].ObjectClass = args[i];
                        break;
                    default:
                        if (args[i].StartsWith("--", StringComparison.Ordinal)) return Usage();
                        positional.Add(args[i]);
                        break;
                }
            }
            if (positional.Count < 2) return Usage();

            string assemblyPath = Path.GetFullPath(positional[0]);
            string assemblyDir = Path.GetDirectoryName(assemblyPath);
            // The snap-in's own references are found beside it, as MMC finds them for a registered snap-in.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string candidate = Path.Combine(assemblyDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };

            var types = new List<Type>();
            try
            {
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                for (int i = 1; i < positional.Count; i++)
                {
                    types.Add(assembly.GetType(positional[i], true));
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("mmc: cannot load the snap-in: " + ex);
                return 1;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += ReportWindowError;
            var window = new ConsoleWindow(types, extends, objects);
            Application.Run(window);
            // Like MMC's process, the console ends with its window, whatever threads a snap-in left running.
            Environment.Exit(window.Failed ? 1 : 0);
            return 0;
        }

        /// <summary>
        /// What a snap-in's window lets escape (a form's Load, an event handler) MMC reports as a
        /// snap-in error and goes on, where Mono's default handling would end the console. A window
        /// whose Load failed stays shut.
        /// </summary>
        private static void ReportWindowError(object sender, ThreadExceptionEventArgs e)
        {
            // Mono lists a form among the open forms as its Load begins: the last one is the one loading.
            var last = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
            ConsoleWindow.ReportSnapInError(Form.ActiveForm, e.Exception);
            var frames = new StackTrace(e.Exception).GetFrames() ?? new StackFrame[0];
            if (last != null && frames.Any(f => f.GetMethod() != null && f.GetMethod().DeclaringType == typeof(Form) && f.GetMethod().Name == "OnLoad"))
            {
                last.Close();
            }
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: mmc <snap-in assembly> <snap-in class> [<snap-in class> ...] [--extends] [--object <LDAP path> [--class <objectClass>]] ...");
            return 2;
        }
    }
}
