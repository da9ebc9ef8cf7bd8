/*
 * Lets a rule element be edited as free text in a modal dialog. Edit turns the incoming value into
 * a string. Editor then shows it in a multi-line text box that fills the window, with an OK button
 * docked at the bottom, and returns the box's text after the dialog closes.
 */
using System.Windows.Forms;

using LordeTro.Forms.Interfaces;

namespace LordeTro.Forms.Models
{
    public class RuleElementStringEditor : IRuleElementEditor
    {
        public object Edit(object data, string title, bool readOnly)
        {
            // Null becomes an empty string, and any other value uses its interpolated string form;
            // for example, 42 becomes "42".
            return Editor(data == null ? string.Empty : $"{data}", title, readOnly);
        }

        private static string Editor(string current, string title, bool readOnly)
        {
            var form = new Form { Text = title, MinimumSize = new System.Drawing.Size(200, 200) };
            var ok = new Button { Name = "OK", DialogResult = DialogResult.OK, Text = "确定", Dock = DockStyle.Bottom };
            var textBox = new TextBox
            {
                Name = "TextBox",
                Multiline = true,
                AcceptsReturn = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                ReadOnly = readOnly,
                Text = current
            };

            ok.Click += (sender, args) => form.Close();

            form.Controls.Add(ok);
            form.Controls.Add(textBox);

            form.ShowDialog();
            // The text is read whichever way the dialog closed. An empty box gives null rather
            // than an empty string.
            return !string.IsNullOrEmpty(textBox.Text) ? textBox.Text : null;
        }
    }
}
