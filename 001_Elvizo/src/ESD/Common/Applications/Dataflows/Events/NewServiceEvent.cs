/*
 * Carries no payload; subscribers respond to this event type by itself.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Editing.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class NewServiceEvent : AbstractEvent
	{
		public NewServiceEvent()
		{
		}
	}
}
