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

        public object Clone()
        {
            FieldCollection clonedTasks = new FieldCollection();
            foreach (BaseField task in this.Items)
            {
                BaseField newTask;
                if (task is StringField)
                {
                    newTask = new StringField(task as StringField);
                }
                else if (task is NumericField)
                {
                    newTask = new NumericField(task as NumericField);
                }
                else if (task is BooleanField)
                {
                    newTask = new BooleanField(task as BooleanField);
                }
                else if (task is DateTimeField)
                {
                    newTask = new DateTimeField(task as DateTimeField);
                }
                else if (task is ListField)
                {
                    newTask = new ListField(task as ListField);
                }
                else if (task is ObjectSelectionField)
                {
                    newTask = new ObjectSelectionField(task as ObjectSelectionField);
                }
                else if (task is RecipientField)
                {
                    newTask = new RecipientField(task as RecipientField);
                }
                else if (task is RecipientListField)
                {
                    newTask = new RecipientListField(task as RecipientListField);
                }
                else if (task is RadioButtonField)
                {
                    newTask = new RadioButtonField(task as RadioButtonField);
                }
                else if (task is MobileDevicesListField)
                {
                    newTask = new MobileDevicesListField(task as MobileDevicesListField);
                }
                else
                {
                    newTask = task;
                }

                clonedTasks.Items.Add(newTask);
            }

            return clonedTasks;
        }
    }
}
