/*
 * Turns a RemoveActivityNodeEvent for an activity already in the process flow structure into the
 * base class's confirm-and-fire delete path. It always returns false, and the inherited
 * DeleteHelper must be assigned before it runs.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.ProcessFlow.Events;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	internal class RemoveActivityOperator : AbstractObjectDeletingOperator
	{
		#region Logger

		private static readonly ILog log = LogManager.GetLogger(typeof (RemoveActivityOperator));

		#endregion

		#region Overrides of AbstractObjectDeletingOperator

		public override bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			var deleteEvent = applicationEvent as RemoveActivityNodeEvent;
			return deleteEvent != null && controller.ProcessFlow.Structure.Contains(deleteEvent.ActivityNode);
		}

		public override bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			log.Debug("Operate");
			var deleteEvent = applicationEvent as RemoveActivityNodeEvent;
			FireDeleteObjectEvent(deleteEvent.ActivityNode, controller);
			return false;
		}

		#endregion
	}
}
