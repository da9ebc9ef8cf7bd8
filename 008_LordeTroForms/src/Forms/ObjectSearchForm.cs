/*
 * Runs an IObjectSearcher on a background worker inside a modal dialog and lets the user pick from
 * its results. Before a search started from the Find button, the scope, text and depth inputs are
 * copied into the searcher. The searcher then sends batches back through AddSearchResults, which
 * moves them onto the UI thread and into the binding list the grid shows. The Find button's text
 * records whether a search is running, and Stop, Cancel, OK, double-click and closing all call
 * StopSearch first. The chosen rows are gathered into a list that the static helpers return once
 * the modal loop ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using LordeTro.Forms.Models;
using LordeTro.Forms.UserControls.DataGridViewObjectType;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;

namespace LordeTro.Forms.Forms
{
    public sealed partial class ObjectSearchForm : Form
    {
        #region Fields (5)


        private readonly SortableBindingList<IObjectSearchResult> _bindingList;
        /// <summary>
        /// True only when the caller passed at least one scope; it decides whether
        /// UpdateWithSearchParams sends the combo's choice to the searcher.
        /// </summary>
        private readonly bool _preferSelectedScopes;
        private readonly IObjectSearcher _searcher;
        /// <summary>
        /// Filled by OK or a double-click; stays empty when the dialog is dismissed any other way.
        /// </summary>
        private readonly List<IObjectSearchResult> _selectedResults;
        /// <summary>
        /// Only stored and returned here; the Load hook in the constructor reads the constructor
        /// argument, not this field.
        /// </summary>
        private bool _autoStartSearch;

        #endregion Fields

        #region Constructors (2)

        private ObjectSearchForm()
        {
            _bindingList = new SortableBindingList<IObjectSearchResult>();
            _selectedResults = new List<IObjectSearchResult>();

            Icon = Properties.Resources.LordeTroIcon;
            InitializeComponent();
            // Turned off before binding so the grid keeps only the three designer columns instead
            // of one per result property.
            dgResults.AutoGenerateColumns = false;
            dgResults.DataSource = _bindingList;
        }

        public ObjectSearchForm(IObjectSearcher searcher, bool allowMultiSelect, bool autostartSearch, IEnumerable<string> scopesList)
            : this()
        {
            _searcher = searcher;
            // With no scopes, the scope label and combo are hidden and the searcher's Scope is
            // left as it was.
            if ((scopesList == null) || (!scopesList.Any()))
            {
                tsbSearchScopes.Visible = false;
                tscbSearchScope.Visible = false;
                _preferSelectedScopes = false;
            }
            else
            {
                {
                    int i = 0;
                    foreach (string scope in scopesList)
                        tscbSearchScope.Items.Insert(i++, scope);
                }
                // Selecting the first scope and sending it to the searcher at once lets an
                // auto-started search, which skips UpdateWithSearchParams, use a scope.
                tscbSearchScope.SelectedIndex = 0;
                _searcher.Scope = tscbSearchScope.SelectedItem.ToString();
                _preferSelectedScopes = true;
            }
            // The depth box shows the searcher's current MaxResults, so a search started unchanged
            // keeps that limit.
            tstbDepth.Text = _searcher.MaxResults.ToString();

            AllowMultiSelect = allowMultiSelect;
            AutoStartSearch = autostartSearch;

            tscbSearchScope.Focus();

            // The search starts as the dialog loads, once the grid has a window to post results
            // to. It uses the searcher's current text and depth, plus the first scope if there is
            // one.
            if (autostartSearch)
                Load += (sender, e) => StartSearch();
        }


        #endregion Constructors

        #region Properties (3)

        public IEnumerable<IObjectSearchResult> SelectedObjects
        {
            get { return _selectedResults; }
        }

        public bool AutoStartSearch
        {
            get { return _autoStartSearch; }
            set { _autoStartSearch = value; }
        }


        public bool AllowMultiSelect
        {
            get { return dgResults.MultiSelect; }
            set
            {
                dgResults.MultiSelect = value;
            }
        }


        #endregion Properties

        #region Methods (5)

        // Public Methods (2)

        public static IEnumerable<IObjectSearchResult> GetObjects(
            IWin32Window sender,
            IObjectSearcher searcher,
            bool autostartSearch,
            IEnumerable<string> scopesList = null
            )
        {
            // Multi-select is on; the returned list is still valid after the form is disposed and
            // is empty if nothing was chosen.
            using (ObjectSearchForm form = new ObjectSearchForm(searcher, true, autostartSearch, scopesList))
            {
                form.ShowDialog(sender);
                return form.SelectedObjects;
            }
        }

        public static IObjectSearchResult GetObject(
            IWin32Window sender,
            IObjectSearcher searcher,
            bool autostartSearch = false,
            IEnumerable<string> scopesList = null
            )
        {
            // Single-select; returns null when the dialog closes without a choice.
            using (ObjectSearchForm form = new ObjectSearchForm(searcher, false, autostartSearch, scopesList))
            {
                form.ShowDialog(sender);
                return form.SelectedObjects.Any() ? form.SelectedObjects.First() : null;
            }
        }

        private void UpdateWithSearchParams()
        {
            int depth = 0;
            // Text that does not parse, e.g. "abc", leaves MaxResults unchanged; "25" sets it to
            // 25. The box takes at most three characters.
            if (int.TryParse(tstbDepth.Text, out depth))
                _searcher.MaxResults = depth;
            // A null or empty box becomes an empty filter.
            _searcher.Filter = (string.IsNullOrEmpty(txtSearchString.Text) ? "" : txtSearchString.Text);
            if (_preferSelectedScopes)
                _searcher.Scope = tscbSearchScope.SelectedItem.ToString();
        }

        private void StartSearch()
        {
            // Reuses the Clear handler so every search starts with an empty grid, a blank count
            // and OK disabled.
            tsbClear_Click(this, null);

            // The button now shows the stop text, which tsStart_Click reads to choose stopping
            // over starting.
            tsStart.Text = Properties.Resources.SEARCHER_STOP_BUTTON;
            txtSearchString.Enabled = false;
            tsbClear.Enabled = false;
            tstbDepth.Enabled = false;
            tscbSearchScope.Enabled = false;
            lblSearching.Visible = true;
            bgwObjSearch.RunWorkerAsync();
        }

        private void AddSearchResults(IEnumerable<IObjectSearchResult> results)
        {
            if (dgResults.InvokeRequired)
                dgResults.BeginInvoke(
                    new AddSearchResultsDelegate(AddSearchResults),
                    // A searcher may reuse its batch list once the call returns, so the batch is
                    // copied before it waits for the UI thread.
                    results.ToList());
            else
            {
                foreach (IObjectSearchResult result in results)
                {
                    _bindingList.Add(result);
                    // The count is updated per row, so after a batch of 3 added to 10 existing
                    // rows it reads 13.
                    tslFoundCount.Text = _bindingList.Count.ToString();
                }
            }
        }

        #endregion Methods

        #region Event Handling (12)

        private void bgwObjSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker stays busy for as long as the searcher's StartSearch runs; CancelAsync
            // only sets a flag this method never reads, so a search ends through StopSearch.
            _searcher.StartSearch(new AddSearchResultsDelegate(AddSearchResults));
        }

        private void bgwObjSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // After the form's window is gone the controls are not touched.
            if (!IsHandleCreated) return;

            txtSearchString.Enabled = true;
            tsbClear.Enabled = true;
            tstbDepth.Enabled = true;
            tscbSearchScope.Enabled = true;
            tsStart.Text = Properties.Resources.SEARCHER_FIND_BUTTON;
            lblSearching.Visible = false;
        }

        private void tsbClear_Click(object sender, EventArgs e)
        {
            _bindingList.Clear();
            lblStatus.Text = string.Format(Properties.Resources.SEARCHER_SELECTED_OBJECTS, string.Empty);
            tslFoundCount.Text = string.Empty;
            btnOk.Enabled = false;
        }

        private void tsStart_Click(object sender, EventArgs e)
        {
            // Stop text means a search is running, so this click stops it and leaves the inputs
            // locked until the worker completes.
            if (tsStart.Text == Properties.Resources.SEARCHER_STOP_BUTTON)
            {
                _searcher.StopSearch();
                bgwObjSearch.CancelAsync();
                return;
            }
            // Any text other than the two known values ignores the click.
            if (tsStart.Text != Properties.Resources.SEARCHER_FIND_BUTTON)
                return;

            UpdateWithSearchParams();
            StartSearch();
        }

        private void txtSearchString_Enter(object sender, EventArgs e)
        {
            txtSearchString.SelectAll();
        }

        private void tstbDepth_Enter(object sender, EventArgs e)
        {
            tstbDepth.SelectAll();
        }

        private void ObjectSearchForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // In the grid, Return or Space accepts the selection and Escape runs the Cancel steps.
            if (ActiveControl == dgResults)
            {
                if ((e.KeyChar == (char)Keys.Return)
                    || (e.KeyChar == (char)Keys.Space))
                {
                    e.Handled = true;

                    // With no row selected, btnOk_Click sets DialogResult to Cancel, which closes
                    // the dialog.
                    btnOk_Click(sender, null);
                    return;
                }
                if (e.KeyChar == (char)Keys.Escape)
                {
                    e.Handled = true;

                    btnCancel_Click(sender, e);
                    return;
                }
                e.Handled = false;
                return;
            }
            // Outside the grid, Return starts a search or, if one is running, stops it through
            // tsStart_Click.
            if ((e.KeyChar == (char)Keys.Return)
                || (e.KeyChar == (char)Keys.Enter))
            {
                e.Handled = true;
                tsStart_Click(sender, null);
                return;
            }
            if ((e.KeyChar == (char)Keys.Escape))
            {
                e.Handled = true;
                // Escape runs the same stop steps as the Cancel button.
                btnCancel_Click(this, e);
                return;
            }
            e.Handled = false;
        }

        private void ObjectSearchForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping here keeps the searcher from sending more batches to a form that is
            // closing.
            _searcher.StopSearch();
            bgwObjSearch.CancelAsync();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _searcher.StopSearch();
            bgwObjSearch.CancelAsync();
        }

        private void dgResults_SelectionChanged(object sender, EventArgs e)
        {
            // OK is usable only while a row is selected; the status text gets the count, e.g. 3
            // selected rows.
            btnOk.Enabled = (dgResults.SelectedRows.Count > 0);
            lblStatus.Text = string.Format(Properties.Resources.SEARCHER_SELECTED_OBJECTS, dgResults.SelectedRows.Count);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            _searcher.StopSearch();
            bgwObjSearch.CancelAsync();

            if (dgResults.SelectedRows.Count == 0)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            // Every selected row's bound result is added to the existing list.
            foreach (DataGridViewRow row in dgResults.SelectedRows)
            {
                if (row == null) continue;
                var result = (IObjectSearchResult)row.DataBoundItem;
                if (result != null)
                    _selectedResults.Add(result);
            }
            DialogResult = DialogResult.OK;
        }

        private void dgResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report an index of -1 and are ignored.
            if ((e.RowIndex < 0) || (e.ColumnIndex < 0))
                return;

            _searcher.StopSearch();
            bgwObjSearch.CancelAsync();


            var result = dgResults.Rows[e.RowIndex].DataBoundItem as IObjectSearchResult;

            if (result == null)
                return;

            // A double-click returns only the clicked row, dropping any earlier picks.
            _selectedResults.Clear();
            _selectedResults.Add(result);


            DialogResult = DialogResult.OK;
        }


        #endregion Event Handling

        #region IDisposeable

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable
    }
}
