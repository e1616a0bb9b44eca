/*
 * Worker that moves overdue Outstanding tasks on auto-expiring steps to Expired. Each task whose
 * update reports an error gets a failover call, and its message is collected into TraceInfo.
 */
using System.Linq;
using System.Text;
using Lannera.Afx.Services;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowTaskExpirator : Worker, IExecutable
    {

        #region Public Methods

        public void Run()
        {
            // When there are no expired tasks, the early return leaves TraceInfo empty.
            TraceInfo = string.Empty;
            var sb = new StringBuilder();

            using (var db = new WorkflowDatabase(Settings["ConnectionString"]))
            {
                var tasks = db.GetExpiredTasks().ToList();
                if (tasks.Count == 0) return;

                foreach (var task in tasks)
                {
                    string error;
                    // An exception that UpdateTaskStatus rethrows is not caught here, so it ends
                    // Run and the remaining tasks wait for a later run.
                    if (!db.UpdateTaskStatus(task.WorkflowInstanceTaskID, (short)WorkflowInstanceTaskStatusEnum.Expired, UserEmail, "Task expired", out error))
                    {
                        error = string.Format("Update Workflow Task Status[ WorkflowInstanceTaskID={0}, Status={1}, UserEmail={2} ] ERROR --> {3}", task.WorkflowInstanceTaskID, WorkflowInstanceTaskStatusEnum.Expired, UserEmail, error);
                        sb.AppendLine(error);

                        //failover error handler to reset the tasks on error.
                        db.UpdateTaskStatusFailover(task.WorkflowInstanceTaskID, error, this.UserID);
                    }
                }
            }

            TraceInfo = sb.ToString();
        }

        #endregion

    }
}
