using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's job runner and job history.
    /// </summary>
    public interface IJobService
    {
        /// <summary>
        /// Starts a job of the dataflow.
        /// </summary>
        JobSubmitInfo SubmitJob(DataflowDefinition dataflow);

        /// <summary>
        /// The dataflow as it was when the job started.
        /// </summary>
        DataflowDefinition GetJobSnapshot(string jobId);

        /// <summary>
        /// The jobs the query selects.
        /// </summary>
        JobResultCollection listJobs(WebServiceQuery query);

        /// <summary>
        /// One page of the jobs the query selects.
        /// </summary>
        JobResultCollection getJobsByPage(WebServiceQuery query, long start, long count);

        /// <summary>
        /// How many jobs the query selects.
        /// </summary>
        long getTotal(WebServiceQuery query);

        /// <summary>
        /// Pauses the running job.
        /// </summary>
        void PauseJob(string jobId, string flowName);

        /// <summary>
        /// Resumes the paused job.
        /// </summary>
        void ResumeJob(string jobId, string flowName);

        /// <summary>
        /// Cancels the job.
        /// </summary>
        void CancelJob(string jobId, string flowName);

        /// <summary>
        /// Removes the job from the history.
        /// </summary>
        void RemoveJob(string jobId);

        /// <summary>
        /// The system-wide number of malformed records after which a job stops.
        /// </summary>
        long GetMaximumMalformedRecords();

        /// <summary>
        /// The notification as a job would send it.
        /// </summary>
        Notification PreviewNotification(NotificationDefinition notification);
    }
}
