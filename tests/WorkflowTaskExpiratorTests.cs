/*
 * Runs the expirator job on a fresh database and checks which tasks it expires. An Outstanding
 * task of an auto-expiring step whose due date has passed becomes Expired with the comment "Task
 * expired". A task not yet due, one with no due date, one whose step can't auto-expire and one
 * already Approved keep their status.
 */
using System;
using Lannera.Afx.WinService.Workflows;
using Xunit;

namespace Lannera.Afx.WinService.Tests
{
    public class WorkflowTaskExpiratorTests
    {
        private const string Expirator = "Lannera.Afx.WinService.Workflows.WorkflowTaskExpirator";
        private const short Approval = (short)WorkflowTemplateStepTypeEnum.Approval;

        [Fact]
        public void Run_ExpiresOverdueOutstandingTasksOfAutoExpiringSteps()
        {
            using (var db = new WorkflowDb())
            {
                var task = db.AddTask(db.AddStep(Approval, null, canAutoExpire: true), dateDue: DateTime.Now.AddMinutes(-1));

                db.Run(Expirator);

                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Expired, db.GetTask(task).StatusID);
                Assert.Equal("Task expired", db.GetTask(task).Comments);
            }
        }

        [Fact]
        public void Run_LeavesTasksThatAreNotDueOrCannotExpire()
        {
            using (var db = new WorkflowDb())
            {
                var expiring = db.AddStep(Approval, null, canAutoExpire: true);
                // Due dates sit one minute either side of now, so each case turns on its due date
                // rather than on the milliseconds that setup takes.
                var overdue = DateTime.Now.AddMinutes(-1);
                var notYetDue = db.AddTask(expiring, dateDue: DateTime.Now.AddMinutes(1));
                // No due date is given, so DateDue is stored as NULL.
                var noDueDate = db.AddTask(expiring);
                // Overdue, but its step was added without canAutoExpire.
                var cannotExpire = db.AddTask(db.AddStep(Approval, null), dateDue: overdue);
                var approved = db.AddTask(expiring, (short)WorkflowInstanceTaskStatusEnum.Approved, overdue);

                db.Run(Expirator);

                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Outstanding, db.GetTask(notYetDue).StatusID);
                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Outstanding, db.GetTask(noDueDate).StatusID);
                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Outstanding, db.GetTask(cannotExpire).StatusID);
                Assert.Equal((short)WorkflowInstanceTaskStatusEnum.Approved, db.GetTask(approved).StatusID);
            }
        }
    }
}
