// Stands in for the enterprise server's job service: jobs submitted, recorded with their dataflow, run from running to succeeded, paused, resumed, cancelled and removed, and the job history with filter, sort, paging and totals.
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The job runner and job history of the in-process server. A job runs for the server's run
    /// duration (paused time left out) and then succeeds, with a report for each report of its
    /// dataflow.
    /// </summary>
    public class InProcessJobService : IJobService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessJobService));

        private readonly ServerState state;

        private readonly HistoryQuery history = new HistoryQuery(null, new Dictionary<string, Func<object, object>>
        {
            { "recordsProcessed", row => { JobResult job = (JobResult)row; return job.recordsSucceeded + job.recordsFailed + job.recordsMalformed; } }
        });

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessJobService(ServerState state)
        {
            this.state = state;
        }

        public JobSubmitInfo SubmitJob(DataflowDefinition dataflow)
        {
            if (dataflow == null)
            {
                throw new ArgumentNullException("dataflow");
            }
            lock (state.SyncRoot)
            {
                DateTime now = DateTime.Now;
                int number = state.NextRunNumber();
                DataflowDefinition snapshot = FlowXml.Copy(dataflow);
                JobResult result = new JobResult
                {
                    id = number.ToString(),
                    num = number,
                    name = dataflow.ID,
                    user = state.UserName,
                    status = ServerState.Running,
                    started = now,
                    comment = string.Empty,
                    reports = new ReportDescriptor[0],
                    resourceBundles = new ResourceBundleDescriptor[0]
                };
                state.Jobs.Add(new JobRun(result, snapshot, now));

                List<string> lines = new List<string>
                {
                    string.Format("Job {0} of dataflow {1} started by {2} at {3:yyyy-MM-dd HH:mm:ss}", result.id, result.name, result.user, now)
                };
                lines.AddRange((snapshot.stages ?? new StageDefinitionCollection()).Where(stage => stage != null)
                    .Select(stage => string.Format("Stage {0} ({1})", stage.label ?? stage.id, stage.stageName)));
                FileResource runLog = state.WriteRunLog("Jobs", result.id, lines);

                log.InfoFormat("Job {0} of {1} submitted", result.id, result.name);
                return new JobSubmitInfo
                {
                    JobId = result.id,
                    FileResources = runLog == null ? new FileResource[0] : new[] { runLog }
                };
            }
        }

        public DataflowDefinition GetJobSnapshot(string jobId)
        {
            lock (state.SyncRoot)
            {
                JobRun job = state.Jobs.FirstOrDefault(run => run.Result.id == jobId);
                return job == null ? null : FlowXml.Copy(job.Snapshot);
            }
        }

        public JobResultCollection listJobs(WebServiceQuery query)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                return Copy(history.Select(state.Jobs.Select(job => job.Result), query));
            }
        }

        public JobResultCollection getJobsByPage(WebServiceQuery query, long start, long count)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                return Copy(history.Page(state.Jobs.Select(job => job.Result), query, start, count));
            }
        }

        public long getTotal(WebServiceQuery query)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                return history.Select(state.Jobs.Select(job => job.Result), query).Count;
            }
        }

        public void PauseJob(string jobId, string flowName)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                JobRun job = Find(jobId);
                if (job.Result.status != ServerState.Running)
                {
                    throw new InvalidOperationException(string.Format("Job {0} of {1} is {2}, not running.", jobId, flowName, job.Result.status));
                }
                job.Pause(DateTime.Now);
            }
        }

        public void ResumeJob(string jobId, string flowName)
        {
            lock (state.SyncRoot)
            {
                JobRun job = Find(jobId);
                if (job.Result.status != ServerState.Paused)
                {
                    throw new InvalidOperationException(string.Format("Job {0} of {1} is {2}, not paused.", jobId, flowName, job.Result.status));
                }
                job.Resume(DateTime.Now);
            }
        }

        public void CancelJob(string jobId, string flowName)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                JobRun job = Find(jobId);
                if (job.Result.status != ServerState.Running && job.Result.status != ServerState.Paused)
                {
                    throw new InvalidOperationException(string.Format("Job {0} of {1} is {2} and can't be cancelled.", jobId, flowName, job.Result.status));
                }
                job.Finish(ServerState.Cancelled, DateTime.Now);
            }
        }

        public void RemoveJob(string jobId)
        {
            lock (state.SyncRoot)
            {
                JobRun job = Find(jobId);
                state.Jobs.Remove(job);
                foreach (ReportDescriptor report in job.Result.reports ?? new ReportDescriptor[0])
                {
                    state.Reports.Remove(report.id);
                }
            }
        }

        public long GetMaximumMalformedRecords()
        {
            return state.Data.maximumMalformedRecords;
        }

        /// <summary>
        /// The notification filled with the latest job, or with a job of the signed-in user
        /// starting now when there is none yet.
        /// </summary>
        public Notification PreviewNotification(NotificationDefinition notification)
        {
            lock (state.SyncRoot)
            {
                state.Advance();
                JobRun latest = state.Jobs.LastOrDefault();
                JobResult job = latest != null ? latest.Result
                    : new JobResult { id = string.Empty, name = string.Empty, user = state.UserName, status = ServerState.Running, started = DateTime.Now };
                return NotificationPreview.Write(notification, NotificationPreview.Fields(job));
            }
        }

        private JobRun Find(string jobId)
        {
            JobRun job = state.Jobs.FirstOrDefault(run => run.Result.id == jobId);
            if (job == null)
            {
                throw new InvalidOperationException(string.Format("The server has no job {0}.", jobId));
            }
            return job;
        }

        private static JobResultCollection Copy(IEnumerable<JobResult> results)
        {
            JobResultCollection copies = new JobResultCollection();
            copies.AddRange(results.Select(FlowXml.CopyOf));
            return copies;
        }
    }
}
