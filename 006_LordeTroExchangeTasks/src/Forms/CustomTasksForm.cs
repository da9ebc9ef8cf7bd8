/*
 * Runs a step-by-step wizard that applies one chosen task to a set of exchange objects. On load,
 * the form checks the license and hosts an analyzer control in the right panel. When analysis
 * ends, it builds one TaskResult row per kept object, binds those rows to the grid on the left,
 * and offers the applicable tasks. Picking a task opens a parameters control that walks the
 * objects by the shared index _currentObject, which addresses _exObjects, _taskResults and the
 * grid rows at the same time. Apply, Skip and Back move that index, while Apply All advances it on
 * a BackgroundWorker. Every path ends in DisplaySummary, and going back from the summary resets
 * the index and returns to task selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.UserControls;
using LordeTro.ExchangeTasks.UserControls.CustomTasks;
using LordeTro.ExchangeTasks.UserControls.DataGridViewTaskStatus;
using LordeTro.Forms.Properties;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Forms
{
    // Main Form of every exchange tool
    // Wraps all required controlls into one

    public class CustomTasksForm : Form
    {
        /// <summary>
        /// Builds window titles from the task name, the 1-based object position and the total; with
        /// _currentObject 2 and 10 results this gives "Move (Object 3 of 10)" for a task named
        /// Move.
        /// </summary>
        private const string TaskTitleFormat = "{0} (Object {1} of {2})";
        private readonly TaskScope _scope;
        private readonly string _category;
        /// <summary>
        /// Not readonly because TaskAnalyzeEnd replaces it with the expanded objects and then with
        /// a filtered Where query, so each Count() and ElementAt() call runs that filter again.
        /// </summary>
        private IEnumerable<IExchangeObject> _exObjects;
        private readonly IUserInteraction _ui;
        private readonly string _taskFilesPath;
        private readonly bool _needGetRecipients;
        private readonly GetExpandedObjectDelegate _expandObjectsDelegate;

        /// <summary>
        /// Holds one row per kept object, added in the same order as _exObjects, and serves as the
        /// grid's DataSource.
        /// </summary>
        readonly TaskResultCollection _taskResults = new TaskResultCollection();
        private UserControl _runningControl;
        private TaskSelection _taskListControl;
        private TaskSelectionCustomMessage _taskSelectionCustomMessage;
        private TaskParametesControl _parametersControl;
        private TaskSummaryControl _summaryControl;
        /// <summary>
        /// A single position used for _exObjects, _taskResults and listRecipients.Rows, so all
        /// three must keep the same order and length.
        /// </summary>
        private int _currentObject;
        private TaskAnalyzeControl _taskAnalyzeControl;
        private IExchangeConnection _exchangeConnection;
        private IExchangeTasksHost _appHost;
        /// <summary>
        /// Width of the left panel saved by DisplaySummary before it collapses the grid; zero means
        /// nothing was saved yet, so the task selection pages leave the layout as it is.
        /// </summary>
        private int _splitterDistance;
        private string _selectedTaskName;
        /// <summary>
        /// Read once in the constructor and passed to every DisplayParameters call.
        /// </summary>
        private bool _isGpoLicensed;

        private IContainer components;
        private SplitContainer splitContainer;
        private DataGridView listRecipients;
        private BackgroundWorker backgroundWorkerRun;
        private DataGridViewTaskStatusColumn dataGridViewTaskStatusColumn1;
        private DataGridViewTaskStatusColumn StatusColumn;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn TypeColumn;

        /// <summary>
        /// Stores the dependencies and reads the UI service and the GPO license from the host
        /// before the designer controls are built.
        /// </summary>
        public CustomTasksForm(TaskScope scope, string category, IEnumerable<IExchangeObject> exObjects, IExchangeConnection exchangeConnection, IExchangeTasksHost appHost, string taskFilesPath, bool needGetRecipients = false, GetExpandedObjectDelegate expandObjectsDelegate = null)
        {
            _scope = scope;
            _category = category;
            _exObjects = exObjects;
            _exchangeConnection = exchangeConnection;
            _appHost = appHost;
            _ui = appHost.Ui;
            _isGpoLicensed = appHost.LicenseManager.ValidateLicense("GPO", false);
            _taskFilesPath = taskFilesPath;
            _needGetRecipients = needGetRecipients;
            _expandObjectsDelegate = expandObjectsDelegate;
            InitializeComponent();
            Icon = Resources.LordeTroIcon;
            // Only the three designer columns, bound to Status, ObjectName and RecipientType,
            // appear once _taskResults is set as DataSource.
            listRecipients.AutoGenerateColumns = false;

            // Organization scope has no per-object list, so the grid is hidden and the splitter is
            // pinned at 0, giving the right panel the full width.
            if (_scope == TaskScope.Organization)
            {
                listRecipients.Visible = false;
                splitContainer.SplitterDistance = 0;
                splitContainer.IsSplitterFixed = true;
            }
        }

        // Initial procedure
        // Validates license
        // Create runnung control
        private void ExchangeTasksMainLoad(object sender, EventArgs e)
        {
            // If this license check fails, the form closes before any control is created.
            if (!_appHost.LicenseManager.ValidateLicense("", true))
            {
                Close();
                return;
            }
            try
            {
                // The analyzer receives TaskAnalyzeEnd as its completion callback, which is why
                // that handler marshals itself onto the UI thread.
                _taskAnalyzeControl = new TaskAnalyzeControl(_scope, _category, _exObjects, _needGetRecipients, _exchangeConnection, _taskFilesPath, _appHost, TaskAnalyzeEnd, _expandObjectsDelegate);
                splitContainer.Panel2.Controls.Add(_taskAnalyzeControl);
            }
            catch (Exception ex)
            {
                // A failure here is reported, and the form stays open with an empty right panel.
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
        }

        // Main Control
        private void DisplayTaskSelection()
        {
            // Re-enters itself on the UI thread when called from another thread, because it
            // replaces controls and changes the title.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DisplayTaskSelection));
                return;
            }

            Text = string.Format("Select Task ({0} Objects)", _taskResults.Count);
            _taskResults.Initialize();
            splitContainer.Panel2.Controls.Clear();
            splitContainer.Panel2.Controls.Add(_taskListControl);

            // The grid is restored only when a summary saved a width earlier; on the first visit
            // the value is still zero and the constructor's layout stays.
            if (_splitterDistance != 0)
            {
                listRecipients.Visible = true;
                splitContainer.SplitterDistance = _splitterDistance;
                splitContainer.IsSplitterFixed = false;
            }

            // Records the control now shown in the right panel.
            _runningControl = _taskListControl;
            listRecipients.Refresh();
        }

        private void DisplayTaskSelectionCustomMessage()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DisplayTaskSelectionCustomMessage));
                return;
            }

            Text = string.Format("Select Task ({0} Objects)", _taskResults.Count);
            _taskResults.Initialize();
            splitContainer.Panel2.Controls.Clear();
            splitContainer.Panel2.Controls.Add(_taskSelectionCustomMessage);

            // Restores the saved width but keeps the grid hidden, because the message page offers
            // no object to act on.
            if (_splitterDistance != 0)
            {
                listRecipients.Visible = false;
                splitContainer.SplitterDistance = _splitterDistance;
                splitContainer.IsSplitterFixed = false;
                // It's important to SetFocus to close button
                // otherwise Task selection control will display this text at side banner
                splitContainer.Panel2.Select();
            }

            _runningControl = _taskSelectionCustomMessage;
            listRecipients.Refresh();
        }

        //Create summary control and display it instead of children control
        private void DisplaySummary()
        {
            try
            {
                Text = string.Format("Summary ({0} Objects)", _taskResults.Count);
                // The summary gets the result rows plus SummaryBack and ButtonFinishClick as
                // callbacks for its back and finish buttons.
                _summaryControl = new TaskSummaryControl(_taskResults, _selectedTaskName, SummaryBack, ButtonFinishClick);
                // Saves the grid width before collapsing it, so that after SummaryBack,
                // DisplayTaskSelection can restore it.
                _splitterDistance = splitContainer.SplitterDistance;
                listRecipients.Visible = false;
                splitContainer.SplitterDistance = 0;
                splitContainer.IsSplitterFixed = true;
                splitContainer.Panel2.Controls.Clear();
                splitContainer.Panel2.Controls.Add(_summaryControl);
                _runningControl = _summaryControl;
                listRecipients.Refresh();
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }

        }

        // Event handler for analyzer tool event

        private void TaskAnalyzeEnd(object sender, EventArgs e)
        {
            // The analyzer may raise this event from another thread, so the handler re-invokes
            // itself on the UI thread with the same arguments.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(TaskAnalyzeEnd), sender, e);
                return;
            }
            try
            {
                // When an expand delegate was passed to the constructor, the analyzer's expanded
                // objects replace the original ones.
                if (_expandObjectsDelegate != null)
                {
                    if (InvokeRequired)
                    {
                        //This will happen when task was executed against orgTasks and when recipient task are needed as well
                        Invoke(new MethodInvoker(() => { _exObjects = _taskAnalyzeControl.GetExpandedObjects(); }));
                    }
                    else
                    {
                        _exObjects = _taskAnalyzeControl.GetExpandedObjects();
                    }
                }


                // With no objects, a single row named after TaskScope.Organization with Unknown
                // type stands in for the organization, and the grid is not bound.
                if (_exObjects == null)
                {
                    _taskResults.Add(new TaskResult(TaskScope.Organization.ToString(), RecipientTypeDetails.Unknown));
                }
                else
                {
                    // Organization scope keeps objects with a known recipient display type plus
                    // Teams, Groups, Sites, Channels and Plans; Recipient scope keeps known
                    // recipients and Teams only; any other scope keeps everything.
                    if (_scope == TaskScope.Organization)
                    {
                        _exObjects = _exObjects.Where(b => b.RecipientDisplayType != Shared.Domain.RecipientType.Unknown || b.Type == ObjectClasses.Team || b.Type == ObjectClasses.Group || b.Type == ObjectClasses.Site || b.Type == ObjectClasses.Channel || b.Type == ObjectClasses.Plan);
                    }
                    else if (_scope == TaskScope.Recipient)
                    {
                        _exObjects = _exObjects.Where(b => b.RecipientDisplayType != Shared.Domain.RecipientType.Unknown || b.Type == ObjectClasses.Team);
                    }

                    foreach (var exObject in _exObjects)
                    {
                        if (exObject != null)
                        {
                            // Null entries get no row; an object with no DisplayName is listed by
                            // its Id.
                            _taskResults.Add(new TaskResult(exObject.DisplayName ?? exObject.Id, exObject.RecipientTypeDetails));
                        }
                    }
                    listRecipients.DataSource = _taskResults;
                }

                // Tasks are ordered by name; an empty list leads to the message page instead of
                // the selection list.
                var applicableTasks = _taskAnalyzeControl.GetApplicableTasks().OrderBy(t => t.Name);

                if (applicableTasks.Any())
                {
                    _taskListControl = new TaskSelection(applicableTasks, TaskSelectionNext, _appHost.SideBannerImage, true, "Next");
                    DisplayTaskSelection();
                }
                else
                {
                    // Joins the display names with a comma and space, so objects A and B give "A,
                    // B".
                    var objectName = string.Join(", ", _exObjects.Select(x => x.DisplayName));
                    // The message page's only button closes the whole form.
                    _taskSelectionCustomMessage = new TaskSelectionCustomMessage(string.Format("No available tasks for the selected object(s): {0}", objectName), (o, args) => Close(), _appHost.SideBannerImage, true, "Close");
                    DisplayTaskSelectionCustomMessage();
                }
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
        }

        // Event handler for Task Selector 
        // Updates layout to display 
        // - Task parameter
        // - Appropriate Object information
        // - Updates title of window so user can track which task and exchange object are using
        private void TaskSelectionNext(object sender, EventArgs e)
        {
            try
            {
                var selectedTask = _taskListControl.GetSelectedTask();

                if (selectedTask == null)
                {
                    _ui.ShowMessage("", "Invalid Task", EventSeverity.Warning, false);
                    return;
                }

                // Every new task run starts scanning from the first object.
                _currentObject = 0;
                Text = selectedTask.Name;
                _selectedTaskName = selectedTask.Name;
                _parametersControl = new TaskParametesControl(selectedTask, _ui, ParametersBack, TaskStopClick, TaskSkipClick, ApplyClick, ApplyAllClick);

                if (selectedTask.Scope == TaskScope.Recipient)
                {

                    // For recipient tasks, scanning stops at the first applicable object, and each
                    // object passed over is marked NotApplicable on the way.
                    var exObject = NextExchangeObject();
                    Text = string.Format(TaskTitleFormat, _selectedTaskName, _currentObject + 1, _taskResults.Count);
                    // When no object fits, the parameters control is never added, so the selection
                    // page stays on screen.
                    if (exObject == null)
                    {
                        _ui.ShowMessage("", "Task not applicable", EventSeverity.Warning, false);
                        return;
                    }
                    _parametersControl.SetExchangeObject(exObject, _taskResults.ElementAt(_currentObject));
                    // Selects the row of the current object and scrolls it to the top of the grid.
                    listRecipients.Rows[_currentObject].Selected = true;
                    listRecipients.FirstDisplayedScrollingRowIndex = listRecipients.SelectedRows[0].Index;
                }
                else if (selectedTask.Scope == TaskScope.Organization)
                {
                    // Organization tasks get the first object, or null when there are none,
                    // together with the first result row.
                    _parametersControl.SetExchangeObject(_exObjects != null ? _exObjects.FirstOrDefault() : null, _taskResults.ElementAt(_currentObject));
                }

                splitContainer.Panel2.Controls.Clear();
                splitContainer.Panel2.Controls.Add(_parametersControl);
                // The parameters are displayed only after the control has been placed in the right
                // panel.
                _parametersControl.DisplayParameters(_exchangeConnection, _isGpoLicensed);
                _runningControl = _parametersControl;
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
            finally
            {
                // Refreshes even after an error, so status icons already changed by
                // NextExchangeObject are drawn.
                listRecipients.Refresh();
            }
        }

        /// <summary>
        /// Finds next applicable object from object list
        /// </summary>
        private IExchangeObject NextExchangeObject()
        {
            // Scans forward from _currentObject and marks each object the task cannot use as
            // NotApplicable. At the first usable object it clears Result and Errors and stops. It
            // leaves the index there, or at the object count when none remain, and then returns
            // null. Example: with objects A, B, C where only B is usable, starting at 0 marks A,
            // and the method returns B with the index at 1.
            IExchangeObject exchangeObject = null;
            while (_currentObject < _exObjects.Count())
            {
                if (_parametersControl.IsApplicable(_exObjects.ElementAt(_currentObject)))
                {
                    exchangeObject = _exObjects.ElementAt(_currentObject);
                    _taskResults.ElementAt(_currentObject).Result = string.Empty;
                    _taskResults.ElementAt(_currentObject).Errors = string.Empty;
                    break;
                }
                _taskResults.ElementAt(_currentObject).Status = TaskStatus.NotApplicable;
                _currentObject++;
            }
            return exchangeObject;
        }

        /// <summary>
        /// Finds prev applicable object from object list
        /// </summary>
        private IExchangeObject PrevExchangeObject()
        {
            // Mirror of NextExchangeObject going backwards. Objects passed over are set to
            // NotApplicable, even if they were earlier skipped or applied. When nothing usable
            // lies behind, the index ends at -1.
            IExchangeObject exchangeObject = null;
            while (_currentObject >= 0)
            {
                if (_parametersControl.IsApplicable(_exObjects.ElementAt(_currentObject)))
                {
                    exchangeObject = _exObjects.ElementAt(_currentObject);
                    _taskResults.ElementAt(_currentObject).Result = string.Empty;
                    _taskResults.ElementAt(_currentObject).Errors = string.Empty;
                    break;
                }
                _taskResults.ElementAt(_currentObject).Status = TaskStatus.NotApplicable;
                _currentObject--;
            }
            // A -1 index means the scan ran off the start, so null is returned.
            return _currentObject >= 0 ? exchangeObject : null;
        }

        // If back button on parameters page has been pressed
        // If task is not applicable, back too
        private void ParametersBack(object sender, EventArgs e)
        {
            try
            {
                // Steps back first so the object on screen is not found again; from index 2 with
                // index 1 unusable, the search lands on 0.
                _currentObject--;
                var exObject = PrevExchangeObject();
                if (exObject != null)
                {
                    listRecipients.Rows[_currentObject].Selected = true;
                    listRecipients.FirstDisplayedScrollingRowIndex = listRecipients.SelectedRows[0].Index;
                    Text = string.Format(TaskTitleFormat, _selectedTaskName, _currentObject + 1, _taskResults.Count);
                    _parametersControl.SetExchangeObject(_exObjects.ElementAt(_currentObject), _taskResults.ElementAt(_currentObject));
                    _parametersControl.DisplayParameters(_exchangeConnection, _isGpoLicensed);
                }
                else
                {
                    // No earlier object remains, for example an organization task at index 0 that
                    // drops to -1. The first row is deselected, the parameters control is dropped,
                    // and the task list returns.
                    listRecipients.Rows[0].Selected = false;
                    _parametersControl = null;
                    DisplayTaskSelection();
                }
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
        }

        private void TaskStopClick(object sender, EventArgs e)
        {
            // During Apply All, Stop only requests cancellation; the worker checks the request
            // after each object, and its completion handler shows the summary.
            if (backgroundWorkerRun.IsBusy)
            {
                backgroundWorkerRun.CancelAsync();
            }
            else
            {
                // Outside Apply All, the current row and all later rows are marked Skipped before
                // the summary is shown at once.
                for (int i = _currentObject; i < _taskResults.Count; i++)
                {
                    _taskResults.ElementAt(i).Status = TaskStatus.Skipped;
                }
                DisplaySummary();
            }
        }

        //If skip button has been pressed
        // Create next exchange object until last task
        // Or until finished
        private void TaskSkipClick(object sender, EventArgs e)
        {
            try
            {
                // Marks the current object Skipped, then advances past it before looking for the
                // next usable one.
                _taskResults.ElementAt(_currentObject).Status = TaskStatus.Skipped;
                listRecipients.Rows[_currentObject].Selected = false;
                _currentObject++;
                if (NextExchangeObject() != null)
                {
                    listRecipients.Rows[_currentObject].Selected = true;
                    listRecipients.FirstDisplayedScrollingRowIndex = listRecipients.SelectedRows[0].Index;

                    if (_parametersControl.IsApplicable(_exObjects.ElementAt(_currentObject)))
                    {
                        Text = string.Format(TaskTitleFormat, _selectedTaskName, _currentObject + 1, _taskResults.Count);
                        _parametersControl.SetExchangeObject(_exObjects.ElementAt(_currentObject), _taskResults.ElementAt(_currentObject));
                        _parametersControl.DisplayParameters(_exchangeConnection, _isGpoLicensed);
                    }

                    listRecipients.Refresh();
                }
                else
                {
                    // No usable object remains after the skipped one, so the run ends in the
                    // summary.
                    DisplaySummary();
                }
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
        }

        // If Apply button has been pressed
        // Control if parameters are valid
        // Execute Task
        // Proceed to next exchange object control
        // If all exchnge objects are passed go to summary
        private void ApplyClick(object sender, EventArgs e)
        {
            try
            {
                // Invalid input keeps the user on the same object without running anything.
                if (!_parametersControl.IsValidInput())
                {
                    return;
                }
                // The control is disabled while RunTask runs synchronously; the finally block
                // re-enables it after errors or after the summary is shown.
                _parametersControl.Enable(false);
                _parametersControl.RunTask();
                listRecipients.Rows[_currentObject].Selected = false;
                // Moves past the object just processed so that NextExchangeObject searches from
                // the one after it.
                _currentObject++;
                if (NextExchangeObject() != null)
                {
                    Text = string.Format(TaskTitleFormat, _selectedTaskName, _currentObject + 1, _taskResults.Count);
                    listRecipients.Rows[_currentObject].Selected = true;
                    listRecipients.FirstDisplayedScrollingRowIndex = listRecipients.SelectedRows[0].Index;
                    _parametersControl.SetExchangeObject(_exObjects.ElementAt(_currentObject), _taskResults.ElementAt(_currentObject));
                    _parametersControl.DisplayParameters(_exchangeConnection, _isGpoLicensed);
                    listRecipients.Refresh();
                }
                else
                {
                    DisplaySummary();
                }
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
            finally
            {
                _parametersControl.Enable(true);
            }

        }

        // If Apply to all button on parameters control has been pressed
        // Executes background worker process
        private void ApplyAllClick(object sender, EventArgs e)
        {
            // BackgroundWorker.RunWorkerAsync throws InvalidOperationException if the worker is
            // already busy.
            backgroundWorkerRun.RunWorkerAsync();
        }
        // Background worker
        // Execute task for every remaining section
        // Skip all non applicable target
        private void BackgroundWorkerRunDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _parametersControl.Enable(false);
                // Each pass lets NextExchangeObject jump over unusable objects and then runs the
                // task on the object it lands on. Example with three objects where index 1 is
                // unusable: pass one runs 0 and moves to 1; pass two marks 1, runs 2 and moves to
                // 3, which ends the loop.
                while (_currentObject < _exObjects.Count())
                {
                    if (NextExchangeObject() != null)
                    {
                        _parametersControl.SetExchangeObject(_exObjects.ElementAt(_currentObject), _taskResults.ElementAt(_currentObject));
                        _parametersControl.RunTask();
                    }
                    // Progress is reported after every object so the UI thread can move the grid
                    // selection.
                    backgroundWorkerRun.ReportProgress(0);
                    // Cancellation is checked before the index moves on, so TaskStopClick's
                    // request stops right after the object just handled.
                    if (backgroundWorkerRun.CancellationPending)
                    {
                        break;
                    }
                    _currentObject++;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, but RunWorkerCompleted still fires afterwards and
                // shows the summary.
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
            finally
            {
                _parametersControl.Enable(true);
            }
        }

        // Report Progress from background worker
        // Proceed to next task or end
        private void BackgroundWorkerRunProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the thread that started the worker; when more than one row is selected, the
            // first selected row is cleared.
            if (listRecipients.SelectedRows.Count > 1)
            {
                var rowIndex = listRecipients.SelectedRows[0].Index;
                listRecipients.Rows[rowIndex].Selected = false;
            }

            // The index can equal the row count once the last object is done, so selection and
            // title change only while it points at a real row.
            if (_currentObject < listRecipients.Rows.Count)
            {
                Text = string.Format(TaskTitleFormat, _selectedTaskName, _currentObject + 1, _taskResults.Count);
                listRecipients.Rows[_currentObject].Selected = true;
                listRecipients.FirstDisplayedScrollingRowIndex = listRecipients.SelectedRows[0].Index;
            }

        }

        // End background worker
        // Display summary
        private void BackgroundWorkerRunRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reached after a normal finish, after a cancellation or after a caught error, so each
            // Apply All run ends in the summary.
            DisplaySummary();
        }
        // If back button on summary control has been pressed
        // go to task selection control
        // reset inner state
        private void SummaryBack(object sender, EventArgs e)
        {
            try
            {
                _summaryControl = null;
                // Resets the index so the next task run starts from the first row.
                _currentObject = 0;
                DisplayTaskSelection();
                listRecipients.Refresh();
            }
            catch (Exception ex)
            {
                _ui.ShowException(null, ex, EventSeverity.Error);
            }
        }

        //Reset inner state
        // close form
        private void ButtonFinishClick(object sender, EventArgs e)
        {
            Close();
        }

        // Tooltip for statuscolumn
        // Must be implemented once all cell have assigned tooltip cause
        // cellstle tooltip overrides column tooltip.
        private void ListRecipientsCellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // The column is found by name; header rows carry a negative index and are ignored by
            // the range check below.
            if (listRecipients.Columns["StatusColumn"] != null && e.ColumnIndex == listRecipients.Columns["StatusColumn"].Index)
            {
                if (e.RowIndex < 0 || e.RowIndex >= listRecipients.Rows.Count)
                    return;

                var cell = this.listRecipients.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // The tooltip shows the text of the cell's bound Status value.
                cell.ToolTipText = cell.Value.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split layout with the status grid in the left panel and wires the load,
        /// tooltip and worker events; the right panel is filled at run time by the Display methods.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.listRecipients = new DataGridView();
            this.StatusColumn = new DataGridViewTaskStatusColumn();
            this.NameColumn = new DataGridViewTextBoxColumn();
            this.TypeColumn = new DataGridViewTextBoxColumn();
            this.backgroundWorkerRun = new BackgroundWorker();
            this.dataGridViewTaskStatusColumn1 = new DataGridViewTaskStatusColumn();
            ((ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((ISupportInitialize)(this.listRecipients)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.MinimumSize = new Size(360, 200);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.AutoScroll = true;
            this.splitContainer.Panel1.Controls.Add(this.listRecipients);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.AutoScroll = true;
            this.splitContainer.Panel2MinSize = 170;
            this.splitContainer.Size = new Size(774, 522);
            this.splitContainer.SplitterDistance = 186;
            this.splitContainer.TabIndex = 0;
            // 
            // listRecipients
            // 
            this.listRecipients.AllowUserToAddRows = false;
            this.listRecipients.AllowUserToDeleteRows = false;
            this.listRecipients.AllowUserToResizeRows = false;
            this.listRecipients.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.listRecipients.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.listRecipients.Columns.AddRange(new DataGridViewColumn[] {
            this.StatusColumn,
            this.NameColumn,
            this.TypeColumn});
            this.listRecipients.Dock = DockStyle.Fill;
            this.listRecipients.Location = new Point(0, 0);
            this.listRecipients.MultiSelect = false;
            this.listRecipients.Name = "listRecipients";
            this.listRecipients.ReadOnly = true;
            this.listRecipients.RowHeadersVisible = false;
            this.listRecipients.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.listRecipients.Size = new Size(186, 522);
            this.listRecipients.TabIndex = 0;
            this.listRecipients.CellToolTipTextNeeded += new DataGridViewCellToolTipTextNeededEventHandler(this.ListRecipientsCellToolTipTextNeeded);
            // 
            // StatusColumn
            // 
            this.StatusColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.StatusColumn.DataPropertyName = "Status";
            this.StatusColumn.DefaultTaskStatus = TaskStatus.Unknown;
            this.StatusColumn.FillWeight = 30.45685F;
            this.StatusColumn.HeaderText = "";
            this.StatusColumn.MinimumWidth = 16;
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            this.StatusColumn.Resizable = DataGridViewTriState.False;
            this.StatusColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.StatusColumn.Width = 20;
            // 
            // NameColumn
            // 
            this.NameColumn.DataPropertyName = "ObjectName";
            this.NameColumn.FillWeight = 134.7716F;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // TypeColumn
            // 
            this.TypeColumn.DataPropertyName = "RecipientType";
            this.TypeColumn.FillWeight = 134.7716F;
            this.TypeColumn.HeaderText = "Recipient Type";
            this.TypeColumn.Name = "TypeColumn";
            this.TypeColumn.ReadOnly = true;
            // 
            // backgroundWorkerRun
            // 
            this.backgroundWorkerRun.WorkerReportsProgress = true;
            this.backgroundWorkerRun.WorkerSupportsCancellation = true;
            this.backgroundWorkerRun.DoWork += new DoWorkEventHandler(this.BackgroundWorkerRunDoWork);
            this.backgroundWorkerRun.ProgressChanged += new ProgressChangedEventHandler(this.BackgroundWorkerRunProgressChanged);
            this.backgroundWorkerRun.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorkerRunRunWorkerCompleted);
            // 
            // dataGridViewTaskStatusColumn1
            // 
            this.dataGridViewTaskStatusColumn1.DataPropertyName = "Status";
            this.dataGridViewTaskStatusColumn1.DefaultTaskStatus = TaskStatus.Unknown;
            this.dataGridViewTaskStatusColumn1.FillWeight = 30.45685F;
            this.dataGridViewTaskStatusColumn1.HeaderText = "";
            this.dataGridViewTaskStatusColumn1.MinimumWidth = 20;
            this.dataGridViewTaskStatusColumn1.Name = "dataGridViewTaskStatusColumn1";
            this.dataGridViewTaskStatusColumn1.Resizable = DataGridViewTriState.False;
            this.dataGridViewTaskStatusColumn1.SortMode = DataGridViewColumnSortMode.Automatic;
            this.dataGridViewTaskStatusColumn1.Width = 20;
            // 
            // CustomTasksForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(774, 522);
            this.Controls.Add(this.splitContainer);
            this.MinimumSize = new Size(630, 360);
            this.Name = "CustomTasksForm";
            this.Text = "Exchange Tasks";
            this.Load += new EventHandler(this.ExchangeTasksMainLoad);
            this.splitContainer.Panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.listRecipients)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
