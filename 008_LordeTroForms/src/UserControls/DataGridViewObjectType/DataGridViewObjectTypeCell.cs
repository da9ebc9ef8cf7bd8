/*
 * Shows a grid cell's value as an icon chosen by object class. The owning column supplies a
 * default class. The bound value replaces that default when it is a class, an int or a recipient
 * type. The chosen class is then passed to the shared image list.
 */
namespace LordeTro.Forms.UserControls.DataGridViewObjectType
{
    using System.ComponentModel;

    using LordeTro.Shared.Domain;

    public class DataGridViewObjectTypeCell : System.Windows.Forms.DataGridViewImageCell
    {
        public DataGridViewObjectTypeCell()
        {
            // Zoom scales the icon to fit the cell and keeps its aspect ratio.
            this.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
        }

        protected override object GetFormattedValue(
                        object value,
                        int rowIndex,
                        ref System.Windows.Forms.DataGridViewCellStyle cellStyle,
                        TypeConverter valueTypeConverter,
                        TypeConverter formattedValueTypeConverter,
                        System.Windows.Forms.DataGridViewDataErrorContexts context)
        {

            ObjectClasses oClass = ObjectClasses.Unknown;

            // A cell outside a column, or inside a column of another type, keeps Unknown as its
            // fallback.
            DataGridViewObjectTypeColumn column = this.OwningColumn as DataGridViewObjectTypeColumn;
            if (column != null)
            {
                oClass = column.DefaultObjectClass;
            }
            // An int is read as the enum's numeric value. Null, strings and other types leave the
            // column default in place.
            if (value is ObjectClasses || value is int)
            {
                oClass = (ObjectClasses)value;
            }
            else if (value is RecipientType)
            {
                oClass = ((RecipientType)value).ToObjectClass();
            }
            cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            // Several source kinds share one icon. Any kind not listed there, including Unknown,
            // shows the plain object image.
            return ObjectClassImageList.GetImage(oClass);
        }
    }
}
