using System;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Variables;

namespace Elvizo.ESD.Flows.FlowEvents.Framework
{
    /// <summary>
    /// Sent on a flow's own mediator when an activity and its variable are removed, so that the other
    /// activities drop their references to it.
    /// </summary>
    public class ActivityVariableRemovedEvent : AbstractEvent
    {
        public ActivityVariableRemovedEvent(IActivityVariable variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }
            Variable = variable;
        }

        public IActivityVariable Variable { get; private set; }
    }
}
