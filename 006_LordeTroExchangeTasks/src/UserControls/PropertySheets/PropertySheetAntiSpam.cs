/*
 * A Windows Forms property page that shows and edits the anti-spam settings of one selected
 * mailbox: a bypass flag plus four SCL actions (delete, reject, quarantine, junk), each with an
 * enable checkbox and a 0–9 threshold. Initialize decides whether the page is shown and stores the
 * object, connection, UI and parent page, and it must run before RefreshData, which reads them.
 * RefreshData copies the object's string properties into the controls and then marks the page
 * loaded. After that, user edits go through Changed, which marks the parent dirty. ApplyChanges
 * builds one Set-MailBox command from the control states, runs it through the connection and turns
 * the connection's errors into the result. The _isLoaded and _isChanged flags make edits during
 * loading count for nothing, and make ApplyChanges do nothing until an edit is recorded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System;
using System.Diagnostics;
using global::LordeTro.ExchangeTasks.Interfaces;
using global::LordeTro.Shared.Domain;
using global::LordeTro.Shared.Domain.Helpers;
using global::LordeTro.Shared.Domain.PowerShell;
using global::LordeTro.Shared.Infrastructure;
using global::LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.PropertySheets
{
	/// <summary>
	/// Class for antispam page
	/// </summary>
	public class PropertySheetAntiSpam : SheetControl
	{
		/// <summary>
		/// Only builds the designer controls; no mailbox data reaches them until Initialize and
		/// RefreshData have run.
		/// </summary>
		public PropertySheetAntiSpam()
		{
			this.InitializeComponent();
		}

		#region Feilds
		/// <summary>
		/// The single mailbox being edited, set by Initialize and read by every loader and by
		/// ApplyChanges.
		/// </summary>
		private IExchangeObject _exSheetObject = null;
		private IExchangeConnection _exchangeConnection;
		private IUserInteraction _ui = null;
		/// <summary>
		/// Stays false until RefreshData finishes, so the CheckedChanged and ValueChanged events
		/// raised while values are loaded do not mark the page dirty.
		/// </summary>
		private bool _isLoaded;
		/// <summary>
		/// Set by Changed and cleared after a load or a successful apply; while it is false,
		/// ApplyChanges returns at once without running anything.
		/// </summary>
		private bool _isChanged;
		//For IPropertyPage
		private IPropertyPage _parent;
		#endregion

		#region Properties

		public override string DisplayName
		{
			get
			{
				return Properties.Resources.PROPSHEET_TITLE_ANTI_SPAM;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determine whether a MailBox has valid anti-spam properties to set.
		/// </summary>
		/// <param name="selectedObjects">selected mailbox first.</param>
		/// <returns>True if valid, otherwise false.</returns>
		public override bool Initialize(IEnumerable<IExchangeObject> selectedObjects, IPropertyPage parent, IExchangeTasksHost exchangeTasksHost, IExchangeConnection exchangeConnection)
		{
			// The page supports exactly one object, so a null sequence, an empty selection or
			// several selected objects all hide it.
			if (selectedObjects == null || selectedObjects.Count() != 1)
			{
				return false;
			}

			// Disable for dirsync connection
			if (exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
				exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema
				)
			{
				return false;
			}

			// A failed license check hides the page before any field is stored.
			if (!exchangeTasksHost.LicenseManager.ValidateLicense(String.Empty, true))
			{
				return false;
			}

			// These fields are assigned before the recipient checks, so they are set even when the
			// checks below return false.
			this._parent = parent;
			this._ui = exchangeTasksHost.Ui;
			this._exSheetObject = selectedObjects.First();
			this._exchangeConnection = exchangeConnection;

			// Only user-mailbox display types can show the page; linked mailboxes, legacy Exchange
			// objects and every other type return false.
			if (this._exSheetObject.RecipientDisplayType == RecipientType.UserMailbox)
			{
				//always hide this property sheet for linked mailbox					
				if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.LinkedMailbox)
					return false;
				else
				{
					if (!this._exSheetObject.IsLegacyExchange)
					{
						// The result of this second license check is passed as the first argument
						// to each policy lookup below.
						bool isE14OrNewer = exchangeTasksHost.LicenseManager.ValidateLicense("GPO", true);
						// Removing the handler before adding it keeps exactly one help
						// subscription when Initialize runs more than once on the same control.
						this.HelpRequested -= this.OnHelpRequested;
						this.HelpRequested += this.OnHelpRequested;
						// The page is shown when the policy setting is Enabled or NotConfigured;
						// any other value hides it.
						return (GroupPolicy.CheckPolicySetting(
							isE14OrNewer, @"\Property Pages", @"Anti-Spam Property Page") == GroupPolicySettings.Enabled
							||
							GroupPolicy.CheckPolicySetting(
							isE14OrNewer, @"\Property Pages", @"Anti-Spam Property Page") == GroupPolicySettings.NotConfigured
							);
					}
					else
						return false;
				}
			}
			return false;
		}

		public override void RefreshData()
		{
			// The loaders run before _isLoaded is set, so the CheckedChanged events they raise are
			// ignored by Changed.
			GetSclValueDelete();
			GetSclValueJunk();
			GetSclValueQuarantine();
			GetSclValueReject();
			GetAntiSpamBypass();
			this.checkBoxBypass.Focus();

			// For Online and DirSync connections, all five checkboxes are disabled after loading,
			// leaving the loaded values visible but not editable.
			if (this._exchangeConnection.ConnectionType == ConnectionType.Online ||
				this._exchangeConnection.ConnectionType == ConnectionType.DirSyncNativeSchema ||
				this._exchangeConnection.ConnectionType == ConnectionType.DirSyncExtendedSchema)
			{
				this.checkBoxBypass.Enabled = false;
				this.checkBoxReject.Enabled = false;
				this.checkBoxQuarantine.Enabled = false;
				this.checkBoxDelete.Enabled = false;
				this.checkBoxJunk.Enabled = false;
			}
			this._isChanged = false;
			this._isLoaded = true; // control has loaded
		}

		public override NotifyResult ApplyChanges()
		{
			if (!this._isChanged)
			{
				return NotifyResult.NoError;
			}

			// If the Id or the recipient type string is missing, the result is Invalid and no
			// command runs.
			if (string.IsNullOrEmpty(this._exSheetObject.Id) ||
				string.IsNullOrEmpty(this._exSheetObject.RecipientDisplayType.ToRecipientTypeString()))
			{
				return NotifyResult.Invalid;
			}

			//When only AntiSpam is set, can not audit this action
			CmdletCommand runningCmdlet = new CmdletCommand(this._exSheetObject.Id, "Anti-Spam Configuration", "Set-MailBox", this._exSheetObject.ServerVersion);
			// Only these four detail types get parameters and a run; for any other type nothing
			// runs, and the result below depends only on the connection's current errors.
			if (this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.UserMailbox ||
				this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.SharedMailbox ||
				this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.RoomMailbox ||
				this._exSheetObject.RecipientTypeDetails == RecipientTypeDetails.EquipmentMailbox)
			{
				// With bypass checked, only AntispamBypassEnabled is set on the command. The four
				// SCL flags and thresholds are set only when bypass is off, with the thresholds
				// sent as the decimal NumericUpDown values.
				if (this.checkBoxBypass.Checked)
				{
					runningCmdlet.CmdletParameters["AntispamBypassEnabled"].CmdletParameterValue = this.checkBoxBypass.Checked;
				}
				else
				{
					runningCmdlet.CmdletParameters["AntispamBypassEnabled"].CmdletParameterValue = this.checkBoxBypass.Checked;
					runningCmdlet.CmdletParameters["SCLDeleteEnabled"].CmdletParameterValue = this.checkBoxDelete.Checked;
					runningCmdlet.CmdletParameters["SCLDeleteThreshold"].CmdletParameterValue = this.numericUpDownDelete.Value;
					runningCmdlet.CmdletParameters["SCLJunkEnabled"].CmdletParameterValue = this.checkBoxJunk.Checked;
					runningCmdlet.CmdletParameters["SCLJunkThreshold"].CmdletParameterValue = this.numericUpDownJunk.Value;
					runningCmdlet.CmdletParameters["SCLQuarantineEnabled"].CmdletParameterValue = this.checkBoxQuarantine.Checked;
					runningCmdlet.CmdletParameters["SCLQuarantineThreshold"].CmdletParameterValue = this.numericUpDownQuarantine.Value;
					runningCmdlet.CmdletParameters["SCLRejectEnabled"].CmdletParameterValue = this.checkBoxReject.Checked;
					runningCmdlet.CmdletParameters["SCLRejectThreshold"].CmdletParameterValue = this.numericUpDownReject.Value;
				}

				this.RunCmdlet(runningCmdlet);
			}

			// No error found when running the command
			if (this._exchangeConnection.GetErrors(null) == null)
			{
				this._isChanged = false;
				return NotifyResult.NoError;
			}
			else
			{
				return NotifyResult.Invalid;
			}
		}

		/// <summary>
		/// Set the UserInteraction object
		/// </summary>
		/// <param name="userInteraction"></param>
		public override void SetUi(LordeTro.Shared.Infrastructure.Interfaces.IUserInteraction userInteraction)
		{
			// Replaces the object used for progress, messages, exceptions and help.
			this._ui = userInteraction;
		}

		/// <summary>
		/// Runs synchronously after each command. It joins every error message, each followed by a
		/// newline, after the failure text and shows the result as a single error message.
		/// </summary>
		void PowershellExecutor_OnDataReady()
		{
			if (this._exchangeConnection.GetErrors(null) != null)
			{
				string errorBuffer = "";
				foreach (string errorMsg in this._exchangeConnection.GetErrors(null))
				{
					errorBuffer += errorMsg + Environment.NewLine;
				}
				this._ui.ShowMessage(null, Properties.Resources.PROPERTY_SHEET_FAILED_APPLY + errorBuffer,
											EventSeverity.Error, false);
			}
		}

		/// <summary>
		/// Call specified ps module to run exchange command
		/// </summary>
		/// <param name="runningCmdlet">the executing Cmdlet</param>
		private void RunCmdlet(CmdletCommand runningCmdlet)
		{
			// Progress is shown before the run and reset in finally, so it is hidden even when the
			// run throws. A SystemException is reported as a warning, while exceptions of other
			// types propagate to the caller.
			try
			{
				this._ui.ShowProgress(runningCmdlet.ActionName, runningCmdlet.CmdletName, runningCmdlet.CmdletText,
										  true, 0, 0, true);
				this._exchangeConnection.RunCmdlet(runningCmdlet, true, null);
				this.PowershellExecutor_OnDataReady();
			}
			catch (SystemException ex)
			{
				this._ui.ShowException("PropertySheetAntiSpam.RunCmdlet", ex, EventSeverity.Warning);
			}
			finally
			{
				this._ui.ShowProgress("Activity", "Status", "Operation", true, 0, 0, false);
			}
		}

		private void GetAntiSpamBypass()
		{
			// The comparison is exact and case-sensitive: only "True" checks the box, so "true",
			// "False" or a missing value all leave it unchecked.
			string strValue = this._exSheetObject.GetProperty("AntispamBypassEnabled");
			if (!string.IsNullOrEmpty(strValue))
			{
				this.checkBoxBypass.Checked = (strValue == "True");
			}
			else
			{
				this.checkBoxBypass.Checked = false;
			}
		}

		/// <summary>
		/// An empty threshold or one that is not an integer unchecks the box and leaves the numeric
		/// value unchanged. For example, "5" with "True" sets the value to 5 and checks the box,
		/// while "5" with "False" sets 5 and leaves it unchecked. The value is set before Checked,
		/// so the CheckedChanged handler that follows enables or disables the numeric box; if
		/// Checked does not change, no event fires and the numeric box keeps its enabled state.
		/// </summary>
		private void GetSclValueDelete()
		{
			string strValue = this._exSheetObject.GetProperty("SCLDeleteThreshold");
			string strEnable = this._exSheetObject.GetProperty("SCLDeleteEnabled");

			if (string.IsNullOrEmpty(strValue))
			{
				this.checkBoxDelete.Checked = false;
				return;
			}

			int value;
			try
			{
				value = Convert.ToInt32(strValue);
			}
			catch (FormatException)
			{
				this.checkBoxDelete.Checked = false;
				return;
			}
			catch (OverflowException)
			{
				this.checkBoxDelete.Checked = false;
				return;
			}
			this.numericUpDownDelete.Value = Convert.ToDecimal(value);
			this.checkBoxDelete.Checked = (strEnable == "True");
		}

		/// <summary>
		/// Same steps as GetSclValueDelete, applied to the junk threshold and flag.
		/// </summary>
		private void GetSclValueJunk()
		{
			string strValue = this._exSheetObject.GetProperty("SCLJunkThreshold");
			string strEnable = this._exSheetObject.GetProperty("SCLJunkEnabled");

			if (string.IsNullOrEmpty(strValue))
			{
				this.checkBoxJunk.Checked = false;
				return;
			}

			int value;
			try
			{
				value = Convert.ToInt32(strValue);
			}
			catch (FormatException)
			{
				this.checkBoxJunk.Checked = false;
				return;
			}
			catch (OverflowException)
			{
				this.checkBoxJunk.Checked = false;
				return;
			}
			this.numericUpDownJunk.Value = Convert.ToDecimal(value);
			this.checkBoxJunk.Checked = (strEnable == "True");
		}

		/// <summary>
		/// Same steps as GetSclValueDelete, applied to the quarantine threshold and flag.
		/// </summary>
		private void GetSclValueQuarantine()
		{
			string strValue = this._exSheetObject.GetProperty("SCLQuarantineThreshold");
			string strEnable = this._exSheetObject.GetProperty("SCLQuarantineEnabled");

			if (string.IsNullOrEmpty(strValue))
			{
				this.checkBoxQuarantine.Checked = false;
				return;
			}

			int value;
			try
			{
				value = Convert.ToInt32(strValue);
			}
			catch (FormatException)
			{
				this.checkBoxQuarantine.Checked = false;
				return;
			}
			catch (OverflowException)
			{
				this.checkBoxQuarantine.Checked = false;
				return;
			}
			this.numericUpDownQuarantine.Value = Convert.ToDecimal(value);
			this.checkBoxQuarantine.Checked = (strEnable == "True");
		}

		/// <summary>
		/// Same steps as GetSclValueDelete, applied to the reject threshold and flag.
		/// </summary>
		private void GetSclValueReject()
		{
			string strValue = this._exSheetObject.GetProperty("SCLRejectThreshold");
			string strEnable = this._exSheetObject.GetProperty("SCLRejectEnabled");

			if (string.IsNullOrEmpty(strValue))
			{
				this.checkBoxReject.Checked = false;
				return;
			}

			int value;
			try
			{
				value = Convert.ToInt32(strValue);
			}
			catch (FormatException)
			{
				this.checkBoxReject.Checked = false;
				return;
			}
			catch (OverflowException)
			{
				this.checkBoxReject.Checked = false;
				return;
			}
			this.numericUpDownReject.Value = Convert.ToDecimal(value);
			this.checkBoxReject.Checked = (strEnable == "True");
		}
		#endregion

		#region Events Handlers

		/// <summary>
		/// Shared by all five checkboxes and told apart by control name. Every change first calls
		/// Changed, then links each action checkbox to the enabled state of its numeric box.
		/// </summary>
		private void CheckBoxAllCheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox chk = sender as CheckBox;
			if (chk == null)
				return;
			Changed();

			switch (chk.Name)
			{
				case "checkBoxDelete":
					this.numericUpDownDelete.Enabled = chk.Checked;
					break;

				case "checkBoxQuarantine":
					this.numericUpDownQuarantine.Enabled = chk.Checked;
					break;

				case "checkBoxReject":
					this.numericUpDownReject.Enabled = chk.Checked;
					break;

				case "checkBoxJunk":
					this.numericUpDownJunk.Enabled = chk.Checked;
					break;

				// Checking bypass disables and unchecks the four action boxes, and each uncheck
				// re-enters this handler and disables its numeric box. Unchecking bypass only
				// re-enables the boxes; it does not restore their earlier checks.
				case "checkBoxBypass":
					this.checkBoxReject.Enabled = !chk.Checked;
					this.checkBoxQuarantine.Enabled = !chk.Checked;
					this.checkBoxJunk.Enabled = !chk.Checked;
					this.checkBoxDelete.Enabled = !chk.Checked;

					if (chk.Checked)
					{
						this.checkBoxReject.Checked = !chk.Checked;
						this.checkBoxQuarantine.Checked = !chk.Checked;
						this.checkBoxJunk.Checked = !chk.Checked;
						this.checkBoxDelete.Checked = !chk.Checked;
					}
					break;

				default:
					break;
			}
		}

		private void NumericUpDownAllValueChanged(object sender, System.EventArgs e)
		{
			Changed();
		}

		/// <summary>
		/// Does nothing before loading completes or when no parent page was given; otherwise it
		/// records the change locally and on the parent.
		/// </summary>
		void Changed()
		{
			if (!this._isLoaded) return;
			if (this._parent != null)
			{
				this._isChanged = true;
				this._parent.Dirty = true;
			}
		}

		/// <summary>
		/// Marking the event handled stops it from passing on to parent controls after the help
		/// page opens.
		/// </summary>
		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			this._ui.ShowHelp("PropertySheetAntiSpam.htm");
			hlpevent.Handled = true;
		}
		#endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Each action has a checkbox and numeric pair. The designer sets each numeric box to a
		/// maximum of 9, an initial value of 9 and disabled, until its checkbox enables it.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDownReject;
		private System.Windows.Forms.CheckBox checkBoxReject;
		private System.Windows.Forms.NumericUpDown numericUpDownQuarantine;
		private System.Windows.Forms.CheckBox checkBoxQuarantine;
		private System.Windows.Forms.NumericUpDown numericUpDownJunk;
		private System.Windows.Forms.CheckBox checkBoxJunk;
		private System.Windows.Forms.NumericUpDown numericUpDownDelete;
		private System.Windows.Forms.CheckBox checkBoxDelete;
		private System.Windows.Forms.CheckBox checkBoxBypass;
		private System.Windows.Forms.Label horizontalLine1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelSCLTitle;
		private System.Windows.Forms.Label labelSCL;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheetAntiSpam));
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownReject = new System.Windows.Forms.NumericUpDown();
			this.checkBoxReject = new System.Windows.Forms.CheckBox();
			this.numericUpDownQuarantine = new System.Windows.Forms.NumericUpDown();
			this.checkBoxQuarantine = new System.Windows.Forms.CheckBox();
			this.numericUpDownJunk = new System.Windows.Forms.NumericUpDown();
			this.checkBoxJunk = new System.Windows.Forms.CheckBox();
			this.numericUpDownDelete = new System.Windows.Forms.NumericUpDown();
			this.checkBoxDelete = new System.Windows.Forms.CheckBox();
			this.checkBoxBypass = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelSCLTitle = new System.Windows.Forms.Label();
			this.labelSCL = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownReject)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownQuarantine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownJunk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelete)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.label1.Location = new System.Drawing.Point(6, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(124, 15);
			this.label1.TabIndex = 4;
			this.label1.Text = "AntiSpam Settings";
			// 
			// numericUpDownReject
			// 
			this.numericUpDownReject.Enabled = false;
			this.numericUpDownReject.Location = new System.Drawing.Point(340, 102);
			this.numericUpDownReject.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownReject.Name = "numericUpDownReject";
			this.numericUpDownReject.Size = new System.Drawing.Size(38, 20);
			this.numericUpDownReject.TabIndex = 4;
			this.numericUpDownReject.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownReject.ValueChanged += new System.EventHandler(this.NumericUpDownAllValueChanged);
			// 
			// checkBoxReject
			// 
			this.checkBoxReject.AutoSize = true;
			this.checkBoxReject.Location = new System.Drawing.Point(34, 105);
			this.checkBoxReject.Name = "checkBoxReject";
			this.checkBoxReject.Size = new System.Drawing.Size(209, 17);
			this.checkBoxReject.TabIndex = 3;
			this.checkBoxReject.Text = "Reject messages at or above this SCL:";
			this.checkBoxReject.UseVisualStyleBackColor = true;
			this.checkBoxReject.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
			// 
			// numericUpDownQuarantine
			// 
			this.numericUpDownQuarantine.Enabled = false;
			this.numericUpDownQuarantine.Location = new System.Drawing.Point(340, 128);
			this.numericUpDownQuarantine.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownQuarantine.Name = "numericUpDownQuarantine";
			this.numericUpDownQuarantine.Size = new System.Drawing.Size(38, 20);
			this.numericUpDownQuarantine.TabIndex = 6;
			this.numericUpDownQuarantine.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownQuarantine.ValueChanged += new System.EventHandler(this.NumericUpDownAllValueChanged);
			// 
			// checkBoxQuarantine
			// 
			this.checkBoxQuarantine.AutoSize = true;
			this.checkBoxQuarantine.Location = new System.Drawing.Point(34, 130);
			this.checkBoxQuarantine.Name = "checkBoxQuarantine";
			this.checkBoxQuarantine.Size = new System.Drawing.Size(230, 17);
			this.checkBoxQuarantine.TabIndex = 5;
			this.checkBoxQuarantine.Text = "Quarantine messages at or above this SCL:";
			this.checkBoxQuarantine.UseVisualStyleBackColor = true;
			this.checkBoxQuarantine.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
			// 
			// numericUpDownJunk
			// 
			this.numericUpDownJunk.Enabled = false;
			this.numericUpDownJunk.Location = new System.Drawing.Point(340, 153);
			this.numericUpDownJunk.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownJunk.Name = "numericUpDownJunk";
			this.numericUpDownJunk.Size = new System.Drawing.Size(38, 20);
			this.numericUpDownJunk.TabIndex = 8;
			this.numericUpDownJunk.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownJunk.ValueChanged += new System.EventHandler(this.NumericUpDownAllValueChanged);
			// 
			// checkBoxJunk
			// 
			this.checkBoxJunk.AutoSize = true;
			this.checkBoxJunk.Location = new System.Drawing.Point(34, 156);
			this.checkBoxJunk.Name = "checkBoxJunk";
			this.checkBoxJunk.Size = new System.Drawing.Size(275, 17);
			this.checkBoxJunk.TabIndex = 7;
			this.checkBoxJunk.Text = "Move to Junk E-Mail messages at or above this SCL:";
			this.checkBoxJunk.UseVisualStyleBackColor = true;
			this.checkBoxJunk.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
			// 
			// numericUpDownDelete
			// 
			this.numericUpDownDelete.Enabled = false;
			this.numericUpDownDelete.Location = new System.Drawing.Point(340, 77);
			this.numericUpDownDelete.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownDelete.Name = "numericUpDownDelete";
			this.numericUpDownDelete.Size = new System.Drawing.Size(38, 20);
			this.numericUpDownDelete.TabIndex = 2;
			this.numericUpDownDelete.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownDelete.ValueChanged += new System.EventHandler(this.NumericUpDownAllValueChanged);
			// 
			// checkBoxDelete
			// 
			this.checkBoxDelete.AutoSize = true;
			this.checkBoxDelete.Location = new System.Drawing.Point(34, 79);
			this.checkBoxDelete.Name = "checkBoxDelete";
			this.checkBoxDelete.Size = new System.Drawing.Size(209, 17);
			this.checkBoxDelete.TabIndex = 1;
			this.checkBoxDelete.Text = "Delete messages at or above this SCL:";
			this.checkBoxDelete.UseVisualStyleBackColor = true;
			this.checkBoxDelete.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
			// 
			// checkBoxBypass
			// 
			this.checkBoxBypass.AutoSize = true;
			this.checkBoxBypass.Location = new System.Drawing.Point(9, 53);
			this.checkBoxBypass.Name = "checkBoxBypass";
			this.checkBoxBypass.Size = new System.Drawing.Size(221, 17);
			this.checkBoxBypass.TabIndex = 0;
			this.checkBoxBypass.Text = "Bypass Anti-Spam checks for this mailbox";
			this.checkBoxBypass.UseVisualStyleBackColor = true;
			this.checkBoxBypass.CheckedChanged += new System.EventHandler(this.CheckBoxAllCheckedChanged);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.horizontalLine1.Location = new System.Drawing.Point(9, 39);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(369, 2);
			this.horizontalLine1.TabIndex = 13;
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(9, 219);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(369, 2);
			this.label2.TabIndex = 15;
			// 
			// labelSCLTitle
			// 
			this.labelSCLTitle.AutoSize = true;
			this.labelSCLTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelSCLTitle.Location = new System.Drawing.Point(6, 192);
			this.labelSCLTitle.Name = "labelSCLTitle";
			this.labelSCLTitle.Size = new System.Drawing.Size(73, 15);
			this.labelSCLTitle.TabIndex = 14;
			this.labelSCLTitle.Text = "About SCL";
			// 
			// labelSCL
			// 
			this.labelSCL.BackColor = System.Drawing.Color.Transparent;
			this.labelSCL.Location = new System.Drawing.Point(6, 228);
			this.labelSCL.Name = "labelSCL";
			this.labelSCL.Size = new System.Drawing.Size(372, 149);
			this.labelSCL.TabIndex = 16;
			this.labelSCL.Text = resources.GetString("labelSCL.Text");
			// 
			// PropertySheetAntiSpam
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.labelSCL);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelSCLTitle);
			this.Controls.Add(this.horizontalLine1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxBypass);
			this.Controls.Add(this.numericUpDownReject);
			this.Controls.Add(this.checkBoxDelete);
			this.Controls.Add(this.checkBoxReject);
			this.Controls.Add(this.numericUpDownDelete);
			this.Controls.Add(this.checkBoxJunk);
			this.Controls.Add(this.numericUpDownQuarantine);
			this.Controls.Add(this.numericUpDownJunk);
			this.Controls.Add(this.checkBoxQuarantine);
			this.Name = "PropertySheetAntiSpam";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new System.Drawing.Size(402, 400);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownReject)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownQuarantine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownJunk)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelete)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
