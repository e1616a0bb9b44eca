/*
 * Entity for one task of a workflow instance, as mapped by WorkflowContext; WorkflowDatabase
 * filters these rows by status, due date and template step.
 */
using System;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowInstanceTask
    {

        #region Persistent Properties

        public long WorkflowInstanceTaskID { get; set; }

        public long WorkflowInstanceID { get; set; }

        /// <summary>
        /// Holds WorkflowInstanceTaskStatusEnum values; GetTasks and GetExpiredTasks select only
        /// Outstanding (1).
        /// </summary>
        public short WorkflowInstanceTaskStatusID { get; set; }

        public short? WorkflowInstanceTaskStateID { get; set; }

        public long WorkflowTemplateStepID { get; set; }

        public DateTime? DateWarning { get; set; }

        /// <summary>
        /// Null means the task never counts as expired in GetExpiredTasks.
        /// </summary>
        public DateTime? DateDue { get; set; }

        public DateTime? DateCompleted { get; set; }

        public long AssignedToID { get; set; }

        public long? CompletedByID { get; set; }

        public string Description { get; set; }

        public string Comments { get; set; }

        public long CreatedByID { get; set; }

        public DateTime CreatedDate { get; set; }

        public long UpdatedByID { get; set; }

        public DateTime UpdatedDate { get; set; }

        public long? DelegatedFromID { get; set; }

        public long? EscalatedFromID { get; set; }

        #endregion

        #region Persistent Navigation Properties

        /// <summary>
        /// Loaded through Include in both task queries, since the processor and the filters need
        /// the step's handler and flags.
        /// </summary>
        public virtual WorkflowTemplateStep WorkflowTemplateStep { get; set; }

        #endregion

    }
}
