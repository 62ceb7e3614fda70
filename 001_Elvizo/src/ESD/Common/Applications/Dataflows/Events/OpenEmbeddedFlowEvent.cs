/*
 * Identifies an embedded flow to open by its stage, parent flow id and canvas id, all set once in
 * the constructor.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class OpenEmbeddedFlowEvent : AbstractEvent
    {
        public string CanvasId { get; private set; }

        public string ParentFlowId { get; private set; }

        public Stage DataflowNode { get; private set; }

        public OpenEmbeddedFlowEvent(Stage stage, string parentFlowId, string canvasId)
        {
            // DataflowNode ends up null when no stage is given, and both ids are stored unchecked.
            DataflowNode = null;
            if (stage != null)
            {
                DataflowNode = stage;
            }

            ParentFlowId = parentFlowId;
            CanvasId = canvasId;
        }
    }
}
