using Elvizo.ESD.ApplicationShell.Events;

using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	/// <summary>
	/// An event that notifies subscribers before a dataflow is unexposed
	/// </summary>
	public class BeforeDataflowUnExposedEvent
		: AbstractEvent
	{
		// Methods
		public BeforeDataflowUnExposedEvent(string dataflowID, ChangeTypes dirtyType)
		{
			DataflowID = dataflowID;
			Changes = dirtyType;
		}

		// Properties
		public bool Cancel { get; set; }
		public string DataflowID { get; private set; }
		public ChangeTypes Changes { get; private set; }
	}

}
