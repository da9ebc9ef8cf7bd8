namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
	using System.ComponentModel;
	using LordeTro.Shared.Infrastructure.Interfaces;

	/// <summary>
	/// Editor of a user-licence task field: the licence (SKU) names to assign, kept and written
	/// into the script the same way as a multi-value string, as @('tenant:SKU1','tenant:SKU2').
	/// </summary>
	[DesignerCategory("UserControl")]
	public class UserLicenseControl : MultiValueStringControl
	{
		public UserLicenseControl(IUserInteraction ui, string value)
			: base(value)
		{
		}
	}
}
