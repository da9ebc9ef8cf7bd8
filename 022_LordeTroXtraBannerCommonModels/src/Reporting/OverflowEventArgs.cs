using System;

namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    /// <summary>
    /// Missed is the number of records dropped while the collection was full.
    /// </summary>
    public class OverflowEventArgs : EventArgs
    {
        public OverflowEventArgs(int missed)
        {
            Missed = missed;
        }

        public int Missed { get; private set; }
    }
}
