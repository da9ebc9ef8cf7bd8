/*
 * A TextBox that filters keystrokes down to digits, one decimal separator for the current culture,
 * backspace, Ctrl/Alt combinations and, when AllowSpace is set, the space key. IntValue and
 * DecimalValue parse the current Text each time they are read. If parsing throws, they log the
 * exception and return zero instead of raising it.
 */
using System;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Forms.UserControls
{
    public class NumericTextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Read by OnKeyPress on every keystroke, so a change affects only keys pressed afterwards.
        /// </summary>
        private bool _allowSpace = false;

        public NumericTextBox() { }

        // Allows the space key to be entered in addition to digits and the decimal separator.
        public bool AllowSpace
        {
            get
            {
                return _allowSpace;
            }
            set
            {
                _allowSpace = value;
            }
        }
        /// <summary>
        /// Int32.Parse uses the current culture, so empty text, "12.5" (which the key filter
        /// allows) or "3000000000" all throw, are caught, and return 0.
        /// </summary>
        public int IntValue
        {
            get
            {
                int returnVal = 0;

                try
                {
                    returnVal = Int32.Parse(this.Text);
                }
                catch (ArgumentNullException ex)
                {
                    //不显示文字提示
                    Logger.Instance.WriteException(ex, "数值转换");
                }
                catch (FormatException ex)
                {
                    //不显示文字提示
                    Logger.Instance.WriteException(ex, "数值转换");
                }
                catch (OverflowException ex)
                {
                    //不显示文字提示
                    Logger.Instance.WriteException(ex, "数值转换");
                }
                return returnVal;
            }
        }

        /// <summary>
        /// Uses the same fallback as IntValue. "12.5" gives 12.5 under a culture whose separator is
        /// ".", while empty text or "1 2" gives 0.
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                decimal returnVal = 0;
                try
                {
                    returnVal = Decimal.Parse(this.Text);
                }
                catch (ArgumentNullException ex)
                {
                    //不显示文字提示
                    Logger.Instance.WriteException(ex, "数值转换");
                    Logger.Instance.WriteException(ex, "数值转换");
                }
                catch (FormatException ex)
                {
                    //不显示文字提示
                    Logger.Instance.WriteException(ex, "数值转换");
                }
                catch (OverflowException ex)
                {
                    //不显示文字提示
                    Logger.Instance.WriteException(ex, "数值转换");
                }
                return returnVal;
            }
        }

        /// <summary>
        /// The base call runs first, so KeyPress subscribers see the key before filtering. Setting
        /// Handled keeps the TextBox from inserting the character.
        /// </summary>
        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Read from the thread culture on each keystroke, so under a culture using "," a typed
            // "." falls through to the invalid-key branch.
            string decimalSeparator = Convert.ToString(System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            try
            {
                string keyInput = Char.ToString(Convert.ToChar(e.KeyChar));
                // Char.IsDigit accepts any Unicode decimal digit. A backspace matches none of the
                // outer conditions, so it is never consumed.
                if (Char.IsDigit(Convert.ToChar(e.KeyChar)))
                {
                    // Digits are OK
                }
                else if (keyInput.Equals(decimalSeparator))
                {

                    // Decimal separator is OK
                    if (this.Text.IndexOf(decimalSeparator) > -1)
                    {

                        // Only one decimal separator is allowed
                        e.Handled = true;
                    }
                }
                else if (e.KeyChar != '\b')
                {

                    // Backspace key is OK
                    if ((ModifierKeys & (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)) != 0)
                    {
                        // Let the edit control handle control and alt key combinations
                    }
                    else if (this._allowSpace && e.KeyChar == ' ')
                    {

                        // Allow space key only if _allowSpace variable is true
                    }
                    else
                    {

                        // Consume this invalid key
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If any check throws, the key is consumed and the exception message is shown in a
                // message box.
                e.Handled = true;
                System.Windows.Forms.MessageBox.Show(ex.Message, "警告");
            }
        }


    }
}
