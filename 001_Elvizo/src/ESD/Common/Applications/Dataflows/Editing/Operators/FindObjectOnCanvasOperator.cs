/*
 * Scrolls the dataflow canvas so that an object with a given ID is visible. CanOperate accepts a
 * FindDataflowObjectOnCanvasEvent only when its DataflowID equals this controller's dataflow ID,
 * so each open dataflow responds only to requests meant for it. Operate searches the structure
 * first and then the reports. If a canvas object is associated with the model object it finds, the
 * canvas makes it visible. Operate always returns false.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class FindObjectOnCanvasOperator : IDataflowOperator
    {
        #region Members

        public bool CanOperate(DataflowController controller, Elvizo.ESD.ApplicationShell.Events.Framework.IApplicationEvent applicationEvent)
        {
            FindDataflowObjectOnCanvasEvent findObjectEvent = applicationEvent as FindDataflowObjectOnCanvasEvent;
            bool returnValue = false;

            // An event for a different dataflow, or any other event type, is declined.
            if (findObjectEvent != null && findObjectEvent.DataflowID == controller.Dataflow.Metadata.ID)
            {
                returnValue = true;
            }

            return returnValue;
        }

        public bool Operate(DataflowController controller,
                                Elvizo.ESD.ApplicationShell.Events.Framework.IApplicationEvent applicationEvent)
        {
            bool refresh = false;
            FindDataflowObjectOnCanvasEvent findObjectEvent = applicationEvent as FindDataflowObjectOnCanvasEvent;
            // The reports are searched only when the structure has no object with that ID.
            object modelObject = controller.Dataflow.Structure.FindObjectByID(findObjectEvent.ObjectID) ?? controller.Dataflow.Reports.FindNodeByID(findObjectEvent.ObjectID);
            if (modelObject != null)
            {
                ICanvasObject canvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(modelObject);

                // An object that is found but has no canvas object is skipped without a message.
                if (canvasObject != null)
                {
                    controller.Canvas.MakeVisible(canvasObject);
                }
            }

            return refresh;
        }

        #endregion Members
    }
}
