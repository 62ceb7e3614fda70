/*
 * Offers an ungroup entry for any stage that has a child dataflow, when the access mode allows
 * editing. The handler is OnUngroupEmbeddedflow on a StageContextActions that receives the stage,
 * the EventMediator property and the controller.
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
	public class UpgroupEmbeddedFlow : IDataflowContextItemProvider
	{
		public UpgroupEmbeddedFlow()
		{
			// EventMediator starts as null. Until it is assigned, every actions object built here
			// gets a null mediator.
			EventMediator = null;
		}

		public IEventMediator EventMediator { get; set; }

		public bool CanGet(object o, DataflowController controller)
		{
			var subflowStage = o as Stage;
			// The test is ChildDataflow rather than IsEmbeddedFlow, the same condition
			// PasteContextItem uses for its stage target.
			var enabled = controller.AccessMode.Allows(FlowPermissions.Edit) && (subflowStage != null) && (subflowStage.ChildDataflow != null);
			return enabled;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o, controller);
			var item = new ActionItem("UnGroupEmbeddedFlow", Resources.UnGroupEmbeddedFlow, new DefaultPainter("box_out.png"), handler);
			return new ActionItem[] {item};
		}
		
		private ActionHandler GetActionHandler(object o, DataflowController controller)
		{
			var contextActions = new StageContextActions(o as Stage);
			contextActions.EventMediator = EventMediator;
			contextActions.Controller = controller;
			return contextActions.OnUngroupEmbeddedflow;
		}
	}
}
