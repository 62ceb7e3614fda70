/*
 * Holds a submitted job's id and the editing context that invoked it. Both start null and are set
 * through public setters after construction.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class JobSubmittedEvent : AbstractEvent
    {
        private string jobId;
        private DataflowEditingContext invokingContext;

        public string JobId
        {
            get { return jobId; }
            set { jobId = value; }
        }

        public DataflowEditingContext InvokingContext
        {
            get { return invokingContext; }
            set { invokingContext = value; }
        }
    }
}
