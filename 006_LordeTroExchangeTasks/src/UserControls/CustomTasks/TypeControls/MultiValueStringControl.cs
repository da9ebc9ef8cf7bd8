namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using LordeTro.ExchangeTasks.Properties;

	/// <summary>
	/// The MultiValueStringControl class
	/// </summary>
	[DesignerCategory("UserControl")]
	public class MultiValueStringControl : UserControl
	{
		private const string ValueTemplate = "<Value>";

		#region Fields

		/// <summary>
		/// A required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get
			{
				// An empty list yields null. A list holding only blank rows or placeholder rows
				// yields an empty string instead.
				if (listViewKeyword.Items.Count < 1)
				{
					return null;
				}

				string value = string.Empty;

				for (var i = 0; i < listViewKeyword.Items.Count; i++)
				{
					// Rows that are blank, or that still hold the "<Value>" placeholder from Add,
					// are left out of the result.
					if (!string.IsNullOrEmpty(listViewKeyword.Items[i].Text.Trim()) && listViewKeyword.Items[i].Text != ValueTemplate)
					{
						// Quotes are doubled so each item is a PowerShell single-quoted literal.
						// Example: rows a and O'Neil give "@('a','O''Neil')".
						value += string.Format("'{0}',", listViewKeyword.Items[i].Text.Replace("'", "''"));
					}
				}

				value = value.TrimEnd(',');

				if (!string.IsNullOrEmpty(value))
				{
					// The @( ) wrapper is added only when at least one item survived.
					value = $"@({value})";
				}

				return value;
			}

			set
			{
			}
		}

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiValueStringControl"/> class.
		/// </summary>
		public MultiValueStringControl(string value)
		{
			InitializeComponent();

			if (string.IsNullOrEmpty(value))
			{
				return;
			}

			// Parsing mirrors the Value format. "@(...)" is split on commas outside quotes, outer quotes are
			// trimmed and doubled quotes are restored. Any other text is split on "|", and each
			// piece is added verbatim, empty pieces included.
			if (value.StartsWith("@"))
			{
				var arrValues = SplitOutsideQuotes(value.TrimStart('@').TrimStart('(').TrimEnd(')'));
				if (arrValues.Length < 1)
				{
					return;
				}

				foreach (var argValue in arrValues)
				{
					if (!string.IsNullOrEmpty(argValue))
					{
						var item = new ListViewItem();
						item.Text = argValue.Trim('\'').Replace("''", "'");
						item.ImageIndex = 0;
						listViewKeyword.Items.Add(item);
					}
				}
			}
			else
			{
				var arrValues = value.Split('|');
				foreach (var argValue in arrValues)
				{
					var item = new ListViewItem();
					item.Text = argValue;
					item.ImageIndex = 0;
					listViewKeyword.Items.Add(item);
				}
			}
		}

		#endregion

		#region Misc

		/// <summary>
		/// Splits the text on commas that are not inside single quotes
		/// </summary>
		/// <param name="text">
		/// The text to split.
		/// </param>
		/// <returns>
		/// The raw pieces, quotes included.
		/// </returns>
		internal static string[] SplitOutsideQuotes(string text)
		{
			var parts = new List<string>();
			var inQuotes = false;
			var start = 0;

			for (var i = 0; i < text.Length; i++)
			{
				if (text[i] == '\'')
				{
					inQuotes = !inQuotes;
				}
				else if (text[i] == ',' && !inQuotes)
				{
					parts.Add(text.Substring(start, i - start));
					start = i + 1;
				}
			}

			parts.Add(text.Substring(start));
			return parts.ToArray();
		}

		/// <summary>
		/// Adds a new item to the list
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ButtonAddKeywordClick(object sender, EventArgs e)
		{
			var item = new ListViewItem();
			item.Text = ValueTemplate;
			item.ImageIndex = 0;
			listViewKeyword.Items.Add(item);
			// New rows start as the placeholder and open straight into label editing. The list
			// sorts ascending, so the index is read after Add, once the row is in place.
			listViewKeyword.Items[item.Index].BeginEdit();
		}

		/// <summary>
		/// Removes the selected item from the list
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ButtonRemoveKeywordClick(object sender, EventArgs e)
		{
			if (listViewKeyword.SelectedItems.Count <= 0)
			{
				return;
			}

			foreach (ListViewItem item in listViewKeyword.SelectedItems)
			{
				item.Remove();
			}
		}

		/// <summary>
		/// Starts editing the selected item
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ButtonEditKeywordClick(object sender, EventArgs e)
		{
			if (listViewKeyword.SelectedItems.Count == 1)
			{
				listViewKeyword.SelectedItems[0].BeginEdit();
			}
		}

		/// <summary>
		/// Enables or disables buttons when selection changes
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void ListViewKeywordSelectedIndexChanged(object sender, EventArgs e)
		{
			// Edit needs exactly one selected row, while Remove accepts one or more.
			this.buttonEdit.Enabled = listViewKeyword.SelectedItems.Count == 1;
			this.buttonRemoveKeyword.Enabled = listViewKeyword.SelectedItems.Count > 0;
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; otherwise, false.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiValueStringControl));
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonRemoveKeyword = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listViewKeyword = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageListFilter = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();

			// buttonEdit
			this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonEdit.Image = Resources.Edit;
			this.buttonEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonEdit.Location = new System.Drawing.Point(188, 3);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(90, 22);
			this.buttonEdit.TabIndex = 1017;
			this.buttonEdit.Text = "&Edit";
			this.buttonEdit.UseVisualStyleBackColor = true;
			this.buttonEdit.Click += this.ButtonEditKeywordClick;

			// buttonRemoveKeyword
			this.buttonRemoveKeyword.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonRemoveKeyword.Image = Resources.Remove;
			this.buttonRemoveKeyword.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonRemoveKeyword.Location = new System.Drawing.Point(95, 3);
			this.buttonRemoveKeyword.Name = "buttonRemoveKeyword";
			this.buttonRemoveKeyword.Size = new System.Drawing.Size(86, 22);
			this.buttonRemoveKeyword.TabIndex = 1016;
			this.buttonRemoveKeyword.Text = "&Remove";
			this.buttonRemoveKeyword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonRemoveKeyword.UseVisualStyleBackColor = true;
			this.buttonRemoveKeyword.Click += this.ButtonRemoveKeywordClick;

			// buttonAdd
			this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonAdd.Image = Resources.Add;
			this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonAdd.Location = new System.Drawing.Point(3, 3);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(86, 22);
			this.buttonAdd.TabIndex = 1015;
			this.buttonAdd.Text = "&Add...";
			this.buttonAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += this.ButtonAddKeywordClick;

			// listViewKeyword
			this.listViewKeyword.AllowColumnReorder = true;
			this.listViewKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right))));
			this.listViewKeyword.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listViewKeyword.FullRowSelect = true;
			this.listViewKeyword.GridLines = true;
			this.listViewKeyword.LabelEdit = true;
			this.listViewKeyword.Location = new System.Drawing.Point(3, 34);
			this.listViewKeyword.Name = "listViewKeyword";
			this.listViewKeyword.ShowItemToolTips = true;
			this.listViewKeyword.Size = new System.Drawing.Size(347, 181);
			this.listViewKeyword.SmallImageList = this.imageListFilter;
			this.listViewKeyword.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewKeyword.TabIndex = 1018;
			this.listViewKeyword.UseCompatibleStateImageBehavior = false;
			this.listViewKeyword.View = System.Windows.Forms.View.Details;
			this.listViewKeyword.SelectedIndexChanged += this.ListViewKeywordSelectedIndexChanged;

			// columnHeader1
			this.columnHeader1.Text = "Values";
			this.columnHeader1.Width = 340;

			// imageListFilter
			this.imageListFilter.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFilter.ImageStream"));
			this.imageListFilter.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListFilter.Images.SetKeyName(0, "Edit.bmp");

			// UserControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonEdit);
			this.Controls.Add(this.buttonRemoveKeyword);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.listViewKeyword);
			this.Name = "MultiValueStringControl";
			this.Size = new System.Drawing.Size(353, 215);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonRemoveKeyword;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.ListView listViewKeyword;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ImageList imageListFilter;

		#endregion
	}
}
