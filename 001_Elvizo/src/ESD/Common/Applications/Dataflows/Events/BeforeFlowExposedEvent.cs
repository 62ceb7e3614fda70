using Elvizo.ESD.ApplicationShell.Events;

using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	/// <summary>
	/// Event used by Dataflow and ProcessFlow viewers to notify 
	/// FlowExposerController before exposing their data in order to allow 
	/// the flow to be saved if it's dirty
	/// </summary>
	public class BeforeFlowExposedEvent<T> : AbstractCancellableEvent
	{
		// Methods

		public BeforeFlowExposedEvent(T definition, ChangeTypes dirtyType)
		{
			FlowDefinition = definition;
			Changes = dirtyType;
		}

		// Properties
		public ChangeTypes Changes { get; private set; }
		public T FlowDefinition { get; private set; }
	}
}
