namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;

	/// <summary>
	/// Size editor of a task field (quotas, message sizes): "Unlimited", or a number and a unit
	/// written as the server takes it ("500MB"). It reads the server's own form too, such as
	/// "2 GB (2,147,483,648 bytes)".
	/// </summary>
	public class SizeBytesFieldControl : UserControl
	{
		private const string Unlimited = "Unlimited";
		private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };
		private static readonly Regex SizePattern = new Regex(@"^\s*([0-9]+(?:\.[0-9]+)?)\s*(B|KB|MB|GB|TB)\b", RegexOptions.IgnoreCase);

		private CheckBox checkBoxUnlimited;
		private NumericUpDown numericUpDownSize;
		private ComboBox comboBoxUnit;

		public event EventHandler ValueChanged;

		public SizeBytesFieldControl(BaseField field)
		{
			checkBoxUnlimited = new CheckBox { Name = "checkBoxUnlimited", Text = Unlimited, AutoSize = true, Location = new Point(3, 2) };
			numericUpDownSize = new NumericUpDown { Name = "numericUpDownSize", Maximum = decimal.MaxValue, DecimalPlaces = 2, Location = new Point(90, 0), Size = new Size(110, 20) };
			comboBoxUnit = new ComboBox { Name = "comboBoxUnit", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(205, 0), Size = new Size(55, 21) };
			comboBoxUnit.Items.AddRange(Units);
			comboBoxUnit.SelectedItem = "MB";
			Controls.AddRange(new Control[] { checkBoxUnlimited, numericUpDownSize, comboBoxUnit });
			Size = new Size(263, 24);

			Value = field.Value;
			Enabled = !field.ReadOnly;
			checkBoxUnlimited.CheckedChanged += (s, e) => { UpdateEnabled(); OnValueChanged(); };
			numericUpDownSize.ValueChanged += (s, e) => OnValueChanged();
			comboBoxUnit.SelectedIndexChanged += (s, e) => OnValueChanged();
		}

		public string Value
		{
			get
			{
				if (checkBoxUnlimited.Checked)
				{
					return Unlimited;
				}
				return numericUpDownSize.Value.ToString("0.##", CultureInfo.InvariantCulture) + comboBoxUnit.SelectedItem;
			}
			set
			{
				if (string.Equals(value, Unlimited, StringComparison.OrdinalIgnoreCase))
				{
					checkBoxUnlimited.Checked = true;
				}
				else
				{
					var match = string.IsNullOrEmpty(value) ? Match.Empty : SizePattern.Match(value);
					if (match.Success)
					{
						numericUpDownSize.Value = decimal.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
						comboBoxUnit.SelectedItem = Array.Find(Units, u => string.Equals(u, match.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
					}
					checkBoxUnlimited.Checked = false;
				}
				UpdateEnabled();
			}
		}

		private void UpdateEnabled()
		{
			numericUpDownSize.Enabled = comboBoxUnit.Enabled = !checkBoxUnlimited.Checked;
		}

		private void OnValueChanged()
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
