using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using LordeTro.ExchangeTasks2013.AducSnapin.Properties;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    /// <summary>
    /// The getting-started view of the root node: where each part of the snap-in is found.
    /// </summary>
    public class WelcomeControl : UserControl, IFormViewControl
    {
        public WelcomeControl()
        {
            BackColor = SystemColors.Window;
            AutoScroll = true;
            Controls.Add(new Label { Text = "Getting Started", AutoSize = true, Font = new Font(SystemFonts.DefaultFont.FontFamily, 14f, FontStyle.Bold), Location = new Point(16, 16) });
            AddTopic(0, Resources.GettingStartedConnections, "Connections",
                "Each Exchange connection is a node below this one. Create one with \"Create Exchange Connection...\" in the Actions pane; select it to connect, disconnect or edit it, and delete it when it is disconnected. On-premises connections list their disconnected mailboxes.");
            AddTopic(1, Resources.GettingStartedProperties, "Properties",
                "The properties of a user, group or contact in Active Directory Users and Computers show the Exchange pages of the object: change its mail settings there.");
            AddTopic(2, Resources.GettingStartedTasks, "Tasks and reports",
                "Right-click directory objects and choose \"Exchange Tasks 2013...\" to run tasks on them, \"Exchange Tasks 2013 (Child Objects)...\" for the members of a group or container, or \"Exchange Tasks 2013 Reports...\" for their mailbox reports.");
            AddTopic(3, Resources.GettingStartedNewObjects, "New objects",
                "Choose \"New Exchange Object...\" from a container's New menu to create Exchange objects in it.");
        }

        public void Initialize(FormView view)
        {
        }

        private void AddTopic(int index, Image image, string title, string text)
        {
            int top = 60 + (index * 90);
            Controls.Add(new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(16, top), Size = new Size(48, 48) });
            Controls.Add(new Label { Text = title, AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold), Location = new Point(76, top) });
            Controls.Add(new Label { Text = text, Location = new Point(76, top + 20), Size = new Size(480, 60) });
        }
    }
}
