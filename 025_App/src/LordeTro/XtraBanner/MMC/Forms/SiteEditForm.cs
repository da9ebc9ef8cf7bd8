// The dialog SiteSettingsForm opens to add or modify one site of the global configuration: its id,
// name, whether it is the default site, its status and its sender domains. It edits a copy; the
// caller puts ConfigData in the list when the dialog ends with OK.
using System;
using System.Drawing;
using System.Windows.Forms;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Config;

namespace LordeTro.XtraBanner.MMC.Forms
{
    internal class SiteEditForm : Form
    {
        private readonly TextBox _idTextBox = new TextBox();
        private readonly TextBox _nameTextBox = new TextBox();
        private readonly CheckBox _defaultCheckBox = new CheckBox();
        private readonly ComboBox _statusComboBox = new ComboBox();
        private readonly TextBox _domainsTextBox = new TextBox();
        private readonly Button _okButton = new Button();
        private readonly Button _cancelButton = new Button();

        /// <param name="site">The site to modify, or null for a new one.</param>
        internal SiteEditForm(Site site, bool readOnly)
        {
            InitializeComponent();

            foreach (SiteStatus status in Enum.GetValues(typeof(SiteStatus)))
            {
                _statusComboBox.Items.Add(status);
            }

            if (site != null)
            {
                _idTextBox.Text = site.Id;
                _nameTextBox.Text = site.Name;
                _defaultCheckBox.Checked = site.IsDefault;
                _statusComboBox.SelectedItem = site.Status;
                _domainsTextBox.Text = site.IsDefault ? string.Empty : site.SenderDomainsString;
            }
            else
            {
                _statusComboBox.SelectedItem = SiteStatus.Enrich;
            }
            OnDefaultChanged(this, EventArgs.Empty);

            if (readOnly)
            {
                _idTextBox.ReadOnly = true;
                _nameTextBox.ReadOnly = true;
                _domainsTextBox.ReadOnly = true;
                _defaultCheckBox.Enabled = false;
                _statusComboBox.Enabled = false;
                _okButton.Enabled = false;
            }
        }

        /// <summary>The site as the dialog left it: a new object, built when OK is clicked.</summary>
        internal Site ConfigData { get; private set; }

        private void OnDefaultChanged(object sender, EventArgs e)
        {
            // The default site takes every domain no other site names, so it lists none itself.
            _domainsTextBox.Enabled = !_defaultCheckBox.Checked;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            var site = new Site();
            site.Id = _idTextBox.Text.Trim();
            site.Name = _nameTextBox.Text.Trim();
            site.Status = (SiteStatus)_statusComboBox.SelectedItem;
            site.SenderDomainsString = _defaultCheckBox.Checked ? string.Empty : _domainsTextBox.Text;
            site.IsDefault = _defaultCheckBox.Checked;
            ConfigData = site;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            var idLabel = new Label { Text = "Site ID:", Location = new Point(12, 15), AutoSize = true };
            var nameLabel = new Label { Text = "Name:", Location = new Point(12, 45), AutoSize = true };
            var statusLabel = new Label { Text = "Status:", Location = new Point(12, 105), AutoSize = true };
            var domainsLabel = new Label { Text = "Sender domains (one a line, *.domain includes subdomains):", Location = new Point(12, 135), AutoSize = true };
            _idTextBox.Location = new Point(110, 12);
            _idTextBox.Size = new Size(250, 20);
            _idTextBox.Name = "_idTextBox";
            _nameTextBox.Location = new Point(110, 42);
            _nameTextBox.Size = new Size(250, 20);
            _nameTextBox.Name = "_nameTextBox";
            _defaultCheckBox.Text = "Default site (all other domains)";
            _defaultCheckBox.Location = new Point(110, 72);
            _defaultCheckBox.AutoSize = true;
            _defaultCheckBox.Name = "_defaultCheckBox";
            _defaultCheckBox.CheckedChanged += OnDefaultChanged;
            _statusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _statusComboBox.Location = new Point(110, 102);
            _statusComboBox.Size = new Size(150, 21);
            _statusComboBox.Name = "_statusComboBox";
            _domainsTextBox.Multiline = true;
            _domainsTextBox.ScrollBars = ScrollBars.Vertical;
            _domainsTextBox.Location = new Point(12, 155);
            _domainsTextBox.Size = new Size(348, 110);
            _domainsTextBox.Name = "_domainsTextBox";
            _okButton.Text = "OK";
            _okButton.Location = new Point(204, 278);
            _okButton.Name = "_okButton";
            _okButton.Click += OnOkClick;
            _cancelButton.Text = "Cancel";
            _cancelButton.Location = new Point(285, 278);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { idLabel, _idTextBox, nameLabel, _nameTextBox, _defaultCheckBox, statusLabel, _statusComboBox, domainsLabel, _domainsTextBox, _okButton, _cancelButton });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            ClientSize = new Size(372, 313);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SiteEditForm";
            Text = "Site";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
