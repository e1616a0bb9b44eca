/*
 * Reads the connection string, user ID, user email and interval from the app settings and creates
 * the two workflow jobs by type name through Worker.Create, giving both the same settings
 * dictionary. It then loops forever: each pass runs the jobs in turn, prints a job's trace when it
 * is not empty or its exception when it throws, and then sleeps for the interval.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using Lannera.Afx.ComponentModel;
using Lannera.Afx.Services;

namespace Lannera.Afx.WinService
{
    /// <summary>
    /// The service host: runs the workflow jobs in turn every interval until stopped.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var appSettings = ConfigurationManager.AppSettings;
            var settings = new Dictionary<string, string> { { "ConnectionString", appSettings["ConnectionString"] } };
            // long.Parse and double.Parse throw on a missing or malformed setting, so the host
            // stops here before any job runs.
            var userID = long.Parse(appSettings["UserID"]);
            var interval = TimeSpan.FromSeconds(double.Parse(appSettings["IntervalSeconds"]));
            var workers = new[] { "Lannera.Afx.WinService.Workflows.WorkflowTaskProcessor", "Lannera.Afx.WinService.Workflows.WorkflowTaskExpirator" }
                .Select(typeName => Worker.Create(typeName, userID, appSettings["UserEmail"], settings))
                .ToList();

            for (;;)
            {
                foreach (var worker in workers)
                {
                    // The catch keeps one failing job from stopping the other job or the loop. The
                    // same job instance runs again on the next pass.
                    try
                    {
                        ((IExecutable)worker).Run();
                        if (!string.IsNullOrEmpty(worker.TraceInfo))
                        {
                            Console.WriteLine("{0}: {1}", worker.GetType().Name, worker.TraceInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("{0}: {1}", worker.GetType().Name, ex.ToStringComplete());
                    }
                }
                Thread.Sleep(interval);
            }
        }
    }
}
