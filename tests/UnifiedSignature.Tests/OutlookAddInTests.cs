using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using LordeTro.Forms.Forms;
using LordeTro.UnifiedSignature.OutlookAddIn;
using LordeTro.UnifiedSignature.OutlookAddIn.Client;
using Xunit;

namespace UnifiedSignature.Tests
{
    /// <summary>
    /// Outlook, as the add-in (014) meets it: an explorer window, the host application object, the
    /// add-in's events and ribbon callbacks through the Add-in Express stand-in, and the user
    /// working the dialogs the add-in opens.
    /// </summary>
    public sealed class OutlookAddInDriver : OfficeClientDriver
    {
        private Form _explorer;
        private OutlookAddInClient _module;

        /// <summary>Outlook starts: the add-in is connected, its ribbon loaded, start-up completes.</summary>
        public void Start() => OnUi(() =>
        {
            _explorer = new Form { Text = "Inbox - " + Environment.UserName + " - Outlook" };
            _explorer.Show();
            _module = new OutlookAddInClient();
            _module.OnConnection(new OutlookApplication(_explorer));
            _module.OnStartupComplete();
            return true;
        });

        public void Shutdown() => OnUi(() =>
        {
            _module.OnBeginShutdown();
            _module.OnDisconnection();
            _module.Dispose();
            _explorer.Close();
            return true;
        });

        /// <summary>The value shown beside a ribbon label (the label after it in its box).</summary>
        public string Value(string labelCaption) => OnUi(() => Components<ADXRibbonBox>()
            .Select(box => box.Controls.OfType<ADXRibbonLabel>().ToList())
            .Single(labels => labels[0].Caption == labelCaption)[1].Caption);

        public string[] DropDownItems() => OnUi(() => Components<ADXRibbonDropDown>().Single().Items.Select(i => i.Caption).ToArray());

        public int DropDownSelectedIndex() => OnUi(() => Components<ADXRibbonDropDown>().Single().SelectedItemIndex);

        /// <summary>Chooses the drop-down's item at the position, as Outlook's ribbon reports it.</summary>
        public void Choose(int index) => OnUi(() =>
        {
            var dropDown = Components<ADXRibbonDropDown>().Single();
            _module.OnRibbonDropDownAction(dropDown, dropDown.Items[index].Id, index);
            return true;
        });

        public bool IsEnabled(string caption) => OnUi(() => Button(caption).Enabled);

        public bool HasButton(string caption) => OnUi(() => Components<ADXRibbonButton>().Any(b => b.Caption == caption));

        public void Click(string caption) => OnUi(() =>
        {
            _module.OnRibbonButtonAction(Button(caption), false);
            return true;
        });

        /// <summary>Clicks Preview and reads the preview window: its title, its text and whether it says why it shows HTML.</summary>
        public string[] Preview() => OnUi(() =>
        {
            string[] seen = null;
            When<FrmPreview>(preview =>
            {
                seen = new[] { preview.Text, Find<TextBox>(preview, "textBoxHtml").Text, Find<Label>(preview, "labelNoBrowserEngine").Visible.ToString() };
                preview.Close();
            });
            _module.OnRibbonButtonAction(Button("Preview"), false);
            return seen;
        });

        /// <summary>Clicks User Details, types the value into the placeholder's box and presses OK; true when the dialog took it.</summary>
        public bool EditUserDetails(string placeholder, string value) => OnUi(() =>
        {
            var accepted = false;
            When<FrmUserDetails>(dialog =>
            {
                dialog.Controls.OfType<TextBox>().Single(t => (string)t.Tag == placeholder).Text = value;
                Find<Button>(dialog, "buttonOk").PerformClick();
                accepted = dialog.DialogResult == DialogResult.OK;
                if (!accepted)
                    Find<Button>(dialog, "buttonCancel").PerformClick();
            });
            _module.OnRibbonButtonAction(Button("User Details"), false);
            return accepted;
        });

        public string About() => OnUi(() =>
        {
            string title = null;
            When<AboutForm>(about =>
            {
                title = about.Text;
                about.Close();
            });
            _module.OnRibbonButtonAction(Button("About"), false);
            return title;
        });

        /// <summary>Outlook's options add the module's page (PageType) under its title (PageTitle).</summary>
        public string[] OptionsPage() => OnUi(() =>
        {
            var page = (ADXOlPropertyPage)Activator.CreateInstance(_module.GetType().Assembly.GetType(_module.PageType, true));
            using (var options = new Form { Text = "Options" })
            {
                var tab = new TabPage(_module.PageTitle);
                tab.Controls.Add(page);
                var tabs = new TabControl { Dock = DockStyle.Fill };
                tabs.TabPages.Add(tab);
                options.Controls.Add(tabs);
                options.Show();
                return new[] { tab.Text, Find<Label>(page, "labelProductNameVersion").Text, (Find<PictureBox>(page, "pictureBoxBanner").Image != null).ToString() };
            }
        });

        private ADXRibbonButton Button(string caption) => Components<ADXRibbonButton>().Single(b => b.Caption == caption);

        private System.Collections.Generic.IEnumerable<T> Components<T>() => _module.GetContainer().Components.OfType<T>();

        /// <summary>Outlook's Application object: its active window is the explorer.</summary>
        private sealed class OutlookApplication : Microsoft.Office.Interop.Outlook._Application
        {
            private readonly Form _explorer;

            public OutlookApplication(Form explorer)
            {
                _explorer = explorer;
            }

            public object ActiveWindow() => new Explorer { Caption = _explorer.Text };
        }

        public sealed class Explorer
        {
            public string Caption { get; set; }
        }
    }

