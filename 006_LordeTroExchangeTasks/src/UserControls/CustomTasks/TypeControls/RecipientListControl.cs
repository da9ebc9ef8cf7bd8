/*
 * Keeps a list of chosen Exchange objects in a grid and converts it to and from a PowerShell array
 * literal of quoted, escaped ids. Adding goes through a multi-select search dialog, limited to the
 * field's recipient types when any are given, and skips objects whose AdditionalDisplayInfo is
 * already listed. Setting Value replaces the list by looking up each quoted entry by name through
 * the connection. Removing deletes the selected grid rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.ExchangeTasks.Properties;
using LordeTro.Forms.Forms;
using System.Windows.Forms;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.ExchangeTasks.Interfaces;
using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;
using LordeTro.Forms.Models;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Interfaces;

namespace LordeTro.ExchangeTasks.UserControls.CustomTasks.TypeControls
{
    public partial class RecipientListControl : UserControl
    {
        private readonly IExchangeConnection _exchangeConnection;
        private readonly RecipientListField _field;
        /// <summary>
        /// Bound as the grid's DataSource in the constructor, so objects added here appear as rows,
        /// and rows removed from the grid leave this list.
        /// </summary>
        private readonly SortableBindingList<IObjectSearchResult> _list = new SortableBindingList<IObjectSearchResult>();
        IUserInteraction _ui;

        public string Value
        {
            get
            {
                // An empty list yields null rather than an empty string.
                if (_list.Count < 1)
                {
                    return null;
                }

                var values = string.Empty;
                for (var i = 0; i < _list.Count; i++)
                {
                    // Entries without an Id are skipped, and if all lack one the result is an
                    // empty string, not null. Ids a and b give 'a','b', after trimming the last
                    // comma, then @('a','b').
                    if (_list[i].Id != null)
                    {
                        values += string.Format("'{0}',", PsHelpers.PowerShellEscape(_list[i].Id));      
                    }
                }
                values = values.TrimEnd(',');
                if (!string.IsNullOrEmpty(values))
                {
                    values = string.Format("@({0})", values);
                }
                return values;
            }
            set
            {
                // Null, empty, or text not starting with @ is ignored, and the current list is
                // kept.
                if (string.IsNullOrEmpty(value) || !value.StartsWith("@"))
                {
                    return;
                }

                _list.Clear();
                // The "@(", ")" wrapper is stripped and the rest is split on commas outside quotes.
                // "@('a','b')" gives a and b, whose quotes are then trimmed before each is looked
                // up by name.
                var values = MultiValueStringControl.SplitOutsideQuotes(value.TrimStart('@').TrimStart('(').TrimEnd(')'));
                if (values.Length < 1)
                {
                    return;
                }

                // Entries that no object matches by name are dropped, so the list may end up
                // shorter than the input.
                foreach (var searchResult in from idValue in values where !string.IsNullOrEmpty(idValue) let searchResult = _exchangeConnection.GetObjectByName(idValue.Trim('\'')) where searchResult != null select searchResult)
                {
                    _list.Add(searchResult);
                }
                dgvRecipients.Update();
            }
        }

        public RecipientListControl(IExchangeConnection exchangeConnection, RecipientListField field)
        {
            InitializeComponent();
            _exchangeConnection = exchangeConnection;
            _field = field;
            dgvRecipients.AutoGenerateColumns = false;
            dgvRecipients.DataSource = _list;
            if (dgvRecipients.Rows.Count > 0)
            {
                dgvRecipients.Rows[0].Selected = true;
            }
        }

        private void ButtonAddClick(object sender, EventArgs e)
        {
            try
            {
                // A null field or an empty type list falls back to the searcher over all Exchange
                // objects.
                var objectSearcher = _field != null && _field.RecipientTypes != null && _field.RecipientTypes.Count != 0
                    ? _exchangeConnection.GetSearcherExchangeObjectTypes(_field.RecipientTypes)
                    : _exchangeConnection.GetSearcherExchangeObjects();

                var resultItems = ObjectSearchForm.GetObjects(this, objectSearcher, false, _exchangeConnection.DomainsList);
                if (resultItems == null)
                {
                    return;
                }
                if (resultItems.Any())
                {
                    // Duplicates are judged by AdditionalDisplayInfo, not by Id. The filter runs
                    // lazily while items are added, so two results with the same value also give
                    // only one row.
                    foreach (var singleObject in resultItems.Where(singleObject => _list.Any(x => x.AdditionalDisplayInfo == singleObject.AdditionalDisplayInfo)==false))
                    {
                        _list.Add(singleObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with an empty message and not shown to the user. Items added
                // before the failure stay in the list.
                Logger.Instance.WriteException(ex, "");
            }
        }

        private void ButtonRemoveClick(object sender, EventArgs e)
        {
            if (dgvRecipients.SelectedRows.Count <= 0)
            {
                return;
            }

            // Because the grid is bound, each removed row also takes its object out of the list
            // that Value reads.
            foreach (DataGridViewRow selectedRow in dgvRecipients.SelectedRows)
            {
                dgvRecipients.Rows.Remove(selectedRow);
            }
        }
    }
}
