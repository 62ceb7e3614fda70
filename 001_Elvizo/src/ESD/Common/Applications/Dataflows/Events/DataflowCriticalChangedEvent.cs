/*
 * Names a dataflow by id for a critical-change notice; the id is fixed at construction.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class DataflowCriticalChangedEvent : AbstractEvent
    {
        private readonly string flowID;

        public string FlowID
        {
            get { return flowID; }
        }


        public DataflowCriticalChangedEvent(string id)
        {
            // Empty ids are rejected too, yet reported as ArgumentNullException.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");

            this.flowID = id;
        }
    }
}
