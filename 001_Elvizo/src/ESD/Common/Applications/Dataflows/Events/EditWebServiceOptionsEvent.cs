/*
 * Declares no data; the event type itself is the whole message.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class EditWebServiceOptionsEvent : AbstractEvent
	{
	}
}
