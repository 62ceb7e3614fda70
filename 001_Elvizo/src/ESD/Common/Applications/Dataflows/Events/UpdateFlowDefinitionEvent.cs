/*
 * Carries one flow definition, which the constructor stores unchecked and which is read-only
 * afterward, so it may be null.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class UpdateFlowDefinitionEvent : AbstractEvent
	{
		public UpdateFlowDefinitionEvent(IFlowDefinition definition)
		{
			FlowDefinition = definition;
		}
		
		public IFlowDefinition FlowDefinition { get; private set; }
		
	}
}
