using System;
using log4net;

namespace Elvizo.ESD.Common.Applications.FileProcessor.ExceptionListener
{
    /// <summary>
    /// Writes a one-line comment about each failure under the job's ID, without the stack trace,
    /// so the log reads as a list of what went wrong for which job.
    /// </summary>
    public class LogJobCommentExceptionListener : IExceptionListener
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogJobCommentExceptionListener));

        public void OnException(string jobId, Exception exception)
        {
            log.Warn(string.Format("Job {0}: a result file could not be fetched: {1}", jobId, exception.Message));
        }
    }
}
