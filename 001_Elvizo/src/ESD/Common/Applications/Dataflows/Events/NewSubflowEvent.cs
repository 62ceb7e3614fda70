/*
 * Payload-free event; the type alone tells handlers what happened.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class NewSubflowEvent : AbstractEvent
	{
		public NewSubflowEvent()
		{
		}
	}
}
