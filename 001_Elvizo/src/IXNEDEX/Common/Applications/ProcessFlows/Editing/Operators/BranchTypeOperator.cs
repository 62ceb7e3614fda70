/*
 * Applies a join or split branch type chosen for an activity to both the model and its canvas
 * node. Operate checks that the activity and its associated canvas object exist, then dispatches
 * on the event subtype. Xor events go to one helper, And events to the other, and any other
 * ActivityBranchTypeEvent changes nothing. In each helper, IsInputMode selects the join side and
 * otherwise the split side.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.ProcessFlows.Activities;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class BranchTypeOperator : IProcessFlowOperator
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof (BranchTypeOperator));

		#region IProcessFlowOperator Members

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return applicationEvent is ActivityBranchTypeEvent;
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			// Returns true on the normal path, including when the activity or its canvas object is
			// missing, and false only when an exception is caught.
			bool cancel = true;
			try
			{
				var activityBranchTypeEvent = (ActivityBranchTypeEvent) applicationEvent;
				object activity = activityBranchTypeEvent.Activity;
				var activityObj = controller.ModelViewAssociation.GetAssociatedCanvasObject(activityBranchTypeEvent.Activity);
				if (activity == null || activityObj == null)
				{
					Log.Error("processFlow object is null");
				}
				else
				{
					// A model object that is not an Activity, or a canvas object that is not a
					// CanvasActivityNode, throws InvalidCastException here and lands in the catch
					// below.
					var processFlowActivity = (Activity) activity;
					var activityNode = (Controls.Canvas.Objects.CanvasActivityNode) activityObj;
					Log.Debug(string.Format("Process flow object: {0} of type {1}", activity, activity.GetType().FullName));
					Log.Debug(string.Format("Canvas object: {0} of type {1}", activityObj, activityObj.GetType().FullName));

					if (applicationEvent is ActivityXorBranchTypeEvent)
					{
						OperateOnActivityXorBranchTypeEvent(applicationEvent, processFlowActivity, activityNode);
					}
					else if (applicationEvent is ActivityAndBranchTypeEvent)
					{
						OperateOnActivityAndBranchTypeEvent(applicationEvent, processFlowActivity, activityNode);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Error during operator: {0}", ex));
				cancel = false;
			}
			return cancel;
		}

		private static void OperateOnActivityXorBranchTypeEvent(IApplicationEvent applicationEvent, Activity activity,
		                                                        Controls.Canvas.Objects.CanvasActivityNode canvasActivity)
		{
			var xorEvent = applicationEvent as ActivityXorBranchTypeEvent;
			if (xorEvent == null)
				return;

			if (xorEvent.IsInputMode)
			{
				// The model changes only when the type differs, so choosing the current type again
				// leaves the canvas flag untouched. Xor clears All on the join side and SplitAll
				// on the split side.
				if (activity.JoinType != BranchType.Xor)
				{
					activity.JoinType = BranchType.Xor;

					canvasActivity.All = false;
				}
			}
			else
			{
				if (activity.SplitType != BranchType.Xor)
				{
					activity.SplitType = BranchType.Xor;

					canvasActivity.SplitAll = false;
				}
			}
		}

		private static void OperateOnActivityAndBranchTypeEvent(IApplicationEvent applicationEvent, Activity activity,
		                                                        Controls.Canvas.Objects.CanvasActivityNode canvasActivity)
		{
			var andEvent = applicationEvent as ActivityAndBranchTypeEvent;
			if (andEvent == null)
				return;

			if (andEvent.IsInputMode)
			{
				// This mirrors the Xor case: And sets All for a join, or SplitAll for a split, to
				// true.
				if (activity.JoinType != BranchType.And)
				{
					activity.JoinType = BranchType.And;

					canvasActivity.All = true;
				}
			}
			else
			{
				if (activity.SplitType != BranchType.And)
				{
					activity.SplitType = BranchType.And;
					canvasActivity.SplitAll = true;
				}
			}
		}

		#endregion
	}
}
