using Lannera.Afx.Services;

namespace Lannera.Afx.WinService.Workflows
{
    /// <summary>
    /// Handler type that can be named in configuration; it has no effect and always reports true.
    /// </summary>
    public sealed class DefaultTask : Worker
    {

        #region Public Methods

        /// <summary>
        /// The return type is bool, while WorkflowTask.Run casts the invoked result to int, so this
        /// method cannot be used as a configured handler method.
        /// </summary>
        public bool Run(long taskID)
        {
            return true;
        }

        #endregion

    }
}
