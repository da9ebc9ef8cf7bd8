using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Service.Interfaces;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// What the browser control (013) and the Outlook add-in (014) work against: the signature
    /// service (017) in an AppDomain of its own on this machine's ports 5791 and 5792 (the add-in's
    /// settings, which Mono reads from the host program's config only, so their defaults apply),
    /// the directory (slapd) holding the logged-in user, the service configured for the directory
    /// with preloaded values, and a published and an unpublished signature. The clients' store and
    /// Outlook's signatures folder (%APPDATA%\Microsoft\Signatures) are under a fresh folder.
    /// </summary>
    public sealed class OfficeClientServiceFixture : IDisposable
    {
        public const int ServicePort = 5791;
        public const int FileTransferPort = 5792;
        public const string Template = "<html><body><p><b>[[displayName]]</b><br>[[title]]<br>[[mail]]</p>" +
                                      "<p>LordeTro Ltd, 1 High Street, London EC1A 1BB, United Kingdom, registered in England and Wales. Please consider the environment before printing this e-mail.</p></body></html>";

        public readonly string Root = Path.Combine(Path.GetTempPath(), "OfficeClients" + Guid.NewGuid().ToString("N"));
        public readonly SlapdDirectory Directory = new SlapdDirectory();
        public readonly ServiceConnection Portal;
        public readonly EMailSignature Standard;
        public readonly EMailSignature Draft;

        private readonly Dictionary<string, string> _environment = new Dictionary<string, string>();
        private readonly AppDomain _domain;
        private readonly SignatureServiceRunner _runner;
        private readonly IUnifiedEMailSignatureFileTransfer _files;

        public OfficeClientServiceFixture()
        {
            try
            {
                Start(out _domain, out _runner, out Portal, out _files);
                Standard = StoreSignature("Standard", true);
                Draft = StoreSignature("Draft", false);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private void Start(out AppDomain domain, out SignatureServiceRunner runner, out ServiceConnection portal, out IUnifiedEMailSignatureFileTransfer files)
        {
            System.IO.Directory.CreateDirectory(Root);
            SetEnvironment("LordeTroSignaturesBasePath", Path.Combine(Root, "ProgramData"));
            SetEnvironment("XDG_CONFIG_HOME", Path.Combine(Root, "AppData"));
            OfficeClientDisplay.Ensure();
            AddLoginUser();

            var config = Path.Combine(Root, "service.config");
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings>" +
                                      "<add name=\"USConnectionString\" connectionString=\"Data Source=" + Path.Combine(Root, "us.sqlite") + "\" providerName=\"Mono.Data.Sqlite\" />" +
                                      "</connectionStrings></configuration>");
            domain = AppDomain.CreateDomain("OfficeClientService" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            runner = (SignatureServiceRunner)domain.CreateInstanceAndUnwrap(typeof(SignatureServiceRunner).Assembly.FullName, typeof(SignatureServiceRunner).FullName);
            // A signature service started by hand may hold the ports for a while.
            OfficeClientDriver.Eventually(() => PortIsFree(ServicePort) && PortIsFree(FileTransferPort), "ports 5791 and 5792 stay in use: is a signature service running?");
            runner.Open(ServicePort, FileTransferPort);

            portal = new ServiceConnection(ServicePort, "Portal " + Guid.NewGuid().ToString("N"), UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal);
            files = new ChannelFactory<IUnifiedEMailSignatureFileTransfer>(SignatureServiceFixture.Binding(), SignatureServiceFixture.FileTransferAddress(FileTransferPort)).CreateChannel();
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, portal.Service.SetUnifiedSignatureServiceConfiguration(portal.Id, new UnifiedSignatureServiceConfiguration
            {
                DataSourceProviderType = DataSourceProviderType.ActiveDirectoryPreloaded,
                DataSourceUser = SlapdDirectory.AdminName,
                DataSourcePassword = SlapdDirectory.Password,
                MaximumConcurrentDownloads = 4,
                LoggingLevel = EventSeverity.Information,
                ActiveDirectoryDomainName = Directory.Host + ":" + Directory.Port,
                ActiveDirectoryDomainDn = SlapdDirectory.DomainDn,
                ActiveDirectoryServerFqdn = Directory.Host,
                ActiveDirectoryLdapPort = Directory.Port,
                ActiveDirectoryDefaultDictionary = Placeholders(),
                CustomDictionaryDefaultDictionary = Placeholders()
            }).UnifiedSignatureServiceOperationResponseOperationStatus);
        }

        private static bool PortIsFree(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>Outlook's signatures folder of this user.</summary>
        public string SignaturesFolder => Path.Combine(Root, "AppData", "Microsoft", "Signatures");

        /// <summary>
        /// The user's placeholders, each named after the directory attribute it reads: the name and
        /// address come from the directory, the title is the user's to give (no digits).
        /// </summary>
        private static DataSourceUserAttributes Placeholders() => new DataSourceUserAttributes
        {
            { "displayName", new PlaceHolderDictionaryValue(1, "displayName", TextDirection.NoDirection, true, "", TextDirection.NoDirection, "", TextDirection.NoDirection, "", PlaceHolderType.StringWithNumbers, true, false) },
            { "title", new PlaceHolderDictionaryValue(2, "title", TextDirection.NoDirection, false, "", TextDirection.NoDirection, "", TextDirection.NoDirection, "", PlaceHolderType.StringWithoutNumbers, false, false) },
            { "mail", new PlaceHolderDictionaryValue(3, "mail", TextDirection.NoDirection, true, "", TextDirection.NoDirection, "", TextDirection.NoDirection, "", PlaceHolderType.EmailAddress, true, true) }
        };

        /// <summary>The user the clients run as (on Mono the login name) is a user of the directory.</summary>
        private void AddLoginUser()
        {
            var user = Environment.UserName;
            var ldif = "dn: CN=" + user + ",CN=Users," + SlapdDirectory.DomainDn + "\n" +
                       "objectClass: top\nobjectClass: person\nobjectClass: organizationalPerson\nobjectClass: user\nobjectClass: directoryObject\n" +
                       "cn: " + user + "\nsn: Tester\ndisplayName: Robin Tester\ntitle: Release Manager\n" +
                       "sAMAccountName: " + user + "\nmail: " + user + "@lordetro.local\nuserAccountControl: 512\nlockoutTime: 0\n" +
                       "accountExpires: 9223372036854775807\nobjectCategory: person\n" +
                       "distinguishedName: CN=" + user + ",CN=Users," + SlapdDirectory.DomainDn + "\n";
            var add = new ProcessStartInfo("ldapadd", "-x -H ldap://" + Directory.Host + ":" + Directory.Port +
                                                      " -D \"CN=Administrator,CN=Users," + SlapdDirectory.DomainDn + "\" -w " + SlapdDirectory.Password)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(add))
            {
                process.StandardInput.Write(ldif);
                process.StandardInput.Close();
                var errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, "ldapadd: " + errors);
            }
        }

        /// <summary>A signature of the portal with its HTML file, as the portal stores and publishes one (for the group's members if a group is given).</summary>
        public EMailSignature StoreSignature(string name, bool publish, string group = null)
        {
            var signature = new EMailSignature
            {
                EMailSignatureItemId = Guid.NewGuid(),
                EMailSignatureName = name,
                EMailSignatureLanguage = Portal.Service.GetEmailSignatureLanguage(Portal.Id, "en-US"),
                EMailSignatureFiles = new List<EMailSignatureFile>(),
                EMailSignatureConfigurationGroups = new List<EMailSignatureGroup>(),
                EMailSignatureConfigureForNewEmails = true
            };
            if (group != null)
                signature.EMailSignatureConfigurationGroups.Add(new EMailSignatureGroup(group) { EMailSignatureId = signature.EMailSignatureItemId });
            var bytes = Encoding.UTF8.GetBytes(Template);
            var file = new EMailSignatureFile
            {
                EMailSignatureItemId = Guid.NewGuid(),
                EMailSignatureId = signature.EMailSignatureItemId,
                EMailSignatureName = name,
                EMailSignatureLanguageCode = "en-US",
                EMailSignatureFileName = name + ".htm",
                EMailSignatureFileType = UnifiedSignatureServiceEmailSignatureFileType.HtmlFile,
                EMailSignatureFileLength = bytes.Length,
                EMailSignatureFileMd5Hash = General.GetFileMd5Hash(new MemoryStream(bytes))
            };
            var uploaded = _files.UploadFile(new EMailSignatureRemoteFileInfo
            {
                EMailSignatureRemoteFileInfoParameters = new EMailSignatureFileTransferParameters
                {
                    DocumentFullName = name + "_en-US/" + file.EMailSignatureFileName,
                    RemoteFileLength = bytes.Length,
                    EMailSignatureDocumentWorkspaceGUID = signature.EMailSignatureItemId,
                    EMailSignatureDocumentVersionGUID = file.EMailSignatureItemId
                },
                EMailSignatureRemoteFileInfoClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = Portal.Id },
                EMailSignatureRemoteFileInfoFileByteStream = new MemoryStream(bytes)
            });
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription(), uploaded.EMailSignatureFileTransferOperationResponseResult);
            signature.EMailSignatureFiles.Add(file);
            Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.Service.UpdateEmailSignature(Portal.Id, signature).UnifiedSignatureServiceOperationResponseOperationStatus);
            if (publish)
            {
                Assert.Equal(UnifiedSignatureServiceOperationStatus.Success, Portal.Service.PublishEmailSignature(Portal.Id, signature.EMailSignatureItemId).UnifiedSignatureServiceOperationResponseOperationStatus);
            }
            return signature;
        }

        private void SetEnvironment(string name, string value)
        {
            _environment[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        public void Dispose()
        {
            try
            {
                _runner?.Close();
            }
            catch (NullReferenceException)
            {
                // The file transfer never opened.
            }
            // The domain stays loaded: unloading it under Mono while WCF's listener threads wind
            // down crashes the runtime.
            if (_domain != null)
                OfficeClientDisplay.DeleteSavedSettings(_domain.FriendlyName);
            Directory.Dispose();
            foreach (var variable in _environment)
            {
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
            }
            try { System.IO.Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// WinForms needs an X display under Mono: the tests use $DISPLAY, and without one start Xvfb
    /// on a free display for the run.
    /// </summary>
    internal static class OfficeClientDisplay
    {
        /// <summary>Mono keeps an AppDomain's saved user settings in a folder named after it.</summary>
        public static void DeleteSavedSettings(string domainName)
        {
            var settings = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (!System.IO.Directory.Exists(settings)) return;
            foreach (var saved in System.IO.Directory.GetDirectories(settings).SelectMany(d => System.IO.Directory.GetDirectories(d, domainName + "*")))
                System.IO.Directory.Delete(saved, true);
        }

        private static readonly object Sync = new object();

        public static void Ensure()
        {
            lock (Sync)
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                    return;
                var number = Enumerable.Range(90, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n) && !File.Exists("/tmp/.X" + n + "-lock"));
                // Not -terminate: this Xvfb then takes no client at all. A watcher ends it once
                // the test process is gone (the test host is killed, not ended).
                var watch = string.Format("Xvfb :{0} -screen 0 1024x768x24 -nolisten tcp & x=$!; while kill -0 {1} 2>/dev/null; do sleep 1; done; kill $x",
                    number, Process.GetCurrentProcess().Id);
                Process.Start(new ProcessStartInfo("bash", "-c \"" + watch + "\"") { UseShellExecute = false });
                for (var i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
                    Thread.Sleep(100);
                Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
            }
        }
    }

    /// <summary>
    /// Plays a client's host in an AppDomain of its own, as Office gives each add-in one and a
    /// browser page has its own: its own client singleton and saved user settings. Its WinForms
    /// work runs on one STA thread of that domain.
    /// </summary>
    public abstract class OfficeClientDriver : MarshalByRefObject
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        protected OfficeClientDriver()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in _work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public override object InitializeLifetimeService() => null;

        /// <summary>Runs the body on the UI thread; what it threw comes back as its text.</summary>
        protected TResult OnUi<TResult>(Func<TResult> body)
        {
            var result = default(TResult);
            string failure = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { result = body(); }
                    catch (Exception ex) { failure = ex.ToString(); }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromSeconds(120)))
                    throw new TimeoutException("The UI did not finish in time.");
            }
            if (failure != null)
                throw new InvalidOperationException("UI thread failed: " + failure);
            return result;
        }

        /// <summary>
        /// Acts on the first open dialog of type T once it is on screen, the way a user would; a
        /// modal dialog keeps the timer running.
        /// </summary>
        protected static void When<T>(Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        protected static TControl Find<TControl>(Control parent, string name) where TControl : Control
        {
            return (TControl)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Waits until the condition holds, as a user waits for the screen to change.</summary>
        public static void Eventually(Func<bool> condition, string what)
        {
            for (var wait = 0; wait < 300 && !condition(); wait++)
                Thread.Sleep(100);
            Assert.True(condition(), what);
        }

        /// <summary>Lets the UI thread end once its work is done.</summary>
        public void Stop()
        {
            _work.CompleteAdding();
        }
    }

    /// <summary>A driver in a fresh AppDomain, left loaded when done (see OfficeClientServiceFixture.Dispose).</summary>
    public sealed class OfficeClientDomain<T> : IDisposable where T : OfficeClientDriver
    {
        private readonly AppDomain _domain;

        public OfficeClientDomain()
        {
            _domain = AppDomain.CreateDomain(typeof(T).Name + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            Driver = (T)_domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        public T Driver { get; }

        public void Dispose()
        {
            var name = _domain.FriendlyName;
            Driver.Stop();
            OfficeClientDisplay.DeleteSavedSettings(name);
        }
    }
}
