/*
 * Entity Framework 6 database-first context for the workflow tables, exposing four entity sets and
 * wrappers for three stored procedures. Each wrapper turns its arguments into ObjectParameter
 * objects and runs the procedure through the underlying ObjectContext. A null argument becomes a
 * typed parameter with no value, so the procedure receives a database null of the right type.
 * WorkflowDatabase calls these wrappers and, where an errorMessage parameter is passed, reads its
 * Value after the call to decide whether the procedure succeeded.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowContext : DbContext
    {
        /// <summary>
        /// The string must let Entity Framework find the mapping model, as an entity connection
        /// string with metadata does; with a plain database connection string EF would try to build
        /// the model from code and OnModelCreating would throw.
        /// </summary>
        public WorkflowContext(string connectionString) : base(connectionString) { }
        /// <summary>
        /// Reads the connection string named WorkflowContext from the application configuration.
        /// </summary>
        public WorkflowContext() : base("name=WorkflowContext") { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops the context from building a model by convention, which would not
            // match the database-first mapping.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<WorkflowInstanceTask> WorkflowInstanceTasks { get; set; }
        public virtual DbSet<WorkflowTaskHandler> WorkflowTaskHandlers { get; set; }
        public virtual DbSet<WorkflowTemplateStep> WorkflowTemplateSteps { get; set; }
        public virtual DbSet<WorkflowTaskHandlerSetting> WorkflowTaskHandlerSettings { get; set; }

        /// <summary>
        /// errorMessage is passed through unchanged so the caller can read its Value once the
        /// procedure has run; the returned int is what ExecuteFunction reports as rows affected.
        /// </summary>
        public virtual int Pr_WorkflowInstanceTaskAction(Nullable<long> workflowInstanceTaskID, Nullable<short> workflowInstanceTaskStatusID, string completedByUserName, Nullable<short> requestCorrectionWorkflowTemplateStepID, string comments, ObjectParameter errorMessage)
        {
            // ObjectParameter cannot infer a type from a null value, so a null ID gets a parameter
            // declared as long with no value, which reaches the procedure as a database null.
            var workflowInstanceTaskIDParameter = workflowInstanceTaskID.HasValue ?
                new ObjectParameter("WorkflowInstanceTaskID", workflowInstanceTaskID) :
                new ObjectParameter("WorkflowInstanceTaskID", typeof(long));

            var workflowInstanceTaskStatusIDParameter = workflowInstanceTaskStatusID.HasValue ?
                new ObjectParameter("WorkflowInstanceTaskStatusID", workflowInstanceTaskStatusID) :
                new ObjectParameter("WorkflowInstanceTaskStatusID", typeof(short));

            var completedByUserNameParameter = completedByUserName != null ?
                new ObjectParameter("CompletedByUserName", completedByUserName) :
                new ObjectParameter("CompletedByUserName", typeof(string));

            var requestCorrectionWorkflowTemplateStepIDParameter = requestCorrectionWorkflowTemplateStepID.HasValue ?
                new ObjectParameter("RequestCorrectionWorkflowTemplateStepID", requestCorrectionWorkflowTemplateStepID) :
                new ObjectParameter("RequestCorrectionWorkflowTemplateStepID", typeof(short));

            var commentsParameter = comments != null ?
                new ObjectParameter("Comments", comments) :
                new ObjectParameter("Comments", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Pr_WorkflowInstanceTaskAction", workflowInstanceTaskIDParameter, workflowInstanceTaskStatusIDParameter, completedByUserNameParameter, requestCorrectionWorkflowTemplateStepIDParameter, commentsParameter, errorMessage);
        }

        /// <summary>
        /// Here the error text is an input, not an output, and there is no output parameter;
        /// WorkflowDatabase ignores the returned count.
        /// </summary>
        public virtual int Pr_WorkflowInstanceTaskActionFailover(Nullable<long> workflowInstanceTaskID, string errorMessage, Nullable<long> updatedByID)
        {
            var workflowInstanceTaskIDParameter = workflowInstanceTaskID.HasValue ?
                new ObjectParameter("WorkflowInstanceTaskID", workflowInstanceTaskID) :
                new ObjectParameter("WorkflowInstanceTaskID", typeof(long));

            var errorMessageParameter = errorMessage != null ?
                new ObjectParameter("ErrorMessage", errorMessage) :
                new ObjectParameter("ErrorMessage", typeof(string));

            var updatedByIDParameter = updatedByID.HasValue ?
                new ObjectParameter("UpdatedByID", updatedByID) :
                new ObjectParameter("UpdatedByID", typeof(long));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Pr_WorkflowInstanceTaskActionFailover", workflowInstanceTaskIDParameter, errorMessageParameter, updatedByIDParameter);
        }

        /// <summary>
        /// Follows the same pattern as Pr_WorkflowInstanceTaskAction without the status and
        /// correction-step arguments; the outcome is read from errorMessage.
        /// </summary>
        public virtual int Pr_WorkflowInstanceRaiseException(Nullable<long> workflowInstanceTaskID, string completedByUserName, string comments, ObjectParameter errorMessage)
        {
            var workflowInstanceTaskIDParameter = workflowInstanceTaskID.HasValue ?
                new ObjectParameter("WorkflowInstanceTaskID", workflowInstanceTaskID) :
                new ObjectParameter("WorkflowInstanceTaskID", typeof(long));

            var completedByUserNameParameter = completedByUserName != null ?
                new ObjectParameter("CompletedByUserName", completedByUserName) :
                new ObjectParameter("CompletedByUserName", typeof(string));

            var commentsParameter = comments != null ?
                new ObjectParameter("Comments", comments) :
                new ObjectParameter("Comments", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("Pr_WorkflowInstanceRaiseException", workflowInstanceTaskIDParameter, completedByUserNameParameter, commentsParameter, errorMessage);
        }
    }
}
