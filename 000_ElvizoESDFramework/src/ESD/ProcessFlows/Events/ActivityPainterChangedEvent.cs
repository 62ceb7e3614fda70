using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.ProcessFlows.Events
{
    /// <summary>
    /// Announces that the marks of an activity's painter changed, so that its canvas node is drawn
    /// again.
    /// </summary>
    public class ActivityPainterChangedEvent : AbstractEvent
    {
        public ActivityPainterChangedEvent(IProcessFlowNode processFlowNode)
        {
            if (processFlowNode == null)
            {
                throw new ArgumentNullException("processFlowNode");
            }
            ProcessFlowNode = processFlowNode;
        }

        public IProcessFlowNode ProcessFlowNode { get; private set; }
    }
}
