/*
 * Supplies the copy entry for either one stage or a selection of several canvas objects. CanGet
 * accepts a Stage that has no child dataflow or is an embedded flow, and any ICanvasObject array.
 * GetActionHandler wires a NodeContextActions to the shared StageClipboardHelper. For a single
 * node it also passes the node's CanvasNode. For a selection it passes the objects plus two
 * ID-keyed tables that map each canvas node to its model stage and each canvas link to its
 * channel, so the copy handler can work from both view and model.
 */
using System.Collections;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;
using NodeContextActions = Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions.NodeContextActions;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	internal class CopyContextItem : IDataflowContextItemProvider
	{
		private StageClipboardHelper clipboardHelper;

		public StageClipboardHelper StageClipboardHelper
		{
			get { return clipboardHelper; }
			set { clipboardHelper = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
			var stage = o as Stage;
			return (stage != null && (stage.ChildDataflow == null || stage.IsEmbeddedFlow)) || o is ICanvasObject[];
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o, controller);
			var item = new ActionItem("CopyStage", Resources.CopyStage, new DefaultPainter("CopyHS.png"), handler);

			return new ActionItem[] {item};
		}

		private ActionHandler GetActionHandler(object o, DataflowController controller)
		{
			ActionHandler actionHandler = null;

			if (o is AbstractDataflowNode)
			{
				var model = o as AbstractDataflowNode;
				var stage = o as Stage;
				var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
				var contextActions = new NodeContextActions(model);
				contextActions.CanvasNode = canvasObject;
				contextActions.ClipboardHelper = clipboardHelper;
				actionHandler = contextActions.OnCopyStage;
			}
			else if (o is ICanvasObject[])
			{
				var canvasObjects = o as ICanvasObject[];
				// Both tables are keyed by canvas ID. When the associated model object is not a
				// Stage (or Channel), the as cast stores null as the value.
				var nodesToStages = new Hashtable();
				var nodesToChannels = new Hashtable();

				// An object that is neither a CanvasNode nor a CanvasLink still goes into
				// CanvasObjects but appears in neither table.
				foreach (var canvasObject in canvasObjects)
				{
					var canvasNode = canvasObject as CanvasNode;
					if (canvasNode != null)
					{
						// Hashtable.Add throws on a key that is already present, so canvas IDs
						// within one selection have to be distinct.
						nodesToStages.Add(canvasNode.ID, controller.ModelViewAssociation.GetAssociatedModelObject(canvasNode) as Stage);
					}

					var canvasLink = canvasObject as CanvasLink;
					if (canvasLink != null)
					{
						nodesToChannels.Add(canvasLink.ID, controller.ModelViewAssociation.GetAssociatedModelObject(canvasLink) as Channel);
					}
				}

				var contextAction = new NodeContextActions();
				contextAction.CanvasObjects = canvasObjects;
				contextAction.NodesToStages = nodesToStages;
				contextAction.NodesToChannels = nodesToChannels;
				contextAction.ClipboardHelper = clipboardHelper;
				actionHandler = contextAction.OnCopyItems;
			}
			return actionHandler;
		}
	}
}
