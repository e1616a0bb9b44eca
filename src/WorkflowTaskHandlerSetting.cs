/*
 * Entity for one key/value setting of a WorkflowTaskHandler, read into its Settings dictionary.
 */
namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowTaskHandlerSetting
    {

        #region Persistent Properties

        public int WorkflowTaskHandlerSettingID { get; set; }

        public long WorkflowTaskHandlerID { get; set; }

        /// <summary>
        /// Must be unique and non-null within one handler, or building WorkflowTaskHandler.Settings
        /// throws.
        /// </summary>
        public string SettingKey { get; set; }

        public string SettingValue { get; set; }

        #endregion

        #region Persistent Navigation Properties

        public virtual WorkflowTaskHandler WorkflowTaskHandler { get; set; }

        #endregion

    }
}
