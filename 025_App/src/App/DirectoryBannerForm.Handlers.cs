/*
 * Event handlers for a form that lists excluded addresses from the company configuration in one
 * grid and the selected address's history in a second grid. The address grid is filtered by the
 * combo selection. The selection handlers take the single bound ExcludedAddress, add an
 * ItemHistory entry stamped with the current time and Windows user, and rebind the grid. The radio
 * handlers switch groups of controls on or off, and may refresh the directory cache or start
 * background threads. Read and write access checks on the configuration manager gate loading and
 * the worker thread.
 */
using ControlLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using LordeTro.Shared.Domain.Interfaces;
using LordeTro.XtraBanner.Common.Extensions;
using LordeTro.XtraBanner.Common.Models.Config;

namespace App
{
    internal partial class DirectoryBannerForm : Form
    {
        #region Methods

        /// <summary>
        /// Rebinds the grid by addressTypeCombo: index 0 shows entries with IsIncluded set, the
        /// index read from EmbeddedBinaryReader shows the others, and any other index shows the
        /// whole ExcludedAddresses collection.
        /// </summary>
        private void RefreshAddressGrid()
        {
            // Clearing the source first detaches the grid from the previous list before a new one
            // is bound.
            addressGrid.DataSource = null;

            if (addressTypeCombo.SelectedIndex == 0)
            {
                // ToList makes a snapshot, so later changes to IsIncluded do not re-filter this
                // view until RefreshAddressGrid runs again.
                addressGrid.DataSource = this.CompanyConfigurationManager().ExcludedAddresses.Where(a => a.IsIncluded).ToList();
            }
            else if (addressTypeCombo.SelectedIndex == EmbeddedBinaryReader.ReadInt32(4172))
            {
                addressGrid.DataSource = this.CompanyConfigurationManager().ExcludedAddresses.Where(a => !a.IsIncluded).ToList();
            }
            else
            {
                // This branch binds the collection itself rather than a filtered copy.
                addressGrid.DataSource = this.CompanyConfigurationManager().ExcludedAddresses;
            }
        }

        /// <summary>
        /// Does nothing unless the selected-row count equals the count read from
        /// EmbeddedBinaryReader.
        /// </summary>
        private void AddHistoryAndRefresh(object sender, EventArgs e)
        {
            if (this.addressGrid.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(4176))
            {
                return;
            }

            // The as-cast gives null when the row is not bound to an ExcludedAddress, which the
            // next check turns into an early return.
            ExcludedAddress address = this.addressGrid.SelectedRows[EmbeddedBinaryReader.ReadInt32(4180)].DataBoundItem as ExcludedAddress;
            if (address == null)
            {
                return;
            }

            var additem = new ItemHistory();

            additem.Date = DateTime.Now;
            // The entry records the account of the process's Windows identity, not a name typed
            // into the form.
            additem.User = WindowsIdentity.GetCurrent().Name;

            additem.Action = EmbeddedStringReader.ReadInternedString(19826);

            ItemHistory item = additem;

            // The flag is set and the history entry added before the refresh, so a filtered view
            // can drop this address from the grid at once.
            address.IsIncluded = EmbeddedBinaryReader.ReadInt32(4184) != 0;
            address.History.Add(item);

            this.RefreshAddressGrid();
        }

        /// <summary>
        /// Keeps the history grid and the save button in step with the selection. A mismatched
        /// selection count or an unbound row clears the history grid and sets the save button from
        /// an embedded flag.
        /// </summary>
        private void UpdateHistoryView(object sender, EventArgs e)
        {
            if (this.addressGrid.SelectedRows.Count != EmbeddedBinaryReader.ReadInt32(4188))
            {
                this.saveButton.Enabled = EmbeddedBinaryReader.ReadInt32(4192) != 0;
                this.historyGrid.DataSource = null;

                return;
            }

            var address = this.addressGrid.SelectedRows[EmbeddedBinaryReader.ReadInt32(4196)].DataBoundItem as ExcludedAddress;
            if (address == null)
            {
                this.saveButton.Enabled = EmbeddedBinaryReader.ReadInt32(4200) != 0;
                this.historyGrid.DataSource = null;

                return;
            }

            this.historyGrid.DataSource = address.History;
            // For an included address, saving is enabled when isReadOnly, taken as 1 or 0, equals
            // the embedded value. For any other address an embedded flag decides.
            this.saveButton.Enabled = address.IsIncluded
                ? (this.isReadOnly ? 1 : 0) == EmbeddedBinaryReader.ReadInt32(4204)
                : EmbeddedBinaryReader.ReadInt32(4208) != 0;
        }

