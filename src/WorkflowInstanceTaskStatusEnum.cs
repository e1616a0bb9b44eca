namespace Lannera.Afx.WinService.Workflows
{
    /// <summary>
    /// Values are stored as shorts in WorkflowInstanceTaskStatusID. The processor treats any
    /// handler result of zero or below as "no change", so every real status must stay positive.
    /// </summary>
    public enum WorkflowInstanceTaskStatusEnum : short
    {
        /// <summary>
        /// Task is awaiting comments and an allowable status to be assigned.
        /// </summary>
        Outstanding = 1,
        /// <summary>
        /// Current Workflow task is awaiting closure and Approval
        /// </summary>
        Approved = 2,
        /// <summary>
        /// Current Workflow task is awaiting closure and Rejection
        /// </summary>
        Rejected = 3,
        /// <summary>
        /// Purely to close the workflow task, no comments are necessary
        /// </summary>
        Completed = 4,
        /// <summary>
        /// Opens a new task if there is a previous one and "moves requires correction" task to OPEN state.
        /// The current workflow task is put in a "awaiting correction" state, and cannot be closed until correction is approved
        /// </summary>
        RequestedCorrection = 5,
        /// <summary>
        /// The current workflow task will be terminated with no further action
        /// </summary>
        Cancelled = 6,
        /// <summary>
        /// Cancels the current workflow task and creates a new workflow task for a new user
        /// and sets the status back to OUTSTANDING awaiting comments
        /// </summary>
        ReAssigned = 7,
        /// <summary>
        /// State for the initial insert of a new workflow task record.
        /// No active tasks exist (this is internal Lannera.Afx functionality only)
        /// </summary>
        New = 8,
        /// <summary>
        /// System to record exceptions - only used internally - not for user available
        /// </summary>
        Error = 9,
        /// <summary>
        /// State reserved for manually raised user alerts, to handle circumstances the user can fix or wants to override with direct
        /// instruction (eg. to imposed a state such as OnHold). This may result in alerts being issued to the user or admin users
        /// </summary>
        OnHold = 10,
        /// <summary>
        /// State reserved for automatic system closure of tasks if an expiration date is passed.
        /// </summary>
        Expired = 11
    }
}
