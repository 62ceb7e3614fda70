/*
 * Turns a RemoveTransitionEvent for a transition already in the process flow structure into the
 * base class's confirm-and-fire delete path. It always returns false, and the inherited
 * DeleteHelper must be assigned before it runs.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class TransitionDeletedOperator : AbstractObjectDeletingOperator
	{
		#region Logger

		private static readonly ILog log = LogManager.GetLogger(typeof (TransitionDeletedOperator));

		#endregion

		#region Overrides of AbstractObjectDeletingOperator

		public override bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			var deleteEvent = applicationEvent as RemoveTransitionEvent;
			return deleteEvent != null && controller.ProcessFlow.Structure.Contains(deleteEvent.Transition);
		}

		public override bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			log.Debug("Operate");
			var deleteEvent = applicationEvent as RemoveTransitionEvent;
			FireDeleteObjectEvent(deleteEvent.Transition, controller);
			return false;
		}

		#endregion
	}
}
