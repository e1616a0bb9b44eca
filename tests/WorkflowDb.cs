/*
 * Gives each test its own SQLite file in the temp folder, built by running the Workflow.sql script
 * found beside the test binaries. Its helpers insert handlers, settings, steps and tasks and
 * return their new IDs, read a task back, and run a job by type name through Worker.Create as the
 * service host does. Every helper opens and closes its own connection, so nothing stays open
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Lannera.Afx.Services;
using Lannera.Afx.WinService.Workflows;

namespace Lannera.Afx.WinService.Tests
{
    /// <summary>
    /// A fresh database file made from the schema that ships with the program, and the jobs
    /// created on it as the program creates them.
    /// </summary>
    public sealed class WorkflowDb : IDisposable
    {
        /// <summary>
        /// A new GUID name per instance keeps tests that run at the same time from sharing a file.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public WorkflowDb()
        {
            // The schema script goes through the same Execute as the inserts; its returned row ID
            // is ignored.
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Workflow.sql")));
        }

        public string ConnectionString
        {
            // An Entity Framework connection string naming the model's three resources and the
            // System.Data.SQLite provider. SQLiteConfiguration maps that provider name to
            // SQLiteProcedureServices, so the stored procedure calls run against this file.
            get { return "metadata=res://*/Workflow.csdl|res://*/Workflow.ssdl|res://*/Workflow.msl;provider=System.Data.SQLite;provider connection string='data source=" + _path + "'"; }
        }

        public Worker Run(string jobTypeName)
        {
            var settings = new Dictionary<string, string> { { "ConnectionString", ConnectionString } };
            // Passes user ID 7 and a fixed email, and a settings dictionary holding only
            // ConnectionString, the same shape Program builds.
            var job = Worker.Create(jobTypeName, 7, "service@localhost", settings);
            ((IExecutable)job).Run();
            return job;
        }

        public long AddHandler(string typeName, string methodName, bool isCancelled = false)
        {
            return Execute("INSERT INTO WorkflowTaskHandler (WorkflowID, HandlerTypeName, MethodName, IsCancelled, CreatedByID, UpdatedByID) VALUES (1, @p0, @p1, @p2, 1, 1)",
                typeName, methodName, isCancelled);
        }

        public void AddSetting(long handlerID, string key, string value)
        {
            Execute("INSERT INTO WorkflowTaskHandlerSetting (WorkflowTaskHandlerID, SettingKey, SettingValue) VALUES (@p0, @p1, @p2)", handlerID, key, value);
        }

        public long AddStep(short stepTypeID, long? handlerID, bool canAutoExpire = false)
        {
            return Execute("INSERT INTO WorkflowTemplateStep (WorkflowTemplateID, WorkflowTemplateStepTypeID, WorkflowTaskHandlerID, CanAutoExpire) VALUES (1, @p0, @p1, @p2)",
                stepTypeID, handlerID, canAutoExpire);
        }

        /// <summary>
        /// With the defaults a task is Outstanding with a NULL DateDue, which is the case the
        /// expirator has to leave alone.
        /// </summary>
        public long AddTask(long stepID, short statusID = (short)WorkflowInstanceTaskStatusEnum.Outstanding, DateTime? dateDue = null)
        {
            return Execute("INSERT INTO WorkflowInstanceTask (WorkflowInstanceID, WorkflowInstanceTaskStatusID, WorkflowTemplateStepID, DateDue, AssignedToID, CreatedByID, UpdatedByID) VALUES (1, @p0, @p1, @p2, 1, 1, 1)",
                statusID, stepID, dateDue);
        }

        public (short StatusID, string Comments, long UpdatedByID) GetTask(long taskID)
        {
            using (var connection = Open())
            using (var command = new SQLiteCommand("SELECT WorkflowInstanceTaskStatusID, Comments, UpdatedByID FROM WorkflowInstanceTask WHERE WorkflowInstanceTaskID = @p0", connection))
            {
                command.Parameters.AddWithValue("@p0", taskID);
                using (var reader = command.ExecuteReader())
                {
                    // The return value is not checked, so an unknown task ID makes the reads on
                    // the next line throw instead of giving a default tuple.
                    reader.Read();
                    return (reader.GetInt16(0), reader.IsDBNull(1) ? null : reader.GetString(1), reader.GetInt64(2));
                }
            }
        }

        public void Dispose()
        {
            // Pooled connections keep the file open, and File.Delete would fail on an open file,
            // so the pools are cleared first.
            SQLiteConnection.ClearAllPools();
            File.Delete(_path);
        }

        private long Execute(string sql, params object[] values)
        {
            using (var connection = Open())
            using (var command = new SQLiteCommand(sql, connection))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    // Parameters are named by position, @p0, @p1 and so on, to match the SQL. A
                    // null goes in as DBNull so the column gets SQL NULL.
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                command.ExecuteNonQuery();
                // Each call uses a new connection, so this is the ID of the row this command
                // inserted, or 0 if it inserted none.
                return connection.LastInsertRowId;
            }
        }

        private SQLiteConnection Open()
        {
            var connection = new SQLiteConnection("data source=" + _path);
            connection.Open();
            return connection;
        }
    }
}
