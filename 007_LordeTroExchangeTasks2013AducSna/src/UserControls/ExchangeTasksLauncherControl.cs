/*
 * Property sheet control with buttons that open the custom tasks dialog, the reports dialog and
 * the About box for the selected objects. Initialize must run before any button is clicked,
 * because it stores the selection, connection and host that the dialogs are built from. It also
 * enables the tasks button only when the tasks engine group policy is Enabled or NotConfigured.
 * RefreshData and ApplyChanges do nothing, so this page never has changes to save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using LordeTro.ExchangeTasks;
using LordeTro.ExchangeTasks.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks;
using LordeTro.ExchangeTasks.Reports;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.UserControls
{
  public class ExchangeTasksLauncherControl : UserControl, IPropertySheetControl
  {
    private IEnumerable<IExchangeObject> _selectedObjects;
    private IExchangeTasksHost _appHost;
    private IPropertyPage _parentPropertyPage;
    private IExchangeConnection _exchangeConnection;
    private IUserInteraction _ui;

    private IContainer components;

    private Button buttonExchangeTasks;
    private Button buttonReports;
    private Button buttonAbout;

    public ExchangeTasksLauncherControl()
    {
      InitializeComponent();
    }

    public string DisplayName
    {
      get { return "Exchange Tasks"; }
    }

    public bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
    {
      _parentPropertyPage = parent;
      _selectedObjects = selectedObjects;
      _appHost = exchangeTasksHost;
      _exchangeConnection = exchangeConnection;
      // _ui starts as the host's UI; SetUi may replace it later, and the replacement is then used
      // for error messages.
      _ui = _appHost.Ui;

      // The license result is passed into both policy checks below.
      var isLicensed = _appHost.LicenseManager.ValidateLicense("GPO", false);
      // The policy is read twice, once for each accepted state; any other result disables the
      // tasks button.
      var policyEnabled = GroupPolicy.CheckPolicySetting(isLicensed, @"\Tasks", "Enable Tasks Engine")
        == GroupPolicySettings.Enabled || GroupPolicy.CheckPolicySetting(isLicensed, @"\Tasks", "Enable Tasks Engine")
        == GroupPolicySettings.NotConfigured;

      buttonExchangeTasks.Enabled = policyEnabled;

      return true;
    }

    public void RefreshData()
    {
      
    }

    public NotifyResult ApplyChanges()
    {
      return NotifyResult.NoError;
    }

    public void SetUi(IUserInteraction userInteraction)
    {
      _ui = userInteraction;
    }

    private void ButtonExchangeTasksClick(object sender, EventArgs e)
    {
      try
      {
        var taskForm = new CustomTasksForm(TaskScope.Recipient, "", _selectedObjects, _exchangeConnection, _appHost, "", true, null);
        taskForm.ShowDialog();
      }
      catch (Exception ex)
      {
        // Failures while creating or showing the task form are reported to the user rather than
        // leaving the click handler.
        _ui.ShowException("", ex, EventSeverity.Error);
      }
    }

    private void ButtonReportsClick(object sender, EventArgs e)
    {
      var reportForm = new ReportForm(_selectedObjects, _exchangeConnection, _appHost, false);
      reportForm.ShowDialog();
    }

    private void ButtonAboutClick(object sender, EventArgs e)
    {
      // This uses the host's UI directly, not _ui as set by SetUi.
      var aboutForm = new AboutForm(_appHost.ProductInfo, _appHost.Ui);
      aboutForm.ShowDialog();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// The button positions place About above Exchange Tasks and Reports, but the tab order runs
    /// Exchange Tasks, Reports, About.
    /// </summary>
    private void InitializeComponent()
    {
      buttonExchangeTasks = new Button();
      buttonReports = new Button();
      buttonAbout = new Button();

      SuspendLayout();
      
      // 
      // buttonExchangeTasks
      // 
      buttonExchangeTasks.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      buttonExchangeTasks.Location = new System.Drawing.Point(52, 93);
      buttonExchangeTasks.Name = "buttonExchangeTasks";
      buttonExchangeTasks.Size = new System.Drawing.Size(139, 26);
      buttonExchangeTasks.TabIndex = 0;
      buttonExchangeTasks.Text = "Exchange Tasks...";
      buttonExchangeTasks.UseVisualStyleBackColor = true;
      buttonExchangeTasks.Click += ButtonExchangeTasksClick;
      
      // 
      // buttonReports
      // 

      buttonReports.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      buttonReports.Location = new System.Drawing.Point(52, 134);
      buttonReports.Name = "buttonReports";
      buttonReports.Size = new System.Drawing.Size(139, 26);
      buttonReports.TabIndex = 1;
      buttonReports.Text = "Reports...";
      buttonReports.UseVisualStyleBackColor = true;
      buttonReports.Click += ButtonReportsClick;

      // 
      // buttonAbout
      // 
      buttonAbout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      buttonAbout.Location = new System.Drawing.Point(52, 50);
      buttonAbout.Name = "buttonAbout";
      buttonAbout.Size = new System.Drawing.Size(139, 26);
      buttonAbout.TabIndex = 2;
      buttonAbout.Text = "About...";
      buttonAbout.UseVisualStyleBackColor = true;
      buttonAbout.Click += ButtonAboutClick;

      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(buttonAbout);
      Controls.Add(buttonReports);
      Controls.Add(buttonExchangeTasks);
      Name = "ExchangeTasksLauncherControl";
      Size = new System.Drawing.Size(259, 177);
      ResumeLayout(false);

    }
  }
}
