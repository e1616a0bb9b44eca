namespace Lannera.Afx.WinService.Workflows
{
    /// <summary>
    /// Values are stored as shorts in WorkflowTemplateStepTypeID. Only Automated steps are picked
    /// up by the task processor.
    /// </summary>
    public enum WorkflowTemplateStepTypeEnum : short
    {
        /// <summary>
        /// Template step configured for approval (Confirm or Reject with comments)
        /// </summary>
        Approval = 1,
        /// <summary>
        /// Template step configured for data capture (through configured form)
        /// </summary>
        DataCapture = 2,
        /// <summary>
        /// Template step configured for assigning parallel tasks
        /// </summary>
        ParallelTasks = 3,
        /// <summary>
        /// Template step configured for automated task
        /// </summary>
        Automated = 4,

    }
}
