/*
 * Turns an activity spec dropped onto the canvas into a model activity bound to the dropped canvas
 * node. Operate builds the activity by spec name through the injected factory and gets its label
 * from the controller. It records the node–activity association and adds the activity to the
 * process flow structure. It then gives the node the activity's painter, image and text. Any
 * exception is logged and reported by returning true.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ProcessFlows.Activities;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class ActivityDropOperator : IProcessFlowOperator
	{
		#region Logger

		private static readonly ILog log = LogManager.GetLogger(typeof (ActivityDropOperator));

		#endregion

		private ActivityFactory factory;

		public ActivityDropOperator(ActivityFactory activityFactory)
		{
			if (activityFactory == null)
				throw new ArgumentNullException("activityFactory");
			factory = activityFactory;
		}

		#region IProcessFlowOperator Members

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return applicationEvent is ActivitySpecDroppedEvent;
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			bool cancel = false;
			try
			{
				// CanOperate admits only ActivitySpecDroppedEvent, so this cast is non-null when
				// Operate follows CanOperate.
				var activitySpecDroppedEvent = applicationEvent as ActivitySpecDroppedEvent;
				ActivitySpec activitySpec = activitySpecDroppedEvent.ActivitySpec;
				log.DebugFormat("ActivitySpec.Name = {0}", activitySpec.Name);
				Activity activity = factory.Create(activitySpec.Name);
				log.DebugFormat("Activity dropped: {0}", activity);

				string label = controller.GenerateActivityLabel(activity);
				activity.Metadata.Label = label;

				CanvasNode node = activitySpecDroppedEvent.CanvasNode;
				controller.ModelViewAssociation.AddAssociation(node, activity);
				controller.ProcessFlow.Structure.Add(activity);

				// The painter is initialized with the wrapper model before the node takes it, and
				// SetImage then renders from that painter. The node text reuses the label already
				// written to the metadata, so both match.
				activity.Metadata.ActivityPainter.Initialize(activity.Metadata.ActivityWrapperModel);
				node.Painter = activity.Metadata.ActivityPainter;
				node.SetImage();
				node.Text = label;
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Error during operator: {0}", ex));
				cancel = true;
			}
			return cancel;
		}

		#endregion
	}
}
