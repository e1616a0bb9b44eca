using System;
using Lannera.Afx.Services;
using Lannera.Afx.WinService.Workflows;

namespace Lannera.Afx.WinService.Tests
{
    /// <summary>
    /// Approves each task, and reports the Note setting of its handler row.
    /// </summary>
    public class ApprovingHandler : Worker
    {
        public int Approve(long taskID)
        {
            TraceInfo = "Note=" + Settings["Note"];
            return (int)WorkflowInstanceTaskStatusEnum.Approved;
        }
    }

    public class FailingHandler : Worker
    {
        public int Fail(long taskID)
        {
            throw new InvalidOperationException("handler failed");
        }
    }
}
