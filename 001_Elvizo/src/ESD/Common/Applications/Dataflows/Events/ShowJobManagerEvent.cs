/*
 * Optionally carries a job id as an int. With the parameterless constructor JobID stays 0, and it
 * cannot change afterward.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class ShowJobManagerEvent : AbstractEvent
    {
        private int jobId;

        public ShowJobManagerEvent() { }

        public ShowJobManagerEvent(int id)
        {
            jobId = id;
        }

        public int JobID
        {
            get { return jobId; }
        }
    }
}
