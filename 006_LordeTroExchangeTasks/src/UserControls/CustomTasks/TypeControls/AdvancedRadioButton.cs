namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System;
	using System.Linq;
	using System.Windows.Forms;

	/// <summary>
	/// A radio button whose group is not its parent control: the task parameter page places every
	/// radio button field on the same panel, so a button groups either with all Level3 buttons
	/// under its third ancestor or, when Custom, with the buttons of the same GroupName there.
	/// </summary>
	public class AdvancedRadioButton : RadioButton
	{
		public enum Level
		{
			Level3,
			Custom
		}

		public string GroupName { get; set; }

		public Level GroupNameLevel { get; set; }

		public AdvancedRadioButton()
		{
			// The base class would uncheck every radio button of the parent panel on a click.
			AutoCheck = false;
		}

		protected override void OnClick(EventArgs e)
		{
			if (!Checked)
			{
				Checked = true;
			}
			base.OnClick(e);
		}

		protected override void OnCheckedChanged(EventArgs e)
		{
			if (Checked)
			{
				foreach (var other in GroupButtons(GroupRoot()).Where(b => b != this && b.Checked))
				{
					other.Checked = false;
				}
			}
			base.OnCheckedChanged(e);
		}

		private Control GroupRoot()
		{
			Control root = this;
			for (var i = 0; i < 3 && root.Parent != null; i++)
			{
				root = root.Parent;
			}
			return root;
		}

		private System.Collections.Generic.IEnumerable<AdvancedRadioButton> GroupButtons(Control root)
		{
			foreach (Control child in root.Controls)
			{
				var button = child as AdvancedRadioButton;
				if (button != null && button.GroupNameLevel == GroupNameLevel && (GroupNameLevel != Level.Custom || button.GroupName == GroupName))
				{
					yield return button;
				}
				foreach (var inner in GroupButtons(child))
				{
					yield return inner;
				}
			}
		}
	}
}
