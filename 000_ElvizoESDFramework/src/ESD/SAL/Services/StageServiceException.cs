using System;
using System.Runtime.Serialization;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// A stage or server service call that failed (e.g. a remote server that does not answer).
    /// </summary>
    [Serializable]
    public class StageServiceException : Exception
    {
        /// <summary>
        /// Creates the exception with the message.
        /// </summary>
        public StageServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with the message and its cause.
        /// </summary>
        public StageServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Creates the exception from serialized data.
        /// </summary>
        protected StageServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
