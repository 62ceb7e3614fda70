/*
 * Filters a pending canvas deletion through the shared confirmation. An empty result cancels the
 * event; otherwise the event's object list is narrowed to the allowed objects. Operate returns
 * false whatever the outcome, so the decision reaches the caller only through the event.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Events;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class ObjectDeletingOperator : AbstractObjectDeletingOperator
	{
		#region Overrides of AbstractObjectDeletingOperator

		public override bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return applicationEvent is ObjectDeletingEvent;
		}

		public override bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			var deletingEvent = applicationEvent as ObjectDeletingEvent;
			if (deletingEvent != null)
			{
				var canvasObjects = AllowDelete(deletingEvent.CanvasObjects, controller);
				bool cancel = canvasObjects.Length == 0;
				if (!cancel)
					deletingEvent.CanvasObjects = canvasObjects;
				deletingEvent.Cancel = cancel;
			}
			return false;
		}

		#endregion
	}
}
