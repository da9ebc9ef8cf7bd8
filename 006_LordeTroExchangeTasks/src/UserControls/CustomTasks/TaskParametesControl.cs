/*
 * A WinForms user control that shows a custom task's input fields for one exchange object, grouped
 * into one tab per field category, and lets the host validate and run the task. The constructor
 * wires the Back, Stop, Skip, Apply and Apply All buttons to handlers supplied by the host.
 * SetExchangeObject must come before DisplayParameters, IsValidInput, RunTask or the script
 * preview, since all of them read the stored object, and validation and running also write into
 * the stored TaskResult. Status and error text go to a red read-only box that collapses to zero
 * height whenever its text is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.ExchangeTasks.ViewModels.CustomTasks;
using LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls;
using LordeTro.Forms.UserControls;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;
using TaskStatus = LordeTro.ExchangeTasks.Models.CustomTasks.TaskStatus;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks
{
    public sealed class TaskParametesControl : UserControl
    {
        /// <summary>
        /// Compared against the lowercased category name, so fields in this category get no tab and
        /// no controls.
        /// </summary>
        private const string HiddenCategoryName = "hidden";
        private readonly CustomTask _task;
        private IExchangeObject _exchangeObject;
        private readonly IUserInteraction _ui;
        /// <summary>
        /// Built from the task's fields; it also serves as the binding source that drives the Apply
        /// All button's Enabled state.
        /// </summary>
        private readonly FieldViewModelCollection _modelCollection;
        /// <summary>
        /// Validation and RunTask write status, result and error text into this object.
        /// </summary>
        private TaskResult _taskResult;
        /// <summary>
        /// The designer height of the result box, kept so the box can be collapsed to 0 and later
        /// restored.
        /// </summary>
        private int _messagePanelHeight;

        private IContainer components;
        private ErrorProvider errorProvider;
        private Panel panelButtons;
        private Button buttonBack;
        private RichTextBox rtfResult;
        private TabControl tabControl;
        private Button buttonApplyAll;
        private Button buttonSkip;
        private Button buttonApply;
        private Button buttonStop;
        private Button buttonShowScript;

        public TaskParametesControl(CustomTask task, IUserInteraction ui, EventHandler backHandler, EventHandler stopHandler, EventHandler skipHandler, EventHandler applyHandler, EventHandler applyAllHandler)
        {
            InitializeComponent();
            Dock = DockStyle.Fill;

            _task = task;
            _ui = ui;
            _modelCollection = new FieldViewModelCollection(_task);
            buttonBack.Click += backHandler;
            buttonStop.Click += stopHandler;
            buttonSkip.Click += skipHandler;
            buttonApply.Click += applyHandler;

            buttonApplyAll.Click += applyAllHandler;
            _messagePanelHeight = rtfResult.Height;
            // The designer loads the box's text from a resource string, so the box starts visible
            // only if that string is non-empty.
            rtfResult.Height = string.IsNullOrEmpty(rtfResult.Text) ? 0 : _messagePanelHeight;
            // Apply All is offered only for recipient-scoped tasks, and then Enabled tracks
            // NoUniqueParameterSelected as soon as that property changes.
            if (_task.Scope == TaskScope.Recipient)
            {
                buttonApplyAll.DataBindings.Add("Enabled", _modelCollection, "NoUniqueParameterSelected", false, DataSourceUpdateMode.OnPropertyChanged);
            }
            else
            {
                buttonApplyAll.Enabled = false;
            }
        }

        public bool IsApplicable(IExchangeObject exchangeObject)
        {
            return _task.IsApplicable(exchangeObject);
        }

        public void SetExchangeObject(IExchangeObject exchangeObject, TaskResult taskResult)
        {
            _exchangeObject = exchangeObject;
            _taskResult = taskResult;
        }

        /// <summary>
        /// Rebuilds every tab from scratch. The task first fetches data for the stored object, and
        /// any text it returns is shown. The models are then refreshed, one panel is made per
        /// visible category, and one row per visible model is added to it.
        /// </summary>
        public void DisplayParameters(IExchangeConnection exchangeConnection, bool isGpoLicensed)
        {
            rtfResult.Text = string.Empty;
            tabControl.TabPages.Clear();
            var getResult = _task.GetData(_exchangeObject);
            if (!string.IsNullOrEmpty(getResult))
            {
                rtfResult.Text = string.Format("Get Data results: {0}{1}", Environment.NewLine, getResult);
            }

            // Called after GetData, so the models are refreshed from whatever the task has just
            // loaded.
            _modelCollection.UpdateData();
            var categories = _task.Fields.Select(p => p.Category).Distinct();
            var controlGroups = new Dictionary<string, FlowLayoutPanel>();
            foreach (string category in categories)
            {
                // A null category becomes "General" here and in the model loop below, so the
                // dictionary lookup there finds the same key.
                var categoryName = category ?? "General";
                if (categoryName.ToLower() == HiddenCategoryName) continue;
                var controlGroup = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    Name = "Fields",
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowOnly,
                    FlowDirection = FlowDirection.TopDown,
                    AutoScroll = true
                };
                controlGroups.Add(categoryName, controlGroup);
            }

            foreach (var model in _modelCollection.Items)
            {
                var category = model.Category ?? "General";
                if (category.ToLower() == HiddenCategoryName) continue;
                // This lookup assumes every model's category matches a category from the task's
                // fields; otherwise it throws KeyNotFoundException.
                var flowLayountPanel = controlGroups[category];
                flowLayountPanel.FlowDirection = FlowDirection.TopDown;
                flowLayountPanel.WrapContents = false;

                var controlPanel = new FlowLayoutPanel
                {
                    BorderStyle = BorderStyle.None,
                    Margin = new Padding(3, 2, 3, 2),
                    AutoSizeMode = AutoSizeMode.GrowOnly,
                    AutoSize = true,
                    FlowDirection = FlowDirection.LeftToRight
                };
                var dataControl = model.NewDataControl(exchangeConnection,_exchangeObject, _ui, isGpoLicensed);
                var selectorControl = model.NewFieldSelection();
                var nameControl = model.NewFieldName();
                var iconControl = model.NewFieldIcon();

                // For radio-button data controls, setting Parent moves the selector and the data
                // control out of the row panel and straight into the category panel. The selector
                // is hidden, and the data control is shifted right by the selector width minus 15;
                // for example, a 40-pixel selector gives a 25-pixel left padding.
                if (dataControl is AdvancedRadioButton)
                {
                    controlPanel.Controls.Add(selectorControl);        //left most control
                    selectorControl.Parent = flowLayountPanel;
                    controlPanel.Controls.Add(dataControl);
                    dataControl.Parent = flowLayountPanel;
                    selectorControl.Visible = false;
                    dataControl.Padding = new Padding(selectorControl.Width - 15, 0, 0, 0);
                }
                else
                {
                    controlPanel.Controls.Add(selectorControl);        //left most control
                    if (iconControl != null)
                    {
                        controlPanel.Controls.Add(iconControl);
                    }
                    // The name label is narrowed by the selector's left padding, keeping the row
                    // within its original width.
                    nameControl.Width = nameControl.Width - selectorControl.Padding.Left;

                    controlPanel.Controls.Add(nameControl);
                    controlPanel.Controls.Add(dataControl);
                    // Fields the user cannot toggle are indented by the selector's full footprint.
                    // For example, a selector 20 wide with margins 3 and 3 and a name left padding
                    // of 0 gives an indent of 26. A non-Label selector is then hidden, so the row
                    // lines up with rows that do show a checkbox.
                    if (model.SelectionType == UserSelectionType.AlwaysSelected ||
                        model.SelectionType == UserSelectionType.None)
                    {
                        var indent = selectorControl.Width + selectorControl.Margin.Left + selectorControl.Margin.Right + nameControl.Padding.Left;
                        if (iconControl != null)
                        {
                            iconControl.Padding = new Padding(indent, 0, 0, 0);
                        }
                        else
                        {
                            nameControl.Padding = new Padding(indent, 0, 0, 0);
                        }
                        dataControl.Margin = new Padding(indent, 0, 0, 0);
                        
                        if (!(selectorControl is Label)) selectorControl.Visible = false;
                    }

                    // For a parent radio-button field the selector stays visible but cannot be
                    // changed.
                    if (model.IsParentRadioButton)
                    {
                        selectorControl.Enabled = false;
                    }
                }
                flowLayountPanel.Controls.Add(controlPanel);
            }

            // Layout is suspended while all pages are added and resumed once with a forced layout
            // pass.
            tabControl.SuspendLayout();
            foreach (KeyValuePair<string, FlowLayoutPanel> controlGroup in controlGroups)
            {
                TabPage page = new TabPage(controlGroup.Key);
                page.BackColor = Application.RenderWithVisualStyles ? SystemColors.Window : SystemColors.Control;
                page.Padding = new Padding(3, 15, 3, 10);
                // The page joins the tab control before it gets its fields: Mono's WinForms hands
                // the binding context only to controls added to a page already in place.
                tabControl.TabPages.Add(page);

                page.Controls.Add(controlGroup.Value);
            }
            tabControl.ResumeLayout(true);
        }

        /// <summary>
        /// Returns true and clears the result box when the task reports no errors, whether the list
        /// is null or empty. Otherwise it marks the result Failed, puts an error icon on the box,
        /// lists one error per line and copies that text into the result's Errors.
        /// </summary>
        public bool IsValidInput()
        {
            var errors = _task.IsValidInput(_exchangeObject);
            if ((errors == null) || (errors.Count == 0))
            {
                rtfResult.Text = string.Empty;
                return true;
            }
            _taskResult.Status = TaskStatus.Failed;
            errorProvider.SetError(rtfResult, @"Errors");
            rtfResult.Text = @"Task Validation results:" + Environment.NewLine;
            foreach (string error in errors)
            {
                rtfResult.Text += error + Environment.NewLine;
            }
            _taskResult.Errors = rtfResult.Text;
            return false;
        }

        /// <summary>
        /// Does nothing when the task has no execute script block. Input is validated again here,
        /// so a call without IsValidInput first still cannot run with bad input. Status is set to
        /// Running before the task's RunTask call, and the returned status, result and errors are
        /// then copied over.
        /// </summary>
        public void RunTask()
        {
            if (string.IsNullOrEmpty(_task.ExecuteScriptBlock)) return;

            var errors = _task.IsValidInput(_exchangeObject);
            if ((errors == null) || (errors.Count == 0))
            {
                _taskResult.Status = TaskStatus.Running;
                var result = _task.RunTask(_exchangeObject);
                _taskResult.Status = result.Status;
                _taskResult.Result = result.Result;
                _taskResult.Errors = result.Errors;
                return;
            }
            // Failure here fills the box and the result exactly as IsValidInput does.
            _taskResult.Status = TaskStatus.Failed;
            errorProvider.SetError(rtfResult, @"Errors");
            rtfResult.Text = @"Task Validation results:" + Environment.NewLine;
            foreach (string error in errors)
            {
                rtfResult.Text += error + Environment.NewLine;
            }
            _taskResult.Errors = rtfResult.Text;
        }

        /// <summary>
        /// When called from a non-UI thread, the changes are marshalled through the tab control's
        /// Invoke. The Stop button is left out on purpose of this code path, so it stays usable
        /// while everything else is disabled.
        /// </summary>
        public void Enable(bool enable)
        {
            if (InvokeRequired)
            {
                tabControl.Invoke(new MethodInvoker(() =>
                                                        {
                                                            tabControl.Enabled = enable;
                                                            buttonBack.Enabled = enable;
                                                            buttonSkip.Enabled = enable;
                                                            buttonApply.Enabled = enable;
                                                            buttonApplyAll.Enabled = enable;
                                                        }));
            }
            else
            {
                tabControl.Enabled = enable;
                buttonBack.Enabled = enable;
                buttonSkip.Enabled = enable;
                buttonApply.Enabled = enable;
                buttonApplyAll.Enabled = enable;
            }
        }

        /// <summary>
        /// Runs on every text change, which hides the box when it becomes empty and restores its
        /// saved height otherwise.
        /// </summary>
        private void RtfResultTextChanged(object sender, EventArgs e)
        {
            rtfResult.Height = string.IsNullOrEmpty(rtfResult.Text) ? 0 : _messagePanelHeight;
        }

        private void ButtonShowScriptClick(object sender, EventArgs e)
        {
            // The script is built from the current exchange object, so the preview reflects the
            // field values entered at the moment of the click.
            var executeScript = _task.BuildExecuteScript(_exchangeObject, _task.ExecuteScriptBlock);
            _ui.ShowMessage("PowerShell Script Preview", executeScript, EventSeverity.Information, false);
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns the ErrorProvider, so disposing it also releases that
            // provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the button panel docks at the bottom, the result box docks just above
        /// it, and the tab control fills the rest. The script-preview button is anchored
        /// bottom-right and floats over the tab control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskParametesControl));
            this.errorProvider = new ErrorProvider(this.components);
            this.panelButtons = new Panel();
            this.buttonApplyAll = new Button();
            this.buttonSkip = new Button();
            this.buttonApply = new Button();
            this.buttonStop = new Button();
            this.buttonBack = new Button();
            this.rtfResult = new RichTextBox();
            this.tabControl = new TabControl();
            this.buttonShowScript = new Button();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonApplyAll);
            this.panelButtons.Controls.Add(this.buttonSkip);
            this.panelButtons.Controls.Add(this.buttonApply);
            this.panelButtons.Controls.Add(this.buttonStop);
            this.panelButtons.Controls.Add(this.buttonBack);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Location = new Point(0, 391);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(629, 29);
            this.panelButtons.TabIndex = 3;
            // 
            // buttonApplyAll
            // 
            this.buttonApplyAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonApplyAll.Location = new Point(551, 3);
            this.buttonApplyAll.Name = "buttonApplyAll";
            this.buttonApplyAll.Size = new Size(75, 23);
            this.buttonApplyAll.TabIndex = 10;
            this.buttonApplyAll.Text = "Apply &All >>";
            this.buttonApplyAll.UseVisualStyleBackColor = true;
            // 
            // buttonSkip
            // 
            this.buttonSkip.Anchor = AnchorStyles.Bottom;
            this.buttonSkip.Location = new Point(186, 3);
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.Size = new Size(75, 23);
            this.buttonSkip.TabIndex = 8;
            this.buttonSkip.Text = "S&kip";
            this.buttonSkip.UseVisualStyleBackColor = true;
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = AnchorStyles.Bottom;
            this.buttonApply.Location = new Point(370, 3);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new Size(75, 23);
            this.buttonApply.TabIndex = 9;
            this.buttonApply.Text = "A&pply >";
            this.buttonApply.UseVisualStyleBackColor = true;
            // 
            // buttonStop
            // 
            this.buttonStop.Anchor = AnchorStyles.Bottom;
            this.buttonStop.Location = new Point(276, 3);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new Size(75, 23);
            this.buttonStop.TabIndex = 7;
            this.buttonStop.Text = "&Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = AnchorStyles.Left;
            this.buttonBack.Location = new Point(3, 3);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new Size(75, 23);
            this.buttonBack.TabIndex = 0;
            this.buttonBack.Text = "< Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            // 
            // rtfResult
            // 
            this.rtfResult.Dock = DockStyle.Bottom;
            this.rtfResult.ForeColor = Color.Red;
            this.rtfResult.Location = new Point(0, 338);
            this.rtfResult.Name = "rtfResult";
            this.rtfResult.ReadOnly = true;
            this.rtfResult.Size = new Size(629, 53);
            this.rtfResult.TabIndex = 6;
            this.rtfResult.Text = Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;
            this.rtfResult.TextChanged += new EventHandler(this.RtfResultTextChanged);
            // 
            // tabControl
            // 
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Multiline = true;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(629, 338);
            this.tabControl.SizeMode = TabSizeMode.FillToRight;
            this.tabControl.TabIndex = 7;
            // 
            // buttonShowScript
            // 
            this.buttonShowScript.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonShowScript.AutoSize = true;
            this.buttonShowScript.FlatAppearance.BorderColor = SystemColors.Control;
            this.buttonShowScript.FlatStyle = FlatStyle.Flat;
            this.buttonShowScript.Image = ((Image)(resources.GetObject("buttonShowScript.Image")));
            this.buttonShowScript.Location = new Point(579, 364);
            this.buttonShowScript.Name = "buttonShowScript";
            this.buttonShowScript.Size = new Size(24, 24);
            this.buttonShowScript.TabIndex = 8;
            this.buttonShowScript.UseVisualStyleBackColor = true;
            this.buttonShowScript.Click += new EventHandler(this.ButtonShowScriptClick);
            // 
            // TaskParametesControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonShowScript);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.rtfResult);
            this.Controls.Add(this.panelButtons);
            this.Name = "TaskParametesControl";
            this.Size = new Size(629, 420);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
