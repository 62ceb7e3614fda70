/*
 * Shows a paste-as-sink entry on the canvas when the access mode allows editing and the shared
 * clipboard helper reports a source to paste. The handler is OnPasteStageAsSink on a
 * CanvasContextActions built from the controller and canvas, using the same clipboard helper.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	internal class PasteAsSinkContextItem : IDataflowContextItemProvider
	{
		private StageClipboardHelper stageClipboardHelper;

		public StageClipboardHelper StageClipboardHelper
		{
			get { return stageClipboardHelper; }
			set { stageClipboardHelper = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
			// The clipboard helper is read only after the canvas and permission checks succeed. It
			// must already be assigned by then, or the call throws NullReferenceException.
			return (o is ICanvas && controller.AccessMode.Allows(FlowPermissions.Edit) && stageClipboardHelper.HasSourceToPaste(controller));
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			var handler = GetActionHandler(o, controller);
			var item = new ActionItem("PasteAsSink", Resources.PasteAsSink, new DefaultPainter("PasteHS.png"), handler);

			return new ActionItem[] {item};
		}

		private ActionHandler GetActionHandler(object o, DataflowController controller)
		{
			var canvas = o as ICanvas;
			var contextActions = new CanvasContextActions(controller, canvas);
			contextActions.ClipboardHelper = stageClipboardHelper;
			// CanGet tests HasSourceToPaste, while this handler pastes as sink;
			// PasteAsSourceContextItem pairs HasSinkToPaste with OnPasteStageAsSource.
			return contextActions.OnPasteStageAsSink;
		}
	}
}
