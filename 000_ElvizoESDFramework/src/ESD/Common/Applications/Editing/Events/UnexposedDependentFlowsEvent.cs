using System;
using System.Collections;
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Editing.Events
{
    /// <summary>
    /// Raised after the flows that use a dataflow were unexposed, so other parts of the program
    /// can update what they show about them.
    /// </summary>
    public class UnexposedDependentFlowsEvent : AbstractEvent
    {
        /// <summary>
        /// A null list throws.
        /// </summary>
        public UnexposedDependentFlowsEvent(ArrayList unexposedFlows)
        {
            if (unexposedFlows == null)
                throw new ArgumentNullException("unexposedFlows");
        }
    }
}
