using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Interfaces;
using LordeTro.XtraBanner.Common.Models;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.FileIo;
using LordeTro.XtraBanner.Common.Models.Reporting;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.CpServiceHost.Service;
using LordeTro.XtraBanner.CpServiceLib;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;
using LordeTro.XtraBanner.CpServiceLib.Models;
using LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore;
using Xunit;

namespace XtraBanner.Tests
{
    /// <summary>
    /// The configuration point service (024) hosted as 023 hosts it (net.tcp, duplex), in its own
    /// application domain whose configuration names a fresh data folder and statistics database.
    /// </summary>
    public sealed class ConfigurationPointFixture : IDisposable
    {
        private static readonly object DomainLock = new object();

        public ConfigurationPointFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "xb-cp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            var configFile = Path.Combine(DataFolder, "service.config");
            File.WriteAllText(configFile, $@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <connectionStrings>
    <add name=""SqlStatsContext"" connectionString=""Data Source={DataFolder}/XtraBannerStats_{{0}}.sqlite"" providerName=""Mono.Data.Sqlite"" />
  </connectionStrings>
</configuration>");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = $"net.tcp://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/BannerTransportServiceLib";
            listener.Stop();

            AppDomain domain;
            // Mono's AppDomain.CreateDomain is not safe to call from two test classes at once
            // (DefaultDomain may come back null): one domain is made at a time.
            lock (DomainLock)
            {
                domain = AppDomain.CreateDomain("configuration-point-" + Guid.NewGuid().ToString("N"), null, new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = configFile
                });
            }
            Host = (ConfigurationPointHost)domain.CreateInstanceAndUnwrap(typeof(ConfigurationPointHost).Assembly.FullName,
                typeof(ConfigurationPointHost).FullName);
            Host.Open(Address, DataFolder);

            // the first client creates the site stores and the licences
            var first = Connect(subscribe: false);
            Assert.True(first.TestState());
            ((ICommunicationObject)first).Abort();
        }

        public string DataFolder { get; }

        public string Address { get; }

        public ConfigurationPointHost Host { get; }

        public static NetTcpBinding Binding()
        {
            return new NetTcpBinding { MaxReceivedMessageSize = 2147483646, SendTimeout = TimeSpan.FromSeconds(30) };
        }

        /// <summary>A client of the service contract (the consoles' and agents' view of it).</summary>
        public ITransportRulesService Connect(NotificationLog notifications = null, bool subscribe = true, string hostName = "console")
        {
            var callback = new InstanceContext(notifications ?? new NotificationLog());
            for (var attempt = 1; ; attempt++)
            {
                var client = new DuplexChannelFactory<ITransportRulesService>(callback, Binding(), new EndpointAddress(Address)).CreateChannel();
                try
                {
                    // opened at once: Mono's listener reads the preamble of each new connection in
                    // turn, so a channel connected but left unused holds up every later client
                    var opening = Task.Run(() => ((IClientChannel)client).Open());
                    // Mono's listener now and then takes a new connection and never answers its
                    // preamble: the open would wait forever, so it is given up and tried again
                    if (Task.WhenAny(opening, Task.Delay(TimeSpan.FromSeconds(10))).Result != opening)
                        throw new IOException("The service did not answer the new connection.");
                    opening.GetAwaiter().GetResult();
                    if (subscribe)
                        Assert.True(client.Subscribe(new ClientInfo { HostName = hostName, ClientType = ClientType.Mmc, Version = new Version(3, 1, 0, 0) }));
                    return client;
                }
                // Mono's listener now and then resets a new connection before its preamble is answered
                catch (IOException) when (attempt < 3)
                {
                    ((ICommunicationObject)client).Abort();
                }
            }
        }

