/*
 * Holds a dataflow controller and a name, both set through public setters after creation.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class UpdateEmbeddedTreeEvent : AbstractEvent
	{
		public DataflowController Controller { get; set; }
		public string Name { get; set; }
	}
}
