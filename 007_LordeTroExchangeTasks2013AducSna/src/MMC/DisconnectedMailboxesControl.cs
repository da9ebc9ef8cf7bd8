/*
 * Lists disconnected Exchange mailboxes, lets the user reconnect, purge or clean up databases, and
 * mirrors those commands in the console's actions pane. DisplayDisconnectedMailboxes stores the
 * connection and UI, fills the mailbox list and both pickers, then sets the initialized flag.
 * Refresh, picker changes and the cleanup and mailbox commands all go through RunCmdlet and then
 * ButtonRefreshClick. Refresh empties both _disconnectedList and the list view before reloading,
 * because loading and display only ever append. Initialize must run before anything that touches
 * _parentFormView, and a connection must be supplied before any query returns data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Action = Microsoft.ManagementConsole.Action;
using Settings = LordeTro.ExchangeTasks.Properties.Settings;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Forms;
using LordeTro.ExchangeTasks;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms.UserControls;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
  public partial class DisconnectedMailboxesControl : UserControl, IFormViewControl
  {
    /// <summary>
    /// Holds the mailboxes of the latest query; GetDisconnectedMailboxes appends to it and
    /// DisplayListView copies it into the list view.
    /// </summary>
    private readonly List<ObjectSearchResult> _disconnectedList = new List<ObjectSearchResult>();
    /// <summary>
    /// Stays false until the first full load succeeds, so picker selection changes made while
    /// loading do not trigger a refresh.
    /// </summary>
    private bool _isInitialized;
    private DisconnectedMailboxesFormView _parentFormView;
    private IExchangeConnection _exchangeConnection;
    private IUserInteraction _ui;

    /// <summary>
    /// Maps an action-pane label from AddActions to its handler; any other string does nothing. The
    /// first two cases call handlers with identical bodies, so either one runs the same database
    /// cleanup.
    /// </summary>
    public void RunDatabaseCleanup(string cleanType)
    {
      switch (cleanType)
      {
        case ("Cleanup Selected Database"):
          MenuCleanupServerClick(this, null);
          break;

        case ("Cleanup Database on Selected Server"):
          MenuCleanupDatabaseClick(this, null);
          break;

        case ("Cleanup Databases on All Servers"):
          ButtonCleanupAllClick(this, null);
          break;
      }
    }

    public DisconnectedMailboxesControl()
    {
      InitializeComponent();
      // Combo items are KeyValuePair<string, string> entries (display name, id), so this overrides
      // the designer's display member to show the key.
      comboBoxStatisticsServer.DisplayMember = "Key";
      comboBoxStatisticsServer.ValueMember = "Value";
      comboBoxStatisticsDatabase.DisplayMember = "Key";
      comboBoxStatisticsDatabase.ValueMember = "Value";
      this.Dock = DockStyle.Fill;
    }

    public void Initialize(FormView parentSelectionFormView)
    {
      // Throws InvalidCastException if the view is not a DisconnectedMailboxesFormView.
      _parentFormView = (DisconnectedMailboxesFormView)parentSelectionFormView;
      AddActions();
    }

    public void AddActions()
    {
      // Clears the selection actions and the view actions, then adds Refresh, the
      // selected-database cleanup only in database mode, and the two server-wide cleanups.
      _parentFormView.SelectionData.ActionsPaneItems.Clear();
      _parentFormView.ActionsPaneItems.Clear();
      _parentFormView.ActionsPaneItems.Add(new SyncAction("Refresh", "Refresh", 15, "Refresh"));

      if (radioButtonStatisticsDatabase.Checked)
        _parentFormView.ActionsPaneItems.Add(new SyncAction("Cleanup Selected Database", "Cleanup Selected Database", 17, "Cleanup Selected Database"));

      _parentFormView.ActionsPaneItems.Add(new SyncAction("Cleanup Database on Selected Server", "Cleanup Database on Selected Server", 17, "Cleanup Database on Selected Server"));
      _parentFormView.ActionsPaneItems.Add(new SyncAction("Cleanup Databases on All Servers", "Cleanup Databases on All Servers", 17, "Cleanup Databases on All Servers"));

    }

    public void DisplayDisconnectedMailboxes(IExchangeConnection exchangeConnection, IUserInteraction ui)
    {
      try
      {
        _exchangeConnection = exchangeConnection;
        _ui = ui;

        // Order matters: the first query lists disconnected mailboxes on all servers,
        // GetExchangeServer selects the first server, and GetDatabase reads that server's name
        // from the combo text.
        GetDisconnectedMailboxes(null, null);
        GetExchangeServer();
        GetDatabase();

        DisplayListView();

        // Set last, so if any step throws, the exception is only logged and later picker changes
        // never refresh.
        _isInitialized = true;

      }
      catch (Exception exception)
      {
        Logger.Instance.WriteException(exception, "DisplayDisconnectedMailboxes");
      }
    }

    /// <summary>
    /// Prefixes PowerShell's escape character to backticks, straight and curly double quotes, and
    /// dollar signs so the value stays inside a double-quoted literal. Backticks are doubled first
    /// so the escapes added afterwards are not doubled again. Example: a"b$c becomes a`"b`$c. Null
    /// or empty input is returned unchanged.
    /// </summary>
    private static string EscapeForPowerShell(string value)
    {
      if (string.IsNullOrEmpty(value))
        return value;

      return value.Replace("`", "``")
                  .Replace("\"", "`\"")
                  .Replace("\u201C", "`\u201C")
                  .Replace("\u201D", "`\u201D")
                  .Replace("\u201E", "`\u201E")
                  .Replace("$", "`$");
    }

    /// <summary>
    /// Appends rather than replaces, so callers must clear _disconnectedList first. With both
    /// arguments null, the template keeps its literal asterisk.
    /// </summary>
    private void GetDisconnectedMailboxes(string serverName, string databaseName)
    {
      if (_exchangeConnection == null)
        return;

      var runningCmdlet = new CmdletCommand(string.Empty, "Get-MailBoxStatistics -Server:\"*\" | Where-Object {$_.DisconnectDate -ne $null}", "Show Disconnected Mailboxes", Settings.Default.ExchangeVersion);

      // get mailboxes by server
      if (!string.IsNullOrEmpty(serverName))
        runningCmdlet.CmdletText = @"Get-MailBoxStatistics -Server:""*"" | Where-Object {$_.DisconnectDate -ne $null}".Replace("*", EscapeForPowerShell(serverName));

      // get mailboxes by database
      if (!string.IsNullOrEmpty(databaseName))
      {
        // A database name replaces the whole command, including any server filter, and fixes the
        // version at ExchangeServer2010Sp2 instead of the configured setting.
        runningCmdlet = new CmdletCommand(string.Empty, "Get-MailBoxStatistics -Database:\"*\" | Where-Object {$_.DisconnectDate -ne $null}", "Show Disconnected Mailboxes", ExchangeVersions.ExchangeServer2010Sp2);
        runningCmdlet.CmdletText = @"Get-MailBoxStatistics -Database:""*"" | Where-Object {$_.DisconnectDate -ne $null}".Replace("*", EscapeForPowerShell(databaseName));
      }

      var results = RunCmdlet(runningCmdlet);

      foreach (var result in results)
      {
        // Each result row becomes one entry: DisplayName, DatabaseName as the second column, and
        // MailboxGuid as the id that connect and purge later send.
        var entry = new ObjectSearchResult
        {
          DisplayName = result["DisplayName"],
          AdditionalDisplayInfo = result["DatabaseName"],
          Id = result["MailboxGuid"],
          Type = ObjectClasses.User
        };
        _disconnectedList.Add(entry);
      }
    }
    /// <summary>
    /// Runs the command, then shows a single message whenever GetErrors returns non-null, with the
    /// errors joined by newlines after the bad-mailbox-information text. The results are returned
    /// either way.
    /// </summary>
    private IEnumerable<PsObj> RunCmdlet(CmdletCommand runningCmdlet)
    {
      IEnumerable<PsObj> result = new List<PsObj>();
      result = _exchangeConnection.RunCmdlet(runningCmdlet, true);
      var errors = _exchangeConnection.GetErrors();
      if (errors != null)
      {
        var errorString = "";

        foreach (var error in errors)
        {
          errorString = errorString + error + Environment.NewLine;
        }
        _ui.ShowMessage(null, Resources.MESSAGE_BAD_MAILBOX_INFORMATION + errorString);
      }

      return result;
    }

    private void GetExchangeServer()
    {
      if (_exchangeConnection == null)
        return;

      var runningCmdlet = new CmdletCommand(string.Empty, "Get-ExchangeServer | Where-Object {$_.ServerRole -like  \"*Mailbox*\"}", "Get-ExchangeServer | Where-Object {$_.ServerRole -like  \"*Mailbox*\"}", Settings.Default.ExchangeVersion);

      // Each mailbox server becomes a (display name, id) entry. Selecting index 0 raises
      // SelectedIndexChanged, which does nothing here because _isInitialized is still false during
      // the first load.
      IEnumerable<IObjectSearchResult> results = _exchangeConnection.GetSearcherByCmdletCommand(runningCmdlet).Search();

      foreach (var result in results)
        comboBoxStatisticsServer.Items.Add(new KeyValuePair<string, string>(result.DisplayName, result.Id));

      if (comboBoxStatisticsServer.Items.Count > 0)
      {
        comboBoxStatisticsServer.SelectedIndex = 0;
        comboBoxStatisticsServer.Enabled = true;
      }
      else
        comboBoxStatisticsServer.Enabled = false;
    }

    private void GetDatabase()
    {
      if (_exchangeConnection == null) return;

      // Uses the server combo's displayed text, so GetExchangeServer must already have selected a
      // server. An empty combo leaves the -Server value empty.
      var scriptBlockText = @"Get-MailboxDatabase -Server:""*""".Replace("*", comboBoxStatisticsServer.Text);

      var runningCmdlet = new CmdletCommand("*", "Get-MailboxDatabase -Server:\"*\"", scriptBlockText, Settings.Default.ExchangeVersion);


      IEnumerable<IObjectSearchResult> results = _exchangeConnection.GetSearcherByCmdletCommand(runningCmdlet).Search();


      // Unlike the server list, this one is cleared first, so calling it again replaces the
      // databases.
      comboBoxStatisticsDatabase.Items.Clear();

      foreach (var result in results)
        comboBoxStatisticsDatabase.Items.Add(new KeyValuePair<string, string>(result.DisplayName, result.Id));

      if (comboBoxStatisticsDatabase.Items.Count > 0)
      {
        comboBoxStatisticsDatabase.SelectedIndex = 0;
        comboBoxStatisticsDatabase.Enabled = true;
      }
      else
        comboBoxStatisticsDatabase.Enabled = false;
    }
    private void DisplayListView()
    {
      foreach (var desiredResult in _disconnectedList)
      {
        var listItem = new ListViewItem();

        listItem.Text = desiredResult.DisplayName;
        listItem.SubItems.Add(desiredResult.AdditionalDisplayInfo);
        // The tag keeps the mailbox GUID that ButtonConnectClick and ButtonPurgeClick pass as the
        // mailbox identity.
        listItem.Tag = desiredResult.Id;
        listItem.ImageIndex = 0;

        listViewNoFlickerMailboxes.Items.Add(listItem);

      }
      // The count is taken from the list view, so it only matches the query when the view was
      // cleared before this call.
      labelDisconnectedTotal.Text = String.Format(Resources.WINDOW_DATA_SHOWING_DISCONNECTED_MAILBOXES, listViewNoFlickerMailboxes.Items.Count);
    }

    /// <summary>
    /// Re-enables the whole control after a command disables it; connect and purge need at least
    /// one selected row.
    /// </summary>
    private void EnableControls()
    {
      Enabled = true;
      buttonConnect.Enabled = listViewNoFlickerMailboxes.SelectedItems.Count > 0;
      buttonPurge.Enabled = listViewNoFlickerMailboxes.SelectedItems.Count > 0;
      menuItemCleanupDatabase.Enabled = radioButtonStatisticsDatabase.Checked;
    }

    private void ButtonCleanupClick(object sender, EventArgs e)
    {
      // Opens the cleanup menu at the button's lower left corner: x 0, y equal to the button
      // height (26).
      contextMenuCleanup.Show(buttonCleanup, 0, buttonCleanup.Size.Height);
    }

    private void ListViewNoFlickerMailboxesMouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        var item = listViewNoFlickerMailboxes.GetItemAt(e.X, e.Y);

        // The view's default menu is requested only when the right click lands on a row that is
        // already selected.
        var showDefaultMenu = (item != null) && item.Selected;

        _parentFormView.ShowContextMenu(PointToScreen(e.Location), showDefaultMenu);
      }

    }

    private void ListViewNoFlickerMailboxesMouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        var item = listViewNoFlickerMailboxes.GetItemAt(e.X, e.Y);
        // A right-button release over empty space or an unselected row asks for the menu without
        // the default items.
        if (item == null || !item.Selected)
          _parentFormView.ShowContextMenu(PointToScreen(e.Location), false);
      }
    }
    private void ListViewMailboxesSelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {

        if (listViewNoFlickerMailboxes.SelectedItems.Count == 0)
        {
          _parentFormView.SelectionData.Clear();
          buttonConnect.Enabled = false;
          buttonPurge.Enabled = false;
        }
        else
        {
          // The selection is pushed twice: first to reset the action list, then with the flag set
          // to true when more than one row is selected. The display name quotes the single mailbox
          // or reads Selected Mailboxes.
          _parentFormView.SelectionData.Update(GetSelectedItems(), false, null, null);
          _parentFormView.SelectionData.ActionsPaneItems.Clear();
          _parentFormView.SelectionData.ActionsPaneItems.Add(new SyncAction("Connect", "Connect Mailbox", 18, "Connect"));
          _parentFormView.SelectionData.ActionsPaneItems.Add(new SyncAction("Purge", "Purge Mailbox", 17, "Purge"));

          _parentFormView.SelectionData.Update(GetSelectedItems(), listViewNoFlickerMailboxes.SelectedItems.Count > 1, null, null);
          _parentFormView.SelectionData.DisplayName = listViewNoFlickerMailboxes.SelectedItems.Count == 1 ? string.Format(@"Mailbox ""{0}""", listViewNoFlickerMailboxes.SelectedItems[0].Text) : "Selected Mailboxes";

          buttonPurge.Enabled = true;
          buttonConnect.Enabled = true;
        }

      }
      catch (Exception)
      {
        // swallow
      }
    }

    /// <summary>
    /// Joins the selected rows' names with a trailing newline, e.g. rows A and B give "A\nB\n".
    /// </summary>
    private string GetSelectedItems()
    {
      var selectedItems = new StringBuilder();

      foreach (ListViewItem item in listViewNoFlickerMailboxes.SelectedItems)
        selectedItems.Append(item.Text + "\n");

      return selectedItems.ToString();
    }

    /// <summary>
    /// Clears both the stored results and the list view before reloading, since loading and display
    /// only append. The filter uses the combos' displayed names, not their values. With neither
    /// radio checked, nothing is queried and the list stays empty.
    /// </summary>
    public void ButtonRefreshClick(object sender, EventArgs e)
    {
      Enabled = false;
      _disconnectedList.Clear();
      Enabled = false;
      listViewNoFlickerMailboxes.Items.Clear();

      if (radioButtonStatisticsServer.Checked)
        GetDisconnectedMailboxes(serverName: comboBoxStatisticsServer.Text, databaseName: null);
      else if (radioButtonStatisticsDatabase.Checked)
        GetDisconnectedMailboxes(null, databaseName: comboBoxStatisticsDatabase.Text);

      DisplayListView();
      EnableControls();
    }

    public void ButtonConnectClick(object sender, EventArgs e)
    {
      if (listViewNoFlickerMailboxes.SelectedItems.Count <= 0)
        return;

      try
      {
        Enabled = false;
        bool abort = false;
        CmdletCommand cmdlet = null;

        // Both modes build the same Connect-Mailbox command; the early return below still runs the
        // finally block, so the controls are re-enabled.
        if (radioButtonStatisticsServer.Checked)
          cmdlet = new CmdletCommand(string.Empty, "Connect-Mailbox", "Connect-Mailbox", Settings.Default.ExchangeVersion);

        if (radioButtonStatisticsDatabase.Checked)
          cmdlet = new CmdletCommand(string.Empty, "Connect-Mailbox", "Connect-Mailbox", Settings.Default.ExchangeVersion);

        if (cmdlet == null)
          return;

        foreach (ListViewItem item in listViewNoFlickerMailboxes.SelectedItems)
        {
          // From Exchange 2010 SP1 on, the database column is used as it is; older versions get
          // the server prefix, e.g. EX01 and DB01 give EX01\DB01.
          var database = ((int)cmdlet.ObjectServerVersion >= (int)ExchangeVersions.ExchangeServer2010Sp1) ? item.SubItems[1].Text : string.Format("{0}\\{1}", comboBoxStatisticsServer.Text, item.SubItems[1].Text);
          // The dialog receives the same command object for each selected row. Abort stops the
          // loop; OK runs the command for that row; any other result skips the row.
          var connectDialog = ConnectMailboxParameters.GetConnectMailboxParameters(this, item.Text, cmdlet, _exchangeConnection, false, _ui);

          switch (connectDialog)
          {
            case DialogResult.Abort:
              abort = true;
              break;
            case DialogResult.OK:
              cmdlet.CmdletParameters["Database"].CmdletParameterValue = database;
              cmdlet.CmdletParameters["Identity"].CmdletParameterValue = item.Tag;
              RunCmdlet(cmdlet);
              break;
          }

          if (abort)
            break;
        }
        ButtonRefreshClick(sender, e);
      }
      catch (Exception exc)
      {
        _ui.ShowException(null, exc);
      }
      finally
      {
        EnableControls();
      }
    }
    public void ButtonPurgeClick(object sender, EventArgs e)
    {
      if (listViewNoFlickerMailboxes.SelectedItems.Count <= 0)
        return;

      try
      {
        Enabled = false;

        // One confirmation covers every selected row. Each row gets its own Remove-Mailbox command
        // with its database and mailbox GUID, and the list refreshes only if the user answers yes.
        if (_ui.GetYesNo(null, Resources.MESSAGE_PURGE_WARNING))
        {
          foreach (ListViewItem item in listViewNoFlickerMailboxes.SelectedItems)
          {
            var cmdlet = new CmdletCommand(string.Empty, "Remove-Mailbox", "Remove-Mailbox", Settings.Default.ExchangeVersion);
            var database = ((int)cmdlet.ObjectServerVersion >= (int)ExchangeVersions.ExchangeServer2010Sp1) ? item.SubItems[1].Text : string.Format("{0}\\{1}", comboBoxStatisticsServer.Text, item.SubItems[1].Text);
            cmdlet.CmdletParameters["Database"].CmdletParameterValue = database;
            cmdlet.CmdletParameters["StoreMailboxIdentity"].CmdletParameterValue = item.Tag;
            RunCmdlet(cmdlet);
          }

          ButtonRefreshClick(sender, e);
        }
      }
      catch (Exception exc)
      {
        _ui.ShowException(null, exc);
      }
      finally
      {
        EnableControls();
      }
    }

    /// <summary>
    /// Toggling one radio button also unchecks the other, so both CheckedChanged handlers run on
    /// each switch: this one refreshes through the combo handler, and the database handler rebuilds
    /// the actions.
    /// </summary>
    private void RadioButtonStatisticsServerCheckedChanged(object sender, EventArgs e)
    {
      comboBoxStatisticsServer.Enabled = radioButtonStatisticsServer.Checked;
      comboBoxStatisticsDatabase.Enabled = !radioButtonStatisticsServer.Checked;

      ComboBoxStatisticsServerSelectedIndexChanged(sender, e);
    }

    private void RadioButtonStatisticsDatabaseCheckedChanged(object sender, EventArgs e)
    {
      comboBoxStatisticsServer.Enabled = !radioButtonStatisticsDatabase.Checked;
      comboBoxStatisticsDatabase.Enabled = radioButtonStatisticsDatabase.Checked;

      AddActions();
    }

    private void ComboBoxStatisticsServerSelectedIndexChanged(object sender, EventArgs e)
    {
      // Skips refreshing while the control is hidden or still loading.
      if (Visible && _isInitialized)
        ButtonRefreshClick(sender, e);
    }

    private void ComboBoxStatisticsDatabaseSelectedIndexChanged(object sender, EventArgs e)
    {
      if (Visible && _isInitialized)
        ButtonRefreshClick(sender, e);
    }

    private void ListViewNoFlickerMailboxesKeyDown(object sender, KeyEventArgs e)
    {
      // Ctrl+A selects every row; other keys are ignored.
      if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
        foreach (ListViewItem item in listViewNoFlickerMailboxes.Items)
          item.Selected = true;
    }

    /// <summary>
    /// Empties the list, runs a database cleanup, then refreshes. With a database shown, the
    /// command text becomes, e.g., Get-MailboxDatabase "DB01" | Clean-MailboxDatabase. With the
    /// combo empty, the command keeps its constructed text.
    /// </summary>
    private void MenuCleanupServerClick(object sender, EventArgs e)
    {
      Enabled = false;
      listViewNoFlickerMailboxes.Items.Clear();

      var runningCmdlet = new CmdletCommand(string.Empty, "Cleanup Agent by Database", "Clean Mailbox Databases", ExchangeVersions.ExchangeServer2010Sp2);

      if (!string.IsNullOrEmpty(comboBoxStatisticsDatabase.Text))
        runningCmdlet.CmdletText = @"Get-MailboxDatabase ""*"" | Clean-MailboxDatabase".Replace("*", EscapeForPowerShell(comboBoxStatisticsDatabase.Text));

      RunCmdlet(runningCmdlet);
      ButtonRefreshClick(sender, e);
    }

    private void MenuCleanupDatabaseClick(object sender, EventArgs e)
    {
      Enabled = false;
      listViewNoFlickerMailboxes.Items.Clear();

      var runningCmdlet = new CmdletCommand(string.Empty, "Cleanup Agent by Database", "Clean Mailbox Databases", ExchangeVersions.ExchangeServer2010Sp2);

      if (!string.IsNullOrEmpty(comboBoxStatisticsDatabase.Text))
        runningCmdlet.CmdletText = @"Get-MailboxDatabase ""*"" | Clean-MailboxDatabase".Replace("*", EscapeForPowerShell(comboBoxStatisticsDatabase.Text));

      RunCmdlet(runningCmdlet);
      ButtonRefreshClick(sender, e);
    }

    /// <summary>
    /// Runs the all-databases cleanup command with its constructed text and no database filter,
    /// then refreshes.
    /// </summary>
    private void ButtonCleanupAllClick(object sender, EventArgs e)
    {
      Enabled = false;
      listViewNoFlickerMailboxes.Items.Clear();

      var runningCmdlet = new CmdletCommand(string.Empty, "Clean All Mailbox Databases", "Clean Mailbox Databases", ExchangeVersions.ExchangeServer2010Sp2);

      RunCmdlet(runningCmdlet);
      ButtonRefreshClick(sender, e);
    }

    private void ContextMenuCleanupOpening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Enables the selected-database cleanup item only in database mode, the same rule
      // EnableControls applies.
      menuItemCleanupDatabase.Enabled = radioButtonStatisticsDatabase.Checked;
    }

  }
}
