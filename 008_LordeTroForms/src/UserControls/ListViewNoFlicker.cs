using System.Windows.Forms;

namespace LordeTro.Forms.UserControls
{
    /// <summary>
    /// A ListView painted through a back buffer, so refilling it does not flicker.
    /// </summary>
    public class ListViewNoFlicker : ListView
    {
        public ListViewNoFlicker()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
    }
}
