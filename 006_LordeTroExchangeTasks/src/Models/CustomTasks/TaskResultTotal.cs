/*
 * Holds a task's final status, status text and item count, all set by one constructor and
 * changeable later through public setters.
 */
namespace LordeTro.ExchangeTasks.Models.CustomTasks
{
    public class TaskResultTotal
    {
        public TaskStatus Status { get; set; }
        public string StatusText { get; set; }
        public int ItemCount { get; set; }

        public TaskResultTotal(TaskStatus status, string statusText, int itemCount)
        {
            Status = status;
            StatusText = statusText;
            ItemCount = itemCount;
        }
    }
}
