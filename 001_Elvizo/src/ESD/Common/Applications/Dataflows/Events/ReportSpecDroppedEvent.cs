/*
 * Reports a report spec dropped onto a canvas, pairing the spec with its canvas node and the key
 * state captured at the drop. The canvas id goes to the diagram event base.
 */
using System;

using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class ReportSpecDroppedEvent : AbstractDiagramEvent
    {
        private ReportSpec reportSpec;
        private CanvasNode canvasNode;
        private int keyState;

        public ReportSpec ReportSpec
        {
			get { return reportSpec; }
		}
		
		public CanvasNode CanvasNode
		{
			get { return canvasNode; }
		}

        public int KeyState
        {
            get { return keyState; }
        }
		
        public ReportSpecDroppedEvent(ReportSpec spec, CanvasNode node, string canvasID, int keyState) : base(canvasID)
        {
            // Spec and node must be non-null, while keyState is stored as an unchecked int.
            if (spec == null)
                throw new ArgumentNullException("spec");
            if(node == null)
                throw new ArgumentNullException("node");

            this.reportSpec = spec;
            this.canvasNode = node;
            this.keyState = keyState;
        }
    }
}
