/*
 * Worker that runs configured automated workflow tasks. On its first Run it builds a cache of
 * WorkflowTask objects, one per active handler row, keyed by handler ID. Each Run then loads
 * Outstanding automated tasks oldest first, calls the handler named by each task's template step
 * and writes the returned status back through WorkflowDatabase. A thrown handler exception becomes
 * the Error status and is raised on the instance, and a failed database update falls back to the
 * failover procedure. Messages collected during a run are written to TraceInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Lannera.Afx.Services;
using Lannera.Afx.ComponentModel;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowTaskProcessor : Worker, IExecutable
    {
        #region Public Properties

        /// <summary>
        /// Kept across runs and built only once, so handler rows added later, and handlers that
        /// failed to construct, are not loaded again by this instance.
        /// </summary>
        private Dictionary<long, WorkflowTask> _handlers;
        public Dictionary<long, WorkflowTask> Handlers
        {
            // The lock guards swapping the reference only, not access to the dictionary's
            // contents.
            get { lock (PropertyLock) { return this._handlers; } }
            set { lock (PropertyLock) { this._handlers = value; } }
        }

        #endregion

        #region Public Methods

        public void Run()
        {
            TraceInfo = string.Empty;
            var sb = new StringBuilder();

            using (var db = new WorkflowDatabase(Settings["ConnectionString"]))
            {
                // Instantiate the task handler objects on first use (initialize)
                if (Handlers == null)
                {
                    Handlers = new Dictionary<long, WorkflowTask>();
                    foreach (var handler in db.GetHandlers())
                    {
                        try
                        {
                            // A handler whose type or method cannot be loaded is recorded in the
                            // trace and left out, so its tasks are skipped below.
                            Handlers.Add(handler.WorkflowTaskHandlerID, new WorkflowTask(handler.HandlerTypeName, handler.MethodName, UserID, UserEmail, handler.Settings));
                        }
                        catch (Exception ex)
                        {
                            sb.AppendFormat("Error creating WorkflowTaskHandler ID={0} --> {1} ", handler.WorkflowTaskHandlerID, ex.ToStringComplete());
                            sb.AppendLine();
                        }
                    }
                }

                // Return if there are no configured workflow task handlers
                if (Handlers.Count == 0)
                {
                    TraceInfo = sb.ToString();
                    return;
                }

                // Fetch the next automated tasks from the database
                var tasks = db.GetTasks().ToList();
                if (tasks.Count == 0)
                {
                    TraceInfo = sb.ToString();
                    return;
                }

                foreach (var task in tasks)
                {
                    // Validate the task handler configuration
                    if (!task.WorkflowTemplateStep.WorkflowTaskHandlerID.HasValue) continue;
                    var workflowTaskHandlerID = task.WorkflowTemplateStep.WorkflowTaskHandlerID.Value;
                    WorkflowTask handler;
                    // Skipped tasks are left unchanged and are fetched again on the next run.
                    if (!Handlers.TryGetValue(workflowTaskHandlerID, out handler)) continue;

                    // Invoke the task, capturing returned status from the handler method, and/or an exception
                    string error = null;
                    string errorTrace = null;
                    short status;
                    try
                    {
                        // The int is narrowed to short; for example DefaultTask returns 4, which
                        // becomes Completed.
                        status = (short)handler.Run(task.WorkflowInstanceTaskID);
                    }
                    catch (TargetInvocationException tie)
                    {
                        status = (short)WorkflowInstanceTaskStatusEnum.Error;
                        error = tie.InnerException.Message;
                        errorTrace = tie.InnerException.ToStringComplete();
                    }
                    catch (Exception ex)
                    {
                        // Catches failures outside the handler body, such as a non-int return
                        // value failing the cast in WorkflowTask.Run.
                        status = (short)WorkflowInstanceTaskStatusEnum.Error;
                        error = ex.Message;
                        errorTrace = ex.ToStringComplete();
                    }

                    // The handler's TraceInfo was reset by WorkflowTask.Run, so it holds only this
                    // task's output.
                    if (!string.IsNullOrEmpty(handler.TraceInfo))
                    {
                        sb.AppendLine(string.Format("TASK[{0}]: {1}", task.WorkflowInstanceTaskID, handler.TraceInfo));
                    }

                    if (!string.IsNullOrEmpty(errorTrace))
                    {
                        sb.AppendLine(string.Format("TASK[{0}] ERROR: {1}", task.WorkflowInstanceTaskID, errorTrace));
                    }

                    // nothing more to do unless we have a valid status update
                    if (status <= 0) continue;

                    // Update the state of the task (and the workflow, if required) and handle Database API errors
                    var errorMsg = string.IsNullOrEmpty(error) ? null : string.Format("ERROR: {0}", error);
                    try
                    {
                        // If error flagged we want to raise the exception on the instance
                        if (status == (short)WorkflowInstanceTaskStatusEnum.Error)
                        {
                            string dbError;
                            // Reached both when the handler threw and when it returned 9 itself,
                            // in which case errorMsg is null.
                            if (!db.RaiseException(task.WorkflowInstanceTaskID, UserEmail, errorMsg, out dbError))
                            {
                                dbError = string.Format("Update Workflow Task Status[ WorkflowInstanceTaskID={0}, Status={1}, UserEmail={2} ] ERROR --> {3}", task.WorkflowInstanceTaskID, status, UserEmail, dbError);
                                sb.AppendLine(dbError);

                                //failover error handler to reset the tasks on error.
                                db.UpdateTaskStatusFailover(task.WorkflowInstanceTaskID, dbError, this.UserID);
                            }
                        }
                        else
                        {
                            string dbError;
                            if (!db.UpdateTaskStatus(task.WorkflowInstanceTaskID, status, UserEmail, errorMsg, out dbError))
                            {
                                dbError = string.Format("Update Workflow Task Status[ WorkflowInstanceTaskID={0}, Status={1}, UserEmail={2} ] ERROR --> {3}", task.WorkflowInstanceTaskID, status, UserEmail, dbError);
                                sb.AppendLine(dbError);

                                //failover error handler to reset the tasks on error.
                                db.UpdateTaskStatusFailover(task.WorkflowInstanceTaskID, dbError, this.UserID);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sb.AppendLine(ex.Message);
                        //failover error handler to reset the tasks on error.
                        db.UpdateTaskStatusFailover(task.WorkflowInstanceTaskID, ex.Message, this.UserID);
                    }
                }
            }

            TraceInfo = sb.ToString();
        }

        #endregion

    }
}
