/*
 * Validates the banner dialog's inputs when submit is clicked and, if any fail, shows one warning
 * that lists every problem. ValidateInputs checks only the field groups whose option control is
 * checked. It records each problem as a tooltip on an icon beside the field and reports whether
 * all checks passed. OnSubmitClick then reads those same tooltips back to build the warning text.
 * The tooltip component is therefore the shared error store between the two methods, and
 * ValidateInputs must fill it before the message is composed.
 */
namespace App {
    using System;
    using System.Windows.Forms;
    internal partial class DirectoryBannerForm : System.Windows.Forms.Form {
        /// <summary>
        /// Handles the submit button: when validation passes, the method returns here and does
        /// nothing more; otherwise it gathers the errors and keeps the form from closing.
        /// </summary>
        private void OnSubmitClick(object sender, System.EventArgs e) {
            // ValidateInputs must run first, since it clears and refills the tooltips that the
            // lines below read.
            if (ValidateInputs()) {
                return ;
            }
            // Starts from a fixed heading. Each icon with a non-empty tooltip then adds a
            // separator and its error text, in a fixed order from the first to the fourth icon,
            // whichever tab is shown.
            string message = Delta.Invoke();
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(firstStatusIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(firstStatusIcon));
            }
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(firstErrorIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(firstErrorIcon));
            }
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(secondStatusIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(secondStatusIcon));
            }
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(secondErrorIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(secondErrorIcon));
            }
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(thirdStatusIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(thirdStatusIcon));
            }
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(thirdErrorIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(thirdErrorIcon));
            }
            if (!string.IsNullOrEmpty(errorTip.GetToolTip(fourthErrorIcon))) {
                message = string.Concat(message, MarkerType096.Invoke(), EmbeddedStringReader.ReadInternedString(17176), errorTip.GetToolTip(fourthErrorIcon));
            }
            System.Windows.Forms.DialogResult result = MessageBox.Show(this, message, SingletonHolder38.Invoke(), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            // Resetting to None keeps a modally shown form open after the warning, so the user can
            // correct the fields.
            DialogResult = System.Windows.Forms.DialogResult.None;
        }
        private bool ValidateInputs() {
            // Starts valid and is only ever cleared, and every check still runs, so all errors get
            // reported and not just the first.
            bool isValid = true;
            // Clears tooltips from the previous attempt so stale errors are not listed; icon
            // visibility is reset only inside groups that are checked.
            errorTip.RemoveAll();
            if (fileModeOption.Checked) {
                // Whitespace-only text counts as empty, but the format check below receives the
                // untrimmed text.
                if (string.IsNullOrEmpty(firstText.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(firstStatusIcon, SelfInstanceHolder59.Invoke());
                    firstStatusIcon.Visible = true;
                    // Every failure selects its own page, so the last failing check wins: if the
                    // first and third groups both fail, the third page ends up selected.
                    tabs.SelectedTab = firstPage;
                }
                else if (!SelfInstanceHolder14.Invoke(firstText.Text)) {
                    isValid = false;
                    errorTip.SetToolTip(firstStatusIcon, Yarrow.Invoke());
                    firstStatusIcon.Visible = true;
                    tabs.SelectedTab = firstPage;
                }
                else {
                    firstStatusIcon.Visible = false;
                }
                if (string.IsNullOrEmpty(firstValue.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(firstErrorIcon, MarkerType009.Invoke());
                    firstErrorIcon.Visible = true;
                    tabs.SelectedTab = firstPage;
                }
                else {
                    firstErrorIcon.Visible = false;
                }
            }
            // The second group follows the same empty-then-format pattern, but its second field is
            // checked only for emptiness.
            if (secondOption.Checked) {
                if (string.IsNullOrEmpty(backColorTextBox.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(secondStatusIcon, SelfInstanceHolder59.Invoke());
                    secondStatusIcon.Visible = true;
                    tabs.SelectedTab = secondPage;
                }
                else if (!SelfInstanceHolder14.Invoke(backColorTextBox.Text)) {
                    isValid = false;
                    errorTip.SetToolTip(secondStatusIcon, Yarrow.Invoke());
                    secondStatusIcon.Visible = true;
                    tabs.SelectedTab = secondPage;
                }
                else {
                    secondStatusIcon.Visible = false;
                }
                if (string.IsNullOrEmpty(colorTextBox.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(secondErrorIcon, SelfInstanceHolder57.Invoke());
                    secondErrorIcon.Visible = true;
                    tabs.SelectedTab = secondPage;
                }
                else {
                    secondErrorIcon.Visible = false;
                }
            }
            if (autoPlayRadio.Checked) {
                if (string.IsNullOrEmpty(descriptionBox.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(thirdStatusIcon, DescriptionMissingText.Invoke());
                    thirdStatusIcon.Visible = true;
                    tabs.SelectedTab = thirdPage;
                }
                else if (!FirstPathCheck.Invoke(descriptionBox.Text) && !SecondPathCheck.Invoke(descriptionBox.Text)) {
                    isValid = false;
                    errorTip.SetToolTip(thirdStatusIcon, InstanceHolder068.Invoke());
                    thirdStatusIcon.Visible = true;
                    tabs.SelectedTab = thirdPage;
                }
                else {
                    thirdStatusIcon.Visible = false;
                }
                if (string.IsNullOrEmpty(fromTimeMaskedBox.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(thirdErrorIcon, Gravel.Invoke());
                    thirdErrorIcon.Visible = true;
                    tabs.SelectedTab = thirdPage;
                }
                else if (!TimeFormatCheck.Invoke(fromTimeMaskedBox.Text)) {
                    isValid = false;
                    errorTip.SetToolTip(thirdErrorIcon, StaticHolder106.Invoke());
                    thirdErrorIcon.Visible = true;
                    tabs.SelectedTab = thirdPage;
                }
                else {
                    thirdErrorIcon.Visible = false;
                }
                if (string.IsNullOrEmpty(endDateMaskedBox.Text.Trim())) {
                    isValid = false;
                    errorTip.SetToolTip(fourthErrorIcon, StaticHolder105.Invoke());
                    fourthErrorIcon.Visible = true;
                    tabs.SelectedTab = thirdPage;
                }
                else if (!TimeFormatCheck.Invoke(endDateMaskedBox.Text)) {
                    isValid = false;
                    errorTip.SetToolTip(fourthErrorIcon, SelfInstanceHolder89.Invoke());
                    fourthErrorIcon.Visible = true;
                    tabs.SelectedTab = thirdPage;
                }
                else {
                    fourthErrorIcon.Visible = false;
                }
            }
            // True only when no checked group reported an error; with no option checked at all, it
            // stays true.
            return isValid;
        }
    }
}
