/*
 * Data access over WorkflowContext for the processor and expirator workers. Query methods return
 * deferred IQueryable results for active handlers, runnable automated tasks and overdue tasks, and
 * command methods call the stored procedures. The two status-changing commands retry when the
 * innermost exception message mentions a deadlock, and they report success by whether the
 * ErrorMessage output came back empty. Callers create an instance per run inside a using block, so
 * the context lives for a single Run.
 */
using Lannera.Afx.ComponentModel;
using System;
using System.Linq;
using System.Threading;
using Lannera.Afx.Services;
using System.Data.Entity.Core.Objects;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowDatabase : Database<WorkflowContext>
    {

        #region Constructors

        public WorkflowDatabase(string connectionString)
            : base(new WorkflowContext(connectionString))
        {
            
        }

        #endregion

        #region Public Methods

        public IQueryable<WorkflowTaskHandler> GetHandlers()
        {
            // Settings are loaded eagerly so WorkflowTaskHandler.Settings can build its dictionary
            // from the collection; cancelled handlers are left out.
            return Context.WorkflowTaskHandlers.Include("WorkflowTaskHandlerSettings")
                .Where(q => !q.IsCancelled);
        }

        public IQueryable<WorkflowInstanceTask> GetTasks()
        {
            // The step is included because the processor reads
            // WorkflowTemplateStep.WorkflowTaskHandlerID for each task; only Outstanding tasks on
            // Automated steps are returned, oldest CreatedDate first.
            return Context.WorkflowInstanceTasks.Include("WorkflowTemplateStep")
                .OrderBy(q => q.CreatedDate)
                .Where(q => q.WorkflowInstanceTaskStatusID == (short)WorkflowInstanceTaskStatusEnum.Outstanding && q.WorkflowTemplateStep.WorkflowTemplateStepTypeID == (short)WorkflowTemplateStepTypeEnum.Automated);
        }

        public IQueryable<WorkflowInstanceTask> GetExpiredTasks()
        {
            // Captured once so every row is compared with the same local time; a task with a null
            // DateDue never satisfies DateDue < now and is not returned.
            var now = DateTime.Now;
            return Context.WorkflowInstanceTasks.Include("WorkflowTemplateStep")
                .OrderBy(q => q.CreatedDate)
                .Where(q => q.WorkflowInstanceTaskStatusID == (short)WorkflowInstanceTaskStatusEnum.Outstanding && q.DateDue < now && q.WorkflowTemplateStep.CanAutoExpire);
        }

        /// <summary>
        /// Passes -1 as the correction step. A deadlock is retried while tries is 0 to 4, giving at
        /// most six calls; on the sixth failure, or on any other exception, the exception is
        /// rethrown. Returns true when the error output is empty.
        /// </summary>
        public bool UpdateTaskStatus(long workflowInstanceTaskID, short workflowInstanceTaskStatusID, string completedByUserName, string comments, out string error)
        {
            var errorParam = new ObjectParameter("ErrorMessage", typeof (string));
            var tries = 0;
            for (;;)
            {
                try
                {
                    Context.Pr_WorkflowInstanceTaskAction(workflowInstanceTaskID, workflowInstanceTaskStatusID,
                        completedByUserName, -1, comments, errorParam);
                    error = errorParam.Value.ToStringSafe();
                }
                catch (Exception ex)
                {
                    var innerMessage = GetInnermostMessage(ex);
                    error = innerMessage;
                    if (!string.IsNullOrEmpty(innerMessage) && innerMessage.ToLower().Contains("deadlock") && tries < 5)
                    {
                        // Waits a random 2000 to 3999 milliseconds before the next attempt.
                        Thread.Sleep(new Random().Next(2000, 4000));
                        tries++;
                        continue;
                    }
                    // Rethrown as it is, with its stack trace.
                    throw;
                }

                break;
            }
            return string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// No retry and no error output; the procedure's result is ignored and any exception
        /// reaches the caller.
        /// </summary>
        public void UpdateTaskStatusFailover(long workflowInstanceTaskID, string error, long updatedByID)
        {
            Context.Pr_WorkflowInstanceTaskActionFailover(workflowInstanceTaskID, error, updatedByID);
        }

        /// <summary>
        /// Same retry and success rules as UpdateTaskStatus, using the raise-exception procedure.
        /// </summary>
        public bool RaiseException(long workflowInstanceTaskID, string completedByUserName, string comments, out string error)
        {
            var errorParam = new ObjectParameter("ErrorMessage", typeof(string));
            var tries = 0;
            for (; ; )
            {
                try
                {
                    Context.Pr_WorkflowInstanceRaiseException(workflowInstanceTaskID, completedByUserName, comments, errorParam);
                    error = errorParam.Value.ToStringSafe();
                }
                catch (Exception ex)
                {
                    var innerMessage = GetInnermostMessage(ex);
                    error = innerMessage;
                    if (!string.IsNullOrEmpty(innerMessage) && innerMessage.ToLower().Contains("deadlock") && tries < 5)
                    {
                        Thread.Sleep(new Random().Next(2000, 4000));
                        tries++;
                        continue;
                    }
                    throw;
                }

                break;
            }
            return string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Follows InnerException to the deepest exception and returns its message, so the deadlock
        /// check in the callers ignores the wrapper exceptions' messages.
        /// </summary>
        public string GetInnermostMessage(Exception ex)
        {
            if (ex.InnerException == null)
            {
                return ex.Message;
            }
            else
            {
                return GetInnermostMessage(ex.InnerException);   
            }
        }

        #endregion

    }
}
