/*
 * Entity for one step of a workflow template; its type, handler link and auto-expire flag decide
 * which task rows WorkflowDatabase returns and which handler the processor runs.
 */
using System.Collections.Generic;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowTemplateStep
    {

        #region Persistent Properties

        public long WorkflowTemplateStepID { get; set; }

        public long WorkflowTemplateID { get; set; }

        /// <summary>
        /// Compared with WorkflowTemplateStepTypeEnum.Automated (4) in GetTasks.
        /// </summary>
        public short WorkflowTemplateStepTypeID { get; set; }

        public double Branch { get; set; }

        public double Step { get; set; }

        public double StepParent { get; set; }

        public double StepNext { get; set; }

        public string StepNextPossibles { get; set; }

        public string StepTitle { get; set; }

        public string StepDescription { get; set; }

        public int StepDurationWarning { get; set; }

        public int StepDurationOvertime { get; set; }

        public string StepApplicationRoles { get; set; }

        public string StepReassignRoles { get; set; }

        public bool IsDefaultStep { get; set; }

        /// <summary>
        /// Null means the step has no handler, and the processor skips its tasks.
        /// </summary>
        public long? WorkflowTaskHandlerID { get; set; }

        public string IsRequiredXml { get; set; }

        public string IsRequiredScript { get; set; }

        /// <summary>
        /// GetExpiredTasks only returns tasks whose step has this set.
        /// </summary>
        public bool CanAutoExpire { get; set; }

        public bool IsEmailRequired { get; set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Starts with an empty task collection, so a new step never has a null collection.
        /// </summary>
        public WorkflowTemplateStep()
        {
            WorkflowInstanceTasks = new HashSet<WorkflowInstanceTask>();
        }

        #endregion

        #region Persistent Navigation Properties

        public virtual ICollection<WorkflowInstanceTask> WorkflowInstanceTasks { get; set; }

        public virtual WorkflowTaskHandler WorkflowTaskHandler { get; set; }

        #endregion

    }
}
