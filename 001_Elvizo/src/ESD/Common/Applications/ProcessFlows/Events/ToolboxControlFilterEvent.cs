/*
 * Application event with no payload; its type alone carries the message.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	public class ToolboxControlFilterEvent : AbstractEvent
	{
		public ToolboxControlFilterEvent()
		{
		}
	}
}
