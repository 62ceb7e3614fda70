/*
 * Removes the model counterpart of a canvas object that has already been deleted. CanOperate
 * accepts only deleted objects that still have a model association. For an Activity, Operate first
 * deletes every output and input transition, then the activity itself, through the injected
 * helper. A link is deleted directly, and a null or unrecognised model object is logged and
 * returns true. Each link deletion detaches the canvas link from its ports, removes the model
 * link, then prunes unconnected ports on both end nodes.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Deleting;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class ObjectDeletedOperator : IProcessFlowOperator
	{
		private readonly ProcessFlowObjectDeleteHelper DeleteHelper;

		private static readonly ILog Log = LogManager.GetLogger(typeof (ObjectDeletedOperator));

		public ObjectDeletedOperator(ProcessFlowObjectDeleteHelper processFlowObjectDeleteHelper)
		{
			if (processFlowObjectDeleteHelper == null)
				throw new ArgumentNullException("processFlowObjectDeleteHelper");
			DeleteHelper = processFlowObjectDeleteHelper;
		}

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
		    ObjectDeletedEvent deleteEvent = applicationEvent as ObjectDeletedEvent;
			return deleteEvent != null && controller.ModelViewAssociation.IsAssociatedCanvasObject(deleteEvent.CanvasObject);
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			ObjectDeletedEvent objectDeletedEvent = applicationEvent as ObjectDeletedEvent;
			bool cancel = false;
			object processFlowObject = controller.ModelViewAssociation.GetAssociatedModelObject(objectDeletedEvent.CanvasObject);
			if (processFlowObject != null)
			{
				if (processFlowObject is Activity)
				{
					DeleteLinks(processFlowObject as IProcessFlowNode, controller);
					DeleteHelper.Delete((processFlowObject as Activity), controller);
				}
				else if (processFlowObject is IProcessFlowLink)
				{
					DeleteLink(processFlowObject as IProcessFlowLink, controller);
				}
				else
				{
					Log.Error(string.Format("Don't know how to remove this object: {0}", processFlowObject));
					cancel = true;
				}
			}
			else
			{
				Log.Error(string.Format("Could not get the process flow object for this object: {0}", processFlowObject));
				cancel = true;
			}

			return cancel;
		}

		private void DeleteLinks(IProcessFlowNode node, ProcessFlowController controller)
		{
			foreach (Transition transition in node.OutputTransitions.Transitions)
			{
				DeleteLink(transition, controller);
			}
			foreach (Transition transition in node.InputTransitions.Transitions)
			{
				DeleteLink(transition, controller);
			}
		}

		private void DeleteLink(IProcessFlowLink link, ProcessFlowController controller)
		{
			var canvasLink = controller.ModelViewAssociation.GetAssociatedCanvasObject(link) as ICanvasLink;
			// fromCanvasActivity holds the node at the link's ToActivity end and toCanvasNode the
			// node at its FromActivity end. When either has no association, the canvas link's
			// matching port supplies it.
			var fromCanvasActivity = controller.ModelViewAssociation.GetAssociatedCanvasObject(link.ToActivity) as ICanvasNode;
			var toCanvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(link.FromActivity) as ICanvasNode;
			if (canvasLink != null)
			{
				if (fromCanvasActivity == null)
					fromCanvasActivity = canvasLink.ToCanvasPort.CanvasNode;
				if (toCanvasNode == null)
					toCanvasNode = canvasLink.FromCanvasPort.CanvasNode;
				// Clearing both ports unhooks the canvas link from its nodes, so the
				// RemoveUnconnectedPorts calls below run on nodes the link no longer points into.
				canvasLink.FromCanvasPort = null;
				canvasLink.ToCanvasPort = null;
			}
			DeleteHelper.Delete(link, controller);
			// Either node can still be null when the canvas link itself had no association, and a
			// null node is skipped.
			if (fromCanvasActivity != null) fromCanvasActivity.RemoveUnconnectedPorts();
			if (toCanvasNode != null) toCanvasNode.RemoveUnconnectedPorts();
		}
	}
}
