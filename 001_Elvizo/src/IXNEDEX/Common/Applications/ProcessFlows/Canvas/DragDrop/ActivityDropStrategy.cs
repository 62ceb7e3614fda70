using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.DragDrop
{
	/// <summary>
	/// IDropStrategy which  accepts	ActivitySpecs.
	/// </summary>
	public class ActivityDropStrategy : IDropStrategy
	{
		/// <summary>
		/// Optional. When it is null the drop still adds the node, but no event is fired.
		/// </summary>
		private IEventMediator eventMediator;

		private CanvasObjectBuilder builder;

		public IEventMediator EventMediator
		{
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public ActivityDropStrategy(CanvasObjectBuilder canvasObjectBuilder)
		{
			if (canvasObjectBuilder == null)
			{
				throw new ArgumentNullException("canvasObjectBuilder");
			}

			builder = canvasObjectBuilder;
		}

		#region IDropStrategy interface implementation

		/// <summary>
		/// Determines if this drop strategy is able to handle the drop data.
		/// </summary>
		/// <param name="view">The view in which the drag operation was started.</param>
		/// <param name="dragEventArgs">The drag operation event args.</param>
		/// <returns>Returns true if  this drop  strategy  can handle  the given drop  event
		/// otherwise false.
		/// </returns>
		public bool CanDrop(DiagramView view, DragEventArgs dragEventArgs)
		{
			// Only the presence of ActivitySpec data is checked.
			return dragEventArgs.Data.GetDataPresent(typeof(ActivitySpec));
		}

		/// <summary>
		/// Handles the drop event.
		/// </summary>
		/// <param name="view">The view in which the drag operation was started.</param>
		/// <param name="dragEventArgs">The drag operation event args.</param>
		/// <returns>Returns all new created objects.</returns>
		public ICanvasObject[] Drop(DiagramView view, DragEventArgs dragEventArgs)
		{
			// Stays null when the drop data cannot be read as an ActivitySpec.
			ICanvasObject[] result = null;

			ActivitySpec activitySpec = dragEventArgs.Data.GetData(typeof(ActivitySpec)) as ActivitySpec;

			if (activitySpec != null)
			{
				// create a new CanvasNode object
				CanvasNode node = builder.BuildCanvasNode(activitySpec, view) as CanvasNode;

				result = new ICanvasObject[] { node };

				// The drop X/Y are screen coordinates. They are converted to client and then to
				// document coordinates so the node lands under the cursor. This is done before the
				// node is added.
				node.Location = view.ConvertViewToDoc(view.PointToClient(new Point(dragEventArgs.X, dragEventArgs.Y)));

				// add the CanvasNode to the drawing
				view.Document.Add(node);

				// Fired after the node is in the document, so handlers can find it there.
				if (eventMediator != null)
				{
					// fire the activity spec dropped event
					eventMediator.FireEvent(new ActivitySpecDroppedEvent(activitySpec, node, view.ID));
				}
			}

			return result;
		}

		#endregion
	}
}
