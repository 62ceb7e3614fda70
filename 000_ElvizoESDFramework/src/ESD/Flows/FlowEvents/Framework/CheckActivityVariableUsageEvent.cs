using System;
using System.Collections.Generic;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Variables;

namespace Elvizo.ESD.Flows.FlowEvents.Framework
{
    /// <summary>
    /// Asks the activities of a flow (on its own mediator) which of them use the variable; each that
    /// does adds itself to <see cref="Activities"/>.
    /// </summary>
    public class CheckActivityVariableUsageEvent : AbstractEvent
    {
        private readonly List<Activity> activities = new List<Activity>();

        public CheckActivityVariableUsageEvent(IActivityVariable variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }
            Variable = variable;
        }

        public IActivityVariable Variable { get; private set; }

        /// <summary>
        /// The activities that use the variable.
        /// </summary>
        public IList<Activity> Activities
        {
            get { return activities; }
        }
    }
}