        public void Dispose()
        {
            // the domain is left to end with the process: unloading it waits on Mono's WCF threads
            Host.Close();
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>Runs in the service's domain: the service host and a site's statistics store.</summary>
    public sealed class ConfigurationPointHost : MarshalByRefObject
    {
        private ServiceHost _host;

        public void Open(string address, string dataFolder)
        {
            // Mono reads application settings from the program's own configuration file only, so
            // the service library's settings are given here as its host's file would give them.
            var settings = (SettingsBase)typeof(TransportRulesService).Assembly
                .GetType("LordeTro.XtraBanner.CpServiceLib.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["DataFolder"] = dataFolder;
            settings["IsLocalConnectionsBypassAuthorization"] = true;

            _host = new ServiceHost(typeof(TransportRulesService));
            _host.AddServiceEndpoint(typeof(ITransportRulesService), ConfigurationPointFixture.Binding(), address);
            _host.Description.Behaviors.Add(new RemoteEndpointBehavior());
            var debug = _host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (debug == null) _host.Description.Behaviors.Add(debug = new ServiceDebugBehavior());
            debug.IncludeExceptionDetailInFaults = true;
            // as the host's configuration: .NET 4's session limit instead of Mono's 10
            _host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentCalls = 16, MaxConcurrentSessions = 100, MaxConcurrentInstances = 116 });
            // Mono leaves an ambient transaction on the thread that opens a net.tcp host, which
            // the statistics store's connections would enlist in: the host is opened on its own thread.
            var opening = new System.Threading.Thread(() => _host.Open());
            opening.Start();
            opening.Join();
        }

        public void Close()
        {
            _host.Abort();
        }

        /// <summary>Counts three deliveries and two click totals; returns campaign and rule figures.</summary>
        public int[] SaveAndReadStats(string siteId, Guid ruleId, Guid campaignId)
        {
            var store = new SqlStatsCountStore(siteId);
            var day = new DateTime(2024, 5, 6, 10, 30, 0);
            store.AddReportRecords("agent1", new[]
            {
                new MessageRecord { SiteId = siteId, Sender = "a@lordetro.example", Recipient = "r1@partner.example", CampaignId = campaignId, TimeStamp = day },
                new MessageRecord { SiteId = siteId, Sender = "a@lordetro.example", Recipient = "R1@partner.example", CampaignId = campaignId, TimeStamp = day.AddHours(2) },
                new MessageRecord { SiteId = siteId, Sender = "b@lordetro.example", Recipient = "r2@partner.example", CampaignId = campaignId, TimeStamp = day.AddDays(1) }
            });
            // click totals are written over: the last one for a day counts
            store.SaveClickRecords(new[]
            {
                new ClickRecord { CampaignId = campaignId, Date = day, ClickCount = 4 },
                new ClickRecord { CampaignId = campaignId, Date = day, ClickCount = 5 }
            });
            var campaign = store.GetCampaignStatsWithClicks(new[] { campaignId, Guid.NewGuid() }).Single();
            var rule = store.GetRuleStatsWithClicks(new Dictionary<Guid, IEnumerable<Guid>> { { ruleId, new[] { campaignId } } }).Single();
            return new[]
            {
                campaign.TotalRecipientsCount, campaign.UniqueRecipientsCount, campaign.ClickCount,
                rule.CampaignId == ruleId ? 1 : 0, rule.TotalRecipientsCount, rule.UniqueRecipientsCount, rule.ClickCount
            };
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    // Callbacks are taken on WCF's own threads: xunit's synchronization context, busy with the
    // tests that wait for replies, would hold them up.
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public sealed class NotificationLog : ITransportRulesCallback
    {
        public readonly List<string> Received = new List<string>();

        public void NotifyUpdate(NotificationType notificationType, string siteId)
        {
            lock (Received) Received.Add(notificationType + ":" + siteId);
        }
    }

    // Mono's net.tcp listener is unreliable under load: these run alone, after the parallel tests.
    [CollectionDefinition("Configuration point service", DisableParallelization = true)]
    public class ConfigurationPointServiceCollection
    {
    }

    [Collection("Configuration point service")]
    public class ConfigurationPointServiceTests : IClassFixture<ConfigurationPointFixture>
    {
        private const string DefaultSite = "0000";
        private readonly ConfigurationPointFixture _cp;

        public ConfigurationPointServiceTests(ConfigurationPointFixture cp)
        {
            _cp = cp;
        }

        private static void Close(ITransportRulesService client)
        {
            client.Unsubscribe();
            // closing a duplex session channel waits forever under Mono; aborting ends it
            ((ICommunicationObject)client).Abort();
        }

        private XmlConfigStore NewSiteStore(string name)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_cp.DataFolder, name)).FullName;
            return new XmlConfigStore(Path.Combine(folder, "legacy.xml"), Path.Combine(folder, "site.xml"), Path.Combine(folder, "images"), true);
        }

