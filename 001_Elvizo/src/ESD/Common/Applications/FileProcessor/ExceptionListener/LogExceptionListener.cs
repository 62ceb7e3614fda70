using System;
using log4net;

namespace Elvizo.ESD.Common.Applications.FileProcessor.ExceptionListener
{
    /// <summary>
    /// Writes each failure, with its stack trace, to the program's log.
    /// </summary>
    public class LogExceptionListener : IExceptionListener
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogExceptionListener));

        public void OnException(string jobId, Exception exception)
        {
            log.Error(string.Format("Error fetching the files of '{0}'", jobId), exception);
        }
    }
}
