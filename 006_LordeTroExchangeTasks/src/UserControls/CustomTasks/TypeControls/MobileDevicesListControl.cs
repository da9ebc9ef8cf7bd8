/*
 * Lists the ActiveSync devices that an Exchange cmdlet reports and exposes the chosen device's
 * identity as a string. The constructor only stores the Exchange object and connection, and the
 * list is filled later, when the Load event fires, so the connection must be usable by then. Each
 * returned object becomes one row whose Tag holds its Identity and whose columns show name, model,
 * type and last successful sync. Value reads the Tag of the selected row, and its setter ignores
 * assignments.
 */
namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using LordeTro.ExchangeTasks.Interfaces;
	using LordeTro.Shared.Domain.PowerShell;

	/// <summary>
	/// The MobileDevicesListControl class
	/// Override the Entry Control to have the functionality for selecting a registered ActiveSync device
	/// </summary>
	public class MobileDevicesListControl : UserControl
	{
		private readonly IExchangeObject _exObject;
		private readonly IExchangeConnection _exchangeConnection;

		#region Properties

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get
			{
				// Returns an empty string when no row is selected; every Tag is set to a string
				// during Load, so ToString has a value to work on.
				return listViewDevices.SelectedItems.Count > 0 ? listViewDevices.SelectedItems[0].Tag.ToString() : "";
			}

			// Assignments are discarded, so the selection cannot be preset from outside.
			set
			{
			}
		}

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the MobileDevicesListControl class.
		/// </summary>
		/// <param name="exObject">The <see cref="IExchangeObject"/></param>
		/// <param name="exchangeConnection">The Connections to use to get the device list</param>
		public MobileDevicesListControl(IExchangeObject exObject, IExchangeConnection exchangeConnection)
		{
			InitializeComponent();
			_exObject = exObject;
			_exchangeConnection = exchangeConnection;
		}

		#endregion

		#region Misc

		/// <summary>
		/// Populates the Active Sync Device list and enables controls.
		/// </summary>
		/// <param name="sender"> The source of the event.
		/// </param>
		/// <param name="e"> The <see cref="EventArgs"/> instance containing the event data. </param>
		private void MobileDevicesListControlLoad(object sender, EventArgs e)
		{
			// The list stays disabled while rows are added and afterwards too if the cmdlet
			// returns no devices.
			this.listViewDevices.Enabled = false;
			var cmdlet = new CmdletCommand(this._exObject.Id, "Get-ActiveSyncDeviceStatistics", "Get-ActiveSyncDeviceStatistics", this._exObject.ServerVersion);
			foreach (var psObj in this._exchangeConnection.RunCmdlet(cmdlet, true, null))
			{
				var item = new ListViewItem();
				// A missing Identity is stored as "Unknown", and Value then returns that text
				// rather than an empty string.
				item.Tag = psObj["Identity"] == null ? "Unknown" : psObj["Identity"].ToString();
				item.Text = psObj["DeviceFriendlyName"] == null ? "Unknown" : psObj["DeviceFriendlyName"].ToString();
				// Sub-items must be added in column order (Model, Type, Last Successful Sync) to
				// line up with the headers.
				item.SubItems.Add(psObj["DeviceModel"] == null ? "Unknown" : psObj["DeviceModel"].ToString());
				item.SubItems.Add(psObj["DeviceType"] == null ? "Unknown" : psObj["DeviceType"].ToString());
				item.SubItems.Add(psObj["LastSuccessSync"] == null ? "Unknown" : psObj["LastSuccessSync"].ToString());
				// Index 0 is the only image placed in imageListDevices.
				item.ImageIndex = 0;
				this.listViewDevices.Items.Add(item);
			}
			// For example, zero returned devices gives Count 0 and leaves the list disabled.
			this.listViewDevices.Enabled = this.listViewDevices.Items.Count > 0;
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MobileDevicesListControl));
			this.imageListDevices = new System.Windows.Forms.ImageList(this.components);
			this.listViewDevices = new LordeTro.Forms.UserControls.ListViewNoFlicker();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModel = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderLast = new System.Windows.Forms.ColumnHeader();
			this.labelSubTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();

			// imageListDevices
			this.imageListDevices.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDevices.ImageStream")));
			this.imageListDevices.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListDevices.Images.SetKeyName(0, "ActiveSync.bmp");

			// listViewDevices
			this.listViewDevices.AutoArrange = false;
			this.listViewDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderModel,
            this.columnHeaderType,
            this.columnHeaderLast});
			this.listViewDevices.FullRowSelect = true;
			this.listViewDevices.GridLines = true;
			this.listViewDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewDevices.HideSelection = false;
			this.listViewDevices.LabelWrap = false;
			this.listViewDevices.Location = new System.Drawing.Point(3, 22);
			this.listViewDevices.MultiSelect = false;
			this.listViewDevices.Name = "listViewDevices";
			this.listViewDevices.ShowItemToolTips = true;
			this.listViewDevices.Size = new System.Drawing.Size(474, 225);
			this.listViewDevices.SmallImageList = this.imageListDevices;
			this.listViewDevices.TabIndex = 4;
			this.listViewDevices.UseCompatibleStateImageBehavior = false;
			this.listViewDevices.View = System.Windows.Forms.View.Details;

			// columnHeaderName
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 110;

			// columnHeaderModel
			this.columnHeaderModel.Text = "Model";
			this.columnHeaderModel.Width = 100;

			// columnHeaderType
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 97;

			// columnHeaderLast
			this.columnHeaderLast.Text = "Last Successful Sync.";
			this.columnHeaderLast.Width = 120;

			// labelSubTitle
			this.labelSubTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.labelSubTitle.Location = new System.Drawing.Point(0, 0);
			this.labelSubTitle.Name = "labelSubTitle";
			this.labelSubTitle.Size = new System.Drawing.Size(430, 17);
			this.labelSubTitle.TabIndex = 3;
			this.labelSubTitle.Text = "This list contains all the registered ActiveSync devices for the selected user.";

			// UserControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.listViewDevices);
			this.Controls.Add(this.labelSubTitle);
			this.Name = "MobileDevicesListControl";
			this.Size = new System.Drawing.Size(480, 250);
			this.Load += new System.EventHandler(this.MobileDevicesListControlLoad);
			this.ResumeLayout(false);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ImageList imageListDevices;

		/// <summary>
		/// MultiSelect is false, so at most one row can be selected.
		/// </summary>
		private LordeTro.Forms.UserControls.ListViewNoFlicker listViewDevices;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderModel;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderLast;
		private System.Windows.Forms.Label labelSubTitle;

		#endregion
	}
}
