/*
 * Holds a task's fields in order and copies them for cloned tasks. InsertAt takes an untyped item
 * and inserts it as a BaseField at the given position. Clone builds a new collection in which each
 * field of a listed type is copied through its copy constructor. CustomTask.Clone relies on it so
 * a cloned task can change field values separately from the original.
 */
using System;
using System.Collections.ObjectModel;
using LordeTro.ExchangeTasks.Models.CustomTasks.Fields;

namespace LordeTro.ExchangeTasks.Models.CustomTasks
{
    public class FieldCollection : Collection<BaseField>, ICloneable
    {
        public FieldCollection()
        {
        }

        /// <summary>
        /// Tests the runtime type against known field types in turn and inserts at index; any other
        /// BaseField reaches the last branch. An index outside 0..Count makes
        /// Collection&lt;T&gt;.Insert throw ArgumentOutOfRangeException.
        /// </summary>
        public void InsertAt(int index, object item)
        {
            if (item is StringField)
            {
                this.Insert(index, item as StringField);
            }
            else if (item is NumericField)
            {
                this.Insert(index, item as NumericField);
            }
            else if (item is ListField)
            {
                this.Insert(index, item as ListField);
            }
            else if (item is BooleanField)
            {
                this.Insert(index, item as BooleanField);
            }
            else if (item is ObjectSelectionField)
            {
                this.Insert(index, item as ObjectSelectionField);
            }
            else if (item is RecipientField)
            {
                this.Insert(index, item as RecipientField);
            }
            else if (item is RecipientListField)
            {
                this.Insert(index, item as RecipientListField);
            }
            else if (item is RadioButtonField)
            {
                this.Insert(index, item as RadioButtonField);
            }
            else
            {
                this.Insert(index, item as BaseField);
            }
        }

        /// <summary>
        /// Types are tested in the order listed, so a type derived from an earlier listed type is
        /// copied by that earlier type's copy constructor.
        /// </summary>
        public object Clone()
        {
            FieldCollection clonedFields = new FieldCollection();
            foreach (BaseField field in this.Items)
            {
                BaseField newField;
                if (field is StringField)
                {
                    newField = new StringField(field as StringField);
                }
                else if (field is NumericField)
                {
                    newField = new NumericField(field as NumericField);
                }
                else if (field is BooleanField)
                {
                    newField = new BooleanField(field as BooleanField);
                }
                else if (field is DateTimeField)
                {
                    newField = new DateTimeField(field as DateTimeField);
                }
                else if (field is ListField)
                {
                    newField = new ListField(field as ListField);
                }
                else if (field is ObjectSelectionField)
                {
                    newField = new ObjectSelectionField(field as ObjectSelectionField);
                }
                else if (field is RecipientField)
                {
                    newField = new RecipientField(field as RecipientField);
                }
                else if (field is RecipientListField)
                {
                    newField = new RecipientListField(field as RecipientListField);
                }
                else if (field is RadioButtonField)
                {
                    newField = new RadioButtonField(field as RadioButtonField);
                }
                else if (field is MobileDevicesListField)
                {
                    newField = new MobileDevicesListField(field as MobileDevicesListField);
                }
                else
                {
                    // Fields of unlisted types are not copied: the same instance sits in both
                    // collections, so changing its Value shows in the original too.
                    newField = field;
                }

                clonedFields.Items.Add(newField);
            }

            return clonedFields;
        }
    }
}