    /// <summary>
    /// The service, with Sales Team published for the Sales group (which the user is not in) and
    /// All Staff for everyone, and Outlook started with the add-in in its own AppDomain.
    /// </summary>
    public sealed class OutlookAddInFixture : IDisposable
    {
        public readonly OfficeClientServiceFixture Service = new OfficeClientServiceFixture();
        public readonly OfficeClientDomain<OutlookAddInDriver> Outlook = new OfficeClientDomain<OutlookAddInDriver>();

        public OutlookAddInFixture()
        {
            try
            {
                Service.StoreSignature("Sales Team", true, "Sales");
                Service.StoreSignature("All Staff", true);
                Outlook.Driver.Start();
            }
            catch
            {
                Outlook.Dispose();
                Service.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Outlook.Driver.Shutdown();
            Outlook.Dispose();
            Service.Dispose();
        }
    }

    [Collection("UnifiedSignatureClient")]
    public class OutlookAddInTests : IClassFixture<OutlookAddInFixture>
    {
        private const string ProductName = "U-BTech's Unified Signature Service Microsoft Outlook Add-In";
        private readonly OutlookAddInFixture _fixture;

        public OutlookAddInTests(OutlookAddInFixture fixture)
        {
            _fixture = fixture;
        }

        private OutlookAddInDriver Outlook => _fixture.Outlook.Driver;

        [Fact]
        public void StartupComplete_ConnectsAndFillsTheDropDownWithThePublishedSignatures()
        {
            Assert.Equal("Running and Connected.", Outlook.Value("Service Status:"));
            Assert.Equal(Environment.UserName, Outlook.Value("Logged In User:"));
            Assert.Equal(new[] { "Standard", "All Staff" }, Outlook.DropDownItems());
            Assert.Equal(0, Outlook.DropDownSelectedIndex());
            Assert.Equal("English (United States)", Outlook.Value("E-Mail Signature Language:"));
            Assert.True(Outlook.IsEnabled("Preview"));
        }

        [Fact]
        public void DropDownSelection_LabelsPreviewAndConfigureActOnTheSignatureListedThere()
        {
            Outlook.Choose(1);

            Assert.Equal("All Staff", Outlook.Value("E-Mail Signature to Configure:"));
            Assert.Equal("E-Mail Signature Preview: All Staff, English (United States)", Outlook.Preview()[0]);
            Outlook.Click("Configure");
            Assert.Single(Directory.GetFiles(_fixture.Service.SignaturesFolder, "All Staff*.htm"));
            Assert.Empty(Directory.GetFiles(_fixture.Service.SignaturesFolder, "Sales Team*"));

            Outlook.Click("UnConfigure");
            Outlook.Choose(0);
        }

        [Fact]
        public void Preview_ShowsTheSignatureBuiltForTheUser()
        {
            var preview = Outlook.Preview();

            Assert.Equal("E-Mail Signature Preview: Standard, English (United States)", preview[0]);
            Assert.Contains("<b>Robin Tester</b>", preview[1]);
            Assert.Contains(Environment.UserName + "@lordetro.local", preview[1]);
            // Mono's WebBrowser has no engine here: the window says so and shows the HTML.
            Assert.Equal("True", preview[2]);
        }

        [Fact]
        public void ConfigureAndUnconfigure_WriteAndRemoveTheSignatureOutlookReads()
        {
            if (Outlook.HasButton("UnConfigure"))
                Outlook.Click("UnConfigure");
            Assert.Empty(Directory.Exists(_fixture.Service.SignaturesFolder) ? Directory.GetFiles(_fixture.Service.SignaturesFolder, "Standard*") : new string[0]);

            Outlook.Click("Configure");

            Assert.Equal("True", Outlook.Value("E-Mail Signature Configured:"));
            Assert.True(Outlook.HasButton("UnConfigure"));
            var html = Directory.GetFiles(_fixture.Service.SignaturesFolder, "Standard*.htm").Single();
            Assert.Contains("<b>Robin Tester</b>", File.ReadAllText(html));
            Assert.Single(Directory.GetFiles(_fixture.Service.SignaturesFolder, "Standard*.rtf"));

            Outlook.Click("UnConfigure");

            Assert.Equal("False", Outlook.Value("E-Mail Signature Configured:"));
            Assert.True(Outlook.HasButton("Configure"));
            Assert.Empty(Directory.GetFiles(_fixture.Service.SignaturesFolder, "Standard*"));
        }

        [Fact]
        public void Reconnect_ConnectsAgainInTheBackground()
        {
            Outlook.Click("Reconnect");

            OfficeClientDriver.Eventually(() => Outlook.IsEnabled("Reconnect"), "the reconnection did not end");
            Assert.Equal("Running and Connected.", Outlook.Value("Service Status:"));
            Assert.Equal(new[] { "Standard", "All Staff" }, Outlook.DropDownItems());
        }

        [Fact]
        public void UserDetails_AreSavedAndUsedByTheNextPreview()
        {
            Assert.True(Outlook.EditUserDetails("title", "Head of Testing"));

            Assert.Contains("<b>Robin Tester</b><br>Head of Testing<br>", Outlook.Preview()[1]);
        }

        [Fact]
        public void UserDetails_ValueOfTheWrongTypeIsRefused()
        {
            // The title is a string without numbers.
            Assert.False(Outlook.EditUserDetails("title", "R2D2 Pilot"));

            Assert.DoesNotContain("R2D2", Outlook.Preview()[1]);
        }

        [Fact]
        public void About_ShowsTheAddIn()
        {
            Assert.Contains(ProductName, Outlook.About());
        }

        [Fact]
        public void OptionsPage_IsAddedUnderTheAddInsTitle()
        {
            var page = Outlook.OptionsPage();

            Assert.Equal(ProductName, page[0]);
            Assert.Equal(ProductName, page[1]);
            Assert.Equal("True", page[2]);
        }
    }
}
