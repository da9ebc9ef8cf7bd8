using System.Linq;
using System.Windows.Forms;
using App;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.MMC.Forms;
using Xunit;

namespace XtraBanner.Tests
{
    [Collection("WinForms")]
    public class DialogCheckTests
    {
        /// <summary>
        /// A failed check keeps the dialog open (under Mono a button's own DialogResult would close
        /// it before its handler runs); the user adds what is missing and OK saves.
        /// </summary>
        [Fact]
        public void GeneralSettings_OkWithNoSite_StaysOpenWithItsPrompt_ThenTheAddedSiteSaves()
        {
            SnapInConsole.Run(() =>
            {
                var settings = new SiteSettingsForm(new GlobalConfig(), 1, false);
                var prompted = false;
                SnapInConsole.When(f => f == settings, form =>
                {
                    SnapInConsole.Button(form, "_okButton").PerformClick();
                    // a moment later the dialog is still there, with its prompt
                    SnapInConsole.When(f => f == settings, open =>
                    {
                        prompted = SnapInConsole.Find<PictureBox>(open, "_siteUnloadedImage").Visible;
                        SnapInConsole.When(f => f is SiteEditForm, edit =>
                        {
                            SnapInConsole.Find<TextBox>(edit, "_idTextBox").Text = "HQ";
                            SnapInConsole.Find<TextBox>(edit, "_nameTextBox").Text = "Head office";
                            SnapInConsole.Find<CheckBox>(edit, "_defaultCheckBox").Checked = true;
                            SnapInConsole.Button(edit, "_okButton").PerformClick();
                        });
                        SnapInConsole.Button(open, "_addButton").PerformClick();
                        SnapInConsole.When(SnapInConsole.MessageBoxCaptioned("XtraBanner"), box => box.Close());
                        SnapInConsole.Button(open, "_okButton").PerformClick();
                    });
                });

                Assert.Equal(DialogResult.OK, settings.ShowDialog());
                Assert.True(prompted);
                Assert.Equal("Head office", settings.ConfigData.Sites.Single().Name);
            });
        }

        /// <summary>Delete, Yes: the selected site leaves the configuration, not only its row.</summary>
        [Fact]
        public void GeneralSettings_DeleteRemovesTheSelectedSite()
        {
            SnapInConsole.Run(() =>
            {
                var config = new GlobalConfig();
                foreach (var id in new[] { "HQ", "P01", "P02" }) config.Sites.Add(new Site { Id = id, Name = id });
                var settings = new SiteSettingsForm(config, 3, false);
                SnapInConsole.When(f => f == settings, form =>
                {
                    var grid = SnapInConsole.Find<DataGridView>(form, "_siteDataGridView");
                    grid.ClearSelection();
                    grid.Rows[1].Selected = true;
                    SnapInConsole.When(SnapInConsole.MessageBoxCaptioned("XtraBanner"),
                        box => box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "Yes").PerformClick());
                    SnapInConsole.Button(form, "_deleteButton").PerformClick();
                    form.Close();
                });

                settings.ShowDialog();
                Assert.Equal(new[] { "HQ", "P02" }, settings.ConfigData.Sites.Select(s => s.Id));
            });
        }
    }
}
