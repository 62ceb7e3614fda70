// Stands in for the enterprise server's record of a process: its status row with the activities, the process flow as it was at the start, its running time and the files not yet fetched.
using System;
using System.Collections.Generic;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// One process of a process flow: the status the history lists (with one status for each
    /// activity), the snapshot of the process flow, the clock of its running time and the files
    /// the client has still to fetch.
    /// </summary>
    public class ProcessRun
    {
        private readonly RunClock clock = new RunClock();

        /// <summary>
        /// Records a process that starts now.
        /// </summary>
        public ProcessRun(ProcessFlowStatus status, ProcessFlowDefinition snapshot, DateTime now)
        {
            Status = status;
            Snapshot = snapshot;
            PendingFiles = new List<FileResource>();
            clock.Start(now);
        }

        /// <summary>
        /// The status of the process.
        /// </summary>
        public ProcessFlowStatus Status { get; private set; }

        /// <summary>
        /// The process flow as it was when the process started.
        /// </summary>
        public ProcessFlowDefinition Snapshot { get; private set; }

        /// <summary>
        /// The files the client has not fetched yet.
        /// </summary>
        public List<FileResource> PendingFiles { get; private set; }

        /// <summary>
        /// The process's running time up to now.
        /// </summary>
        public TimeSpan RunningTime(DateTime now)
        {
            return clock.Elapsed(now);
        }

        /// <summary>
        /// Ends the process and the activities still running with the state.
        /// </summary>
        public void Finish(string state, DateTime now)
        {
            clock.Stop(now);
            Status.State = state;
            Status.Finished = now;
            foreach (ActivityStatus activity in Status.ActivitiesStatus ?? new ActivityStatus[0])
            {
                if (activity.State == ServerState.Running)
                {
                    activity.State = state;
                    activity.Finished = now;
                    activity.ReturnCode = state == ServerState.Succeeded ? 0 : 1;
                }
            }
        }
    }
}
