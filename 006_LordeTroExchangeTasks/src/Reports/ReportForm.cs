using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.Reports;
using LordeTro.Forms.Models;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Reports
{
    /// <summary>
    /// Mailbox statistics report of the selected objects: one row per mailbox with its items,
    /// sizes, storage limit status and last logon, read with Get-MailboxStatistics. Objects that
    /// are not mailboxes give no row; their errors are listed at the end.
    /// </summary>
    public class ReportForm : Form
    {
        private static readonly Regex BytesPattern = new Regex(@"\(([0-9,.]+) bytes\)");

        private readonly List<IExchangeObject> _exObjects;
        private readonly IExchangeConnection _exchangeConnection;
        private readonly IExchangeTasksHost _appHost;
        private readonly bool _needGetRecipients;
        private readonly SortableBindingList<MailboxStats> _statistics = new SortableBindingList<MailboxStats>();

        private DataGridView dataGridViewStatistics;
        private Panel panelButtons;
        private Button buttonClose;

        public ReportForm(IEnumerable<IExchangeObject> exObjects, IExchangeConnection exchangeConnection, IExchangeTasksHost appHost, bool needGetRecipients)
        {
            _exObjects = exObjects == null ? new List<IExchangeObject>() : exObjects.Where(o => o != null).ToList();
            _exchangeConnection = exchangeConnection;
            _appHost = appHost;
            _needGetRecipients = needGetRecipients;
            InitializeComponent();
            Icon = LordeTro.Forms.Properties.Resources.LordeTroIcon;
            dataGridViewStatistics.DataSource = _statistics;
        }

        private void ReportFormLoad(object sender, EventArgs e)
        {
            if (!_appHost.LicenseManager.ValidateLicense("", true))
            {
                Close();
                return;
            }

            var errors = new List<string>();
            Cursor = Cursors.WaitCursor;
            try
            {
                foreach (var exObject in _exObjects)
                {
                    if (_needGetRecipients)
                    {
                        exObject.GetRecipientProperties(_exchangeConnection);
                    }

                    var cmdlet = new CmdletCommand(exObject.Id, "Mailbox Statistics Report", "Get-MailboxStatistics", exObject.ServerVersion);
                    var result = _exchangeConnection.RunCmdlet(cmdlet, true);
                    var objectErrors = _exchangeConnection.GetErrors();
                    if (objectErrors != null)
                    {
                        errors.AddRange(objectErrors.Select(err => (exObject.DisplayName ?? exObject.Id) + ": " + err));
                    }
                    if (result == null)
                        continue;

                    foreach (var row in result.Where(r => r != null))
                    {
                        _statistics.Add(ToMailboxStats(row, exObject));
                    }
                }
            }
            catch (Exception ex)
            {
                _appHost.Ui.ShowException("ReportForm", ex, EventSeverity.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            Text = string.Format("Mailbox Statistics ({0} Mailboxes)", _statistics.Count);
            if (errors.Count > 0)
            {
                Logger.Instance.WriteToLogFile(string.Join(Environment.NewLine, errors), EventSeverity.Warning);
                _appHost.Ui.ShowMessage(Text, string.Join(Environment.NewLine, errors), EventSeverity.Warning);
            }
        }

        private static MailboxStats ToMailboxStats(PsObj row, IExchangeObject exObject)
        {
            StorageLimitStatus limitStatus;
            if (!Enum.TryParse(row["StorageLimitStatus"], true, out limitStatus))
            {
                limitStatus = StorageLimitStatus.Unknown;
            }

            return new MailboxStats
            {
                DisplayName = row["DisplayName"] ?? exObject.DisplayName,
                ServerName = row["ServerName"],
                DatabaseName = row["DatabaseName"],
                ItemCount = (int)ToNumber(row["ItemCount"]),
                TotalItemSize = ToBytes(row["TotalItemSize"]),
                DeletedItemCount = (int)ToNumber(row["DeletedItemCount"]),
                TotalDeletedItemSize = ToBytes(row["TotalDeletedItemSize"]),
                StorageLimitStatus = limitStatus.ToString(),
                LastLogonTime = ToDate(row["LastLogonTime"]),
                LastLogoffTime = ToDate(row["LastLogoffTime"]),
                LastLoggedOnUserAccount = row["LastLoggedOnUserAccount"]
            };
        }

        private static long ToNumber(string value)
        {
            long number;
            return long.TryParse(value, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// Sizes come as "1.5 MB (1,572,864 bytes)"; the byte count in brackets is taken, or the
        /// whole text when it is a plain number.
        /// </summary>
        private static long ToBytes(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            var match = BytesPattern.Match(value);
            return ToNumber(match.Success ? match.Groups[1].Value.Replace(",", string.Empty).Replace(".", string.Empty) : value);
        }

        private static DateTime? ToDate(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) || DateTime.TryParse(value, out date) ? date : (DateTime?)null;
        }

        private void ButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.dataGridViewStatistics = new DataGridView();
            this.panelButtons = new Panel();
            this.buttonClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStatistics)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewStatistics
            // 
            this.dataGridViewStatistics.AllowUserToAddRows = false;
            this.dataGridViewStatistics.AllowUserToDeleteRows = false;
            this.dataGridViewStatistics.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewStatistics.Dock = DockStyle.Fill;
            this.dataGridViewStatistics.Name = "dataGridViewStatistics";
            this.dataGridViewStatistics.ReadOnly = true;
            this.dataGridViewStatistics.RowHeadersVisible = false;
            this.dataGridViewStatistics.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(774, 36);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonClose.Location = new Point(687, 7);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.Text = "&Close";
            this.buttonClose.Click += new EventHandler(this.ButtonCloseClick);
            // 
            // ReportForm
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(774, 400);
            this.Controls.Add(this.dataGridViewStatistics);
            this.Controls.Add(this.panelButtons);
            this.MinimumSize = new Size(400, 200);
            this.Name = "ReportForm";
            this.Text = "Mailbox Statistics";
            this.Load += new EventHandler(this.ReportFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStatistics)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
