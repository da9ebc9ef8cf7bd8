// SetReadOnly, which the snap-in's dialogs call when the user may only view what they show.
using System.Windows.Forms;

namespace App
{
    internal static class FormExtensions
    {
        /// <summary>
        /// Makes the form's input controls read-only (text boxes and grids) or disabled (the other
        /// inputs). Buttons and tab pages stay as they are: the callers disable the buttons that
        /// would change something themselves.
        /// </summary>
        internal static void SetReadOnly(this Form form)
        {
            SetReadOnly(form.Controls);
        }

        private static void SetReadOnly(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is TextBoxBase)
                    ((TextBoxBase)control).ReadOnly = true;
                else if (control is DataGridView)
                    ((DataGridView)control).ReadOnly = true;
                else if (control is CheckBox || control is RadioButton || control is ListControl ||
                         control is UpDownBase || control is DateTimePicker)
                    control.Enabled = false;

                SetReadOnly(control.Controls);
            }
        }
    }
}
