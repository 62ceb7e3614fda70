using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    /// <summary>
    /// This class encapsulates event data that is sent between components. It is intended to allow the components of the
    /// Dataflows application to get an EmbeddedFLow object without having a hard dependency on the implementation of that
    /// object.
    /// </summary>
    public class GetEmbeddedFlowEvent : AbstractEvent
    {
        private readonly Stage _dataflowNode;

    	readonly string _parentFlowId = string.Empty;

		public string ParentFlowId { get { return _parentFlowId; } }
    
    	public Stage DataflowNode
    	{
    		get {
    			return _dataflowNode;
    		}
    	}

        /// <summary>
        /// A null stage leaves DataflowNode null; parentFlowId is stored as given, so it may be
        /// null despite the empty-string default.
        /// </summary>
        public GetEmbeddedFlowEvent(Stage stage, string parentFlowId)
        {
            if (stage != null)
            {
                _dataflowNode = stage;
            }

        	_parentFlowId = parentFlowId;
        }
	}
}
