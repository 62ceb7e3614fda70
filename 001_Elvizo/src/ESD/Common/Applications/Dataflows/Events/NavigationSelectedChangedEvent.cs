/*
 * Holds the selected flow name, set by the constructor but still publicly writable afterward.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class NavigationSelectedChangedEvent : AbstractEvent
	{
		public string SelectedFlow
		{
			get;
			set;
		}
		
		public NavigationSelectedChangedEvent(string seletecFlow)
		{
			SelectedFlow = seletecFlow;	
		}
	}
}
