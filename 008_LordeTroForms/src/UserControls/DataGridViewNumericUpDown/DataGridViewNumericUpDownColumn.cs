using System;
using System.Windows.Forms;

namespace LordeTro.Forms.UserControls.DataGridViewNumericUpDown
{
    /// <summary>
    /// A grid column whose cells are edited with a NumericUpDown between 0 and Maximum, stepping by
    /// Increment.
    /// </summary>
    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell()) { }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                if (value != null && !(value is DataGridViewNumericUpDownCell))
                    throw new InvalidCastException("The cell template must be a DataGridViewNumericUpDownCell.");
                base.CellTemplate = value;
            }
        }

        public decimal Increment
        {
            get { return Template.Increment; }
            set { Template.Increment = value; ForEachCell(cell => cell.Increment = value); }
        }

        public decimal Maximum
        {
            get { return Template.Maximum; }
            set { Template.Maximum = value; ForEachCell(cell => cell.Maximum = value); }
        }

        private DataGridViewNumericUpDownCell Template
        {
            get { return (DataGridViewNumericUpDownCell)CellTemplate; }
        }

        /// <summary>
        /// Cells already in the grid were cloned from the template, so a change is copied to each.
        /// </summary>
        private void ForEachCell(Action<DataGridViewNumericUpDownCell> change)
        {
            if (DataGridView == null) return;
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                var cell = row.Cells[Index] as DataGridViewNumericUpDownCell;
                if (cell != null) change(cell);
            }
        }
    }

    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public DataGridViewNumericUpDownCell()
        {
            Increment = 1;
            Maximum = 100;
        }

        public decimal Increment { get; set; }

        public decimal Maximum { get; set; }

        public override Type EditType
        {
            get { return typeof(DataGridViewNumericUpDownEditingControl); }
        }

        public override object Clone()
        {
            var cell = (DataGridViewNumericUpDownCell)base.Clone();
            cell.Increment = Increment;
            cell.Maximum = Maximum;
            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var control = (NumericUpDown)DataGridView.EditingControl;
            control.Minimum = 0;
            control.Maximum = Maximum;
            control.Increment = Increment;
            decimal value;
            // An empty or unreadable cell starts at 0; a value out of range is brought into it.
            if (!decimal.TryParse(Convert.ToString(initialFormattedValue), out value))
                value = 0;
            control.Value = Math.Max(control.Minimum, Math.Min(control.Maximum, value));
        }
    }

    public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get { return Value.ToString(); }
            set { Value = decimal.Parse(Convert.ToString(value)); }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll) Select(0, Text.Length);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            EditingControlValueChanged = true;
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            base.OnValueChanged(e);
        }
    }
}
