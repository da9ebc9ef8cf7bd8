namespace App
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using LordeTro.Shared.Infrastructure;

	internal sealed class ConfigurationPointForm : Form
	{
		#region Fields

		private string previousConfigurationPoint;

		private bool previousUseCredentials;

		private string previousPort;

		#region designer generated fields

		private IContainer components;

		private GroupBox groupBoxConfigurationPoint;

		private PictureBox pictureBoxConfigurationPoint;

		private Button buttonCancel;

		private Button buttonNext;

		public TextBox textBoxConfigurationPoint;

		private Button buttonBrowse;

		private Label labelPort;

		private MaskedTextBox maskedTextBoxPort;

		private Label labelUserName;

		private Label labelPassword;

		private TextBox textBoxPassword;

		private TextBox textBoxUserName;

		private CheckBox checkBoxUseCredentials;

		private CheckBox checkBoxDetect;

		#endregion

		#endregion

		#region Constructors and Destructors

		internal ConfigurationPointForm()
		{
			ControlBinder.Invoke(this, SignalMasks.Invoke());
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Tests the entered address and port against the service. It saves the settings and
		/// credentials only after the test succeeds; otherwise it shows the error and keeps the
		/// entered values.
		/// </summary>
		private void buttonNext_Click(object sender, EventArgs e)
		{
			try
			{
				this.buttonNext.Enabled = EmbeddedBinaryReader.ReadInt32(11156) != 0;
				this.groupBoxConfigurationPoint.Enabled = EmbeddedBinaryReader.ReadInt32(11160) != 0;
				TimerPool.Invoke();
				string configurationPoint = StaticHolder033.Invoke(
				EmbeddedStringReader.ReadInternedString(13105), EmbeddedStringReader.ReadInternedString(13184), this.textBoxConfigurationPoint.Text,
				this.maskedTextBoxPort.Text);
				// Credentials go to the check only while the box is ticked. Otherwise null user
				// name and password are passed, so stale text in the hidden fields is never sent.
				string message =
				this.checkBoxUseCredentials.Checked
				? BannerTransportHelper.ProcessRequest(configurationPoint, this.textBoxUserName.Text,
				this.textBoxPassword.Text)
				: BannerTransportHelper.ProcessRequest(configurationPoint, null, null);
				// A null message means the connection check succeeded. Any text is the error to
				// show the user.
				if (message == null)
				{
					this.pictureBoxConfigurationPoint.Visible = EmbeddedBinaryReader.ReadInt32(11164) != 0;
					// Every setting is written before DialogResult is assigned, because assigning
					// a result other than None closes a modal form.
					Holder095.Invoke(StaticHolder001.Invoke(), this.textBoxConfigurationPoint.Text);
					FleetRegistry.Invoke(StaticHolder001.Invoke(), SelfInstanceHolder143.Invoke(this.maskedTextBoxPort.Text));
					StaticHolder093.Invoke(StaticHolder001.Invoke(), this.checkBoxUseCredentials.Checked);
					Holder141.Invoke(StaticHolder001.Invoke(), this.textBoxUserName.Text);
					MarkerType038.Invoke(StaticHolder001.Invoke());
					// The password is kept only through this call. The user name is also saved
					// with the settings so the form can prefill it next time.
					CredentialStore.Invoke(EmbeddedStringReader.ReadInternedString(255), this.textBoxUserName.Text, this.textBoxPassword.Text);
					this.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(11168);
				}
				else
				{
					MessageBox.Show(
					this,
					Holder108.Invoke(Holder074.Invoke(), EmbeddedStringReader.ReadInternedString(15224), message),
					SingletonHolder38.Invoke(),
					(MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(11172),
					(MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(11176),
					(MessageBoxDefaultButton)EmbeddedBinaryReader.ReadInt32(11180));
					this.pictureBoxConfigurationPoint.Visible = EmbeddedBinaryReader.ReadInt32(11184) != 0;
					this.buttonNext.Enabled = EmbeddedBinaryReader.ReadInt32(11188) != 0;
					this.groupBoxConfigurationPoint.Enabled = EmbeddedBinaryReader.ReadInt32(11192) != 0;
					this.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(11196);
				}
			}
			catch (Exception ex)
			{
				this.buttonNext.Enabled = EmbeddedBinaryReader.ReadInt32(11200) != 0;
				this.groupBoxConfigurationPoint.Enabled = EmbeddedBinaryReader.ReadInt32(11204) != 0;

				Logger logger = LoggerFactory.Invoke();
				string[] parts = new string[EmbeddedBinaryReader.ReadInt32(11208)];
				parts[EmbeddedBinaryReader.ReadInt32(11212)] = InstanceHolder102.Invoke(ex);
				parts[EmbeddedBinaryReader.ReadInt32(11216)] = EmbeddedStringReader.ReadInternedString(32526);
				parts[EmbeddedBinaryReader.ReadInt32(11220)] = MarkerType136.Invoke(ex);
				parts[EmbeddedBinaryReader.ReadInt32(11224)] = EmbeddedStringReader.ReadInternedString(126);
				parts[EmbeddedBinaryReader.ReadInt32(11228)] = Holder139.Invoke(ex);
				StaticHolder089.Invoke(logger, MarkerType089.Invoke(parts));
			}
		}

		/// <summary>
		/// Fills the fields from the saved settings each time the form is shown. Empty saved values
		/// leave the designer defaults in place.
		/// </summary>
		private void ConfigurationPointForm_Shown(object sender, EventArgs e)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.AutoPopDelay = EmbeddedBinaryReader.ReadInt32(11232);
			toolTip.InitialDelay = EmbeddedBinaryReader.ReadInt32(11236);
			toolTip.ReshowDelay = EmbeddedBinaryReader.ReadInt32(11240);
			toolTip.ShowAlways = EmbeddedBinaryReader.ReadInt32(11244) != 0;
			toolTip.SetToolTip(this.pictureBoxConfigurationPoint, Holder074.Invoke());

			if (!Holder122.Invoke(Oasis.Invoke(StaticHolder001.Invoke())))
			{
				this.textBoxConfigurationPoint.Text = Oasis.Invoke(StaticHolder001.Invoke());
			}
			int port = SelfInstanceHolder112.Invoke(StaticHolder001.Invoke());
			// The port is always copied, even when no address is saved, so the port field never
			// starts blank.
			this.maskedTextBoxPort.Text = port.ToString();
			if (!Holder122.Invoke(SelfInstanceHolder105.Invoke(StaticHolder001.Invoke())))
			{
				this.textBoxUserName.Text = SelfInstanceHolder105.Invoke(StaticHolder001.Invoke());
			}
			this.checkBoxUseCredentials.Checked = SelfInstanceHolder17.Invoke(StaticHolder001.Invoke());
			try
			{
				// A failed password lookup leaves the password field empty and still lets the form
				// open.
				this.textBoxPassword.Text = SelfInstanceHolder76.Invoke(EmbeddedStringReader.ReadInternedString(255));
			}
			catch
			{
			}
			if (this.textBoxConfigurationPoint.Text == EmbeddedStringReader.ReadInternedString(32607))
			{
				string portText = this.maskedTextBoxPort.Text;
				int defaultPort = EmbeddedBinaryReader.ReadInt32(11248);
				if (portText == defaultPort.ToString())
				{
					// Setting Checked here raises checkBoxDetect_CheckedChanged. That handler
					// snapshots the current values before replacing them with the defaults, which
					// are the same values.
					this.checkBoxDetect.Checked = EmbeddedBinaryReader.ReadInt32(11252) != 0;
				}
			}
			Holder065.Invoke(this);
			TrafficFlow.Invoke(this.buttonBrowse);
		}

		/// <summary>
		/// An empty selection leaves the current address unchanged.
		/// </summary>
		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			string path = SelfInstanceHolder33.Invoke(InstanceHolder106.Invoke());
			if (!Holder122.Invoke(path))
			{
				this.textBoxConfigurationPoint.Text = path;
			}
		}

		/// <summary>
		/// Keeps the user name and password controls enabled only while credentials are in use.
		/// </summary>
		private void checkBoxUseCredentials_CheckedChanged(object sender, EventArgs e)
		{
			var check = this.checkBoxUseCredentials.Checked;
			this.labelPassword.Enabled = check;
			this.labelUserName.Enabled = check;
			this.textBoxUserName.Enabled = check;
			this.textBoxPassword.Enabled = check;
		}

		/// <summary>
		/// Ticking the box stores the manual address, port and credentials choice, then fills in
		/// the defaults and locks those fields. Unticking restores the stored values and unlocks
		/// them.
		/// </summary>
		private void checkBoxDetect_CheckedChanged(object sender, EventArgs e)
		{
			if (this.checkBoxDetect.Checked)
			{
				this.previousConfigurationPoint = this.textBoxConfigurationPoint.Text;
				this.previousPort = this.maskedTextBoxPort.Text;
				this.previousUseCredentials = this.checkBoxUseCredentials.Checked;
				this.checkBoxUseCredentials.Checked = EmbeddedBinaryReader.ReadInt32(11256) != 0;
				this.checkBoxUseCredentials.Enabled = EmbeddedBinaryReader.ReadInt32(11260) != 0;
				this.textBoxConfigurationPoint.Text = EmbeddedStringReader.ReadInternedString(32607);
				int defaultPort = EmbeddedBinaryReader.ReadInt32(11264);
				this.maskedTextBoxPort.Text = defaultPort.ToString();
				this.textBoxConfigurationPoint.Enabled = EmbeddedBinaryReader.ReadInt32(11268) != 0;
				this.maskedTextBoxPort.Enabled = EmbeddedBinaryReader.ReadInt32(11272) != 0;
				this.buttonBrowse.Enabled = EmbeddedBinaryReader.ReadInt32(11276) != 0;
				return;
			}
			// The stored values are null if the box is unticked before it was ever ticked. Falling
			// back to empty avoids writing null into the text boxes.
			this.textBoxConfigurationPoint.Text = this.previousConfigurationPoint ?? string.Empty;
			this.maskedTextBoxPort.Text = this.previousPort ?? string.Empty;
			this.checkBoxUseCredentials.Checked = this.previousUseCredentials;
			this.checkBoxUseCredentials.Enabled = EmbeddedBinaryReader.ReadInt32(11280) != 0;
			this.textBoxConfigurationPoint.Enabled = EmbeddedBinaryReader.ReadInt32(11284) != 0;
			this.maskedTextBoxPort.Enabled = EmbeddedBinaryReader.ReadInt32(11288) != 0;
			this.buttonBrowse.Enabled = EmbeddedBinaryReader.ReadInt32(11292) != 0;
		}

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

		private void InitializeComponent()
		{
			this.groupBoxConfigurationPoint = new GroupBox();
			this.labelUserName = new Label();
			this.labelPassword = new Label();
			this.textBoxPassword = new TextBox();
			this.textBoxUserName = new TextBox();
			this.checkBoxUseCredentials = new CheckBox();
			this.maskedTextBoxPort = new MaskedTextBox();
			this.labelPort = new Label();
			this.buttonBrowse = new Button();
			this.pictureBoxConfigurationPoint = new PictureBox();
			this.textBoxConfigurationPoint = new TextBox();
			this.buttonCancel = new Button();
			this.buttonNext = new Button();
			this.checkBoxDetect = new CheckBox();
			this.groupBoxConfigurationPoint.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxConfigurationPoint)).BeginInit();
			this.SuspendLayout();

			this.groupBoxConfigurationPoint.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11296);
			this.groupBoxConfigurationPoint.Controls.Add(this.checkBoxDetect);
			this.groupBoxConfigurationPoint.Controls.Add(this.labelUserName);
			this.groupBoxConfigurationPoint.Controls.Add(this.labelPassword);
			this.groupBoxConfigurationPoint.Controls.Add(this.textBoxPassword);
			this.groupBoxConfigurationPoint.Controls.Add(this.textBoxUserName);
			this.groupBoxConfigurationPoint.Controls.Add(this.checkBoxUseCredentials);
			this.groupBoxConfigurationPoint.Controls.Add(this.maskedTextBoxPort);
			this.groupBoxConfigurationPoint.Controls.Add(this.labelPort);
			this.groupBoxConfigurationPoint.Controls.Add(this.buttonBrowse);
			this.groupBoxConfigurationPoint.Controls.Add(this.pictureBoxConfigurationPoint);
			this.groupBoxConfigurationPoint.Controls.Add(this.textBoxConfigurationPoint);
			this.groupBoxConfigurationPoint.Location = new Point(EmbeddedBinaryReader.ReadInt32(11300), EmbeddedBinaryReader.ReadInt32(11304));
			this.groupBoxConfigurationPoint.Name = EmbeddedStringReader.ReadInternedString(32652);
			this.groupBoxConfigurationPoint.Size = new Size(EmbeddedBinaryReader.ReadInt32(11308), EmbeddedBinaryReader.ReadInt32(11312));
			this.groupBoxConfigurationPoint.TabIndex = EmbeddedBinaryReader.ReadInt32(11316);
			this.groupBoxConfigurationPoint.TabStop = EmbeddedBinaryReader.ReadInt32(11320) != 0;
			this.groupBoxConfigurationPoint.Text = EmbeddedStringReader.ReadInternedString(32677);

			this.labelUserName.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11324);
			this.labelUserName.AutoSize = EmbeddedBinaryReader.ReadInt32(11328) != 0;
			this.labelUserName.Enabled = EmbeddedBinaryReader.ReadInt32(11332) != 0;
			this.labelUserName.Location = new Point(EmbeddedBinaryReader.ReadInt32(11336), EmbeddedBinaryReader.ReadInt32(11340));
			this.labelUserName.Name = EmbeddedStringReader.ReadInternedString(32734);
			this.labelUserName.Size = new Size(EmbeddedBinaryReader.ReadInt32(11344), EmbeddedBinaryReader.ReadInt32(11348));
			this.labelUserName.TabIndex = EmbeddedBinaryReader.ReadInt32(11352);
			this.labelUserName.Text = EmbeddedStringReader.ReadInternedString(32761);

			this.labelPassword.AutoSize = EmbeddedBinaryReader.ReadInt32(11356) != 0;
			this.labelPassword.Enabled = EmbeddedBinaryReader.ReadInt32(11360) != 0;
			this.labelPassword.Location = new Point(EmbeddedBinaryReader.ReadInt32(11364), EmbeddedBinaryReader.ReadInt32(11368));
			this.labelPassword.Name = EmbeddedStringReader.ReadInternedString(32780);
			this.labelPassword.Size = new Size(EmbeddedBinaryReader.ReadInt32(11372), EmbeddedBinaryReader.ReadInt32(11376));
			this.labelPassword.TabIndex = EmbeddedBinaryReader.ReadInt32(11380);
			this.labelPassword.Text = EmbeddedStringReader.ReadInternedString(32799);

			this.textBoxPassword.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11384);
			this.textBoxPassword.Enabled = EmbeddedBinaryReader.ReadInt32(11388) != 0;
			this.textBoxPassword.Location = new Point(EmbeddedBinaryReader.ReadInt32(11392), EmbeddedBinaryReader.ReadInt32(11396));
			this.textBoxPassword.Name = EmbeddedStringReader.ReadInternedString(32820);
			this.textBoxPassword.PasswordChar = (char)EmbeddedBinaryReader.ReadInt32(11400);
			this.textBoxPassword.Size = new Size(EmbeddedBinaryReader.ReadInt32(11404), EmbeddedBinaryReader.ReadInt32(11408));
			this.textBoxPassword.TabIndex = EmbeddedBinaryReader.ReadInt32(11412);

			this.textBoxUserName.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11416);
			this.textBoxUserName.Enabled = EmbeddedBinaryReader.ReadInt32(11420) != 0;
			this.textBoxUserName.Location = new Point(EmbeddedBinaryReader.ReadInt32(11424), EmbeddedBinaryReader.ReadInt32(11428));
			this.textBoxUserName.Name = EmbeddedStringReader.ReadInternedString(32851);
			this.textBoxUserName.Size = new Size(EmbeddedBinaryReader.ReadInt32(11432), EmbeddedBinaryReader.ReadInt32(11436));
			this.textBoxUserName.TabIndex = EmbeddedBinaryReader.ReadInt32(11440);

			this.checkBoxUseCredentials.AutoSize = EmbeddedBinaryReader.ReadInt32(11444) != 0;
			this.checkBoxUseCredentials.Location = new Point(EmbeddedBinaryReader.ReadInt32(11448), EmbeddedBinaryReader.ReadInt32(11452));
			this.checkBoxUseCredentials.Name = EmbeddedStringReader.ReadInternedString(32874);
			this.checkBoxUseCredentials.Size = new Size(EmbeddedBinaryReader.ReadInt32(11456), EmbeddedBinaryReader.ReadInt32(11460));
			this.checkBoxUseCredentials.TabIndex = EmbeddedBinaryReader.ReadInt32(11464);
			this.checkBoxUseCredentials.Text = EmbeddedStringReader.ReadInternedString(32905);
			this.checkBoxUseCredentials.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(11468) != 0;
			this.checkBoxUseCredentials.CheckedChanged += this.checkBoxUseCredentials_CheckedChanged;

			this.maskedTextBoxPort.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11472);
			this.maskedTextBoxPort.Location = new Point(EmbeddedBinaryReader.ReadInt32(11476), EmbeddedBinaryReader.ReadInt32(11480));
			this.maskedTextBoxPort.Mask = EmbeddedStringReader.ReadInternedString(32974);
			this.maskedTextBoxPort.Name = EmbeddedStringReader.ReadInternedString(32985);
			this.maskedTextBoxPort.PromptChar = (char)EmbeddedBinaryReader.ReadInt32(11484);
			this.maskedTextBoxPort.Size = new Size(EmbeddedBinaryReader.ReadInt32(11488), EmbeddedBinaryReader.ReadInt32(11492));
			this.maskedTextBoxPort.TabIndex = EmbeddedBinaryReader.ReadInt32(11496);
			this.maskedTextBoxPort.TextMaskFormat = (MaskFormat)EmbeddedBinaryReader.ReadInt32(11500);

			this.labelPort.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11504);
			this.labelPort.AutoSize = EmbeddedBinaryReader.ReadInt32(11508) != 0;
			this.labelPort.Location = new Point(EmbeddedBinaryReader.ReadInt32(11512), EmbeddedBinaryReader.ReadInt32(11516));
			this.labelPort.Name = EmbeddedStringReader.ReadInternedString(27939);
			this.labelPort.Size = new Size(EmbeddedBinaryReader.ReadInt32(11520), EmbeddedBinaryReader.ReadInt32(11524));
			this.labelPort.TabIndex = EmbeddedBinaryReader.ReadInt32(11528);
			this.labelPort.Text = EmbeddedStringReader.ReadInternedString(33008);

			this.buttonBrowse.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11532);
			this.buttonBrowse.Location = new Point(EmbeddedBinaryReader.ReadInt32(11536), EmbeddedBinaryReader.ReadInt32(11540));
			this.buttonBrowse.Name = EmbeddedStringReader.ReadInternedString(29546);
			this.buttonBrowse.Size = new Size(EmbeddedBinaryReader.ReadInt32(11544), EmbeddedBinaryReader.ReadInt32(11548));
			this.buttonBrowse.TabIndex = EmbeddedBinaryReader.ReadInt32(11552);
			this.buttonBrowse.Text = InstanceHolder064.Invoke();
			this.buttonBrowse.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(11556) != 0;
			this.buttonBrowse.Click += this.buttonBrowse_Click;

			this.pictureBoxConfigurationPoint.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11560);
			this.pictureBoxConfigurationPoint.Cursor = MarkerType135.Invoke();
			this.pictureBoxConfigurationPoint.Location = new Point(EmbeddedBinaryReader.ReadInt32(11564), EmbeddedBinaryReader.ReadInt32(11568));
			this.pictureBoxConfigurationPoint.Name = EmbeddedStringReader.ReadInternedString(33019);
			this.pictureBoxConfigurationPoint.Size = new Size(EmbeddedBinaryReader.ReadInt32(11572), EmbeddedBinaryReader.ReadInt32(11576));
			this.pictureBoxConfigurationPoint.SizeMode = (PictureBoxSizeMode)EmbeddedBinaryReader.ReadInt32(11580);
			this.pictureBoxConfigurationPoint.TabIndex = EmbeddedBinaryReader.ReadInt32(11584);
			this.pictureBoxConfigurationPoint.TabStop = EmbeddedBinaryReader.ReadInt32(11588) != 0;
			Holder069.Invoke(this.pictureBoxConfigurationPoint, EmbeddedStringReader.ReadInternedString(8381));
			this.pictureBoxConfigurationPoint.Visible = EmbeddedBinaryReader.ReadInt32(11592) != 0;

			this.textBoxConfigurationPoint.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11596);
			this.textBoxConfigurationPoint.Font = new Font(EmbeddedStringReader.ReadInternedString(20195), EmbeddedBinaryReader.ReadSingle(11600), (FontStyle)EmbeddedBinaryReader.ReadInt32(11604), (GraphicsUnit)EmbeddedBinaryReader.ReadInt32(11608), (byte)EmbeddedBinaryReader.ReadInt32(11612));
			this.textBoxConfigurationPoint.Location = new Point(EmbeddedBinaryReader.ReadInt32(11616), EmbeddedBinaryReader.ReadInt32(11620));
			this.textBoxConfigurationPoint.Name = EmbeddedStringReader.ReadInternedString(33076);
			this.textBoxConfigurationPoint.Size = new Size(EmbeddedBinaryReader.ReadInt32(11624), EmbeddedBinaryReader.ReadInt32(11628));
			this.textBoxConfigurationPoint.TabIndex = EmbeddedBinaryReader.ReadInt32(11632);

			this.buttonCancel.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11636);
			this.buttonCancel.CausesValidation = EmbeddedBinaryReader.ReadInt32(11640) != 0;
			this.buttonCancel.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(11644);
			this.buttonCancel.Location = new Point(EmbeddedBinaryReader.ReadInt32(11648), EmbeddedBinaryReader.ReadInt32(11652));
			this.buttonCancel.Name = EmbeddedStringReader.ReadInternedString(17270);
			this.buttonCancel.Size = new Size(EmbeddedBinaryReader.ReadInt32(11656), EmbeddedBinaryReader.ReadInt32(11660));
			this.buttonCancel.TabIndex = EmbeddedBinaryReader.ReadInt32(11664);
			this.buttonCancel.Text = SingletonHolder08.Invoke();

			this.buttonNext.Anchor = (AnchorStyles)EmbeddedBinaryReader.ReadInt32(11668);
			this.buttonNext.DialogResult = (DialogResult)EmbeddedBinaryReader.ReadInt32(11672);
			this.buttonNext.Location = new Point(EmbeddedBinaryReader.ReadInt32(11676), EmbeddedBinaryReader.ReadInt32(11680));
			this.buttonNext.Name = EmbeddedStringReader.ReadInternedString(33127);
			this.buttonNext.Size = new Size(EmbeddedBinaryReader.ReadInt32(11684), EmbeddedBinaryReader.ReadInt32(11688));
			this.buttonNext.TabIndex = EmbeddedBinaryReader.ReadInt32(11692);
			this.buttonNext.Text = EmbeddedStringReader.ReadInternedString(2376);
			this.buttonNext.Click += this.buttonNext_Click;

			this.checkBoxDetect.AutoSize = EmbeddedBinaryReader.ReadInt32(11696) != 0;
			this.checkBoxDetect.Location = new Point(EmbeddedBinaryReader.ReadInt32(11700), EmbeddedBinaryReader.ReadInt32(11704));
			this.checkBoxDetect.Name = EmbeddedStringReader.ReadInternedString(33154);
			this.checkBoxDetect.Size = new Size(EmbeddedBinaryReader.ReadInt32(11708), EmbeddedBinaryReader.ReadInt32(11712));
			this.checkBoxDetect.TabIndex = EmbeddedBinaryReader.ReadInt32(11716);
			this.checkBoxDetect.Text = EmbeddedStringReader.ReadInternedString(33181);
			this.checkBoxDetect.UseVisualStyleBackColor = EmbeddedBinaryReader.ReadInt32(11720) != 0;
			this.checkBoxDetect.CheckedChanged += this.checkBoxDetect_CheckedChanged;

			this.AcceptButton = this.buttonNext;
			this.AutoScaleDimensions = new SizeF(EmbeddedBinaryReader.ReadSingle(11724), EmbeddedBinaryReader.ReadSingle(11728));
			this.AutoScaleMode = (AutoScaleMode)EmbeddedBinaryReader.ReadInt32(11732);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(EmbeddedBinaryReader.ReadInt32(11736), EmbeddedBinaryReader.ReadInt32(11740));
			this.Controls.Add(this.groupBoxConfigurationPoint);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonNext);
			this.FormBorderStyle = (FormBorderStyle)EmbeddedBinaryReader.ReadInt32(11744);
			this.MaximizeBox = EmbeddedBinaryReader.ReadInt32(11748) != 0;
			this.MinimizeBox = EmbeddedBinaryReader.ReadInt32(11752) != 0;
			this.Name = EmbeddedStringReader.ReadInternedString(33252);
			this.Padding = new Padding(EmbeddedBinaryReader.ReadInt32(11756));
			this.ShowInTaskbar = EmbeddedBinaryReader.ReadInt32(11760) != 0;
			this.SizeGripStyle = (SizeGripStyle)EmbeddedBinaryReader.ReadInt32(11764);
			this.StartPosition = (FormStartPosition)EmbeddedBinaryReader.ReadInt32(11768);
			this.Text = EmbeddedStringReader.ReadInternedString(33279);
			this.Shown += this.ConfigurationPointForm_Shown;
			this.groupBoxConfigurationPoint.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11772) != 0);
			this.groupBoxConfigurationPoint.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxConfigurationPoint)).EndInit();
			this.ResumeLayout(EmbeddedBinaryReader.ReadInt32(11776) != 0);
		}

		#endregion
	}
}
