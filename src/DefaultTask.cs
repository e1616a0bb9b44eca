using Lannera.Afx.Services;

namespace Lannera.Afx.WinService.Workflows
{
    /// <summary>
    /// Handler type that can be named in configuration; it has no effect and always reports the
    /// task Completed.
    /// </summary>
    public sealed class DefaultTask : Worker
    {

        #region Public Methods

        /// <summary>
        /// Returns the status as int, as WorkflowTask.Run unboxes it.
        /// </summary>
        public int Run(long taskID)
        {
            return (int)WorkflowInstanceTaskStatusEnum.Completed;
        }

        #endregion

    }
}
