using System;
using System.Diagnostics;
using System.IO;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// The directory of stubs/directory (OpenLDAP slapd with the lordetro.local data), started for
    /// the tests of a class and stopped after them.
    /// </summary>
    public sealed class SlapdDirectory : IDisposable
    {
        public const string DomainDn = "DC=lordetro,DC=local";
        public const string AdminName = "administrator";
        public const string Password = "P@ssw0rd";

        private string _pid;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "slapd" + Guid.NewGuid().ToString("N"));

        public SlapdDirectory()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (directory != null && !File.Exists(Path.Combine(directory.FullName, "stubs", "directory", "start-slapd.sh")))
                directory = directory.Parent;
            if (directory == null)
                throw new InvalidOperationException("stubs/directory/start-slapd.sh was not found above " + AppDomain.CurrentDomain.BaseDirectory);

            var start = new ProcessStartInfo("bash", "\"" + Path.Combine(directory.FullName, "stubs", "directory", "start-slapd.sh") + "\" \"" + _folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                var lines = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                var errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0 || lines.Length < 2)
                    throw new InvalidOperationException("slapd did not start: " + errors);
                var url = new Uri(lines[0].Trim());
                Host = url.Host;
                Port = url.Port;
                _pid = lines[1].Trim();
            }
        }

        /// <summary>The directory with slapd.conf's size limit set as given, e.g. "size=3 size.prtotal=unlimited".</summary>
        internal SlapdDirectory(string sizeLimit) : this()
        {
            Stop();
            var conf = Path.Combine(_folder, "slapd.conf");
            File.WriteAllText(conf, File.ReadAllText(conf).Replace("sizelimit unlimited", "sizelimit " + sizeLimit));
            using (var slapd = Process.Start(new ProcessStartInfo("slapd", "-f \"" + conf + "\" -h ldap://" + Host + ":" + Port + "/") { UseShellExecute = false }))
                slapd.WaitForExit();
            _pid = File.ReadAllText(Path.Combine(_folder, "slapd.pid")).Trim();
        }

        public string Host { get; private set; }

        public int Port { get; private set; }

        public void Dispose()
        {
            Stop();
            Directory.Delete(_folder, true);
        }

        private void Stop()
        {
            using (var kill = Process.Start(new ProcessStartInfo("kill", _pid) { UseShellExecute = false }))
                kill.WaitForExit();
            for (var wait = 0; wait < 50 && Directory.Exists("/proc/" + _pid); wait++)
                System.Threading.Thread.Sleep(100);
        }
    }
}
