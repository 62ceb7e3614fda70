/*
 * Application event naming a changed flow by its ID.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	/// <summary>
	/// Summary description for ProcessFlowChangedEvent.
	/// </summary>
	public class ProcessFlowChangedEvent : AbstractEvent
	{
		public string FlowID
		{
			get { return id; }
		}

		private string id = string.Empty;

		/// <summary>
		/// The ID is stored as given; null or empty is not rejected.
		/// </summary>
		public ProcessFlowChangedEvent( string flowID )
		{
			this.id = flowID;
		}
	}
}
