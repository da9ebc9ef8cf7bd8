namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Windows.Forms;

	using LordeTro.ExchangeTasks.Interfaces;
	using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;
	using LordeTro.ExchangeTasks.Properties;
	using LordeTro.Forms.Forms;
	using LordeTro.Shared.Domain.Interfaces;

	/// <summary>
	/// The ObjectSelectionControl class
	/// Override the Entry Control to have the functionality for presenting your ObjectSelectionControl
	/// </summary>
	public class ObjectSelectionControl : UserControl
	{
		private readonly IExchangeConnection _exchangeConnection;
		private readonly string _searchCommand;

		/// <summary>
		/// Gets or sets the ObjectId selected.
		/// </summary>
		public string ObjectId { get; set; }

		#region Properties

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get
			{
				// Value is the display text, not the identifier. The id of an object picked
				// through Browse is kept in ObjectId.
				return textSelection.Text;
			}

			set
			{
				textSelection.Text = value;
			}
		}

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the ObjectSelectionControl class.
		/// </summary>
		/// <param name="exchangeConnection">
		/// The exchange Connection.
		/// </param>
		/// <param name="searchCommand">
		/// The search Command.
		/// </param>
		public ObjectSelectionControl(IExchangeConnection exchangeConnection, ObjectSelectionField searchCommand)
		{
			InitializeComponent();
			_exchangeConnection = exchangeConnection;
			// The script is trimmed, so a whitespace-only script counts as empty and Browse does
			// nothing.
			_searchCommand = searchCommand.CommandScript;
			if (_searchCommand != null)
			{
				_searchCommand = _searchCommand.Trim();
			}
			// When editing is not allowed, the text changes only through Browse, Clear or the
			// Value setter.
			this.textSelection.ReadOnly = !searchCommand.AllowEditing;
		}

		#endregion

		#region Misc

		/// <summary>
		/// Display an Object search window where the user can search and select objects.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// The <see cref="EventArgs"/> instance containing the event data.
		/// </param>
		private void ButtonBrowseClick(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(_searchCommand))
			{
				return;
			}

			var searcher = _exchangeConnection.GetSearcherByCommand(_searchCommand);
			var searchResultObj = ObjectSearchForm.GetObject(this, searcher, true, null);

			// A cancelled search returns null and keeps the current text and ObjectId.
			if (searchResultObj != null)
			{
				ObjectId = searchResultObj.Id;
				textSelection.Text = searchResultObj.DisplayName;
			}
		}

		/// <summary>
		/// Clears the object selected.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void ButtonClearClick(object sender, EventArgs e)
		{
			// Only the text is cleared. ObjectId keeps the last picked id.
			textSelection.Text = string.Empty;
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
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonClear = new System.Windows.Forms.Button();
			this.textSelection = new System.Windows.Forms.TextBox();
			this.SuspendLayout();

			// buttonBrowse
			this.buttonBrowse.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.buttonBrowse.Location = new System.Drawing.Point(205, 2);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(28, 20);
			this.buttonBrowse.TabIndex = 2;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += this.ButtonBrowseClick;

			// buttonClear
			this.buttonClear.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.buttonClear.Image = Resources.Clear;
			this.buttonClear.Location = new System.Drawing.Point(235, 2);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Size = new System.Drawing.Size(28, 20);
			this.buttonClear.TabIndex = 4;
			this.buttonClear.UseVisualStyleBackColor = true;
			this.buttonClear.Click += this.ButtonClearClick;

			// textSelection
			this.textSelection.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.textSelection.Location = new System.Drawing.Point(3, 2);
			this.textSelection.Name = "textSelection";
			this.textSelection.Size = new System.Drawing.Size(200, 20);
			this.textSelection.TabIndex = 5;

			// UserControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textSelection);
			this.Controls.Add(this.buttonClear);
			this.Controls.Add(this.buttonBrowse);
			this.Name = "ObjectSelectionControl";
			this.Size = new System.Drawing.Size(265, 24);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonClear;
		private System.Windows.Forms.TextBox textSelection;

		#endregion
	}
}
