namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
	/// <summary>
	/// Types of proposed search criterias
	/// </summary>
	public enum ParameterType
	{
        /// <summary>
        /// Unknown comes first, making it the default value (0) for an uninitialised field.
        /// </summary>
        Unknown,

		/// <summary>
		/// sender parameter
		/// </summary>
		Senders,

		/// <summary>
		/// recipient parameter
		/// </summary>
		Recipients,

		/// <summary>
		/// any keyword parameter
		/// </summary>
		Keywords,

		/// <summary>
		/// keyword to be removed from subject parameter
		/// </summary>
		RemovableKeywords,

		/// <summary>
		/// parameter applying to all messages (legacy rules skip it when converting)
		/// </summary>
		All
	}
}
