using System;
using log4net;
using log4net.Core;

namespace Elvizo.ESD.Core.ExtensionMethods
{
    /// <summary>
    /// Logging at log4net levels that <see cref="ILog"/> has no method for.
    /// </summary>
    public static class LogExtensions
    {
        /// <summary>
        /// Logs the message and exception at TRACE level (below DEBUG).
        /// </summary>
        public static void Trace(this ILog log, object message, Exception exception)
        {
            log.Logger.Log(typeof(LogExtensions), Level.Trace, message, exception);
        }
    }
}
