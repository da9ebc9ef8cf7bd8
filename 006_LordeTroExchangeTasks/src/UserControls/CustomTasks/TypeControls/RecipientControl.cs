/*
 * Lets the user pick one Exchange object through a search dialog. The object's Id is kept apart
 * from the name shown in the label. Browsing fills both, and clearing empties both.
 */
using System;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.Forms.Forms;
using LordeTro.Shared.Domain.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    public partial class RecipientControl : UserControl
    {
        private readonly IExchangeConnection _exchangeConnection;

        /// <summary>
        /// Not tied to Value: setting the label text from outside leaves this Id unchanged.
        /// </summary>
        public string RecipientId { get; set; }

        public string Value
        {
            get { return labelRecipient.Text; }
            set { labelRecipient.Text = value; }
        }

        public RecipientControl(IExchangeConnection exchangeConnection)
        {
            InitializeComponent();
            _exchangeConnection = exchangeConnection;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            var objectSearcher = _exchangeConnection.GetSearcherExchangeObjects();
            var resultItem = ObjectSearchForm.GetObject(this, objectSearcher, false, _exchangeConnection.DomainsList);
            // On a null result the previous Id and label are kept.
            if (resultItem != null)
            {
                RecipientId = resultItem.Id;
                Value = resultItem.DisplayName;
            }
        }

        private void ButtonClearClick(object sender, EventArgs e)
        {
            RecipientId = null;
            Value = "";
        }
    }
}