        [Fact]
        public void Subscribe_AcceptsCurrentClientsAndRefusesOldOnes()
        {
            var client = _cp.Connect(subscribe: false);
            Assert.True(client.TestState());
            Assert.ThrowsAny<FaultException>(() => client.Subscribe(new ClientInfo { HostName = "old", ClientType = ClientType.Agent, Version = new Version(2, 9) }));
            Assert.True(client.Subscribe(new ClientInfo { HostName = "agent", ClientType = ClientType.Agent, Version = new Version(3, 1, 0, 0) }));
            Assert.Equal(new[] { DefaultSite }, client.GetSites().Select(s => s.Id));
            Assert.True(client.Unsubscribe());
            Close(client);
        }

        [Fact]
        public void SiteAndGlobalConfiguration_AreReadAndWritten()
        {
            var notifications = new NotificationLog();
            var watcher = _cp.Connect(notifications, hostName: "watcher"); // one subscriber per host and client type
            var client = _cp.Connect();

            var site = client.GetSiteConfig(false, false, false, DefaultSite);
            Assert.Equal(DirectoryType.None, site.DirectoryConfig.Mode); // no domain here: workgroup mode
            site.ExcludedRecipients.Add(new ExcludedAddress { EmailAddress = "out@partner.example", IsExcluded = true, History = new List<ItemHistory>() });
            client.SetSiteConfig(site, DefaultSite);
            Assert.Equal("out@partner.example", client.GetSiteConfig(false, false, false, DefaultSite).ExcludedRecipients.Single().EmailAddress);
            for (var i = 0; i < 50 && !notifications.Received.Contains("ConfigurationChange:" + DefaultSite); i++) System.Threading.Thread.Sleep(100);
            Assert.Contains("ConfigurationChange:" + DefaultSite, notifications.Received);

            var global = client.GetGlobalConfig(false);
            global.Analytics.DaysBack = 3;
            client.SetGlobalConfig(global);
            Assert.Equal(3, client.GetGlobalConfig(false).Analytics.DaysBack);

            // the licence allows no active site besides the default one
            global.Sites.Add(new Site { Id = "0001", Name = "Partners", Status = SiteStatus.Enrich });
            Assert.ThrowsAny<FaultException>(() => client.SetGlobalConfig(global));
            Assert.Equal(new[] { DefaultSite }, client.GetSites().Select(s => s.Id));
            Close(client);
            Close(watcher);
        }

        [Fact]
        public void Rules_AreRefusedByTheServiceWithoutLicence_AndKeptByTheSiteStore()
        {
            var client = _cp.Connect();
            client.CreateRule(new Rule { Name = "Summer", RuleType = RuleType.BannerRule }, DefaultSite);
            Assert.Empty(client.GetRules(DefaultSite));
            Close(client);

            var store = NewSiteStore("rules");
            store.AddRule(new Rule { Name = "A", RuleType = RuleType.BannerRule, Enabled = true });
            store.AddRule(new Rule { Name = "B", RuleType = RuleType.BannerRule, Enabled = true });
            Assert.Throws<System.Data.InvalidConstraintException>(() => store.AddRule(new Rule { Name = "A", RuleType = RuleType.BannerRule }));
            var a = store.GetRules().First();
            var b = store.GetRules().Last();
            Assert.Equal(new[] { 1, 2 }, store.GetRules().Select(r => r.Priority));

            store.ChangeRulesPriority(new[] { b.RuleId }, false);
            store.ChangeRulesState(new[] { a.RuleId }, false);
            var renamed = store.GetRule(a.RuleId);
            renamed.Name = "A2";
            store.UpdateRules(new[] { renamed });

            var reloaded = NewSiteStore("rules");
            Assert.Equal(new[] { "B", "A2" }, reloaded.GetRules().Select(r => r.Name));
            Assert.False(reloaded.GetRule(a.RuleId).Enabled);
            reloaded.RemoveRules(new[] { b.RuleId });
            Assert.Equal(new[] { "A2" }, reloaded.GetRules().Select(r => r.Name));
        }

