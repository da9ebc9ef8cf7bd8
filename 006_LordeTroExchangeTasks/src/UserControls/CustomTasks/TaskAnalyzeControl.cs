using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks
{
    /// <summary>
    /// First page of the task wizard. In the background it expands the selected objects, reads
    /// their recipient data, loads the task files from the tasks folder and keeps the tasks that
    /// apply to the scope, the category and the objects; then it raises the end handler.
    /// </summary>
    public sealed class TaskAnalyzeControl : UserControl
    {
        private const string TaskFilePattern = "*.xml";
        private const string DefaultTasksFolder = "Tasks";

        private readonly TaskScope _scope;
        private readonly string _category;
        private readonly bool _needGetRecipients;
        private readonly IExchangeConnection _exchangeConnection;
        private readonly string _taskFilesPath;
        private readonly IExchangeTasksHost _appHost;
        private readonly EventHandler _analyzeEndHandler;
        private readonly GetExpandedObjectDelegate _expandObjectsDelegate;
        private List<IExchangeObject> _exObjects;
        private readonly List<CustomTask> _applicableTasks = new List<CustomTask>();

        private Label labelStatus;
        private ProgressBar progressBar;
        private BackgroundWorker backgroundWorkerAnalyze;

        public TaskAnalyzeControl(TaskScope scope, string category, IEnumerable<IExchangeObject> exObjects, bool needGetRecipients, IExchangeConnection exchangeConnection, string taskFilesPath, IExchangeTasksHost appHost, EventHandler analyzeEndHandler, GetExpandedObjectDelegate expandObjectsDelegate)
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            _scope = scope;
            _category = category;
            _exObjects = exObjects == null ? null : exObjects.ToList();
            _needGetRecipients = needGetRecipients;
            _exchangeConnection = exchangeConnection;
            _taskFilesPath = string.IsNullOrEmpty(taskFilesPath)
                ? Path.Combine(Path.GetDirectoryName(typeof(TaskAnalyzeControl).Assembly.Location), DefaultTasksFolder)
                : taskFilesPath;
            _appHost = appHost;
            _analyzeEndHandler = analyzeEndHandler;
            _expandObjectsDelegate = expandObjectsDelegate;
            backgroundWorkerAnalyze.RunWorkerAsync();
        }

        /// <summary>
        /// The selected objects with each container or group replaced by the objects the expand
        /// delegate returns for it; an object it returns nothing for stays as it is.
        /// </summary>
        public ICollection<IExchangeObject> GetExpandedObjects()
        {
            return _exObjects;
        }

        public IEnumerable<CustomTask> GetApplicableTasks()
        {
            return _applicableTasks;
        }

        private void BackgroundWorkerAnalyzeDoWork(object sender, DoWorkEventArgs e)
        {
            if (_expandObjectsDelegate != null && _exObjects != null)
            {
                backgroundWorkerAnalyze.ReportProgress(0, "Expanding the selected objects...");
                var expanded = new List<IExchangeObject>();
                foreach (var exObject in _exObjects)
                {
                    var children = _expandObjectsDelegate(exObject);
                    if (children == null) expanded.Add(exObject);
                    else expanded.AddRange(children.Where(c => c != null));
                }
                _exObjects = expanded;
            }

            if (_needGetRecipients && _exObjects != null)
            {
                for (var i = 0; i < _exObjects.Count; i++)
                {
                    backgroundWorkerAnalyze.ReportProgress(100 * i / _exObjects.Count, "Reading " + (_exObjects[i].DisplayName ?? _exObjects[i].Id) + "...");
                    try
                    {
                        _exObjects[i].GetRecipientProperties(_exchangeConnection);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.WriteException(ex, "TaskAnalyzeControl.GetRecipientProperties " + _exObjects[i].Id);
                    }
                }
            }

            backgroundWorkerAnalyze.ReportProgress(0, "Loading tasks...");
            var tasks = LoadTasks();
            for (var i = 0; i < tasks.Count; i++)
            {
                backgroundWorkerAnalyze.ReportProgress(100 * i / tasks.Count, "Checking " + tasks[i].Name + "...");
                if (IsApplicable(tasks[i]))
                {
                    _applicableTasks.Add(tasks[i]);
                }
            }
        }

        /// <summary>
        /// Loads every task file of the folder; a file that is not a task is logged and skipped.
        /// </summary>
        private List<CustomTask> LoadTasks()
        {
            var tasks = new List<CustomTask>();
            if (!Directory.Exists(_taskFilesPath))
            {
                Logger.Instance.WriteToLogFile("Tasks folder not found: " + _taskFilesPath, EventSeverity.Warning);
                return tasks;
            }

            foreach (var file in Directory.GetFiles(_taskFilesPath, TaskFilePattern).OrderBy(f => f))
            {
                try
                {
                    tasks.Add(CustomTask.LoadTask(file, _exchangeConnection));
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "TaskAnalyzeControl.LoadTask " + file, EventSeverity.Warning);
                }
            }

            return tasks;
        }

        /// <summary>
        /// A task applies when its category matches (an empty category takes all), its scope fits
        /// the scope the wizard was opened in, and its applicability block holds: for recipient
        /// tasks on at least one of the objects, for the others on the first object (or none).
        /// </summary>
        private bool IsApplicable(CustomTask task)
        {
            if (!string.IsNullOrEmpty(_category) && !string.Equals(task.Category, _category, StringComparison.OrdinalIgnoreCase))
                return false;

            switch (_scope)
            {
                case TaskScope.Recipient:
                    return task.Scope == TaskScope.Recipient && _exObjects != null && _exObjects.Any(task.IsApplicable);
                case TaskScope.Organization:
                case TaskScope.New:
                    return task.Scope == TaskScope.Organization && task.IsApplicable(_exObjects == null ? null : _exObjects.FirstOrDefault());
                default:
                    return task.Scope == _scope && task.IsApplicable(_exObjects == null ? null : _exObjects.FirstOrDefault());
            }
        }

        private void BackgroundWorkerAnalyzeProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.ProgressPercentage));
            labelStatus.Text = e.UserState as string;
        }

        private void BackgroundWorkerAnalyzeRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Logger.Instance.WriteException(e.Error, "TaskAnalyzeControl");
                _appHost.Ui.ShowException("TaskAnalyzeControl", e.Error, EventSeverity.Error);
            }

            progressBar.Value = progressBar.Maximum;
            labelStatus.Text = string.Format("{0} task(s) found.", _applicableTasks.Count);
            if (_analyzeEndHandler != null)
            {
                _analyzeEndHandler(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.labelStatus = new Label();
            this.progressBar = new ProgressBar();
            this.backgroundWorkerAnalyze = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.AutoEllipsis = true;
            this.labelStatus.Location = new Point(20, 100);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(400, 20);
            this.labelStatus.Text = "Analyzing the selected objects...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(20, 125);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(400, 20);
            // 
            // backgroundWorkerAnalyze
            // 
            this.backgroundWorkerAnalyze.WorkerReportsProgress = true;
            this.backgroundWorkerAnalyze.DoWork += new DoWorkEventHandler(this.BackgroundWorkerAnalyzeDoWork);
            this.backgroundWorkerAnalyze.ProgressChanged += new ProgressChangedEventHandler(this.BackgroundWorkerAnalyzeProgressChanged);
            this.backgroundWorkerAnalyze.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorkerAnalyzeRunWorkerCompleted);
            // 
            // TaskAnalyzeControl
            // 
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.progressBar);
            this.Name = "TaskAnalyzeControl";
            this.Size = new Size(440, 300);
            this.ResumeLayout(false);
        }
    }
}
