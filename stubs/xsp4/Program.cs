// Stand-in for the xsp4 web server (Debian's mono-xsp4), whose xsp4.exe does not start under
// Debian 12's Mono 6.8. Same command line for what the project uses:
//   mono xsp4.exe [--port N] [--root DIR] [--vdir /PATH=FOLDER]... [--nonstop]     (root: the current folder by default)
// Serves the ASP.NET application in DIR at http://localhost:N/ with Mono's own System.Web
// (WebForms, MVC, Razor), until Enter is pressed or, with --nonstop, until it is killed.
// Each --vdir serves the files of FOLDER under the URL path /PATH, as an IIS virtual directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web.Hosting;

namespace Xsp4
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 8080;
            var root = Directory.GetCurrentDirectory();
            var nonstop = false;
            var virtualDirectories = new List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--root": root = Path.GetFullPath(args[++i]); break;
                    case "--vdir":
                        virtualDirectories.Add(args[++i]);
                        if (args[i].IndexOf('=') > 0) break;
                        goto default;
                    case "--nonstop": nonstop = true; break;
                    default:
                        Console.Error.WriteLine("Usage: xsp4 [--port N] [--root DIR] [--vdir /PATH=FOLDER]... [--nonstop]");
                        return 1;
                }
            }

            // The application's domain finds this assembly through MONO_PATH, which the xsp4 script beside it sets.
            var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", root);
            host.Start(port, virtualDirectories.ToArray());
            Console.WriteLine("Listening on address: localhost");
            Console.WriteLine("Root directory: {0}", root);
            foreach (var virtualDirectory in virtualDirectories)
                Console.WriteLine("Virtual directory: {0}", virtualDirectory);
            Console.WriteLine("Listening on port: {0}", port);
            if (nonstop)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            else
            {
                Console.WriteLine("Hit Return to stop the server.");
                Console.ReadLine();
            }
            host.Stop();
            return 0;
        }
    }
}
