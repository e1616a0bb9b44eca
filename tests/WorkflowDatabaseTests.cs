/*
 * Checks that WorkflowDatabase refuses to complete a task that is already Approved and names the
 * task in its error. It then checks that UpdateTaskStatusFailover puts the task back to
 * Outstanding, with that error as comments and 42 as its updater.
 */
using Lannera.Afx.WinService.Workflows;
using Xunit;

namespace Lannera.Afx.WinService.Tests
{
    public class WorkflowDatabaseTests
    {
        [Fact]
        public void UpdateTaskStatus_OnATaskNoLongerOutstanding_FailsAndFailoverResetsIt()
        {
            using (var db = new WorkflowDb())
            {
                var task = db.AddTask(db.AddStep((short)WorkflowTemplateStepTypeEnum.Approval, null), (short)WorkflowInstanceTaskStatusEnum.Approved);

                using (var database = new WorkflowDatabase(db.ConnectionString))
                {
                    string error;
                    Assert.False(database.UpdateTaskStatus(task, (short)WorkflowInstanceTaskStatusEnum.Completed, "service@localhost", null, out error));
                    Assert.Contains(task.ToString(), error);

                    database.UpdateTaskStatusFailover(task, error, 42);
                    Assert.Equal(((short)WorkflowInstanceTaskStatusEnum.Outstanding, error, 42L), db.GetTask(task));
                }
            }
        }
    }
}
