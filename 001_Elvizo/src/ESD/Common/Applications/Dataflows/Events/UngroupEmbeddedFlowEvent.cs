using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    /// <summary>
    /// This class encapsulates event data that is sent between components. It is intended to allow the components of the
    /// Dataflows application to get an EmbeddedFLow object without having a hard dependency on the implementation of that
    /// object.
    /// 
    /// The Dataflows application has the ability to generate its own events, receive its own events, and receive events
    /// from the Canvas application.
    /// </summary>
    public class UngroupEmbeddedFlowEvent : AbstractEvent
    {
        private readonly Stage _dataflowNode;

        private readonly Editing.DataflowController _dataflowController;

        readonly string _parentFlowId = string.Empty;

        public string ParentFlowId { get { return _parentFlowId; } }

        public Stage DataflowNode
        {
            get
            {
                return _dataflowNode;
            }
        }

        public DataflowController DataflowController
        {
            get
            {
                return _dataflowController;
            }
        }

        /// <summary>
        /// Unlike GetEmbeddedFlowEvent, stage is stored unchecked, and the controller lets handlers
        /// act on the flow that contains the embedded one. No argument is checked for null.
        /// </summary>
        public UngroupEmbeddedFlowEvent(Stage stage, string parentFlowId, DataflowController controller)
        {
            _dataflowNode = stage;
            _parentFlowId = parentFlowId;
            _dataflowController = controller;
        }

    }
}
