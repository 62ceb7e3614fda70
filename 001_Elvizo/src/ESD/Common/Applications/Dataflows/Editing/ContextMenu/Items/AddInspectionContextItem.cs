/*
 * Offers a single add-inspection-point menu entry for a channel in the dataflow editor's context
 * menu. CanGet rejects view access and anything that is not a Channel. It then finds the channel's
 * canvas link and asks the controller's inspection controller whether a point may be added there.
 * GetActionItems builds one item whose handler is a ChannelContextActions bound to the channel and
 * to the EventMediator held here. Until EventMediator is assigned, that actions object receives
 * null.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESDCommonUI;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
	public class AddInspectionContextItem : IDataflowContextItemProvider
	{
		private const string previewPainterString = "table_view.png";
		private IEventMediator eventMediator;
	    private static readonly ILog log = LogManager.GetLogger(typeof (AddInspectionContextItem));

		public IEventMediator EventMediator
		{
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
		    var canGet = false;

            // The && chain evaluates left to right, so the canvas lookup in CanAddInspectionPoint
            // runs only for a Channel outside view access.
            if (!(controller.AccessMode is ViewAccess) && o is Channel && CanAddInspectionPoint(o, controller))
			{
				canGet = true;
			}

			return canGet;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			log.Debug("GetActionItems");
			var handler = GetActionHandler(o);
			var item = new ActionItem("AddInspectionPoint", Resources.AddInspectionString, new DefaultPainter(previewPainterString), handler);
			return new ActionItem[] { item };
		}

		/// <summary>
		/// Returns null when o is not a Channel; CanGet returns false for such objects.
		/// </summary>
		private ActionHandler GetActionHandler(object o)
		{
            ActionHandler actionHandler = null;
            var channel = o as Channel;
		    if (channel != null)
		    {
		        var contextActions = new ChannelContextActions(channel);
		        contextActions.EventMediator = eventMediator;
		        actionHandler = contextActions.OnAddInspectionPoint;
		    }
            return actionHandler;
		}

	    /// <summary>
	    /// Report links are refused, and so is a link whose parent is a CanvasSubGraph. An
	    /// ICanvasLink that is not a CanvasLink skips the parent check and goes straight to the
	    /// inspection controller. With no inspection controller, or no associated link, the result
	    /// is false.
	    /// </summary>
	    private bool CanAddInspectionPoint(object o, DataflowController controller)
	    {
            var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(o) as ICanvasLink;
	        if ((canvasObject != null) && !(canvasObject is CanvasReportLink))
	        {
                var canvasLink = (canvasObject as CanvasLink);
                if (canvasLink != null)
                {
                    var group = canvasLink.Parent;
                    if ((group != null) && (group is CanvasSubGraph))
                    {
                        return false;
                    }
                }
                var inspectionController = controller.DataflowInspectionController;
                if (inspectionController != null)
                {
                    return inspectionController.CanAddInspectionPoint(canvasObject);
                }
	        }
			return false;
		}
	}
}