        [Fact]
        public void BannerImages_AreStoredInsideTheImagesFolderOnly()
        {
            var client = _cp.Connect();
            var upload = new RemoteFileInfo { SiteId = DefaultSite, Parameters = new RemoteFileParameters { FileName = "refused.png", Length = 3 }, FileByteStream = new MemoryStream(new byte[] { 1, 2, 3 }) };
            Assert.Null(client.UploadFile(upload).ErrorMessage);
            Assert.False(File.Exists(Path.Combine(_cp.DataFolder, "Northwind Labs", "XtraBanner-" + DefaultSite, "images", "refused.png")));
            Close(client);

            var store = NewSiteStore("images");
            store.PutImage("banner.png", new MemoryStream(new byte[] { 137, 80, 78, 71 }));
            using (var image = store.GetImage("banner.png"))
                Assert.Equal(4, image.Length);
            Assert.Throws<FileNotFoundException>(() => store.GetImage("missing.png"));
            Assert.Throws<ArgumentException>(() => store.PutImage("../outside.png", new MemoryStream(new byte[1])));
            Assert.Throws<FileNotFoundException>(() => store.GetImage("../site.xml"));
        }

        [Fact]
        public void Stats_AreCountedPerDayAndReadPerCampaignAndRule()
        {
            var client = _cp.Connect();
            var campaignId = Guid.NewGuid();
            client.SaveStats("agent1", new[] { new MessageRecord { SiteId = DefaultSite, Sender = "a@x.example", Recipient = "b@y.example", CampaignId = campaignId, TimeStamp = DateTime.Now } });
            Assert.Empty(client.GetCampaignStatsWithClicks(new[] { campaignId }, DefaultSite)); // refused without licence
            Assert.Empty(client.GetRuleStatsWithClicks(DefaultSite));
            Close(client);

            // total, unique and clicks for the campaign, then for the rule holding it
            // (a site of its own)
            Assert.Equal(new[] { 3, 2, 5, 1, 3, 2, 5 }, _cp.Host.SaveAndReadStats("0099", Guid.NewGuid(), Guid.NewGuid()));
        }

        [Fact]
        public void Security_IsSetAndCurrentPermissionsFollowTheCaller()
        {
            var client = _cp.Connect();
            var site = client.GetSiteConfig(false, true, false, DefaultSite).Security;
            site.Groups.Add(new SiteSecurityGroup("Editors") { Members = { new SecurityMember(MemberType.Group, "editors", "Editors") }, Permissions = { SitePermission.AddRule } });
            client.SetSiteSecurity(site, DefaultSite);
            Assert.Contains("Editors", client.GetSiteConfig(false, true, false, DefaultSite).Security.Groups.Select(g => g.Name));

            var global = client.GetGlobalConfig(true).Security;
            global.RequireAgentsAuth = true;
            client.SetGlobalSecurity(global);
            Assert.True(client.GetGlobalConfig(true).Security.RequireAgentsAuth);

            // Mono's TCP transport carries no Windows identity: the caller is anonymous, in no group
            Assert.Empty(client.GetCurrentUserPermissions(DefaultSite));
            Assert.Empty(client.GetCurrentUserGlobalPermissions());
            Close(client);
        }

        [Fact]
        public void DirectorySearch_FindsThisComputersAccountsInWorkgroupMode()
        {
            var client = _cp.Connect();
            var found = client.GetObjectSearchResultsV2(UniqueIdFormat.LoginName, null, "root", 10, "", true, "");
            var root = Assert.Single(found, r => r.Id == "root");
            Assert.Equal(ObjectClasses.User, root.Type);
            Assert.Empty(client.GetObjectSearchResultsV2(UniqueIdFormat.LoginName, new[] { RecipientType.MailUniversalDistributionGroup }, "root", 10, "", true, ""));
            Close(client);
        }

