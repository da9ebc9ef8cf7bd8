using System;
using System.Windows.Forms;
using LordeTro.Mmc.Models;
using LordeTro.Shared.Infrastructure;
using Microsoft.ManagementConsole;
using Xunit;

namespace Shared.Tests
{
    [Collection("WinForms")]
    public class MmcTests
    {
        private sealed class TestSnapIn : SnapIn
        {
        }

        /// <summary>Answers the console's message box with the button and returns its caption.</summary>
        private static Func<string> Answer(string button)
        {
            string caption = null;
            Ui.When<Form>(f => Ui.Button(f, button) != null, box =>
            {
                caption = box.Text;
                Ui.Button(box, button).PerformClick();
            });
            return () => caption;
        }

        [Fact]
        public void MmcUserInteraction_GetYesNo_AsksThroughTheConsoleUnderTheProductTitle()
        {
            Ui.Run(() =>
            {
                var ui = new MmcUserInteraction(new TestSnapIn().Console, "Exchange Tasks", null);

                var caption = Answer("Yes");
                Assert.True(ui.GetYesNo(null, "Remove the mailbox?", EventSeverity.Warning));
                Assert.Equal("Exchange Tasks", caption());

                caption = Answer("No");
                Assert.False(ui.GetYesNo("Confirm", "Remove the mailbox?", EventSeverity.Information));
                Assert.Equal("Confirm", caption());
            });
        }

        [Fact]
        public void MmcUserInteraction_ShowException_ShowsItThroughThePropertySheetOnceSet()
        {
            Ui.Run(() =>
            {
                var ui = new MmcUserInteraction(new TestSnapIn().Console, "Exchange Tasks", "help.chm");
                ui.SetPropertySheet(new PropertySheet());

                var caption = Answer("OK");
                ui.ShowException("PropertySheetGeneral.OnApply", new InvalidOperationException("The mailbox is gone."), EventSeverity.Error);
                Assert.Equal("Exchange Tasks", caption());
            });
        }
    }
}
