/*
 * Lets a StageSpec be dropped onto a DiagramView. CanDrop accepts a drag only when its data holds
 * a StageSpec. Drop then builds a node with the CanvasObjectBuilder, positions it at the cursor in
 * document coordinates, adds it to the document and fires a StageSpecDroppedEvent with the key
 * state if a mediator is set. It returns the node only if the node is still in the document after
 * that event.
 */
using System;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.Utilities;

using Elvizo.ESD.ApplicationShell.Events.Framework;

using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.DragDrop;

using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.DragDrop {
	public class StageDropStrategy : IDropStrategy, IDisposable {
		private IEventMediator eventMediator;

		private CanvasObjectBuilder builder;

		/// <summary>
		/// This strategy fires an event if the node is dropped.
		/// </summary>
		public IEventMediator EventMediator {
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public StageDropStrategy(CanvasObjectBuilder canvasObjectBuilder) {
			if(canvasObjectBuilder == null) {
				throw new ArgumentNullException("canvasObjectBuilder");
			}
			this.builder = canvasObjectBuilder;
		}

		#region IDropStrategy Members

		/// <summary>
		/// We can drop the DragDropData object if it represents a stage.
		/// </summary>
		public bool CanDrop(DiagramView view, DragEventArgs dragEventArgs) {
			return dragEventArgs.Data.GetDataPresent(typeof(StageSpec));
		}

		public ICanvasObject [] Drop(DiagramView view, DragEventArgs dragEventArgs) {
			ICanvasObject [] nodes = null;

			// If no StageSpec is present, the cast gives null, nothing is built and Drop returns
			// null.
			StageSpec spec = dragEventArgs.Data.GetData(typeof(StageSpec)) as StageSpec;
			if(spec != null) {
				CanvasNode node = builder.BuildCanvasNode(spec, view);
				nodes = new ICanvasObject [] {node};

				//  Get view location from drag event.
				node.Location = view.ConvertViewToDoc(view.PointToClient(new System.Drawing.Point(dragEventArgs.X, dragEventArgs.Y)));
				view.Document.Add(node);

				if(eventMediator != null) {
					eventMediator.FireEvent(new StageSpecDroppedEvent(spec, node, view.ID, dragEventArgs.KeyState));
				}
				// Anything the event triggers may take the node out of the document; in that case
				// the caller gets null, as if nothing was dropped.
				if(!view.Document.Contains(node)) {
					nodes = null;
				}
			}
			return nodes;
		}
		#endregion

		/// <summary>
		/// This releases the builder. Drop needs the builder, so Drop must not be called after
		/// Dispose.
		/// </summary>
		public void Dispose() {
			builder = null;
		}
	}
}
