/*
 * Handles double-clicks on transition links. CanOperate accepts only an ObjectDoubleClickedEvent
 * whose canvas object is a CanvasActivityLink known to the controller's model-view association.
 * Operate finds the associated Transition, opens its view and updates the link's displayed view
 * state. Operate returns false once it has handled the event and true otherwise.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications;
using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ProcessFlows.Transitions;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
    public class TransitionDoubleClickedOperator : IProcessFlowOperator
    {
        public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
        {
            bool shouldOperate = false;

            ObjectDoubleClickedEvent objectDoubleClickedEvent = applicationEvent as ObjectDoubleClickedEvent;

            if (objectDoubleClickedEvent != null)
            {
                // Both tests must pass. Double-clicks on nodes, or on links without a model
                // object, are left to other operators.
                shouldOperate = objectDoubleClickedEvent.CanvasObject is CanvasActivityLink
                    && controller.ModelViewAssociation.IsAssociatedCanvasObject(objectDoubleClickedEvent.CanvasObject);
            }

            return shouldOperate;
        }

        public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
        {
            bool next = true;
            ObjectDoubleClickedEvent objectDoubleClickedEvent = applicationEvent as ObjectDoubleClickedEvent;

            if (objectDoubleClickedEvent != null)
            {
                // The type of the canvas object is not checked again here, so Operate relies on
                // CanOperate having filtered the event.
                CanvasActivityLink canvasLink = objectDoubleClickedEvent.CanvasObject as CanvasActivityLink;
                Transition transition = controller.ModelViewAssociation.GetAssociatedModelObject(objectDoubleClickedEvent.CanvasObject) as Transition;
          
                if (transition != null)
                {
                    transition.ShowView();
                    // The link state is set after ShowView, so it reflects the view that was just
                    // opened.
                    TransitionLinkHelper.SetLinkViewState(transition, canvasLink);
                    // False is returned only when a transition was found and shown.
                    next = false;
                }
            }

            return next;
        }
    }
}
