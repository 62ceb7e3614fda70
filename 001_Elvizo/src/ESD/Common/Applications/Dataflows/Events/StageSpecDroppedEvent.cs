using System;

using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
	public class StageSpecDroppedEvent : AbstractDiagramEvent
	{
		private StageSpec stageSpec;
		private CanvasNode canvasNode;
        private int keyState;
		
		/// <summary>
		/// Returns the StageSpec associated with the drop action
		/// </summary>
		public StageSpec StageSpec
		{
			get { return stageSpec; }
		}
		
		/// <summary>
		/// Returns the CanvasNode just added to the Canvas
		/// </summary>
		public CanvasNode CanvasNode
		{
			get { return canvasNode; }
		}

        /// <summary>
        /// Returns the current key state
        /// </summary>
        public int KeyState
        {
            get { return keyState; }
        }
		
		/// <summary>
		/// The canvas id goes to the base diagram event. Spec and node must not be null, so
		/// StageSpec and CanvasNode are always set. keyState is kept as a raw int and is not
		/// interpreted here.
		/// </summary>
		public StageSpecDroppedEvent(StageSpec spec, CanvasNode node, string canvasID, int keyState) : base(canvasID)
        {
            if (spec == null)
                throw new ArgumentNullException("spec");
            if(node == null)
                throw new ArgumentNullException("node");

            this.stageSpec = spec;
            this.canvasNode = node;
            this.keyState = keyState;
        }
	}
}
