// The handler RecipientEditorForm wires to its list's AfterLabelEdit and calls itself for pasted and
// added entries, which no piece of the form holds: it checks the new label and sets its status.
using System.Windows.Forms;
using LordeTro.Shared.Domain;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    internal sealed partial class RecipientEditorForm
    {
        /// <summary>
        /// Ends a label edit: an empty label removes the entry; a user's label must be an address,
        /// and is resolved against the directory of the site through the configuration point.
        /// </summary>
        private void RecipientsListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            this.isEditingLabel = false;
            this.RecipientsListView.ContextMenuStrip = this.recipientsContextMenuStrip;

            ListViewItem lvi = this.RecipientsListView.Items[e.Item];

            // A null label means the edit was cancelled, so the current text is checked.
            string name = (e.Label ?? lvi.Text).Trim();
            if (name.Length == 0)
            {
                e.CancelEdit = true;
                lvi.Remove();
                this.UpdateStatus();
                return;
            }

            if (e.Label != null && e.Label != name)
            {
                e.CancelEdit = true;
                lvi.Text = name;
            }

            UserType userType = lvi.Tag is UserType ? (UserType)lvi.Tag : UserType.MailUser;
            string status = Resources.ResolvedStatus;
            if (userType == UserType.MailUser)
            {
                var proxy = ConfigurationPointProxy.ClientProxy;
                if (!this.IsAddress(name))
                {
                    status = Resources.InvalidAddressStatus;
                }
                else if (proxy == null || proxy.GetUserType(name, this.tableName) == RecipientType.Unknown)
                {
                    status = Resources.UnresolvedStatus;
                }
            }

            lvi.SubItems[1].Text = status;
            this.UpdateStatus();
        }
    }
}
