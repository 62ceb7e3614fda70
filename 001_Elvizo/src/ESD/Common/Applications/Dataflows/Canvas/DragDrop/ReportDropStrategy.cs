/*
 * Lets a ReportSpec be dropped onto a DiagramView. CanDrop accepts a drag only when its data holds
 * a ReportSpec. Drop then has the CanvasObjectBuilder make a node, places it under the cursor and
 * adds it to the view's document. If an event mediator is set, it then fires a
 * ReportSpecDroppedEvent carrying the drag's key state.
 */
using System;
using System.Windows.Forms;
using log4net;

using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.ApplicationShell.Events.Framework;


using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Canvas.DragDrop {
	public class ReportDropStrategy : IDropStrategy {
		private IEventMediator eventMediator;

		private CanvasObjectBuilder builder;

		/// <summary>
		/// This strategy fires an event if the node is dropped.
		/// </summary>
		public IEventMediator EventMediator {
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public ReportDropStrategy(CanvasObjectBuilder canvasObjectBuilder) {
			if(canvasObjectBuilder == null) {
				throw new ArgumentNullException("canvasObjectBuilder");
			}
			this.builder = canvasObjectBuilder;
		}

		#region IDropStrategy Members

		public ICanvasObject [] Drop(DiagramView view, DragEventArgs dragEventArgs) {
			ICanvasObject [] nodes = null;

			// When the drag data holds no ReportSpec, the cast yields null and Drop returns null
			// without touching the document.
			ReportSpec spec = dragEventArgs.Data.GetData(typeof(ReportSpec)) as ReportSpec;
			if(spec != null) {
				CanvasNode node = builder.BuildCanvasNode(spec, view);
				nodes = new ICanvasObject [] {node};

				// Get view location from drag event.
				node.Location = view.ConvertViewToDoc(view.PointToClient(new System.Drawing.Point(dragEventArgs.X, dragEventArgs.Y)));
				view.Document.Add(node);

				if(eventMediator != null) {
					eventMediator.FireEvent(new ReportSpecDroppedEvent(spec, node, view.ID, dragEventArgs.KeyState));
				}
				// This check runs after the event fires, so the node is returned only if it is
				// still in the document once the event has been handled.
				if(!view.Document.Contains(node)) {
					nodes = null;
				}
			}
			return nodes;
		}

		public bool CanDrop(DiagramView view, DragEventArgs dragEventArgs) {
			return dragEventArgs.Data.GetDataPresent(typeof(ReportSpec));
		}
		#endregion
	}
}
