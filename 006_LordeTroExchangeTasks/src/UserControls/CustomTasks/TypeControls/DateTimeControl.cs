namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	/// <summary>
	/// Date and time editor of a task field. Value holds the ticks as text, the form the task
	/// engine reads from the server and writes into scripts as [DateTime]ticks; when the field
	/// may be left unset, a cleared check box gives a null Value.
	/// </summary>
	public class DateTimeControl : UserControl
	{
		private readonly bool _allowNotSet;
		private DateTimePicker dateTimePicker;

		public event EventHandler ValueChanged;

		public DateTimeControl(bool allowNotSet)
		{
			_allowNotSet = allowNotSet;
			dateTimePicker = new DateTimePicker
			{
				Name = "dateTimePicker",
				Format = DateTimePickerFormat.Custom,
				CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,
				ShowCheckBox = allowNotSet,
				Location = new Point(3, 0),
				Size = new Size(200, 20)
			};
			dateTimePicker.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
			Controls.Add(dateTimePicker);
			Size = new Size(206, 22);
		}

		public string Value
		{
			get
			{
				if (_allowNotSet && !dateTimePicker.Checked)
				{
					return null;
				}
				return dateTimePicker.Value.Ticks.ToString(CultureInfo.InvariantCulture);
			}
			set
			{
				long ticks;
				if (string.IsNullOrEmpty(value) || !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
					|| ticks < DateTimePicker.MinimumDateTime.Ticks || ticks > DateTimePicker.MaximumDateTime.Ticks)
				{
					if (_allowNotSet)
					{
						dateTimePicker.Checked = false;
					}
					return;
				}
				dateTimePicker.Value = new DateTime(ticks);
				dateTimePicker.Checked = true;
			}
		}
	}
}
