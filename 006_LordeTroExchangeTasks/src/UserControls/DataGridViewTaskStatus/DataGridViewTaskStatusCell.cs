/*
 * Shows a task status as an image in a grid cell. GetFormattedValue starts from Pending. It
 * switches to the owning column's DefaultTaskStatus when the cell sits in a
 * DataGridViewTaskStatusColumn, and to the cell's own value when that value is a TaskStatus or a
 * boxed int. It then centres the cell and maps the status to a resource bitmap.
 */
using System.ComponentModel;
using System.Windows.Forms;
using LordeTro.ExchangeTasks.Models.CustomTasks;
namespace LordeTro.ExchangeTasks.UserControls.DataGridViewTaskStatus
{
	[DesignTimeVisibleAttribute(false)]
	public class DataGridViewTaskStatusCell : DataGridViewImageCell
	{

		public DataGridViewTaskStatusCell()
			: base()
		{
			// With Normal layout the bitmap is drawn at its own size rather than stretched, so the
			// alignment set in GetFormattedValue decides where it sits.
			this.ImageLayout = DataGridViewImageCellLayout.Normal;
		}

		protected override object GetFormattedValue(object value,
				int rowIndex, ref DataGridViewCellStyle cellStyle,
				TypeConverter valueTypeConverter,
				TypeConverter formattedValueTypeConverter,
				DataGridViewDataErrorContexts context)
		{
			var taskStatus = TaskStatus.Pending;
            var taskStatusColumn = OwningColumn as DataGridViewTaskStatusColumn;

            if (taskStatusColumn != null)
		    {
		        taskStatus = taskStatusColumn.DefaultTaskStatus;
			}

			// A null or string value keeps the column default. An int such as 99 that matches no
			// case falls to the default branch and shows the pending image.
			if ((value is TaskStatus) || (value is int))
			{
				taskStatus = (TaskStatus)value;
			}

			// cellStyle is passed by ref, so the grid paints the image with this centred
			// alignment.
			cellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            
		    switch (taskStatus)
			{
				case TaskStatus.Pending:
					return Properties.Resources.Pending_task;
				case TaskStatus.Failed:
					return Properties.Resources.Failure_task;
				case TaskStatus.Success:
					return Properties.Resources.Success_task;
				case TaskStatus.Skipped:
					return Properties.Resources.Skipped_task;
				case TaskStatus.Running:
					return Properties.Resources.Running_task;
				case TaskStatus.NotApplicable:
					return Properties.Resources.NotApplicable_task;
				default:
					return Properties.Resources.Pending_task;
			}
			
		}

	}
}
