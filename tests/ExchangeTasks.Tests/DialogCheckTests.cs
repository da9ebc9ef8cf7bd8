using System.Windows.Forms;
using LordeTro.ExchangeTasks.Forms;
using Xunit;

namespace ExchangeTasks.Tests
{
    [Collection("WinForms")]
    public class DialogCheckTests
    {
        /// <summary>
        /// A failed check keeps the dialog open (under Mono a button's own DialogResult would close
        /// it before its handler runs); the user corrects the field and OK saves.
        /// </summary>
        [Fact]
        public void ConnectionDialog_OkWithTheNameEmpty_StaysOpenWithItsMarker_ThenValidInputSaves()
        {
            Ui.Run(() =>
            {
                using (var form = new ConnectionForm(false, new RecordingUi()))
                using (var user = new Timer { Interval = 200 })
                {
                    int clicks = 0;
                    bool marked = false;
                    user.Tick += (s, e) =>
                    {
                        if (!form.Visible) return;
                        if (clicks++ == 0)
                        {
                            Ui.Find<Button>(form, "buttonOK").PerformClick();
                            return;
                        }
                        user.Stop();
                        marked = Ui.Find<PictureBox>(form, "pictureBoxConnection").Visible;
                        Ui.Find<TextBox>(form, "textBoxConnectionName").Text = "Mailbox moves";
                        Ui.Find<TextBox>(form, "textBoxUserName").Text = "admin@contoso.local";
                        Ui.Find<TextBox>(form, "textBoxPassword").Text = "P@ssw0rd";
                        Ui.Find<Button>(form, "buttonOK").PerformClick();
                    };
                    user.Start();

                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                    Assert.True(marked);
                    Assert.Equal("Mailbox moves", form.GetSettings().Name);
                }
            });
        }
    }
}
