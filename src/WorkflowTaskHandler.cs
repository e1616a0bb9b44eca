/*
 * Entity for a configured task handler: the type and method that WorkflowTask invokes, plus
 * key/value settings exposed as a cached dictionary.
 */
using System.Collections.Generic;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowTaskHandler
    {
        /// <summary>
        /// Per-instance lock so concurrent readers of Settings build the dictionary only once.
        /// </summary>
        private readonly object _propertyLock = new object();

        #region Persistent Properties

        public long WorkflowTaskHandlerID { get; set; }

        public long WorkflowID { get; set; }

        public string HandlerTypeName { get; set; }

        public string MethodName { get; set; }

        public bool IsCancelled { get; set; }

        public long CreatedByID { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public long UpdatedByID { get; set; }

        public System.DateTime UpdatedDate { get; set; }

        public virtual ICollection<WorkflowTemplateStep> WorkflowTemplateSteps { get; set; }
        public virtual ICollection<WorkflowTaskHandlerSetting> WorkflowTaskHandlerSettings { get; set; }

        #endregion
        #region Property Extenders

        private Dictionary<string, string> _settings;
        /// <summary>
        /// Built from WorkflowTaskHandlerSettings on first access and then cached, so later changes
        /// to that collection are not seen; a duplicate or null SettingKey makes Add throw.
        /// </summary>
        public Dictionary<string, string> Settings
        {
            get
            {
                lock (_propertyLock)
                {
                    if (_settings == null)
                    {
                        _settings = new Dictionary<string, string>();
                        foreach (var setting in WorkflowTaskHandlerSettings)
                        {
                            _settings.Add(setting.SettingKey, setting.SettingValue);
                        }
                    }
                    return _settings;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Collections start empty so a new handler never has null navigation collections.
        /// </summary>
        public WorkflowTaskHandler()
        {
            WorkflowTemplateSteps = new HashSet<WorkflowTemplateStep>();
            WorkflowTaskHandlerSettings = new HashSet<WorkflowTaskHandlerSetting>();
        }

        #endregion

    }
}
