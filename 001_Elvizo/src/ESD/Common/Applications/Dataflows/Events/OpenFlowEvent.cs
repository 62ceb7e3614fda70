/*
 * Turns a flow definition into the matching open event by its runtime type, and wraps a list of
 * definitions in a close event.
 */
using System;
using System.Collections.Generic;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class OpenFlowEventFactory
	{
		public AbstractEvent Create(IFlowDefinition definition)
		{
            // Dataflow definitions are tested first. Any other type, including null, falls through
            // to the ArgumentException.
            if (definition is DataflowDefinition)
                return new OpenDataflowEvent(definition.ID);

            if (definition is ProcessFlowDefinition)
                return new OpenProcessFlowEvent(definition.ID);

            throw new ArgumentException("Definition type not supported", "definition");
		}
	}

    public class CloseFlowsEvent : AbstractEvent
    {
        public CloseFlowsEvent(IList<IFlowDefinition> flowDefinitions)
        {
            // A null list throws, while an empty one is accepted.
            if (flowDefinitions == null)
                throw new ArgumentNullException("flowDefinitions");

            FlowDefinitions = flowDefinitions;
        }

        public IList<IFlowDefinition> FlowDefinitions { get; private set; }
    }
}