        [Fact]
        public void AgentData_HoldsTheSitesWithoutRulesWhileUnlicensed()
        {
            var client = _cp.Connect();
            var siteData = client.GetAgentSiteData(DefaultSite);
            Assert.Equal(DefaultSite, siteData.SiteId);
            Assert.DoesNotContain(siteData.Rules, r => r.Name == "Summer");
            Assert.Contains(DefaultSite, client.GetAgentData().Sites.Select(s => s.Id));
            Close(client);
        }

        [Fact]
        public void Licence_TrialIsRefusedByTheMailboxCount_AndUnknownCodesChangeNothing()
        {
            var client = _cp.Connect();
            Assert.False(client.IsLicenseValidated("Base"));
            var mailboxes = client.GetLicenseInfo("Base").LicenseUnits.Single(u => u.Name == "MBX");
            Assert.Equal(0, mailboxes.QuantityLicensed);
            Assert.False(mailboxes.IsValid);
            Assert.Equal(new[] { "Abroad", "Base", "Signatures" }, client.GetAllLicensesInfo().Keys.OrderBy(k => k));
            Assert.False(string.IsNullOrEmpty(client.GetMachineCode()));
            Assert.Equal(LicenseInfo.Status.SignatureInvalid, client.ReplaceLicenseV2("bm90IGEgbGljZW5jZQ==").LicenseStatusCode);
            Assert.False(client.IsLicenseValidated("Base"));
            Close(client);
        }

        [Fact]
        public void UnknownSiteId_FaultsTheCallOnly()
        {
            var client = _cp.Connect();
            Assert.ThrowsAny<FaultException>(() => client.GetSiteConfig(false, false, true, "no-such-site"));
            Assert.True(client.TestState());
            Close(client);
        }

        [Fact]
        public void Rules_MovePastRulesOfAnotherType()
        {
            var store = NewSiteStore("rule-types");
            store.AddRule(new Rule { Name = "A", RuleType = RuleType.BannerRule });
            store.AddRule(new Rule { Name = "S", RuleType = RuleType.SignatureRule });
            store.AddRule(new Rule { Name = "B", RuleType = RuleType.BannerRule });
            var a = store.GetRules().Single(r => r.Name == "A");

            store.ChangeRulesPriority(new[] { a.RuleId }, true);

            Assert.Equal(new[] { "B", "A" }, store.GetRules().Where(r => r.RuleType == RuleType.BannerRule).Select(r => r.Name));
        }

        [Fact]
        public void Rules_AddedToTheSiteStore_KeepTheirId()
        {
            var store = NewSiteStore("rule-ids");
            var rule = new Rule { Name = "Autumn", RuleType = RuleType.BannerRule };
            store.AddRule(rule);

            Assert.Equal("Autumn", store.GetRule(rule.RuleId)?.Name);
        }

        [Fact]
        public void SignatureServiceNotReached_GivesNoSignatures_AndIsTurnedOffAgain()
        {
            var client = _cp.Connect();
            var site = client.GetSiteConfig(false, false, false, DefaultSite);
            site.SignatureServiceConfig.SignatureServiceEnabled = true;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            site.SignatureServiceConfig.SignatureServiceEndpoint.UnifiedSignatureServicePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop(); // nothing listens there
            client.SetSiteConfig(site, DefaultSite);
            client.FetchDataSourceContents(DefaultSite);

            Assert.Empty(client.GetEmailSignaturesForSite(DefaultSite));

            site.SignatureServiceConfig.SignatureServiceEnabled = false;
            client.SetSiteConfig(site, DefaultSite); // disposes the client that never connected
            Close(client);
        }

        [Fact]
        public void Stats_AreSavedByAnotherStoreOfAnAlreadyMigratedSite()
        {
            // the service made the default site's store first, so this one skips the migration
            Assert.Equal(new[] { 3, 2, 5, 1, 3, 2, 5 }, _cp.Host.SaveAndReadStats(DefaultSite, Guid.NewGuid(), Guid.NewGuid()));
        }
    }
}
