/*
 * Carries the created embedded flow's name in a freely settable property.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class EmbeddedFlowCreatedEvent : AbstractEvent
	{
		public string Name
		{
			get;
			set;
		}
	}
}
