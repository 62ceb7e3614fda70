/*
 * Offers the refresh-subflow entry for a stage whose metadata marks it as a subflow, when the
 * access mode allows editing. The entry is hidden when the stage's canvas node sits inside a
 * CanvasSubGraph. The handler is OnRefreshSubflow on a StageContextActions that holds the stage
 * and the injected event mediator.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	public class RefreshSubflowItem : IDataflowContextItemProvider
	{
		private IEventMediator eventMediator;

		public IEventMediator EventMediator
		{
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
			var subflowStage = o as Stage;
			// Short-circuiting keeps StageMetadata from being read unless the cast produced a
			// Stage.
			var enabled = controller.AccessMode.Allows(FlowPermissions.Edit) && (subflowStage != null) && subflowStage.StageMetadata.IsSubflow;

			if (enabled)
			{
				//Do not show if stage is in CanvasSubgraph
				var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(subflowStage) as CanvasNode;
				// A stage with no associated CanvasNode, or whose node has no parent, stays
				// enabled.
				if (canvasObject != null)
				{
					var group = canvasObject.Parent;
					if ((group != null) && (group is CanvasSubGraph))
					{
						enabled = false;
					}
				}
			}
			return enabled;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o, controller);
			var item = new ActionItem("RefreshSubflow", Resources.RefreshSubflow, new DefaultPainter("refresh.png"), handler);
			return new ActionItem[] { item };
		}

		private ActionHandler GetActionHandler(object o, DataflowController controller)
		{
			// The actions object receives only the stage and the mediator; the controller is not
			// passed to it.
			var contextActions = new StageContextActions(o as Stage);
			contextActions.EventMediator = eventMediator;
			return contextActions.OnRefreshSubflow;
		}
	}
}
