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
	/// <summary>
	/// Handles drops of a BuiltInSpec, the input and output nodes, onto a diagram view.
	/// </summary>
	public class BuiltInDropStrategy : IDropStrategy {
		private IEventMediator eventMediator;

		private CanvasObjectBuilder builder;

		/// <summary>
		/// This strategy fires an event if the node is dropped.
		/// </summary>
		public IEventMediator EventMediator {
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public BuiltInDropStrategy(CanvasObjectBuilder canvasObjectBuilder) {
			if(canvasObjectBuilder == null) {
				throw new ArgumentNullException("canvasObjectBuilder");
			}
			this.builder = canvasObjectBuilder;
		}

		#region IDropStrategy Members

		/// <summary>
		/// We can drop the DragDropData object if it represents a built in node.
		/// </summary>
		public bool CanDrop(DiagramView view, DragEventArgs dragEventArgs) {
			// Only the payload type is checked; the view and cursor position play no part.
			return dragEventArgs.Data.GetDataPresent(typeof(BuiltInSpec));
		}

		/// <summary>
		/// If the DragDropData object is a built in node, drop it.  Fire an event if we do drop it.
		/// </summary>
		public ICanvasObject []  Drop(DiagramView view, DragEventArgs dragEventArgs) {
			// Stays null when the payload is not a BuiltInSpec, which tells the caller that
			// nothing was dropped.
			ICanvasObject [] nodes = null;

			BuiltInSpec spec = dragEventArgs.Data.GetData(typeof(BuiltInSpec)) as BuiltInSpec;
			if(spec != null) {
				CanvasNode node = builder.BuildCanvasNode(spec, view);
				nodes = new ICanvasObject [] { node };

				// Get view location from drag event.
				node.Location = view.ConvertViewToDoc(view.PointToClient(new System.Drawing.Point(dragEventArgs.X, dragEventArgs.Y)));
				// The node joins the document before the event fires, so handlers see it already
				// placed.
				view.Document.Add(node);

				if(eventMediator != null) {
					eventMediator.FireEvent(new BuiltInSpecDroppedEvent(view.ID, spec, node));
				}
			}
			return nodes;
		}
		#endregion
	}
}
