/*
 * Records the outcome of running a task on one object and summarizes many such outcomes.
 * CustomTask.RunTask fills a TaskResult. TaskResultCollection counts results per status and can
 * reset all entries to Pending before another run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LordeTro.Shared.Domain;

namespace LordeTro.ExchangeTasks.Models.CustomTasks
{
    public class TaskResult
    {
        public string ObjectName { get; set; }

        public RecipientTypeDetails RecipientType { get; set; }

        public TaskStatus Status { get; set; }

        public string Result { get; set; }

        public string Errors { get; set; }

        /// <summary>
        /// Shows the output text on success, the error text on failure and the status name for any
        /// other status, e.g. Pending.
        /// </summary>
        public string Details
        {
            get
            {
                switch (Status)
                {
                    case TaskStatus.Success:
                        return Result;
                    case TaskStatus.Failed:
                        return Errors;
                    default:
                        return Status.ToString();
                }
            }
        }

        public TaskResult(string name, RecipientTypeDetails recipientType)
        {
            this.ObjectName = name;
            this.RecipientType = recipientType;
            // Both texts start empty so RunTask can append to them.
            Result = string.Empty;
            Errors = string.Empty;
        }
    }

    public class TaskResultCollection : Collection<TaskResult>
    {
        /// <summary>
        /// Recomputed on each read: one total per labelled status that has at least one result, so
        /// three successes and one failure give two totals. Statuses missing from the label map are
        /// never counted.
        /// </summary>
        public IEnumerable<TaskResultTotal> Totals
        {
            get
            {
                List<TaskResultTotal> t = new List<TaskResultTotal>();

                Dictionary<TaskStatus, string> exportStatus = new Dictionary<TaskStatus, string>
                {
                    { TaskStatus.Failed, "Failed" },
                    { TaskStatus.Pending, "Not Executed" },
                    { TaskStatus.Skipped, "Skipped" },
                    { TaskStatus.NotApplicable, "Not Applicable" },
                    { TaskStatus.Success, "Completed Successfully" }
                };

                foreach (var status in exportStatus)
                {
                    int quantity = Items.Count(b => { return b.Status == status.Key; });
                    if (quantity > 0)
                    {
                        t.Add(new TaskResultTotal(status.Key, status.Value, quantity));
                    }
                }

                return t;
            }
        }

        /// <summary>
        /// Resets every result to Pending with empty texts, keeping the object name and recipient
        /// type.
        /// </summary>
        public void Initialize()
        {
            foreach (TaskResult task in Items)
            {
                task.Status = TaskStatus.Pending;
                task.Result = string.Empty;
                task.Errors = string.Empty;
            }
        }
    }
}
