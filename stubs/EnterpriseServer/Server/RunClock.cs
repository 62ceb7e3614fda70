// Stands in for the enterprise server's execution engine timing: how long a job or process has been running, pauses left out.
using System;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// Counts the running time of a run: it runs from the start, stops while the run is paused
    /// and goes on when it is resumed.
    /// </summary>
    public class RunClock
    {
        private TimeSpan before = TimeSpan.Zero;

        private DateTime? since;

        /// <summary>
        /// Starts counting.
        /// </summary>
        public void Start(DateTime now)
        {
            if (since == null)
            {
                since = now;
            }
        }

        /// <summary>
        /// Stops counting and keeps the time counted.
        /// </summary>
        public void Stop(DateTime now)
        {
            if (since != null)
            {
                before += now - since.Value;
                since = null;
            }
        }

        /// <summary>
        /// The running time up to now.
        /// </summary>
        public TimeSpan Elapsed(DateTime now)
        {
            return before + (since == null ? TimeSpan.Zero : now - since.Value);
        }
    }
}
