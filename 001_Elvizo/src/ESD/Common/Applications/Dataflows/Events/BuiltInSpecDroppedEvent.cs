/*
 * Reports a built-in spec dropped on a canvas by pairing the spec with its canvas node, while the
 * canvas id goes to the diagram event base.
 */
using System;

using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class BuiltInSpecDroppedEvent : AbstractDiagramEvent
    {
        private BuiltInSpec builtInSpec;
        private CanvasNode canvasNode;

        public BuiltInSpec BuiltInSpec
        {
			get { return builtInSpec; }
		}
		public CanvasNode CanvasNode
		{
			get { return canvasNode; }
		}
		
        public BuiltInSpecDroppedEvent(string canvasID, BuiltInSpec spec, CanvasNode node) : base(canvasID)
        {
            // Both spec and node are required: a null for either throws before any field is set.
            if (spec == null)
                throw new ArgumentNullException("spec");
            if (node == null)
                throw new ArgumentNullException("node");

            this.builtInSpec = spec;
            this.canvasNode = node;
        }
    }
}
