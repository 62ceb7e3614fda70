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
    }
}
