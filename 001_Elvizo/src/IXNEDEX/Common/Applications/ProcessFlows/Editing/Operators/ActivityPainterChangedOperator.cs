/*
 * Keeps a canvas node's painter in step when the painter of its process flow activity changes.
 * Operate finds the canvas object associated with the event's node. Only when that node is an
 * Activity and the object is a CanvasNode does it reassign the painter and redraw the image;
 * otherwise nothing changes and false is returned. An exception is logged and returns true.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Events;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class ActivityPainterChangedOperator : IProcessFlowOperator
	{
		#region Logger

		private static readonly ILog log = LogManager.GetLogger(typeof (ActivityPainterChangedOperator));

		#endregion

		#region IProcessFlowOperator Members

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return applicationEvent is ActivityPainterChangedEvent;
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			bool cancel = false;
			try
			{
				var activityPainterChangedEvent = applicationEvent as ActivityPainterChangedEvent;
				var canvasNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(activityPainterChangedEvent.ProcessFlowNode) as CanvasNode;
				var activity = activityPainterChangedEvent.ProcessFlowNode as Activity;
				if (activity != null && canvasNode != null)
				{
					canvasNode.Painter = activity.ActivityPainter;
					canvasNode.SetImage();
				}
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Error during operator: {0}", ex.ToString()));
				cancel = true;
			}
			return cancel;
		}

		#endregion
	}
}
