using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.Forms
{
    /// <summary>
    /// Edits the values of one dynamic group condition (for example the departments a rule
    /// matches). The caller fills listViewParameters and the titles and reads Value after OK.
    /// Values are kept joined by commas, so a value may not hold a comma itself.
    /// </summary>
    public class DynamicConditionValues : Form
    {
        private readonly IUserInteraction _ui;

        internal ListView listViewParameters;
        internal Label labelTitle;
        private ColumnHeader columnHeaderValue;
        private ImageList imageListValues;
        private TextBox textBoxValue;
        private Button buttonAdd;
        private Button buttonRemove;
        private Button buttonOK;
        private Button buttonCancel;

        public DynamicConditionValues(IUserInteraction userInteraction)
        {
            _ui = userInteraction;
            InitializeComponent();
        }

        public string[] Value
        {
            get { return listViewParameters.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }
        }

        private void ButtonAddClick(object sender, EventArgs e)
        {
            var value = textBoxValue.Text.Trim();
            if (value.Length == 0)
                return;

            if (value.Contains(","))
            {
                ShowWarning("A value cannot contain a comma.");
                return;
            }

            if (listViewParameters.Items.Cast<ListViewItem>().Any(i => string.Equals(i.Text, value, StringComparison.OrdinalIgnoreCase)))
            {
                ShowWarning("The value is already in the list.");
                return;
            }

            listViewParameters.Items.Add(value, 0);
            textBoxValue.Clear();
            textBoxValue.Focus();
        }

        private void ButtonRemoveClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewParameters.SelectedItems)
            {
                item.Remove();
            }
        }

        private void ShowWarning(string message)
        {
            if (_ui != null)
                _ui.ShowMessage(Text, message, EventSeverity.Warning);
            else
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void InitializeComponent()
        {
            this.labelTitle = new Label();
            this.textBoxValue = new TextBox();
            this.buttonAdd = new Button();
            this.listViewParameters = new ListView();
            this.columnHeaderValue = new ColumnHeader();
            this.imageListValues = new ImageList();
            this.buttonRemove = new Button();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.labelTitle.Location = new Point(9, 9);
            this.labelTitle.Name = "labelTitle";
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new Point(12, 32);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new Size(230, 20);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new Point(248, 30);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(75, 23);
            this.buttonAdd.Text = Resources.TITLE_ADD;
            this.buttonAdd.Click += new EventHandler(this.ButtonAddClick);
            // 
            // listViewParameters
            // 
            this.listViewParameters.Columns.Add(this.columnHeaderValue);
            this.listViewParameters.FullRowSelect = true;
            this.listViewParameters.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewParameters.HideSelection = false;
            this.listViewParameters.Location = new Point(12, 59);
            this.listViewParameters.Name = "listViewParameters";
            this.listViewParameters.Size = new Size(230, 150);
            this.listViewParameters.SmallImageList = this.imageListValues;
            this.listViewParameters.View = View.Details;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Width = 205;
            // 
            // imageListValues
            // 
            this.imageListValues.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListValues.ImageSize = new Size(16, 16);
            this.imageListValues.Images.Add(Resources.Edit);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new Point(248, 59);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(75, 23);
            this.buttonRemove.Text = "&Remove";
            this.buttonRemove.Click += new EventHandler(this.ButtonRemoveClick);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(167, 220);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "&OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(248, 220);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "&Cancel";
            // 
            // DynamicConditionValues
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(335, 255);
            this.Controls.AddRange(new Control[] { this.labelTitle, this.textBoxValue, this.buttonAdd, this.listViewParameters, this.buttonRemove, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynamicConditionValues";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
