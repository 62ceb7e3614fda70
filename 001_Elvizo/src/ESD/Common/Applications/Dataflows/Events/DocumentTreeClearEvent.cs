/*
 * Payload-free event; publishing its type alone is the whole message.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class DocumentTreeClearEvent : AbstractEvent
	{
	}
}
