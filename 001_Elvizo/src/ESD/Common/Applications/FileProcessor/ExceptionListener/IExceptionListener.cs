using System;

namespace Elvizo.ESD.Common.Applications.FileProcessor.ExceptionListener
{
    /// <summary>
    /// Told about each failure while the files of a job or process are fetched; fetching goes on
    /// with the next file.
    /// </summary>
    public interface IExceptionListener
    {
        /// <summary>
        /// Called when a file of the given job or process could not be fetched.
        /// </summary>
        void OnException(string jobId, Exception exception);
    }
}
