namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using LordeTro.ExchangeTasks.ViewModels.CustomTasks;
	using LordeTro.Forms.UserControls;

	/// <summary>
	/// The FileFolderSelectionControl class
	/// Override the Entry Control to have the functionality for selecting PST path.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class FileFolderSelectionControl : UserControl
	{
		#region Fields

		private readonly FieldViewModel _field;
		private string _selectedExportFolder;
		private string _selectedExportFile;
		private readonly bool _isUniqueField;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get
			{
				// Value is the file path when a file was picked, otherwise the folder path. Each
				// pick clears the other field, so at most one of them is non-empty. Before any
				// pick both are null and Value is null.
				return string.IsNullOrEmpty(_selectedExportFile) ? _selectedExportFolder : _selectedExportFile;
			}

			set
			{
			}
		}

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FileFolderSelectionControl"/> class.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="isUniqueField">if set to <c>true</c> [is unique field].</param>
		public FileFolderSelectionControl(FieldViewModel field, bool isUniqueField)
		{
			_field = field;
			_isUniqueField = isUniqueField;
			InitializeComponent();
		}

		#endregion

		#region Event handling

		/// <summary>
		/// Executes the Click event of the ButtonBrowsePST control.
		/// Display Folder Browser and set the PST Path selected by the user
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The EventArgs instance containing the event data.</param>
		private void ButtonBrowsePstClick(object sender, EventArgs e)
		{
			// Set the Export file folder default extension,initially selecting Import PST
			fileFolderBrowserDialogPST.Dialog.DefaultExt = Properties.Resources.FILE_TYPE_PST_EXTENSION;
			fileFolderBrowserDialogPST.Dialog.Filter = Properties.Resources.FILE_DIALOG_IMPORT_PST;
			// FilterIndex is 1-based, so 2 preselects the second entry of the filter resource
			// string.
			fileFolderBrowserDialogPST.Dialog.FilterIndex = 2;
			if (fileFolderBrowserDialogPST.ShowDialog(this) == DialogResult.OK)
			{
				// Cancelling, or an empty selection, leaves the previous path, label text and
				// IsFolderSelected unchanged.
				if (!string.IsNullOrEmpty(fileFolderBrowserDialogPST.SelectedPath))
				{
					// A file name containing "Folder Selection" counts as a folder pick. In that
					// case only SelectedPath is kept and no file name is appended.
					if (!string.IsNullOrEmpty(fileFolderBrowserDialogPST.Dialog.FileName) && !fileFolderBrowserDialogPST.Dialog.FileName.Contains("Folder Selection"))
					{
						_selectedExportFolder = string.Empty;
						_selectedExportFile = System.IO.Path.Combine(fileFolderBrowserDialogPST.SelectedPath, fileFolderBrowserDialogPST.Dialog.FileName);
						labelPSTPath.Text = _selectedExportFile;
						// IsFolderSelected on the shared field tells the caller which kind of path
						// Value holds. It must be set in every branch to stay in step with the
						// fields.
						_field.IsFolderSelected = false;
					}
					else
					{
						// If its sfolder selection, updates the Export Folder path
						_selectedExportFile = string.Empty;
						_selectedExportFolder = fileFolderBrowserDialogPST.SelectedPath;
						labelPSTPath.Text = _selectedExportFolder;
						_field.IsFolderSelected = true;
					}
				}
			}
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
			this.fileFolderBrowserDialogPST = new FileFolderDialog();
			this.buttonBrowsePST = new Button();
			this.labelPSTPath = new Label();
			this.SuspendLayout();

			// fileFolderBrowserDialogPST
			this.fileFolderBrowserDialogPST.SelectedPath = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;

			// buttonBrowsePST
			this.buttonBrowsePST.Location = new System.Drawing.Point(391, 7);
			this.buttonBrowsePST.Name = "buttonBrowsePST";
			this.buttonBrowsePST.Size = new System.Drawing.Size(26, 22);
			this.buttonBrowsePST.TabIndex = 4;
			this.buttonBrowsePST.Text = "...";
			this.buttonBrowsePST.UseVisualStyleBackColor = true;
			this.buttonBrowsePST.Click += this.ButtonBrowsePstClick;

			// labelPSTPath
			this.labelPSTPath.AutoEllipsis = true;
			this.labelPSTPath.BorderStyle = BorderStyle.FixedSingle;
			this.labelPSTPath.Location = new System.Drawing.Point(5, 7);
			this.labelPSTPath.Name = "labelPSTPath";
			this.labelPSTPath.Size = new System.Drawing.Size(380, 22);
			this.labelPSTPath.TabIndex = 5;
			this.labelPSTPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// UserControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.buttonBrowsePST);
			this.Controls.Add(this.labelPSTPath);
			this.Name = "FileFolderSelectionControl";
			this.Size = new System.Drawing.Size(424, 36);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private FileFolderDialog fileFolderBrowserDialogPST;
		private Button buttonBrowsePST;
		private Label labelPSTPath;

		#endregion
	}
}
