/*
 * Offers a plain paste entry on the canvas, or on a stage that owns a child dataflow, when editing
 * is allowed and the clipboard helper has an item to paste. For a stage target,
 * CanvasContextActions gets the stage as parent stage and a null canvas. For a canvas target, it
 * gets the canvas and a null parent stage. The event mediator is taken from the controller rather
 * than from a property on this class.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	internal class PasteContextItem : IDataflowContextItemProvider
	{
		private StageClipboardHelper stageClipboardHelper;

		public StageClipboardHelper StageClipboardHelper
		{
			get { return stageClipboardHelper; }
			set { stageClipboardHelper = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
			// A stage with no child dataflow is rejected, so a stage is a paste target only when
			// it holds a child dataflow.
			if (o is ICanvas || (o is Stage && (o as Stage).ChildDataflow != null))
			{
				if (controller.AccessMode.Allows(FlowPermissions.Edit))
				{
					return stageClipboardHelper.HasItemToPaste(controller);
				}
			}
			return false;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o, controller);
			var item = new ActionItem("Paste", Resources.Paste, new DefaultPainter("PasteHS.png"), handler);

			return new ActionItem[] {item};
		}

		private ActionHandler GetActionHandler(object o, DataflowController controller)
		{
			Stage parentStage = null;
			if (o is Stage && (o as Stage).ChildDataflow != null) 
			{
				parentStage = o as Stage;            
			} 

			// This is null when o is a stage, which leaves parentStage as the only paste target
			// passed on.
			var canvas = o as ICanvas;

			var contextActions = new CanvasContextActions(controller, canvas, parentStage);
			contextActions.ClipboardHelper = stageClipboardHelper;
			contextActions.EventMediator = controller.EventMediator;
			return contextActions.OnPasteStage;
		}
	}

}
