/*
 * Offers an entry to edit an embedded-flow stage when the access mode allows editing. The handler
 * is OnOpenEmbeddedflow on a StageContextActions that receives the stage, the EventMediator
 * property and the controller. Unlike the subflow items, CanGet does not check for a
 * CanvasSubGraph parent.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	public class OpenEmbeddedFlow : IDataflowContextItemProvider
	{
		public OpenEmbeddedFlow()
		{
			// EventMediator starts as null. Until it is assigned, every actions object built here
			// gets a null mediator.
			EventMediator = null;
		}

		public IEventMediator EventMediator { get; set; }

		public bool CanGet(object o, DataflowController controller)
		{
			var subflowStage = o as Stage;
			var enabled = controller.AccessMode.Allows(FlowPermissions.Edit) && (subflowStage != null) && subflowStage.IsEmbeddedFlow;
			return enabled;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o, controller);
			var item = new ActionItem("EditEmbeddedFlow", Resources.EditEmbeddedFlow, new DefaultPainter("folder.png"), handler);
			return new ActionItem[] {item};
		}

		private ActionHandler GetActionHandler(object o, DataflowController controller)
		{
			var contextActions = new StageContextActions(o as Stage);
			contextActions.EventMediator = EventMediator;
			contextActions.Controller = controller;
			return contextActions.OnOpenEmbeddedflow;
		}
	}
}
