/*
 * Lets the inherited AllowDelete veto a pending deletion of canvas objects by setting Cancel on
 * the ObjectDeletingEvent.
 */
#region

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Events;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class ObjectDeletingOperator : AbstractObjectDeletingOperator
    {
        #region IDataflowOperator Members

        public override bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is ObjectDeletingEvent;
        }

        public override bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var objectDeletingEvent = applicationEvent as ObjectDeletingEvent;
            if (objectDeletingEvent != null)
            {
                var allowDelete = AllowDelete(objectDeletingEvent.CanvasObjects, controller, applicationEvent);
                // Cancel is overwritten either way, so an earlier true is cleared when AllowDelete
                // allows the delete; Operate reports no error whatever the outcome.
                objectDeletingEvent.Cancel = !allowDelete;
            }
            return false;
        }
        #endregion
    }
}
