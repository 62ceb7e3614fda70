/*
 * Carries nothing beyond the base event; its type is the signal.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class EditNotificationEvent : AbstractEvent
	{
		public EditNotificationEvent()
		{
		}
	}
}
