using System;
using System.Collections.Generic;

namespace Lannera.Afx.Services
{
    /// <summary>
    /// Base of the service's jobs and task handlers: the user the work is done as, the settings it
    /// reads, and the trace it reports.
    /// </summary>
    public abstract class Worker : IWorker
    {

        #region Public Properties

        public string TraceInfo { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        public long UserID { get; set; }

        public string UserEmail { get; set; }

        #endregion

        #region Protected Properties

        protected object PropertyLock { get; } = new object();

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the worker of the named type. A name that doesn't resolve throws a
        /// TypeLoadException that names it.
        /// </summary>
        public static Worker Create(string typeName, long userID, string userName, Dictionary<string, string> settings)
        {
            var worker = (Worker)Activator.CreateInstance(Type.GetType(typeName, true));
            worker.UserID = userID;
            worker.UserEmail = userName;
            worker.Settings = settings;
            return worker;
        }

        #endregion

    }
}
