using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App;
using Microsoft.ManagementConsole;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Security;
using LordeTro.XtraBanner.MMC.Forms;
using LordeTro.XtraBanner.MMC.MMC;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.ViewModels;
using Xunit;
using Action = System.Action;
using View = Microsoft.ManagementConsole.View;

namespace XtraBanner.Tests
{
    /// <summary>
    /// WinForms needs an X display under Mono: the tests use $DISPLAY, and without one start Xvfb
    /// on a free display for the run. It is never stopped while the run lives (libX11 ends a
    /// process whose display goes away: "Fatal IO error"), nor given -terminate (System.Drawing
    /// connects and leaves before WinForms does): a watcher ends it once the test process is gone.
    /// </summary>
    public sealed class DisplayFixture
    {
        public DisplayFixture()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            var number = Enumerable.Range(120, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n) && !File.Exists("/tmp/.X" + n + "-lock"));
            var watch = string.Format("Xvfb :{0} -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 & x=$!; while kill -0 {1} 2>/dev/null; do sleep 1; done; kill $x",
                number, Process.GetCurrentProcess().Id);
            Process.Start(new ProcessStartInfo("bash", "-c \"" + watch + "\"") { UseShellExecute = false });
            for (var i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + number); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + number);
        }
    }

    // Like the service tests, these run alone after the parallel tests: Mono's net.tcp listener
    // is unreliable under load.
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection : ICollectionFixture<DisplayFixture>
    {
    }

    /// <summary>
    /// The console's side of the snap-in, as stubs/mmc plays it: one STA thread for the windows,
    /// the handlers MMC calls (expand, actions, form views) and a user answering dialogs.
    /// </summary>
    internal static class SnapInConsole
    {
        private static readonly BlockingCollection<Action> Work = StartUiThread();

        /// <summary>What a dialog's handler threw: the snap-in may swallow it, the test may not.</summary>
        private static Exception _dialogFailure;

        public static void Run(Action body)
        {
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    // A dialog nobody answers would hold the thread: after a minute every open
                    // form is closed, so the test ends on its assertions.
                    var watchdog = new System.Windows.Forms.Timer { Interval = 60000 };
                    watchdog.Tick += (s, e) =>
                    {
                        watchdog.Stop();
                        foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
                    };
                    watchdog.Start();
                    _dialogFailure = null;
                    try { body(); }
                    catch (Exception ex) { failure = ex; }
                    finally
                    {
                        watchdog.Dispose();
                        failure = _dialogFailure ?? failure;
                        done.Set();
                    }
                });
                Assert.True(done.Wait(TimeSpan.FromSeconds(90)), "The console did not finish in time.");
            }
            if (failure != null)
                throw new Exception("Console thread failed: " + failure.Message, failure);
        }

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        /// <summary>Acts on the first visible form that matches once it is on screen.</summary>
        public static void When(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                timer.Stop();
                timer.Dispose();
                try
                {
                    act(form);
                }
                catch (Exception ex)
                {
                    _dialogFailure = _dialogFailure ?? ex;
                    form.Close();
                }
            };
            timer.Start();
        }

        /// <summary>A message box of the console (Mono's MessageBox form), by its caption.</summary>
        public static Func<Form, bool> MessageBoxCaptioned(string caption)
        {
            return f => f.GetType().Name == "MessageBoxForm" && f.Text == caption;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static Button Button(Control parent, string name)
        {
            return Find<Button>(parent, name);
        }

        public static void Expand(ScopeNode node)
        {
            Call(typeof(ScopeNode), node, "DoExpand", New<AsyncStatus>());
        }

        public static void Action(ScopeNode node, string tag)
        {
            Call(typeof(ScopeNode), node, "DoSyncAction", new SyncAction(tag, tag, 0, tag), New<SyncStatus>());
        }

        /// <summary>Makes the node's form view the way the console does when the node is selected.</summary>
        public static FormView ShowFormView(ScopeNode node)
        {
            var description = (FormViewDescription)node.ViewDescriptions[node.ViewDescriptions.DefaultIndex];
            var view = (FormView)Activator.CreateInstance(description.ViewType, true);
            typeof(View).GetProperty("ScopeNode").SetValue(view, node);
            var control = (Control)Activator.CreateInstance(description.ControlType, true);
            typeof(FormView).GetProperty("Control").SetValue(view, control);
            ((IFormViewControl)control).Initialize(view);
            Call(typeof(View), view, "DoInitialize", New<AsyncStatus>());
            return view;
        }

        private static T New<T>()
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        private static void Call(Type type, object target, string method, params object[] args)
        {
            try
            {
                type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }

    /// <summary>
    /// The admin snap-in (025) against the configuration point service (024, hosted as 023 hosts
    /// it): the jobs whose own code reads no hidden table. The licence stand-in refuses every
    /// licence, so the service lists no rules and stores no images.
    /// </summary>
    [Collection("WinForms")]
    public class AdminSnapInTests : IClassFixture<ConfigurationPointFixture>
    {
        private const string DefaultSite = "0000";

        public AdminSnapInTests(ConfigurationPointFixture cp)
        {
            BannerTransportHelper.EndPointAddress = cp.Address;
        }

        private static LicenseScopeNode ExpandedRoot()
        {
            var snapIn = new LordeTroBannerSnapIn();
            var root = (LicenseScopeNode)snapIn.RootNode;
            SnapInConsole.Expand(root);
            return root;
        }

        [Fact]
        public void Connect_ShowsTheSitesUnderTheRoot()
        {
            SnapInConsole.Run(() =>
            {
                var root = ExpandedRoot();

                Assert.Equal("XtraBanner (localhost)", root.DisplayName);
                // one node per site of the global configuration (another test adds a site)
                Assert.Equal(((System.Collections.Generic.List<Site>)ConfigurationPointProxy.ClientProxy.GetSites()).Select(s => "Site " + s.Name),
                    root.Children.Select(n => n.DisplayName));
                var site = root.Children.First(n => n.LanguageIndependentName == DefaultSite);
                Assert.Equal("Site Default", site.DisplayName);
                Assert.Equal(typeof(CampaignInfoFormView), site.ViewDescriptions[0].ViewType);
                Assert.Equal(new[] { "BannerRule", "SignatureRule" }, site.Children.Select(n => n.DisplayName));
                // the rule list view (RulesSelectionFormView) is out of the build: the rule nodes have no view
                Assert.All(site.Children, n => Assert.Equal(0, n.ViewDescriptions.Count));
                // Mono's net.tcp carries no Windows identity: the console gets no global
                // permission, so the root offers Connect alone
                Assert.Equal(new[] { ActionTags.Connect + "..." },
                    root.ActionsPaneItems.OfType<SyncAction>().Select(a => a.DisplayName));
            });
        }

        [Fact]
        public void SiteSummary_WarnsWhenTheServiceListsNoRules()
        {
            SnapInConsole.Run(() =>
            {
                var site = ExpandedRoot().Children.First(n => n.LanguageIndependentName == DefaultSite);
                var warned = false;
                SnapInConsole.When(SnapInConsole.MessageBoxCaptioned("XtraBanner"), box => { warned = true; box.Close(); });

                var view = SnapInConsole.ShowFormView(site);

                Assert.True(warned);
                var list = ((CampaignInfoFormControl)view.Control).CampaignList;
                Assert.Equal(new[] { "Rule type", "Rules", "Enabled", "Campaigns" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                Assert.Empty(list.Items);
            });
        }

        [Fact]
        public void GeneralSettings_OpensTheSitesReadOnlyWithoutTheGlobalPermission()
        {
            SnapInConsole.Run(() =>
            {
                var root = ExpandedRoot();
                var shown = false;
                SnapInConsole.When(f => f is SiteSettingsForm, settings =>
                {
                    shown = true;
                    var grid = SnapInConsole.Find<DataGridView>(settings, "_siteDataGridView");
                    Assert.Equal(DefaultSite, grid.Rows[0].Cells["_siteIdColumn0"].Value);
                    Assert.Equal(true, grid.Rows[0].Cells["_isMainColumn0"].Value);
                    // the console holds no global permission (Mono's net.tcp carries no identity)
                    Assert.False(SnapInConsole.Button(settings, "_addButton").Enabled);
                    Assert.False(SnapInConsole.Button(settings, "_okButton").Enabled);
                    settings.Close();
                });

                SnapInConsole.Action(root, ActionTags.GeneralSettings);

                Assert.True(shown);
            });
        }

        [Fact]
        public void GeneralSettings_KeepsActiveSitesWithinTheLicensedSites()
        {
            SnapInConsole.Run(() =>
            {
                ExpandedRoot();
                var proxy = ConfigurationPointProxy.ClientProxy;
                var licensedSites = proxy.GetLicenseInfo("Base").LicenseUnits.Single(u => u.Name == "SITE").QuantityLicensed;
                var settings = new SiteSettingsForm((GlobalConfig)proxy.GetGlobalConfig(true), licensedSites, false);
                SnapInConsole.When(f => f == settings, form =>
                {
                    SnapInConsole.When(f => f is SiteEditForm, edit =>
                    {
                        SnapInConsole.Find<TextBox>(edit, "_idTextBox").Text = "p 01";
                        SnapInConsole.Find<TextBox>(edit, "_nameTextBox").Text = "Partners";
                        SnapInConsole.Find<TextBox>(edit, "_domainsTextBox").Text = "partner.example\r\n*.lordetro.example";
                        SnapInConsole.Button(edit, "_okButton").PerformClick();
                    });
                    SnapInConsole.Button(form, "_addButton").PerformClick();

                    // a second active (enriched) site is more than the licence allows
                    SnapInConsole.Button(form, "_okButton").PerformClick();
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.True(SnapInConsole.Find<PictureBox>(form, "_siteUnloadedImage").Visible);

                    var grid = SnapInConsole.Find<DataGridView>(form, "_siteDataGridView");
                    grid.ClearSelection();
                    grid.Rows[1].Selected = true;
                    SnapInConsole.When(f => f is SiteEditForm, edit =>
                    {
                        SnapInConsole.Find<ComboBox>(edit, "_statusComboBox").SelectedItem = SiteStatus.Ignore;
                        SnapInConsole.Button(edit, "_okButton").PerformClick();
                    });
                    SnapInConsole.Button(form, "_modifyButton").PerformClick();

                    SnapInConsole.When(SnapInConsole.MessageBoxCaptioned("XtraBanner"), box => box.Close());
                    SnapInConsole.Button(form, "_okButton").PerformClick();
                });

                Assert.Equal(DialogResult.OK, settings.ShowDialog());
                Assert.Equal(string.Empty, proxy.SetGlobalConfig(settings.ConfigData));

                var partners = ((System.Collections.Generic.List<Site>)proxy.GetSites()).Single(s => s.Id == "P01");
                Assert.Equal("Partners", partners.Name);
                Assert.Equal(SiteStatus.Ignore, partners.Status);
                Assert.Equal(new[] { "partner.example", "lordetro.example" }, partners.SenderDomains.Select(d => d.Fqdn));
                Assert.True(partners.SenderDomains[1].IncludeSubDomains);
            });
        }

        [Fact]
        public void Licensing_AsksTheConfigurationPoint_WhichRefusesTheLicence()
        {
            SnapInConsole.Run(() =>
            {
                ExpandedRoot();
                var manager = new LicenseManager();

                Assert.False(manager.ValidateLicense("Base"));
                Assert.Contains(manager.GetLicensedUnits("Base"), unit => unit.Name == "SITE");
            });
        }

        [Fact]
        public void SiteSecurity_KeepsPermissionsThatOthersNeed()
        {
            SnapInConsole.Run(() =>
            {
                var config = new SiteSecurityConfiguration(true);
                var viewers = config.Groups.Single(g => g.Name == "Campaign Viewers");
                using (var form = new SiteSecurityEditorForm(config, DefaultSite, false))
                {
                    form.Show();
                    var groups = SnapInConsole.Find<DataGridView>(form, "dgvGroups");
                    var permissions = SnapInConsole.Find<CheckedListBox>(form, "clbPermissions");
                    Action<SitePermission, bool> tick = (permission, on) => permissions.SetItemChecked(
                        permissions.Items.Cast<SitePermissionViewModel>().ToList().FindIndex(p => p.Permission == permission), on);

                    groups.ClearSelection();
                    groups.Rows[config.Groups.IndexOf(viewers)].Selected = true;
                    Assert.Equal(Enum.GetValues(typeof(SitePermission)).Length, permissions.Items.Count);

                    // modifying the site configuration needs both rule lists and the configuration shown
                    tick(SitePermission.ModifySiteConfig, true);
                    Assert.Subset(viewers.Permissions.ToHashSet(), new[] { SitePermission.ShowRulesList, SitePermission.ShowSignatureRules, SitePermission.ShowSiteConfig, SitePermission.ModifySiteConfig }.ToHashSet());

                    // without the rule list nothing that needs it stays; Connect can't be taken away
                    tick(SitePermission.ShowRulesList, false);
                    tick(SitePermission.Connect, false);
                    Assert.Equal(new[] { SitePermission.Connect, SitePermission.ShowSignatureRules }, viewers.Permissions.OrderBy(p => p).ToArray());

                    SnapInConsole.Button(form, "cmdAddGroup").PerformClick();
                    Assert.Equal("New Group", config.Groups.Last().Name);
                }
            });
        }

        [Fact]
        public void BannerEditor_ChecksAndReturnsATextBanner()
        {
            SnapInConsole.Run(() =>
            {
                string[] errors = null;
                SnapInConsole.When(f => f is BannerEditorForm, form =>
                {
                    SnapInConsole.Find<RadioButton>(form, "optText").Checked = true;
                    SnapInConsole.Find<TextBox>(form, "txtTextUrl").Text = "www.lordetro.example/offer";

                    // the top line is required
                    SnapInConsole.When(SnapInConsole.MessageBoxCaptioned("Error"), box => { errors = new[] { box.Text }; box.Close(); });
                    SnapInConsole.Button(form, "btnOK").PerformClick();
                    Assert.True(SnapInConsole.Find<PictureBox>(form, "picTopError").Visible);

                    SnapInConsole.Find<TextBox>(form, "txtTop").Text = "Summer sale";
                    SnapInConsole.Find<TextBox>(form, "txtBottom").Text = "All week";
                    SnapInConsole.Button(form, "btnOK").PerformClick();
                });

                var banner = Assert.IsType<TextBanner>(BannerEditorForm.ShowBannerDialog(null, AbsolutePosition.BottomCenter, false, null, DefaultSite, false));

                Assert.NotNull(errors);
                Assert.Equal(AbsolutePosition.BottomCenter, banner.AbsolutePosition);
                Assert.Equal("Summer sale", banner.Title);
                Assert.Equal("All week", banner.Line1);
                Assert.Equal("http://www.lordetro.example/offer", banner.Link);
            });
        }

        [Fact]
        public void BannerEditor_UploadsTheChosenImageThroughTheSnapIn()
        {
            // Mono's file dialog opens in the folder it remembers from an earlier run ($HOME/.mono/mwf_config)
            // and, when that is gone, on the desktop, which a desktop user has but this machine may lack.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            var image = Path.Combine(Path.GetTempPath(), "xb-banner-" + Guid.NewGuid().ToString("N") + ".png");
            new System.Drawing.Bitmap(120, 60).Save(image, System.Drawing.Imaging.ImageFormat.Png);
            try
            {
                SnapInConsole.Run(() =>
                {
                    ExpandedRoot();
                    SnapInConsole.When(f => f is BannerEditorForm, form =>
                    {
                        // the file dialog: type the file's path and open it
                        SnapInConsole.When(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", dialog =>
                        {
                            dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = image;
                            dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                        });
                        SnapInConsole.Button(form, "btnBrowse").PerformClick();
                        Assert.Equal(image, SnapInConsole.Find<Label>(form, "lblImagePath").Text);

                        SnapInConsole.Button(form, "btnOK").PerformClick();
                    });

                    var banner = Assert.IsType<ImageBanner>(BannerEditorForm.ShowBannerDialog(null, AbsolutePosition.SideRight, false, null, DefaultSite, false));

                    Assert.Equal(Path.GetFileName(image), banner.FileName);
                    Assert.Equal(image, banner.FileLocation);
                    Assert.Equal(AbsolutePosition.SideRight, banner.AbsolutePosition);
                });
            }
            finally
            {
                File.Delete(image);
            }
        }

        [Fact]
        public void SiteSummary_ShowsTheErrorWhenTheServiceIsUnreachable()
        {
            SnapInConsole.Run(() =>
            {
                var site = ExpandedRoot().Children.First(n => n.LanguageIndependentName == DefaultSite);
                System.Windows.Forms.Timer answerer = null;
                using (var other = new ConfigurationPointFixture())
                {
                    try
                    {
                        // the console's configuration point stops after the sites were listed
                        Assert.Null(ConfigurationPointProxy.OpenTransportRulesService(other.Address, null, null));
                        other.Host.Close();
                        var shown = new System.Collections.Generic.List<string>();
                        answerer = new System.Windows.Forms.Timer { Interval = 100 };
                        answerer.Tick += (s, e) =>
                        {
                            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && SnapInConsole.MessageBoxCaptioned("XtraBanner")(f)).ToList())
                            {
                                shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                                box.Close();
                            }
                        };
                        answerer.Start();

                        // the call times out, and when the view is shown again the next one fails on the dead
                        // connection: each time the console says that no rules could be loaded
                        var view = SnapInConsole.ShowFormView(site);
                        typeof(View).GetMethod("DoShow", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, null);

                        Assert.Equal(Enumerable.Repeat("No rules could be loaded from the configuration point.", 2), shown);
                        Assert.Empty(((CampaignInfoFormControl)view.Control).CampaignList.Items);
                    }
                    finally
                    {
                        answerer?.Dispose();
                        ConfigurationPointProxy.OpenTransportRulesService(BannerTransportHelper.EndPointAddress, null, null);
                    }
                }
            });
        }

        [Fact]
        public void DataRefresh_FailsWhenTheServiceTimesOut()
        {
            using (var other = new ConfigurationPointFixture())
            {
                try
                {
                    Assert.Null(ConfigurationPointProxy.OpenTransportRulesService(other.Address, null, null));
                    other.Host.Close();

                    // the refresh call times out: the console is told, not shown a finished refresh
                    Assert.Throws<TimeoutException>(() => ConfigurationPointProxy.ClientProxy.ForceOneSignDataRefresh(DefaultSite));
                }
                finally
                {
                    ConfigurationPointProxy.OpenTransportRulesService(BannerTransportHelper.EndPointAddress, null, null);
                }
            }
        }

        [Fact]
        public void Connect_ExpandsAgainAfterAMalformedAddress()
        {
            var address = BannerTransportHelper.EndPointAddress;
            SnapInConsole.Run(() =>
            {
                try
                {
                    // a host name typed with a space: the address can't be made
                    BannerTransportHelper.EndPointAddress = string.Format(BannerTransportHelper.EndPointAddressFormat, "net.tcp", "local host", 8523);
                    Assert.Empty(ExpandedRoot().Children);
                }
                finally
                {
                    BannerTransportHelper.EndPointAddress = address;
                }

                Assert.Contains(ExpandedRoot().Children, n => n.LanguageIndependentName == DefaultSite);
            });
        }
    }
}
