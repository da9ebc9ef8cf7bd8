namespace LordeTro.XtraBanner.CpServiceLib.Models.DirFetch
{
	/// <summary>
	/// Signals the result of a data fetch
	/// </summary>
	internal enum FetchResult
	{
		/// <summary>
		/// Failed is 0, so a default-initialised result reads as a failure.
		/// </summary>
		Failed,
		SuccessWithChanges,
		SuccessNoChanges
	}
}
