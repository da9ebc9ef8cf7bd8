namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
	/// <summary>
	/// Banner type enum
	/// </summary>
	public enum BannerType
	{
		/// <summary>
		/// Values are numbered by position, so adding or reordering members changes stored values.
		/// </summary>
		Image,
		Text
	}
}
