using System;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Editing.Events
{
    /// <summary>
    /// Announces that the process flow with the ID was stored on the server.
    /// </summary>
    public class ProcessFlowSavedEvent : AbstractEvent, IFlowSavedEvent
    {
        private readonly string flowID;

        public ProcessFlowSavedEvent(string processFlowID)
        {
            if (string.IsNullOrEmpty(processFlowID))
            {
                throw new ArgumentNullException("processFlowID");
            }
            flowID = processFlowID;
        }

        public string FlowID
        {
            get { return flowID; }
        }
    }
}