        /// <summary>
        /// Switches the colour and address controls according to secondOption.
        /// </summary>
        private void OnSingleRadioChanged(object sender, EventArgs e)
        {
            if (this.secondOption.Checked)
            {
                this.startAddressLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4212) != 0;
                this.endAddressLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4216) != 0;
                this.backColorTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4220) != 0;
                this.colorTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4224) != 0;

                // RefreshDirectoryCache runs only when noteLabel is hidden on entry, so repeated
                // events while the note is shown do not repeat the refresh.
                if (!this.noteLabel.Visible)
                {
                    this.noteLabel.Visible = EmbeddedBinaryReader.ReadInt32(4228) != 0;
                    this.cancelButton.Visible = EmbeddedBinaryReader.ReadInt32(4232) != 0;
                    this.RefreshDirectoryCache();
                }
            }
            else
            {
                this.startAddressLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4236) != 0;
                this.endAddressLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4240) != 0;
                this.backColorTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4244) != 0;
                this.colorTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4248) != 0;
                this.noteLabel.Visible = EmbeddedBinaryReader.ReadInt32(4252) != 0;
                this.cancelButton.Visible = EmbeddedBinaryReader.ReadInt32(4256) != 0;
            }
        }

        /// <summary>
        /// The directory cache is loaded only when read access is granted. Otherwise the handler
        /// returns and nothing is loaded.
        /// </summary>
        private void OnLoadCheckAccess(object sender, EventArgs e)
        {
            if (!this.CompanyConfigurationManager().ReadAccess.IsGranted)
            {
                return;
            }

            this.RefreshDirectoryCache();
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            this.RefreshAddressGrid();
        }

        private void OnStartWorkerThread(object sender, EventArgs e)
        {
            if (!this.CompanyConfigurationManager().WriteAccess.IsGranted)
            {
                return;
            }

            // Without write access no thread starts. Start() is called with no argument, so
            // HandleBackClick receives null as its parameter.
            new Thread(new ParameterizedThreadStart(this.HandleBackClick)).Start();
        }

        /// <summary>
        /// Switches the address-range, time and limit controls according to autoPlayRadio.
        /// </summary>
        private void OnRangeRadioChanged(object sender, EventArgs e)
        {
            if (this.autoPlayRadio.Checked)
            {
                this.ipFromLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4260) != 0;
                this.ipToLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4264) != 0;
                this.portLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4268) != 0;
                this.maskLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4272) != 0;
                this.limitLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4276) != 0;
                this.descriptionBox.Enabled = EmbeddedBinaryReader.ReadInt32(4280) != 0;
                this.fromTimeMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(4284) != 0;
                this.endDateMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(4288) != 0;
                this.delayNumeric.Enabled = EmbeddedBinaryReader.ReadInt32(4292) != 0;
                this.limitUpDown.Enabled = EmbeddedBinaryReader.ReadInt32(4296) != 0;

                // As in OnSingleRadioChanged, the background step runs only when messageLabel is
                // hidden on entry.
                if (!this.messageLabel.Visible)
                {
                    this.messageLabel.Visible = EmbeddedBinaryReader.ReadInt32(4300) != 0;
                    this.addButton.Visible = EmbeddedBinaryReader.ReadInt32(4304) != 0;
                    this.browseButton.Visible = EmbeddedBinaryReader.ReadInt32(4308) != 0;

                    // HandleNextClick runs on a new thread with a null parameter, so this handler
                    // returns without waiting for it.
                    new Thread(new ParameterizedThreadStart(this.HandleNextClick)).Start();
                }
            }
            else
            {
                this.ipFromLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4312) != 0;
                this.ipToLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4316) != 0;
                this.portLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4320) != 0;
                this.maskLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4324) != 0;
                this.limitLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4328) != 0;
                this.descriptionBox.Enabled = EmbeddedBinaryReader.ReadInt32(4332) != 0;
                this.fromTimeMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(4336) != 0;
                this.endDateMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(4340) != 0;
                this.delayNumeric.Enabled = EmbeddedBinaryReader.ReadInt32(4344) != 0;
                this.limitUpDown.Enabled = EmbeddedBinaryReader.ReadInt32(4348) != 0;
                this.messageLabel.Visible = EmbeddedBinaryReader.ReadInt32(4352) != 0;
                this.addButton.Visible = EmbeddedBinaryReader.ReadInt32(4356) != 0;
                this.browseButton.Visible = EmbeddedBinaryReader.ReadInt32(4360) != 0;
            }
        }

        private void OnExportReportClick(object sender, EventArgs e)
        {
            // The searcher is built from directoryName and an empty string, and the results are
            // later formatted with each result's unique id and name.
            ObjectSearcher searcher = new ObjectSearcher(directoryName, String.Empty, EmbeddedBinaryReader.ReadInt32(4364));

            var report = new StringBuilder();

            IEnumerable<IObjectSearchResult> results = bvwObjectSearch.Search(this, searcher, EmbeddedBinaryReader.ReadInt32(4368) != 0, null);

            // With no results no dialog is shown.
            if (!results.Any())
            {
                return;
            }

            foreach (var res in results)
            {
                // Each result adds one formatted part to the report, built by ExMessageDetailsPart
                // from an embedded string and the result's id and name.
                report.Append(ExDetailsViewModel.ExMessageDetailsPart(EmbeddedStringReader.ReadInternedString(19893), res.ExtractUniqueId(), res.ExtractUniqueName()));
            }

            // The message box buttons and icon come from embedded integers cast to the WinForms
            // enums.
            var enquiry = MessageBox.Show(report.ToString(), EmbeddedStringReader.ReadInternedString(19918), (MessageBoxButtons)EmbeddedBinaryReader.ReadInt32(4372), (MessageBoxIcon)EmbeddedBinaryReader.ReadInt32(4376));
        }

        /// <summary>
        /// Releases the designer components only when disposing is true, then always lets the base
        /// Form finish its own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

    }
}
