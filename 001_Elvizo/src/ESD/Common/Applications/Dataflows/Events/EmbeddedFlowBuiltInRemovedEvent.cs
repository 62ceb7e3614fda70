/*
 * Mirrors the drop event for removal. It holds the same four values (dataflow interface, canvas
 * id, embedded stage name and parent dataflow), each with a private setter.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class EmbeddedFlowBuiltInRemovedEvent : AbstractEvent
    {
        public DataflowInterface DataflowInterface { get; private set; }
        public string CanvasId { get; private set; }
        public Dataflow Dataflow { get; private set; }
        public string EmbeddedStageName { get; private set; }

        /// <summary>
        /// Assigns the arguments without checks, so any may be null; parentFlow becomes the
        /// Dataflow property.
        /// </summary>
        public EmbeddedFlowBuiltInRemovedEvent(DataflowInterface dataflowInterface, string canvasId, string embeddedStageName, Dataflow parentFlow)
        {
            DataflowInterface = dataflowInterface;
            CanvasId = canvasId;
            EmbeddedStageName = embeddedStageName;
            Dataflow = parentFlow;
        }
    }
}
