/*
 * A grid column whose template cell is a DataGridViewTaskStatusCell. Its DefaultTaskStatus is read
 * by those cells whenever their own value is not a status. Clone carries that default into copies,
 * and the CellTemplate setter accepts no other cell type.
 */
using System;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Models.CustomTasks;

namespace LordeTro.ExchangeTasks.UserControls.DataGridViewTaskStatus
{
	public class DataGridViewTaskStatusColumn : DataGridViewColumn
	{
        private TaskStatus _defaultTaskStatus;  		

		public DataGridViewTaskStatusColumn()
            : base(new DataGridViewTaskStatusCell())
		{
		}

        public TaskStatus DefaultTaskStatus
        {
            get { return _defaultTaskStatus; }
            set { _defaultTaskStatus = value; }
        }

		/// <summary>
		/// base.Clone copies only the base column settings, so the default status has to be copied
		/// onto the clone here.
		/// </summary>
		public override object Clone()
		{
			var clone = base.Clone() as DataGridViewTaskStatusColumn;
			clone.DefaultTaskStatus = _defaultTaskStatus;
			return clone;
		}

        public override DataGridViewCell CellTemplate
	    {
	        get
	        {
	            return base.CellTemplate;
	        }
	        set
	        {
	            var cell = value as DataGridViewTaskStatusCell;
	            // A null value also fails the cast, so both null and a cell of any other type
	            // throw ArgumentException.
	            if (value == null || cell == null)
	            {
	                throw new ArgumentException("Invalid cell type, DataGridViewTaskStatusColumn can only contain DataGridViewTaskStatusCell");
	            }
	            base.CellTemplate = value;
	        }
	    }
	}
}
