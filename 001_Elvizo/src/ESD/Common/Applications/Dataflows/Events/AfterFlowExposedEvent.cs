/*
 * Event object carrying one flag, Exposed, set by the constructor and read-only to subscribers.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class AfterFlowExposedEvent : AbstractEvent
	{
		// Methods
		public AfterFlowExposedEvent(bool exposed)
		{
			Exposed = exposed;
		}

		// Properties
		public bool Exposed { get; private set; }
	}
}
