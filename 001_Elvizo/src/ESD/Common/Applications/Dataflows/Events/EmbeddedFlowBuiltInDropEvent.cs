/*
 * Describes a built-in dropped into an embedded flow. It holds the dataflow interface, the canvas
 * id, the embedded stage name and the parent dataflow, all set once by the constructor.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class EmbeddedFlowBuiltInDropEvent : AbstractEvent
    {
        public DataflowInterface DataflowInterface { get; private set; }
        public string CanvasId { get; private set; }
        public Dataflow Dataflow { get; private set; }
        public string EmbeddedStageName { get; private set; }

        /// <summary>
        /// No argument is checked, and the parentFlow parameter is stored as the Dataflow property.
        /// </summary>
        public EmbeddedFlowBuiltInDropEvent(DataflowInterface dataflowInterface, string canvasId, string embeddedStageName, Dataflow parentFlow)
        {
            DataflowInterface = dataflowInterface;
            CanvasId = canvasId;
            EmbeddedStageName = embeddedStageName;
            Dataflow = parentFlow;
        }
    }
}
