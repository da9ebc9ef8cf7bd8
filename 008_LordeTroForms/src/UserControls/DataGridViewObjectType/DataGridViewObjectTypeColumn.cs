/*
 * Defines a grid column of object-class icon cells. It holds the default class that each cell
 * falls back to, and it accepts only that cell type as its template.
 */
namespace LordeTro.Forms.UserControls.DataGridViewObjectType
{
    using LordeTro.Shared.Domain;

    public class DataGridViewObjectTypeColumn : System.Windows.Forms.DataGridViewColumn
    {
        public DataGridViewObjectTypeColumn() : base(new DataGridViewObjectTypeCell()) { }

        private ObjectClasses _defaultObjectClass;

        public ObjectClasses DefaultObjectClass
        {
            get { return _defaultObjectClass; }
            set { _defaultObjectClass = value; }
        }

        public override System.Windows.Forms.DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // Ensure that the cell used for the template is a DataGridViewObjectTypeCell.
                if (value == null ||
                    !(value is DataGridViewObjectTypeCell))
                {
                    throw new System.InvalidOperationException("Invalid cell type.");
                }
                base.CellTemplate = value;
            }

        }

        public override object Clone()
        {
            DataGridViewObjectTypeColumn col = base.Clone() as DataGridViewObjectTypeColumn;
            // The base clone builds a new column without this field, so it is copied here;
            // otherwise the copy would have the enum's default value.
            col.DefaultObjectClass = (this.DefaultObjectClass);
            return col;
        }
    }
}
