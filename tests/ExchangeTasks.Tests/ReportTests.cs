using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.Reports;
using LordeTro.ExchangeTasks.Reports;
using Xunit;

namespace ExchangeTasks.Tests
{
    [Collection("WinForms")]
    public class ReportTests
    {
        [Fact]
        public void ReportForm_ListsTheStatisticsOfTheSelectedMailboxes_AndNamesTheObjectsWithout()
        {
            Ui.Run(() =>
            {
                var connection = new StoreConnection();
                var host = new TestHost();
                var selected = new IExchangeObject[] { connection.Read("contoso.local/Users/John Smith"), connection.Read("contoso.local/Users/Anna Lee") };
                using (var form = new ReportForm(selected, connection, host, false))
                {
                    form.Show();
                    Application.DoEvents();
                    var rows = Ui.Find<DataGridView>(form, "dataGridViewStatistics").Rows.Cast<DataGridViewRow>().Select(r => (MailboxStats)r.DataBoundItem).ToList();
                    var john = Assert.Single(rows);
                    Assert.Equal("John Smith", john.DisplayName);
                    Assert.Equal(1532, john.ItemCount);
                    Assert.Equal(432747520, john.TotalItemSize);
                    Assert.Equal("BelowLimit", john.StorageLimitStatus);
                }

                Assert.Contains("Anna Lee", Assert.Single(host.Recorded.Shown));
            });
        }
    }
}
