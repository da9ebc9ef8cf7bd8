/*
 * Refreshes two status labels on the directory banner form from cached data and switches which
 * input controls can be used. RefreshDataSource first sets the Enabled state of nine controls.
 * When asked, it runs two extra calls on the current directoryName, then fetches a DataSourceCache
 * and writes two dates and a third value into messageLabel. Its finally block sets those nine
 * controls again whether the fetch worked or failed. RefreshDirectoryCache builds noteLabel from a
 * DirectoryCache in the same way but leaves the controls alone, and OnModeChanged sets fourteen
 * controls according to which of three radio options is checked. Every Enabled flag here is an
 * integer read from EmbeddedBinaryReader that counts as true when it is nonzero.
 */
#region

using System;
using System.ServiceModel;
using System.Windows.Forms;
using LordeTro.Exceptions;
using LordeTro.XtraBanner.Common.Models.Directory;

#endregion

namespace App
{
    internal partial class DirectoryBannerForm : Form
    {
        /// <summary>
        /// useCache defaults to true, and passing false runs the two calls on directoryName before
        /// the cache is read. The method returns nothing: its only results are the text of
        /// messageLabel and the Enabled states of nine controls.
        /// </summary>
        private void RefreshDataSource(bool useCache = true)
        {
            try
            {
                // These states hold only while the fetch runs. The finally block sets the same
                // nine controls again from other offsets, so a control added here needs a matching
                // line there.
                addButton.Enabled = EmbeddedBinaryReader.ReadInt32(3768) != 0;
                browseButton.Enabled = EmbeddedBinaryReader.ReadInt32(3772) != 0;
                autoPlayRadio.Enabled = EmbeddedBinaryReader.ReadInt32(3776) != 0;
                toDateOption.Enabled = EmbeddedBinaryReader.ReadInt32(3780) != 0;
                descriptionBox.Enabled = EmbeddedBinaryReader.ReadInt32(3784) != 0;
                fromTimeMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(3788) != 0;
                endDateMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(3792) != 0;
                delayNumeric.Enabled = EmbeddedBinaryReader.ReadInt32(3796) != 0;
                limitUpDown.Enabled = EmbeddedBinaryReader.ReadInt32(3800) != 0;
                messageLabel.Text = TextConstants.Invoke();
                // Called before any cache access, and RefreshDirectoryCache does the same.
                TimerPool.Invoke();
                if (!useCache)
                {
                    SelfInstanceHolder66.Invoke(TransformerBanks.Invoke(), directoryName);
                    SingletonHolder16.Invoke(TransformerBanks.Invoke(), directoryName);
                }
                // The third argument is the integer at offset 3804 read as a flag, where nonzero
                // means true. A null result shows the same text as a failed call.
                DataSourceCache cache = InstanceHolder125.Invoke(TransformerBanks.Invoke(), directoryName,
                    EmbeddedBinaryReader.ReadInt32(3804) != 0);
                if (cache == null)
                {
                    messageLabel.Text = SelfInstanceHolder22.Invoke();
                }
                else
                {
                    string format = Elm.Invoke();

                    DateTime date = SelfInstanceHolder95.Invoke(cache);
                    // The date is formatted with DateFormat only when Holder045's result for it
                    // reaches the stored threshold; otherwise the interned string 19815 is shown.
                    // date is passed by ref, so the value formatted is whatever it holds after
                    // that call.
                    string firstDate = Holder045.Invoke(ref date) >= EmbeddedBinaryReader.ReadInt32(3808)
                        ? date.ToString(DateFormat.Invoke())
                        : EmbeddedStringReader.ReadInternedString(19815);

                    // date is reused for the second value, which follows the same rule with the
                    // threshold at offset 3812.
                    date = Holder142.Invoke(cache);
                    string secondDate = Holder045.Invoke(ref date) >= EmbeddedBinaryReader.ReadInt32(3812)
                        ? date.ToString(DateFormat.Invoke())
                        : EmbeddedStringReader.ReadInternedString(19815);

                    // format supplies the layout for three arguments. If it refers to an index
                    // above 2, string.Format throws FormatException, and the catch turns that into
                    // the general failure text.
                    messageLabel.Text = string.Format(format, firstDate, secondDate, Holder020.Invoke(cache));
                }
            }
            catch (Exception x)
            {
                // Only a typed WCF fault carrying a LordeTroFaultException gets its own text,
                // taken from the detail that is pulled out of the message fault. Any other
                // exception shows the same text as a null cache.
                if (x is FaultException<LordeTroFaultException>)
                {
                    var faultException = (x as FaultException<LordeTroFaultException>)
                        .CreateMessageFault().GetDetail<LordeTroFaultException>();
                    messageLabel.Text = Fennel.Invoke(faultException);
                }
                else
                {
                    messageLabel.Text = SelfInstanceHolder22.Invoke();
                }
            }
            finally
            {
                // Runs after both success and failure, so the controls never stay in the states
                // they had during the fetch.
                addButton.Enabled = EmbeddedBinaryReader.ReadInt32(3816) != 0;
                browseButton.Enabled = EmbeddedBinaryReader.ReadInt32(3820) != 0;
                autoPlayRadio.Enabled = EmbeddedBinaryReader.ReadInt32(3824) != 0;
                toDateOption.Enabled = EmbeddedBinaryReader.ReadInt32(3828) != 0;
                descriptionBox.Enabled = EmbeddedBinaryReader.ReadInt32(3832) != 0;
                fromTimeMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(3836) != 0;
                endDateMaskedBox.Enabled = EmbeddedBinaryReader.ReadInt32(3840) != 0;
                delayNumeric.Enabled = EmbeddedBinaryReader.ReadInt32(3844) != 0;
                limitUpDown.Enabled = EmbeddedBinaryReader.ReadInt32(3848) != 0;
            }
        }

