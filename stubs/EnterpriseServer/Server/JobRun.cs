// Stands in for the enterprise server's record of a job: its history row, the dataflow as it was at the start, and its running time.
using System;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// One job: the row the history lists, the snapshot of the dataflow (its stages) and the
    /// clock of its running time.
    /// </summary>
    public class JobRun
    {
        private readonly RunClock clock = new RunClock();

        /// <summary>
        /// Records a job that starts now.
        /// </summary>
        public JobRun(JobResult result, DataflowDefinition snapshot, DateTime now)
        {
            Result = result;
            Snapshot = snapshot;
            clock.Start(now);
        }

        /// <summary>
        /// The row of the job.
        /// </summary>
        public JobResult Result { get; private set; }

        /// <summary>
        /// The dataflow as it was when the job started.
        /// </summary>
        public DataflowDefinition Snapshot { get; private set; }

        /// <summary>
        /// The job's running time up to now.
        /// </summary>
        public TimeSpan RunningTime(DateTime now)
        {
            return clock.Elapsed(now);
        }

        /// <summary>
        /// Pauses a running job.
        /// </summary>
        public void Pause(DateTime now)
        {
            clock.Stop(now);
            Result.status = ServerState.Paused;
        }

        /// <summary>
        /// Resumes a paused job.
        /// </summary>
        public void Resume(DateTime now)
        {
            clock.Start(now);
            Result.status = ServerState.Running;
        }

        /// <summary>
        /// Ends the job with the status.
        /// </summary>
        public void Finish(string status, DateTime now)
        {
            clock.Stop(now);
            Result.status = status;
            Result.finished = now;
        }
    }
}
