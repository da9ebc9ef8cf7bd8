/*
 * Holds one condition of a rule (its name, display format, value and exception flag) and draws it
 * as a link label whose link opens the attached editor. IsValid and the label's red marking both
 * treat a null value, a value with empty text, or a non-string collection with no items as
 * missing. When the editor hands back a different object, DataObject is replaced and
 * PropertyChanged is raised so listeners can refresh.
 */
namespace LordeTro.Forms.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using LordeTro.Forms.Interfaces;
    using LordeTro.Forms.Properties;

    [Serializable]
    public class RuleElementViewModel : INotifyPropertyChanged
    {
        public RuleElementViewModel() { }

        public Type DataType { get; set; }
        public string DataElementName { get; set; }
        public string TextFormat { get; set; }
        public bool IsException { get; set; }
        public object DataObject { get; set; }
        public IRuleElementEditor Editor { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Unselected elements always count as valid; a selected non-empty string passes the last
        /// check because its characters make the sequence non-empty.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!IsSelected) return true;
                if (DataObject == null) return false;
                if (string.IsNullOrEmpty(DataObject.ToString())) return false;
                if (!(DataObject is string || DataObject is IEnumerable)) return true;
                return (DataObject as IEnumerable).Cast<object>().Any();
            }
        }

        public string FormattedElement
        {
            get
            {
                var format = TextFormat;
                if (IsException)
                {
                    // Both the text here and the label prepend the exception resource and a space,
                    // so TextFormat is expected to hold the {0} placeholder that receives the name
                    // or value.
                    format = Resources.RULESEDITOR_EXCEPTIF + " " + format;
                }

                return string.Format(format, DataElementName);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public LinkLabel GetSummaryLinkLabel(bool readOnly = false)
        {
            LinkLabel elementLabel = new LinkLabel();
            elementLabel.Enabled = true;

            string format = TextFormat;
            if (IsException)
            {
                format = Resources.RULESEDITOR_EXCEPTIF + " " + format;
            }

            // Strings are kept out here, so a string value is shown whole rather than as joined
            // items.
            var enumerableDataObject = !(DataObject is string) && DataObject is IEnumerable;

            if (DataObject == null || string.IsNullOrEmpty(DataObject.ToString()) || (enumerableDataObject && !(DataObject as IEnumerable).Cast<object>().Any()))
            {
                elementLabel.LinkColor = System.Drawing.Color.Red;
                elementLabel.Text = string.Format(format, DataElementName);
                // The link begins where the first brace sits in the format, which is where the
                // inserted text starts; with format "where {0} is set" and name "Department", the
                // link starts at 6 and runs 10 characters over "Department".
                elementLabel.LinkArea = new LinkArea(format.IndexOf("{"), DataElementName.Length);
            }
            else
            {
                string summary;
                if (enumerableDataObject)
                {
                    // Items are joined by the "or" resource with a space on each side, so two
                    // items A and B read "A", the word, then "B".
                    summary = string.Join(" " + Resources.RULESEDITOR_OR + " ", (DataObject as IEnumerable).Cast<object>().Select(o => string.Format("{0}", o)).ToArray());
                }
                else
                {
                    summary = string.Format("{0}", DataObject);
                }

                elementLabel.Text = string.Format(format, summary);
                elementLabel.LinkArea = new LinkArea(format.IndexOf("{"), summary.Length);
            }

            elementLabel.LinkClicked += (s, e) =>
                {
                    if (Editor == null)
                    {
                        MessageBox.Show(DataElementName);
                        return;
                    }

                    // The edit key joins "ExceptionType" or "Edit" with the element name, for
                    // example "EditDepartment".
                    var tempObject = Editor.Edit(DataObject, (IsException ? "ExceptionType" : "Edit") + DataElementName, readOnly);

                    // This is a reference comparison: an editor that changes and returns the same
                    // instance raises no notification.
                    if (tempObject != DataObject)
                    {
                        DataObject = tempObject;

                        if (this.PropertyChanged != null)
                        {
                            this.PropertyChanged(this, new PropertyChangedEventArgs("DataObject"));
                        }
                    }
                };

            return elementLabel;
        }
    }
}
