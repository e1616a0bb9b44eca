/*
 * Runs the processor job on a fresh database and checks its handling of Automated tasks. Each task
 * whose step has an active handler gets the status the handler method returns; an exception gives
 * Error with "ERROR: " and the message as comments, and a handler's trace appears in the job's
 * trace under its task ID. Approval steps, steps with no handler and steps whose handler is
 * cancelled leave their tasks Outstanding, and a handler type that can't be created is still
 * reported in the trace.
 */
using Lannera.Afx.WinService.Workflows;
using Xunit;

namespace Lannera.Afx.WinService.Tests
{
    public class WorkflowTaskProcessorTests
    {
        private const string Processor = "Lannera.Afx.WinService.Workflows.WorkflowTaskProcessor";
        private const short Automated = (short)WorkflowTemplateStepTypeEnum.Automated;

        [Fact]
        public void Run_GivesEachAutomatedTaskTheStatusItsHandlerReturns()
        {
            using (var db = new WorkflowDb())
            {
                var defaultTask = db.AddTask(db.AddStep(Automated, db.AddHandler("Lannera.Afx.WinService.Workflows.DefaultTask", "Run")));
                var approving = db.AddHandler(typeof(ApprovingHandler).AssemblyQualifiedName, "Approve");
                // The setting belongs to the handler row. ApprovingHandler reads it from Settings
                // and puts it in its trace, which the TraceInfo assertion checks.
                db.AddSetting(approving, "Note", "from settings");
                var approved = db.AddTask(db.AddStep(Automated, approving));
                var failed = db.AddTask(db.AddStep(Automated, db.AddHandler(typeof(FailingHandler).AssemblyQualifiedName, "Fail")));

                var processor = db.Run(Processor);

                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Completed, db.GetTask(defaultTask).StatusID);
                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Approved, db.GetTask(approved).StatusID);
                Assert.Contains(string.Format("TASK[{0}]: Note=from settings", approved), processor.TraceInfo);
                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Error, db.GetTask(failed).StatusID);
                Assert.Equal("ERROR: handler failed", db.GetTask(failed).Comments);
            }
        }

        [Fact]
        public void Run_LeavesTasksThatNoActiveHandlerServes()
        {
            using (var db = new WorkflowDb())
            {
                var handler = db.AddHandler(typeof(ApprovingHandler).AssemblyQualifiedName, "Approve");
                // Same type and method as the active handler, so only the IsCancelled flag
                // separates the two cases.
                var cancelled = db.AddHandler(typeof(ApprovingHandler).AssemblyQualifiedName, "Approve", isCancelled: true);
                var tasks = new[]
                {
                    db.AddTask(db.AddStep((short)WorkflowTemplateStepTypeEnum.Approval, handler)),
                    db.AddTask(db.AddStep(Automated, null)),
                    db.AddTask(db.AddStep(Automated, cancelled)),
                };

                db.Run(Processor);

                foreach (var task in tasks)
                {
                    Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Outstanding, db.GetTask(task).StatusID);
                }
            }
        }

        [Fact]
        public void Run_WithNoTasks_KeepsHandlerCreationErrors()
        {
            using (var db = new WorkflowDb())
            {
                // No type of this name exists. No tasks are added, so the assertions show the
                // creation error is reported even when no task would call the handler.
                var handler = db.AddHandler("Lannera.Afx.WinService.Workflows.NoSuchTask", "Run");
                db.AddHandler("Lannera.Afx.WinService.Workflows.DefaultTask", "Run");

                var processor = db.Run(Processor);

                Assert.Contains(string.Format("Error creating WorkflowTaskHandler ID={0}", handler), processor.TraceInfo);
                Assert.Contains("NoSuchTask", processor.TraceInfo);
            }
        }
    }
}
