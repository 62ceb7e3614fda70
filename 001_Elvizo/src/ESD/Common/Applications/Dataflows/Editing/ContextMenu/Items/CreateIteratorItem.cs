/*
 * Decides when the create-iterator entry is shown and builds its handler. CanGet starts from true
 * and clears it in these cases: a node shown in an ErrorView, anything that is not a Stage, a
 * terminator stage, a stage with a child dataflow, a stage whose canvas node sits in a
 * CanvasSubGraph, and an access mode without edit permission. The handler is OnCreateIterator on a
 * StageContextActions that receives the EventMediator property.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Options.OptionsView.ErrorView;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	public class CreateIteratorItem : IDataflowContextItemProvider
	{
		private const string iconName = "iterator_add.png";

		public IEventMediator EventMediator { get; set; }

		public bool CanGet(object o, DataflowController controller)
		{
			var canGet = true;

			//Never show if in Error Mode
			var node = o as AbstractDataflowNode;
			if (node != null && node.View != null && node.View is ErrorView)
			{
				canGet = false;
			}
			else
			{
				//Show the item in normal mode for stages selection other than terminator stages and do not allow access for view mode.
				var stage = o as Stage;
				if (stage != null)
				{
					// Any one of these three conditions hides the item. The subgraph check below
					// still runs, but it can only keep the item hidden.
					if (stage.StageMetadata.IsTerminator || !controller.AccessMode.Allows(FlowPermissions.Edit) || stage.ChildDataflow != null)
					{
						canGet = false;
					}

					//Do not show if stage is in CanvasSubgraph
					var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
					// A stage with no associated CanvasNode passes this check unchanged.
					if (canvasObject != null)
					{
						var group = canvasObject.Parent;
						if ((group != null) && (group is CanvasSubGraph))
						{
							canGet = false;
						}
					}
				}
				else
				{
					canGet = false;
				}
			}
			return canGet;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o);
			var item = new ActionItem("CreateProcessList", Resources.CreateIteratorString, new DefaultPainter(iconName), handler);
			return new ActionItem[] { item };
		}

		private ActionHandler GetActionHandler(object o)
		{
			var stage = o as Stage;
			var contextActions = new StageContextActions(stage);
			contextActions.EventMediator = EventMediator;
			return contextActions.OnCreateIterator;
		}
	}
}
