using System;
using System.Runtime.Serialization;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// A dataflow service call the server refused (e.g. a flow checked out by someone else, or an import over an existing flow).
    /// </summary>
    [Serializable]
    public class DataflowServiceException : Exception
    {
        /// <summary>
        /// Creates the exception with the message.
        /// </summary>
        public DataflowServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with the message and its cause.
        /// </summary>
        public DataflowServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
