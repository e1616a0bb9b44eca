/*
 * Wraps one configured handler: it creates the handler object by type name and finds its method by
 * name, then invokes that method with a task ID and returns its int result. Reflection exceptions
 * from the invocation are caught by WorkflowTaskProcessor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lannera.Afx.Services;

namespace Lannera.Afx.WinService.Workflows
{
    public class WorkflowTask
    {
        private readonly IWorker _taskInstance;
        private readonly MethodInfo _method;

        #region Constructors

        public WorkflowTask(string typeName, string methodName, long userID, string userName, Dictionary<string, string> settings)
        {
            // Type.GetType returns null when the name cannot be resolved, and the GetMethod call
            // below then throws; the processor records that and skips the handler.
            var type = Type.GetType(typeName);
            _taskInstance = Worker.Create(typeName, userID, userName, settings);
            _method = type.GetMethod(methodName);
        }

        #endregion

        #region Public Properties

        public string TraceInfo
        {
            get { return _taskInstance.TraceInfo; }
        }

        #endregion

        #region Public Methods

        public int Run(long taskID)
        {
            _taskInstance.TraceInfo = string.Empty;
            // The method must return an int, as DefaultTask does, or the unboxing cast throws; an
            // exception inside the method arrives wrapped in TargetInvocationException. TraceInfo
            // is cleared first so it reflects only this call.
            return (int)_method.Invoke(_taskInstance, new object[] { taskID });
        }

        #endregion

    }
}
