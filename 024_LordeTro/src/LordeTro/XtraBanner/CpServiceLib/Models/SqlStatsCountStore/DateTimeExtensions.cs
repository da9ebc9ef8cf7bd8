using System;

namespace LordeTro.XtraBanner.CpServiceLib.Models.SqlStatsCountStore
{
    /// <summary>
    /// Rounds timestamps down to the start of their counting bucket.
    /// </summary>
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// The start of the interval of the given length that holds the value, e.g. midnight for a
        /// one-day interval; the kind of the value is kept.
        /// </summary>
        internal static DateTime Floor(this DateTime value, TimeSpan interval)
        {
            return new DateTime(value.Ticks - value.Ticks % interval.Ticks, value.Kind);
        }
    }
}