        /// <summary>
        /// Unlike RefreshDataSource, this has no way to skip the cache and no finally block, and it
        /// leaves the controls as they are. It catches every exception and shows the same noteLabel
        /// text as when no cache comes back.
        /// </summary>
        private void RefreshDirectoryCache()
        {
            try
            {
                noteLabel.Text = MarkerType119.Invoke();
                TimerPool.Invoke();
                DirectoryCache cache = Holder087.Invoke(TransformerBanks.Invoke(), directoryName);
                if (cache == null)
                {
                    noteLabel.Text = InstanceHolder138.Invoke();
                }
                else
                {
                    string format = InstanceHolder096.Invoke();

                    DateTime date = StaticHolder145.Invoke(cache);
                    // The same threshold rule as in RefreshDataSource, falling back to interned
                    // string 19815, here with the threshold at offset 3852.
                    string firstDate = Holder045.Invoke(ref date) >= EmbeddedBinaryReader.ReadInt32(3852)
                        ? date.ToString(DateFormat.Invoke())
                        : EmbeddedStringReader.ReadInternedString(19815);

                    date = StaticHolder008.Invoke(cache);
                    string secondDate = Holder045.Invoke(ref date) >= EmbeddedBinaryReader.ReadInt32(3856)
                        ? date.ToString(DateFormat.Invoke())
                        : EmbeddedStringReader.ReadInternedString(19815);

                    // The third placeholder is filled from RouterTables rather than from the
                    // Holder020 call that RefreshDataSource uses.
                    noteLabel.Text = string.Format(format, firstDate, secondDate, RouterTables.Invoke(cache));
                }
            }
            catch (Exception)
            {
                noteLabel.Text = InstanceHolder138.Invoke();
            }
        }

        /// <summary>
        /// The radio options are tested in the order centerAlignRadio, fileModeOption,
        /// rightAlignRadio, and only the first checked one applies. If none is checked, all
        /// fourteen controls keep their current Enabled states. Each branch reads fourteen offsets
        /// four bytes apart in the same control order, so adding a control means adding an offset
        /// to every branch.
        /// </summary>
        private void OnModeChanged(object sender, EventArgs e)
        {
            if (centerAlignRadio.Checked)
            {
                pathLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3860) != 0;
                patternLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3864) != 0;
                firstValue.Enabled = EmbeddedBinaryReader.ReadInt32(3868) != 0;
                firstText.Enabled = EmbeddedBinaryReader.ReadInt32(3872) != 0;
                overwriteCheck.Enabled = EmbeddedBinaryReader.ReadInt32(3876) != 0;
                includeSubfoldersCheck.Enabled = EmbeddedBinaryReader.ReadInt32(3880) != 0;
                sizeFromLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3884) != 0;
                sizeFromCaptionLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3888) != 0;
                sizeToCaptionLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3892) != 0;
                dateLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3896) != 0;
                captionTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3900) != 0;
                descriptionTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3904) != 0;
                sizeToTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3908) != 0;
                dateTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3912) != 0;
            }
            else if (fileModeOption.Checked)
            {
                pathLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3916) != 0;
                patternLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3920) != 0;
                firstValue.Enabled = EmbeddedBinaryReader.ReadInt32(3924) != 0;
                firstText.Enabled = EmbeddedBinaryReader.ReadInt32(3928) != 0;
                overwriteCheck.Enabled = EmbeddedBinaryReader.ReadInt32(3932) != 0;
                includeSubfoldersCheck.Enabled = EmbeddedBinaryReader.ReadInt32(3936) != 0;
                sizeFromLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3940) != 0;
                sizeFromCaptionLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3944) != 0;
                sizeToCaptionLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3948) != 0;
                dateLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3952) != 0;
                captionTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3956) != 0;
                descriptionTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3960) != 0;
                sizeToTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3964) != 0;
                dateTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(3968) != 0;
            }
            else if (rightAlignRadio.Checked)
            {
                pathLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3972) != 0;
                patternLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3976) != 0;
                firstValue.Enabled = EmbeddedBinaryReader.ReadInt32(3980) != 0;
                firstText.Enabled = EmbeddedBinaryReader.ReadInt32(3984) != 0;
                overwriteCheck.Enabled = EmbeddedBinaryReader.ReadInt32(3988) != 0;
                includeSubfoldersCheck.Enabled = EmbeddedBinaryReader.ReadInt32(3992) != 0;
                sizeFromLabel.Enabled = EmbeddedBinaryReader.ReadInt32(3996) != 0;
                sizeFromCaptionLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4000) != 0;
                sizeToCaptionLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4004) != 0;
                dateLabel.Enabled = EmbeddedBinaryReader.ReadInt32(4008) != 0;
                captionTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4012) != 0;
                descriptionTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4016) != 0;
                sizeToTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4020) != 0;
                dateTextBox.Enabled = EmbeddedBinaryReader.ReadInt32(4024) != 0;
            }
        }
    }
}
