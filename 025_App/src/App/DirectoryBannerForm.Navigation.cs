/*
 * F1 help and back/next navigation for a tabbed form. Help opens a topic in a compiled help file
 * chosen by the selected tab, and back and next both call RefreshDataSource, with true for back
 * and false for next.
 */
using System.Windows.Forms;
using LordeTro.Exceptions;
using LordeTro.Forms;
using LordeTro.XtraBanner.Common.Models.Config;

namespace App
{
    internal partial class DirectoryBannerForm : Form
    {
        private void HandleHelp(object sender, HelpEventArgs hlpevent)
        {
            string topic = "UBXB_eng/XB-con-sendConfig/";
            // If the selected index is not 0 to 3, the topic stays as the bare folder path.
            switch (this.tabs.SelectedIndex)
            {
                case 0:
                    topic += "sendConfig-date_win.htm";
                    break;
                case 1:
                    topic += "sendConfig-monPeriod_win.htm";
                    break;
                case 2:
                    topic += "sendConfig-advance_win.htm";
                    break;
                case 3:
                    topic += "sendConfig-excluded_win.htm";
                    break;
            }
            Help.ShowHelp(this, "devCenterFiles/devCenter.chm", HelpNavigator.Topic, topic);
            // Marking the event handled stops it from being passed on for further help handling.
            hlpevent.Handled = true;
        }

        private void HandleBackClick(object sender)
        {
            this.RefreshDataSource(true);
        }

        private void HandleNextClick(object sender)
        {
            this.RefreshDataSource(false);
        }
    }
}
