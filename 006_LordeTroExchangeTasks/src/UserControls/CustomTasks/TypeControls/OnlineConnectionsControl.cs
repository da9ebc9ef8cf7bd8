namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Windows.Forms;
	using System.Collections.Generic;

	using LordeTro.ExchangeTasks.Interfaces;

	/// <summary>
	/// The OnlineConnectionsControl class
	/// </summary>
	public class OnlineConnectionsControl : UserControl
	{
		private readonly IExchangeConnection _exchangeConnection;

		#region Properties

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get
			{
				// Items are expected to be KeyValuePair<string, string>. For any other item type
				// the cast gives null, and the combo text is returned instead.
				var item = comboBoxConnections.SelectedItem as KeyValuePair<string, string>?;
				if (item != null)
				{
					return item.Value.Key;
				}
				return comboBoxConnections.Text;
			}

			set
			{

			}
		}

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineConnectionsControl"/> class.
		/// </summary>
		/// <param name="exchangeConnection">The exchange Connection.</param>
		public OnlineConnectionsControl(IExchangeConnection exchangeConnection)
		{
			InitializeComponent();
			_exchangeConnection = exchangeConnection;
			// Key is the value handed back and Value is the display text. These are set before
			// Load adds the items.
			this.comboBoxConnections.ValueMember = "Key";
			this.comboBoxConnections.DisplayMember = "Value";
		}

		#endregion

		#region Misc

		/// <summary>
		/// Called when [load].
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnlineConnectionsControlLoad(object sender, EventArgs e)
		{
			// Without a connection the list stays empty. Since this is a DropDownList with no
			// selection, Value then returns an empty string.
			if (_exchangeConnection == null)
			{
				return;
			}

			foreach (var item in _exchangeConnection.GetConnectedTenants())
			{
				comboBoxConnections.Items.Add(item);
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
			this.comboBoxConnections = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();

			// comboBoxConnections
			this.comboBoxConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxConnections.FormattingEnabled = true;
			this.comboBoxConnections.Location = new System.Drawing.Point(3, 3);
			this.comboBoxConnections.Name = "comboBoxConnections";
			this.comboBoxConnections.Size = new System.Drawing.Size(200, 21);
			this.comboBoxConnections.TabIndex = 1033;
			this.comboBoxConnections.Tag = global::LordeTro.ExchangeTasks.Properties.Resources.PROPERTYSHEET_ERROR_UPDATE_THUMBNAIL;

			// UserControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboBoxConnections);
			this.Name = "OnlineConnectionsControl";
			this.Size = new System.Drawing.Size(216, 28);
			this.Load += this.OnlineConnectionsControlLoad;
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;


		private System.Windows.Forms.ComboBox comboBoxConnections;

		#endregion
	}
}
