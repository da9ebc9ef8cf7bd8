/*
 * Defines the console scope node that lists disconnected mailboxes. It is built with a fixed
 * title, a single form view hosting DisconnectedMailboxesControl as the default view, and one icon
 * index for both the normal and selected states. The Exchange connection and UI properties start
 * null and are left for the caller to assign.
 */
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks2013.AducSnapin.MMC
{
    using Microsoft.ManagementConsole;

    internal sealed class DisconnectedMailboxesNode : ScopeNode
    {
        public IExchangeConnection ExchangeConnection
        {
            get;
            set;
        }

        public IUserInteraction Ui
        {
            get;
            set;
        }

        public DisconnectedMailboxesNode()
        {
            DisplayName = "Disconnected Mailboxes";
            FormViewDescription fv = new FormViewDescription();
            fv.DisplayName = "Connection (FormView)";
            fv.ViewType = typeof(DisconnectedMailboxesFormView);
            fv.ControlType = typeof(DisconnectedMailboxesControl);
            ViewDescriptions.Add(fv);
            ViewDescriptions.DefaultIndex = 0;
            ImageIndex = 16;
            SelectedImageIndex = 16;
        }
    }
}
