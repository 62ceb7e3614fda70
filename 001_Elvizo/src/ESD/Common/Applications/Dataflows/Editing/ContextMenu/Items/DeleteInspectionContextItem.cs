/*
 * Lists one delete entry for each inspection point on a channel's canvas link. CanGet requires
 * edit permission, a Channel, an associated link that is not a report link, and an inspection
 * controller that says points can be deleted. GetActionItems asks the inspection controller for
 * the link's points. For each point it creates a separate ChannelContextActions whose Context is
 * that point, so each entry deletes only its own point. Each title is the resource format string
 * filled with the point's name.
 */
using System;
using System.Collections.Generic;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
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
	public class DeleteInspectionContextItem : IDataflowContextItemProvider
	{
		private const string previewPainterString = "table_delete.png";
		private IEventMediator eventMediator;
		private static readonly ILog log = LogManager.GetLogger(typeof (DeleteInspectionContextItem));

		public IEventMediator EventMediator
		{
			get { return eventMediator; }
			set { eventMediator = value; }
		}

		public bool CanGet(object o, DataflowController controller)
		{
			var canGet = false;

			if (controller.AccessMode.Allows(FlowPermissions.Edit) && o is Channel && CanDeleteInspectionPoints(o, controller))
			{
				canGet = true;
			}

			return canGet;
		}

		public ActionItem[] GetActionItems(object o, DataflowController controller)
		{
			log.Debug("GetActionItems");
			var actionItemList = new List<ActionItem>();
			// If there is no link or no inspection controller, the loop sees an empty array and
			// the method returns an empty item array.
			foreach (var inspectionPoint in GetInspectionPoints(o, controller))
			{
				var handler = GetActionHandler(o, inspectionPoint);
                // Every entry shares the name DeleteInspection; only the formatted title and the
                // bound handler differ. For example, two points on a link give two entries, each
                // titled with its own point's name.
                var item = new ActionItem("DeleteInspection", String.Format(Resources.DeleteInspectionString, inspectionPoint.Name), new DefaultPainter(previewPainterString), handler);
				actionItemList.Add(item);
			}

			return actionItemList.ToArray();
		}

	    private ActionHandler GetActionHandler(object o, InspectionPoint inspectionPoint)
		{
            ActionHandler actionHandler = null;
		    var channel = o as Channel;
		    if (channel != null)
		    {
		        // A new actions object per point keeps each handler's Context separate. One shared
		        // instance would leave every entry acting on the last point assigned.
		        var contextActions = new ChannelContextActions(channel);
                contextActions.EventMediator = eventMediator;
                contextActions.Context = inspectionPoint;
                actionHandler = contextActions.OnDeleteInspectionPoint;
		    }
		    return actionHandler;
		}

		private bool CanDeleteInspectionPoints(object o, DataflowController controller)
		{
			
			// Report links are excluded here. A missing inspection controller also gives false,
			// which hides the entry.
			var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(o) as ICanvasLink;
            if ((canvasObject != null) && !(canvasObject is CanvasReportLink))
            {
                var inspectionController = controller.DataflowInspectionController;
                if (inspectionController != null)
                {
                    return inspectionController.CanDeleteInspectionPoints(canvasObject);
                }
            }
            return false;
		}

		private InspectionPoint[] GetInspectionPoints(object o, DataflowController controller)
		{
			var canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(o) as ICanvasLink;
			if (canvasObject != null)
			{
                var inspectionController = controller.DataflowInspectionController;
			    if (inspectionController != null)
			    {
                    return inspectionController.GetInspectionPoints(canvasObject);
			    }
			}
			// Returns an empty array rather than null, so GetActionItems can iterate without a
			// null check.
			return new InspectionPoint[0];
		}
	}
}
