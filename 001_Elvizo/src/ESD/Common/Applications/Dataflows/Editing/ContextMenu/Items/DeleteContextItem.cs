/*
 * Provides one delete entry whose name and title depend on the clicked object: a channel, a
 * report, an inspection point, or a generic object. CanGet allows the entry when the access mode
 * permits editing, and also for an inspection point without edit rights. It never allows it for
 * the canvas itself or for a multi-object selection. GetActionHandler picks the matching
 * context-actions class for a node, channel, report or inspection point and gives it the event
 * mediator. The deletion itself is performed by that class's handler.
 */
using log4net;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	public class DeleteContextItem : IDataflowContextItemProvider
	{
		private static readonly ILog log = LogManager.GetLogger(typeof (DeleteContextItem));
		private IEventMediator eventMediator;

		public IEventMediator EventMediator
		{
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
			// Inspection points stay deletable under access modes without edit permission; every
			// other object needs Edit.
			var canGet = controller.AccessMode.Allows(FlowPermissions.Edit) || o is InspectionPoint;
			return canGet &&
				   !(o is ICanvas) &&
				   !(o is ICanvasObject[]);
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			log.Debug("GetActionItems");

			string name;
			string title;

			// The type tests run in order and the first match wins. Any other type, including a
			// dataflow node, falls through to the generic Delete name and title.
			if (o is Channel)
			{
				name = "DeleteChannel";
				title = Resources.DeleteChannel;
			}
			else if (o is Report)
			{
				name = "DeleteReport";
				title = Resources.DeleteReport;
			}
			else if (o is InspectionPoint)
			{
				name = "DeleteInspectionPoint";
				title = Resources.DeleteInspectionPoint;
			}
			else
			{
				name = "Delete";
				title = Resources.Delete;
			}

			var handler = GetActionHandler(o);
			var item = new ActionItem(name, title, new DefaultPainter("delete.png"), handler);

			return new ActionItem[] {item};
		}

		/// <summary>
		/// An object that is none of the four handled types yields a null handler, even though it
		/// still receives the generic Delete title.
		/// </summary>
		private ActionHandler GetActionHandler(object o)
		{
			ActionHandler actionHandler = null;

			if (o is AbstractDataflowNode)
			{
				var node = o as AbstractDataflowNode;
				var contextActions = new NodeContextActions(node);
				contextActions.EventMediator = eventMediator;
				actionHandler = contextActions.OnDeleteStage;
			}
			else if (o is Channel)
			{
				var channel = o as Channel;
				var contextActions = new ChannelContextActions(channel);
				contextActions.EventMediator = eventMediator;
				actionHandler = contextActions.OnDeleteChannel;
			}
			else if (o is Report)
			{
				var report = o as Report;
				var contextActions = new ReportContextActions(report);
				contextActions.EventMediator = eventMediator;
				actionHandler = contextActions.OnDeleteReport;
			}
			else if (o is InspectionPoint)
			{
				var inspectionPoint = o as InspectionPoint;
				var contextActions = new InspectionPointContextActions(inspectionPoint);
				contextActions.EventMediator = eventMediator;
				actionHandler = contextActions.OnDeleteInspectionPoint;
			}
			return actionHandler;
		}
	}
}
