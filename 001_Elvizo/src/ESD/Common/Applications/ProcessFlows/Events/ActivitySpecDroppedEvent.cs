/*
 * Diagram event for an activity spec dropped on a canvas, carrying the spec, a canvas node and the
 * owning canvas ID.
 */
using System;

using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	public class ActivitySpecDroppedEvent : AbstractDiagramEvent
	{
		private ActivitySpec activitySpec;
		public ActivitySpec ActivitySpec
		{
			get { return activitySpec; }
		}

		private CanvasNode canvasNode;
		public CanvasNode CanvasNode
		{
			get { return canvasNode; }
		}

		/// <summary>
		/// Spec and node are required; the canvas ID goes to the base, and controllers compare it
		/// with their own canvas.
		/// </summary>
		public ActivitySpecDroppedEvent( ActivitySpec spec, CanvasNode node, string canvasID ) : base( canvasID )
		{
			if( spec == null )
			{
				throw new ArgumentNullException( "spec" );
			}

			if( node == null )
			{
				throw new ArgumentNullException( "node" );
			}

			this.activitySpec = spec;
			this.canvasNode = node;
		}
	}
}
