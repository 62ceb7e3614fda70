/*
 * Holds just the canvas id of a converted embedded flow, set once and unchecked.
 */
using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class EmbeddedFlowConvertedEvent : AbstractEvent
    {
        public string CanvasId { get; private set; }

        public EmbeddedFlowConvertedEvent(string canvasId)
        {
            CanvasId = canvasId;
        }
    }
}
