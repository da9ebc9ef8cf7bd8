using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.UnifiedSignature.OutlookAddIn
{
    /// <summary>
    /// The user's own values for the placeholders of the data source's user attributes: the caller
    /// adds a label and a text box per placeholder (the box's Tag is the placeholder); OK accepts the
    /// values only when each editable box holds what its PlaceHolderType allows, and a mandatory one
    /// is not empty.
    /// </summary>
    public class FrmUserDetails : Form
    {
        private Button buttonOk;
        private Button buttonCancel;
        private ErrorProvider errorProviderUserDetails;
        private Timer timerBlink;
        private int _blinks;

        public FrmUserDetails()
        {
            InitializeComponent();
        }

        /// <summary>The user's values so far; ShowUserDetails returns them with the edits applied.</summary>
        public DataSourceUserAttributes UserDetailsDictionary { get; set; }

        /// <summary>The service's definitions of the placeholders (type, mandatory, read-only).</summary>
        public DataSourceUserAttributes DataSourceUserAttributes { get; set; }

        /// <summary>The boxes the caller added, one per placeholder.</summary>
        public List<TextBox> UserAttribuTextBoxes { get; set; }

        /// <summary>Draws the user's eye when the form opens because a signature lacked details.</summary>
        public bool BlinkOnOpen { get; set; }

        /// <summary>
        /// Shows the form. After OK, a copy of UserDetailsDictionary with the values of the editable
        /// boxes is returned; after Cancel, UserDetailsDictionary as it was.
        /// </summary>
        public DataSourceUserAttributes ShowUserDetails(IWin32Window owner)
        {
            var rows = UserAttribuTextBoxes == null ? 0 : UserAttribuTextBoxes.Count;
            buttonOk.Location = new Point(137, rows * 40);
            buttonCancel.Location = new Point(137 + 185 - buttonCancel.Width, rows * 40);
            ClientSize = new Size(137 + 185 + 20, rows * 40 + buttonOk.Height + 12);

            if (ShowDialog(owner) != DialogResult.OK)
            {
                return UserDetailsDictionary;
            }

            var userDetails = new DataSourceUserAttributes();

            if (UserDetailsDictionary != null)
            {
                foreach (var placeholder in UserDetailsDictionary.Keys)
                {
                    userDetails[placeholder] = Copy(UserDetailsDictionary[placeholder]);
                }
            }

            foreach (var textBox in UserAttribuTextBoxes.Where(t => t.Enabled))
            {
                var placeholder = (string)textBox.Tag;

                if (!userDetails.ContainsKey(placeholder))
                {
                    if (DataSourceUserAttributes == null || !DataSourceUserAttributes.ContainsKey(placeholder))
                    {
                        continue;
                    }

                    userDetails[placeholder] = Copy(DataSourceUserAttributes[placeholder]);
                }

                userDetails[placeholder].PlaceHolderValue = textBox.Text.Trim();
            }

            return userDetails;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (BlinkOnOpen)
            {
                _blinks = 0;
                timerBlink.Start();
            }
        }

        /// <summary>
        /// Checks every editable box against its placeholder's definition and marks the ones in error.
        /// </summary>
        private bool ValidateUserDetails()
        {
            var isValid = true;

            foreach (var textBox in UserAttribuTextBoxes.Where(t => t.Enabled))
            {
                var error = string.Empty;
                var placeholder = (string)textBox.Tag;
                var value = textBox.Text.Trim();

                if (DataSourceUserAttributes != null && DataSourceUserAttributes.ContainsKey(placeholder))
                {
                    var definition = DataSourceUserAttributes[placeholder];

                    if (string.IsNullOrEmpty(value))
                    {
                        if (definition.PlaceHolderIsMandatory)
                        {
                            error = placeholder + " is mandatory.";
                        }
                    }
                    else if (!Regex.IsMatch(value, Pattern(definition.PlaceHolderType)))
                    {
                        error = placeholder + " must be a " + definition.PlaceHolderType.GetEnumDescription() + ".";
                    }
                }

                errorProviderUserDetails.SetError(textBox, error);
                textBox.BackColor = string.IsNullOrEmpty(error) ? SystemColors.Window : Color.MistyRose;
                isValid &= string.IsNullOrEmpty(error);
            }

            return isValid;
        }

        private static string Pattern(PlaceHolderType placeHolderType)
        {
            switch (placeHolderType)
            {
                case PlaceHolderType.StringWithoutNumbers:
                    return PlaceHolderDictionaryValue.StringWithoutNumbersPattern;
                case PlaceHolderType.LocalPhoneNumber:
                    return PlaceHolderDictionaryValue.LocalTelephoneNumber;
                case PlaceHolderType.InternationalPhoneNumber:
                    return PlaceHolderDictionaryValue.InternationalTelephoneNumber;
                case PlaceHolderType.EmailAddress:
                    return PlaceHolderDictionaryValue.EmailAddressPattern;
                default:
                    // A string with numbers may hold anything.
                    return string.Empty;
            }
        }

        private static PlaceHolderDictionaryValue Copy(PlaceHolderDictionaryValue value)
        {
            return new PlaceHolderDictionaryValue(value.PlaceHolderOrder, value.PlaceHolderValue, value.PlaceHolderValueTextDirection,
                value.PlaceHolderIsReadOnly, value.PlaceHolderPrefix, value.PlaceHolderPrefixTextDirection, value.PlaceHolderSeparator,
                value.PlaceHolderSeparatorTextDirection, value.PlaceHolderDefaultValue, value.PlaceHolderType,
                value.PlaceHolderIsMandatory, value.PlaceHolderIsPrimary);
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            if (ValidateUserDetails())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void TimerBlinkTick(object sender, EventArgs e)
        {
            BackColor = _blinks % 2 == 0 ? SystemColors.Highlight : SystemColors.Control;

            if (++_blinks >= 6)
            {
                timerBlink.Stop();
                BackColor = SystemColors.Control;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timerBlink.Dispose();
                errorProviderUserDetails.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            buttonOk = new Button();
            buttonCancel = new Button();
            errorProviderUserDetails = new ErrorProvider();
            timerBlink = new Timer();
            SuspendLayout();
            // 
            // buttonOk
            // 
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(75, 23);
            buttonOk.TabIndex = 1000;
            buttonOk.Text = "OK";
            buttonOk.Click += ButtonOkClick;
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 1001;
            buttonCancel.Text = "Cancel";
            // 
            // errorProviderUserDetails
            // 
            errorProviderUserDetails.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            errorProviderUserDetails.ContainerControl = this;
            // 
            // timerBlink
            // 
            timerBlink.Interval = 150;
            timerBlink.Tick += TimerBlinkTick;
            // 
            // FrmUserDetails
            // 
            AcceptButton = buttonOk;
            AutoScroll = true;
            CancelButton = buttonCancel;
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmUserDetails";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "User Details";
            ResumeLayout(false);
        }
    }
}
