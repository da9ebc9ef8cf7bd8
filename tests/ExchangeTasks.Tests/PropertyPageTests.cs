using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.UserControls.PropertySheets;
using Xunit;

namespace ExchangeTasks.Tests
{
    [Collection("WinForms")]
    public class PropertyPageTests
    {
        [Fact]
        public void GeneralPage_RefreshDataThenApplyChanges_SetsTheNewAliasOnTheMailbox()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var host = new TestHost();
                var parent = new TestPage();
                var page = new PropertySheetGeneral();
                Assert.True(page.Initialize(new[] { connection.Read("contoso.local/Sales/Sales Desk") }, parent, host, connection));
                using (Ui.Host(page))
                {
                    page.RefreshData();
                    var alias = Ui.Find<TextBox>(page, "textBoxAliasValue");
                    Assert.Equal("salesdesk", alias.Text);

                    Ui.Find<CheckBox>(page, "checkBoxAlias").Checked = true;
                    alias.Text = "sales.desk";
                    Assert.True(parent.Dirty);
                    Assert.Equal(NotifyResult.NoError, page.ApplyChanges());
                }

                Assert.Empty(host.Recorded.Shown);
                Assert.Equal("sales.desk", connection.Read("contoso.local/Sales/Sales Desk").GetProperty("Alias"));
            });
        }

        [Fact]
        public void EmailAddressesPage_SetAsReplyThenApplyChanges_MakesTheAddressPrimary()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var host = new TestHost();
                var page = new PropertySheetEmailAddresses();
                Assert.True(page.Initialize(new[] { connection.Read("contoso.local/Users/John Smith") }, new TestPage(), host, connection));
                using (Ui.Host(page))
                {
                    page.RefreshData();
                    Ui.Find<CheckBox>(page, "checkBoxPolicyUpdate").Checked = false;
                    var list = Ui.Find<ListView>(page, "listViewAddresses");
                    var reply = list.Items.Cast<ListViewItem>().Single(i => i.Text == "jsmith@contoso.local");
                    reply.Selected = true;
                    Ui.Find<Button>(page, "buttonSetReply").PerformClick();
                    Assert.Equal(NotifyResult.NoError, page.ApplyChanges());
                }

                Assert.Empty(host.Recorded.Shown);
                var addresses = connection.Read("contoso.local/Users/John Smith").GetProperty("EmailAddresses").Split('|');
                Assert.Equal(new[] { "smtp:john.smith@contoso.com", "SMTP:jsmith@contoso.local" }, addresses);
            });
        }

        [Fact]
        public void EmailAddressesPage_OfARoomMailbox_AppliesThroughSetMailbox()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var host = new TestHost();
                var page = new PropertySheetEmailAddresses();
                Assert.True(page.Initialize(new[] { connection.Read("contoso.local/Users/Board Room") }, new TestPage(), host, connection));
                using (Ui.Host(page))
                {
                    page.RefreshData();
                    var policy = Ui.Find<CheckBox>(page, "checkBoxPolicyUpdate");
                    policy.Checked = !policy.Checked;
                    Assert.Equal(NotifyResult.NoError, page.ApplyChanges());
                    Assert.Empty(host.Recorded.Shown);
                    Assert.Equal(policy.Checked.ToString(), connection.Read("contoso.local/Users/Board Room").GetProperty("EmailAddressPolicyEnabled"));
                }
            });
        }

        [Fact]
        public void EmailAddressesPage_AddWithNothingSelected_AppliesTheTypedAddress()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var host = new TestHost();
                var page = new PropertySheetEmailAddresses();
                Assert.True(page.Initialize(new[] { connection.Read("contoso.local/Sales/Sales Desk") }, new TestPage(), host, connection));
                using (Ui.Host(page))
                {
                    page.RefreshData();
                    var list = Ui.Find<ListView>(page, "listViewAddresses");
                    list.SelectedItems.Clear();
                    Ui.Find<Button>(page, "buttonAdd").PerformClick();
                    var added = list.Items.Cast<ListViewItem>().Last();
                    // The list ends the label edit as it does on Enter.
                    typeof(ListView).GetMethod("OnAfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(list, new object[] { new LabelEditEventArgs(added.Index, "desk@contoso.com") });
                    Assert.Equal(NotifyResult.NoError, page.ApplyChanges());
                }

                Assert.Empty(host.Recorded.Shown);
                var addresses = connection.Read("contoso.local/Sales/Sales Desk").GetProperty("EmailAddresses").Split('|');
                Assert.Equal(new[] { "SMTP:sales@contoso.com", "smtp:desk@contoso.com" }, addresses);
            });
        }

        [Fact]
        public void EmailAddressesPage_EditingTheReplyAddressToAnInvalidOneAndDeclining_KeepsTheAddress()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var host = new TestHost();
                var page = new PropertySheetEmailAddresses();
                Assert.True(page.Initialize(new[] { connection.Read("contoso.local/Users/Eva Consultant") }, new TestPage(), host, connection));
                using (Ui.Host(page))
                {
                    page.RefreshData();
                    var list = Ui.Find<ListView>(page, "listViewAddresses");
                    var reply = list.Items.Cast<ListViewItem>().Single(i => i.Text == "eva.consultant@contoso.com");
                    reply.Selected = true;
                    reply.Focused = true;
                    // The user types an invalid address and answers no to the warning.
                    typeof(ListView).GetMethod("OnAfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(list, new object[] { new LabelEditEventArgs(reply.Index, "eva consultant") });
                    Assert.Single(host.Recorded.Shown);
                    Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == "eva.consultant@contoso.com");
                }
            });
        }

        [Fact]
        public void PermissionsPage_OfAUserMailbox_IsOfferedWhenNoPolicyHidesIt()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var page = new PropertySheetPermissions();
                Assert.True(page.Initialize(new[] { connection.Read("contoso.local/Users/John Smith") }, new TestPage(), new TestHost(), connection));
            });
        }

        [Fact]
        public void GeneralPage_WithoutAValidLicence_IsNotOffered()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var page = new PropertySheetGeneral();
                Assert.False(page.Initialize(new[] { connection.Read("contoso.local/Users/John Smith") }, new TestPage(), new TestHost(false), connection));
            });
        }
    }
}
