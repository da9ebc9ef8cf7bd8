using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.ViewModels;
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
        /// <summary>
        /// An Office 365 user name of spaces only is refused like any other invalid address: the
        /// dialog stays open, and a valid address then saves.
        /// </summary>
        [Fact]
        public void ConnectionDialog_OkWithAnOnlineUserNameOfSpaces_StaysOpen_ThenValidInputSaves()
        {
            Ui.Run(() =>
            {
                using (var form = new ConnectionForm(false, new RecordingUi()))
                using (var user = new Timer { Interval = 200 })
                {
                    int clicks = 0;
                    Exception thrown = null;
                    user.Tick += (s, e) =>
                    {
                        if (!form.Visible) return;
                        if (clicks++ == 0)
                        {
                            Ui.Find<TextBox>(form, "textBoxConnectionName").Text = "Mailbox moves";
                            Ui.Find<TextBox>(form, "textBoxUserName").Text = "   ";
                            Ui.Find<TextBox>(form, "textBoxPassword").Text = "P@ssw0rd";
                            try
                            {
                                Ui.Find<Button>(form, "buttonOK").PerformClick();
                            }
                            catch (Exception ex)
                            {
                                thrown = ex;
                                user.Stop();
                                form.Close();
                            }
                            return;
                        }
                        user.Stop();
                        Ui.Find<TextBox>(form, "textBoxUserName").Text = "admin@contoso.local";
                        Ui.Find<Button>(form, "buttonOK").PerformClick();
                    };
                    user.Start();

                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                    Assert.Null(thrown);
                    Assert.Equal("admin@contoso.local", form.GetSettings().UserName);
                }
            });
        }

        /// <summary>
        /// OK with the inheritance left at its preselected All gives each added permission that
        /// inheritance.
        /// </summary>
        [Fact]
        public void MailboxPermissionsDialog_OkWithThePreselectedInheritance_AddsThePermissionWithAll()
        {
            Ui.Run(() =>
            {
                var permissions = new List<PermissionViewModel>();
                using (var user = new Timer { Interval = 200 })
                {
                    user.Tick += (s, e) =>
                    {
                        var form = Application.OpenForms.OfType<MailboxPermissionsAdd>().FirstOrDefault(f => f.Visible);
                        if (form == null) return;
                        user.Stop();
                        Ui.Find<ListView>(form, "listViewUsers").Items.Add(new ListViewItem("John Smith") { Tag = "contoso.local/Users/John Smith" });
                        Ui.Find<CheckBox>(form, "checkBoxFullAccess").Checked = true;
                        Ui.Find<Button>(form, "buttonOK").PerformClick();
                    };
                    user.Start();

                    Assert.Equal(DialogResult.OK, MailboxPermissionsAdd.GetMailboxPermissionsAdd(null, permissions, null, new RecordingUi()));
                }
                Assert.Equal("All", permissions.Single().Inheritance);
            });
        }

        /// <summary>
        /// Apply on a changed page whose save fails: the sheet is told so (and stays open), and the
        /// page stays changed, so the user can correct it and apply again.
        /// </summary>
        [Fact]
        public void PropertySheet_ApplyWhosePageFailsToSave_ReportsTheErrorAndKeepsThePageChanged()
        {
            Ui.Run(() =>
            {
                var page = new TestPage { Dirty = true };
                using (var sheet = new FailingSheet { Parent = page })
                {
                    Assert.Equal((int)PSNRET.INVALID, sheet.Apply());
                    Assert.True(page.Dirty);
                }
            });
        }

        /// <summary>A page whose save fails; Apply sends it the sheet's PSN_APPLY notification.</summary>
        private sealed class FailingSheet : SheetControl
        {
            public override NotifyResult ApplyChanges()
            {
                return NotifyResult.Invalid;
            }

            public int Apply()
            {
                var header = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NMHDR)));
                try
                {
                    Marshal.StructureToPtr(new NMHDR { hwndFrom = hWin32Dlg, code = unchecked((uint)PSN.APPLY) }, header, false);
                    int result;
                    Assert.True(OnNotify(IntPtr.Zero, header, out result));
                    return result;
                }
                finally
                {
                    Marshal.FreeHGlobal(header);
                }
            }
        }
    }
}
