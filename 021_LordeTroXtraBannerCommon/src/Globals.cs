/*
 * Holds the cloud service host and port constants and reports the beta state, which is always
 * NonBeta.
 */
using LordeTro.XtraBanner.Common.Interfaces;

namespace LordeTro.XtraBanner.Common
{
	public class Globals
	{
		public const string CloudServiceAddr = "cloudservice.example";
		public const int CloudServicePort = 2891;
		public const string BetaExpiration = @"";

		public static BetaStatus GetBetaStatus()
		{
			return BetaStatus.NonBeta;
		}
	}
}
