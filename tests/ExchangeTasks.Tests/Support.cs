using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExchangeTasks.Tests
{
    /// <summary>
    /// WinForms needs an X display under Mono: the tests use $DISPLAY, and without one start Xvfb
    /// on a free display for the run.
    /// </summary>
    public sealed class DisplayFixture : IDisposable
    {
        private readonly Process _xvfb;

        public DisplayFixture()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            var number = Enumerable.Range(110, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n) && !File.Exists("/tmp/.X" + n + "-lock"));
            _xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + number + " -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false });
            for (var i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
        }

        public void Dispose()
        {
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }
    }

    [CollectionDefinition("WinForms")]
    public class WinFormsCollection : ICollectionFixture<DisplayFixture>
    {
    }

    internal static class Ui
    {
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> Work = new System.Collections.Concurrent.BlockingCollection<Action>();

        /// <summary>
        /// Runs the test body on the one UI thread of the run and rethrows what it threw. Mono's
        /// WinForms posts every BackgroundWorker completion to the first thread that used it, so
        /// all tests share that thread, as a program's controls share its UI thread.
        /// </summary>
        public static void Run(Action body)
        {
            lock (Work)
            {
                if (Work.Count == 0 && UiThread == null)
                {
                    UiThread = new Thread(() => { foreach (var action in Work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
                    UiThread.SetApartmentState(ApartmentState.STA);
                    UiThread.Start();
                }
            }

            Exception failure = null;
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                try { body(); }
                catch (Exception ex) { failure = ex; }
                finally { done.Set(); }
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "The UI did not finish in time.");
            if (failure != null)
                throw new Exception("UI thread failed: " + failure, failure);
        }

        private static Thread UiThread;

        /// <summary>Pumps the UI thread's messages until done() holds.</summary>
        public static void WaitFor(Func<bool> done)
        {
            var until = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < until, "Timed out waiting for the UI.");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Shows a property page in a form, as the property sheet hosts it.</summary>
        public static Form Host(Control page)
        {
            var form = new Form { ClientSize = page.Size };
            form.Controls.Add(page);
            form.Show();
            Application.DoEvents();
            return form;
        }
    }

    /// <summary>
    /// The host's connection as 007 gives it to 006: cmdlets and scripts run through
    /// PowerShellExecutor, here on the PowerShell stand-in and its recipient store; errors are
    /// null when the last call had none.
    /// </summary>
    internal sealed class StoreConnection : IExchangeConnection
    {
        private readonly PowerShellExecutor _executor;
        private List<string> _errors;

        public StoreConnection()
        {
            _executor = PowerShellExecutor.GetInstance("ExchangeTasks.Tests");
            if (!_executor.IsExchangeConnected)
                _executor.ConnectExchangeOnPremise();
            ConnectionType = ConnectionType.OnPremise;
        }

        public string Id { get; set; }
        public bool IsExchangeOnline { get; set; }
        public ConnectionType ConnectionType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OriginatingServer { get { return null; } }
        public IEnumerable<string> DomainsList { get { return new[] { "contoso.local" }; } }

        public IEnumerable<PsObj> RunCmdlet(CmdletCommand command, bool checkConnection = true, string instanceId = null)
        {
            return Process(_executor.RunCmdletCommand(command, checkConnection));
        }

        public IEnumerable<PsObj> RunCommand(string command, string instanceId = null)
        {
            return Process(_executor.RunCommand(command));
        }

        public IEnumerable<string> GetErrors(string instanceId = null)
        {
            return _errors;
        }

        public IEnumerable<PsObj> GetRecipientProperties(IExchangeObject exObject)
        {
            return RunCmdlet(new CmdletCommand(exObject.Id, "Get-SingleRecipient", "Get-SingleRecipient", exObject.ServerVersion));
        }

        /// <summary>The object as the store has it now.</summary>
        public StoreObject Read(string identity)
        {
            var exObject = new StoreObject(identity);
            exObject.GetRecipientProperties(this);
            return exObject;
        }

        private IEnumerable<PsObj> Process(IEnumerable<System.Management.Automation.PSObject> result)
        {
            var rows = result == null ? new List<PsObj>() : result.Where(r => r != null).Select(r => new PsObj(r)).ToList();
            _errors = _executor.Errors == null || _executor.Errors.Count == 0 ? null : _executor.Errors.Select(e => e.ToString()).ToList();
            return rows;
        }

        public IObjectSearcher GetSearcherExchangeObjects() { throw new NotSupportedException(); }
        public IObjectSearcher GetSearcherExchangeObjectType(RecipientType type) { throw new NotSupportedException(); }
        public IObjectSearcher GetSearcherExchangeObjectTypes(IEnumerable<RecipientType> types) { throw new NotSupportedException(); }
        public IObjectSearcher GetSearcherByCommand(string command) { throw new NotSupportedException(); }
        public IObjectSearcher GetSearcherByCmdletCommand(CmdletCommand searchCmdlet) { throw new NotSupportedException(); }
        public IObjectSearcher GetSearcherRetentionPolicies() { throw new NotSupportedException(); }
        public IObjectSearchResult GetObjectByName(string searchName) { throw new NotSupportedException(); }
        public IEnumerable<KeyValuePair<string, string>> GetConnectedTenants() { return new KeyValuePair<string, string>[0]; }
        public void SubscribeConnectionFailure(Guid connectionId, EventHandler eventHandler) { }
    }

    /// <summary>A selected directory object, read from the store as the snap-in reads it.</summary>
    internal sealed class StoreObject : IExchangeObject
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public StoreObject(string id)
        {
            Id = id;
            DisplayName = id;
            ServerVersion = ExchangeVersions.ExchangeServer2013;
        }

        public string Id { get; set; }
        public string DisplayName { get; set; }
        public ObjectClasses Type { get; set; }
        public string ExObjectName { get; set; }
        public string ExObjectIdentity { get; set; }
        public string ExchangeAlias { get; set; }
        public RecipientType RecipientDisplayType { get; set; }
        public RecipientTypeDetails RecipientTypeDetails { get; set; }
        public ExchangeVersions ServerVersion { get; set; }
        public string OriginalDistinguishedName { get; set; }
        public bool ForceUpgrade { get; set; }
        public bool IsLegacyExchange { get { return RecipientTypeDetails == RecipientTypeDetails.LegacyMailbox; } }
        public bool IsHiddenFromGal { get { return GetProperty("HiddenFromAddressListsEnabled") == "True"; } }
        public bool IsArchiveEnabled { get { return !string.IsNullOrEmpty(GetProperty("ArchiveName")); } }

        public string GetProperty(string propertyName)
        {
            string value;
            return _properties.TryGetValue(propertyName, out value) ? value : null;
        }

        public void GetRecipientProperties(IExchangeConnection exchangeConnection)
        {
            foreach (var row in exchangeConnection.GetRecipientProperties(this) ?? new PsObj[0])
            {
                foreach (var name in row.MemberNames)
                    _properties[name] = row[name];
                RecipientType recipientType;
                RecipientTypeDetails details;
                RecipientDisplayType = Enum.TryParse(GetProperty("RecipientType"), out recipientType) ? recipientType : RecipientType.Unknown;
                RecipientTypeDetails = Enum.TryParse(GetProperty("RecipientTypeDetails"), out details) ? details : RecipientTypeDetails.Unknown;
                DisplayName = GetProperty("DisplayName");
                ExchangeAlias = GetProperty("Alias");
                ExObjectName = GetProperty("Name");
                OriginalDistinguishedName = GetProperty("DistinguishedName");
                Type = RecipientDisplayType == RecipientType.NonExchangeUser || RecipientDisplayType == RecipientType.UserMailbox || RecipientDisplayType == RecipientType.MailUser ? ObjectClasses.User : Type;
            }
        }
    }

    /// <summary>Records what 006 shows; a yes/no question gets YesNoAnswer.</summary>
    internal sealed class RecordingUi : IUserInteraction
    {
        public readonly List<string> Shown = new List<string>();
        public bool YesNoAnswer { get; set; }

        public bool ShowMessage(string title, string message, EventSeverity messageSeverity, bool neverShowAgainOption = false) { Shown.Add(message); return true; }
        public bool GetYesNo(string title, string question, EventSeverity questionSeverity) { Shown.Add(question); return YesNoAnswer; }
        public void ShowProgress(string activity, string status, string currentOperation, bool showProgress, int percentComplete, int secondsRemaining, bool toShow) { }
        public void ShowException(string callerName, Exception exception, EventSeverity messageSeverity) { Shown.Add(callerName + ": " + exception); }
        public void ShowUrl(string url) { }
        public void ShowHelp(string htmlFileName) { }
    }

    /// <summary>
    /// The licence lives in the host (007 asks the licence library, whose stand-in refuses every
    /// licence); these tests give 006 a host whose answer they set.
    /// </summary>
    internal sealed class TestHost : IExchangeTasksHost, ILicenseManager
    {
        public TestHost(bool licensed = true)
        {
            Licensed = licensed;
            Ui = new RecordingUi();
        }

        public bool Licensed { get; set; }
        public IUserInteraction Ui { get; private set; }
        public RecordingUi Recorded { get { return (RecordingUi)Ui; } }
        public ProductInfo ProductInfo { get { return null; } }
        public Image SideBannerImage { get { return null; } }
        public ILicenseManager LicenseManager { get { return this; } }
        public int MailboxCount { get { return 0; } }

        public bool ValidateLicense(string moduleName = "", bool showDialog = true) { return Licensed; }
        public IEnumerable<LicenseUnit> GetLicensedUnits(string moduleName = "") { return new LicenseUnit[0]; }
        public LicenseInfo GetLicenseInfo(string moduleName = "") { return null; }
        public IDictionary<string, LicenseInfo> GetAllLicensesInfo() { return new Dictionary<string, LicenseInfo>(); }
        public LicenseInfo ReplaceLicense(string licenseCodeOrSerial) { return null; }
        public string RemoveLicense(string moduleName = "") { return null; }
        public string GetMachineCode() { return null; }
    }

    /// <summary>The property sheet page that holds a 006 page.</summary>
    internal sealed class TestPage : IPropertyPage
    {
        public bool Dirty { get; set; }
        public IExchangeObject RefreshObjectProperties() { return null; }
        public void Close() { }
    }
}
