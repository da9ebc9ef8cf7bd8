/*
 * Enumerates outcomes of an update check, with ConnectionError as the zero default.
 */
namespace LordeTro.XtraBanner.Common
{
    public enum VersionUpdates
    {
        ConnectionError = 0,
        NoNewUpdates,
        NewerVersionAvailable
    }
}
