/*
 * Keeps the transition model in step when one end of a link is dragged to another port. A change
 * that creates a cycle asks the user. Choosing Cancel puts the link back on its original port and
 * removes unconnected ports from the node it was dropped on. Otherwise the transition gets a new
 * ID, is detached from its old activity and that activity's port, and is attached to the activity
 * behind the new port. Forwards means the end of the link moved, and backwards means the start
 * moved. Operate returns true in every case.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
    public class TransitionRelinkOperator : IProcessFlowOperator
    {
        public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
        {
            // Every LinkRelinkedEvent is accepted, whether or not its link maps to a Transition.
            return applicationEvent is LinkRelinkedEvent;
        }
    
        public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
        {
            LinkRelinkedEvent linkRelinkedEvent = applicationEvent as LinkRelinkedEvent;
            if (linkRelinkedEvent != null)
            {
                ICanvasLink linkView = linkRelinkedEvent.CanvasLink;
                IModelViewAssociation modelViewAssociation = controller.ModelViewAssociation;
                // The transition is looked up before the relink check but is used only after it
                // passes.
                Transition transition = modelViewAssociation.GetAssociatedModelObject(linkView) as Transition;

                if(!CanRelinkTransition(controller, linkRelinkedEvent))
                {
                    UndoRelink(linkRelinkedEvent);
                    // Undoing also returns true, the same result as a completed relink.
                    return true;
                }


                // The ID is regenerated before the transition is moved from its old activity to
                // the new one.
                transition.RegenerateID();
                if (linkRelinkedEvent.Forwards)
                {
                    CleanUpTransitionToActivity(transition, modelViewAssociation, linkRelinkedEvent.OriginalEndPort);
                    SetTransitionToActivity(transition, modelViewAssociation, linkView.ToCanvasPort);
                }
                else
                {
                    // The original start port is passed here, so RemoveOutputPort gets the port
                    // that was recorded as the moved start.
                    CleanUpTransitionFromActivity(transition, modelViewAssociation, linkRelinkedEvent.OriginalStartPort);
                    SetTransitionFromActivity(transition, modelViewAssociation, linkView.FromCanvasPort);
                }
            }
            return true;
        }

        static void UndoRelink(LinkRelinkedEvent linkRelinkedEvent)
        {
            ICanvasNode nodeToClean;
            if(linkRelinkedEvent.Forwards)
            {                
                // The new node is saved before the port is reset, because afterwards the link no
                // longer points to it.
                nodeToClean = linkRelinkedEvent.CanvasLink.ToCanvasPort.CanvasNode;
                linkRelinkedEvent.CanvasLink.ToCanvasPort = linkRelinkedEvent.OriginalEndPort;
            }
            else
            {
                nodeToClean = linkRelinkedEvent.CanvasLink.FromCanvasPort.CanvasNode;
                linkRelinkedEvent.CanvasLink.FromCanvasPort = linkRelinkedEvent.OriginalStartPort;
            }

            // Only the node the link was dragged onto is cleaned, which drops the port created by
            // the abandoned drop.
            nodeToClean.RemoveUnconnectedPorts();
        }

        static bool CanRelinkTransition(ProcessFlowController controller, LinkRelinkedEvent linkRelinkedEvent)
        {
            bool canRelink = true;

            if (controller.Canvas.HasCycle(linkRelinkedEvent.CanvasLink))
            {
                // Only Cancel blocks the relink. Choosing OK keeps it even though it forms a
                // cycle.
                if(MessageBox.Show(Resources.CannotRelinkTransitionMsg, Resources.CannotRellinkTransitionCaption, MessageButtons.OKCancel, MessageIcon.Warning).Equals(MessageResult.Cancel))
                {
                    canRelink = false;
                }
            }

            return canRelink;
        }

        static void CleanUpTransitionToActivity(Transition transition, IModelViewAssociation modelViewAssociation,
            ICanvasPort originalEndPort)
        {
            IProcessFlowNode originalToActivity = transition.ToActivity;
            // The transition leaves the old target's input list before it is added to the new one.
            originalToActivity.InputTransitions.Remove(transition);
            
            ICanvasNode nodeToClean = (ICanvasNode) modelViewAssociation.GetAssociatedCanvasObject(originalToActivity);
            // The old input port is removed whenever both objects exist, without the link-count
            // check used for output ports.
            if (nodeToClean != null && originalEndPort != null)
            {
                nodeToClean.RemoveInputPort(originalEndPort);
            }

        }

        static void SetTransitionToActivity(Transition transition, IModelViewAssociation modelViewAssociation,
            ICanvasPort toCanvasPort)
        {
            IProcessFlowNode toProcessFlowNode =
                modelViewAssociation.GetAssociatedModelObject(toCanvasPort.CanvasNode) as IProcessFlowNode;

            // The target node has to be an Activity; any other node type makes this cast throw.
            transition.ToActivity = (Activity) toProcessFlowNode;
            toProcessFlowNode.InputTransitions.Add(transition);
        }

        static void SetTransitionFromActivity(Transition transition, IModelViewAssociation modelViewAssociation,
            ICanvasPort fromCanvasPort)
        {
            IProcessFlowNode toProcessFlowNode =
                modelViewAssociation.GetAssociatedModelObject(fromCanvasPort.CanvasNode) as IProcessFlowNode;

            // The node behind the new start port becomes the transition's source, and the
            // transition joins its output list.
            transition.FromActivity = (Activity) toProcessFlowNode;
            toProcessFlowNode.OutputTransitions.Add(transition);
        }

        static void CleanUpTransitionFromActivity(Transition transition, IModelViewAssociation modelViewAssociation,
    ICanvasPort originalFromPort)
        {
            IProcessFlowNode originalFromActivity = transition.FromActivity;
            // The transition leaves the old source's output list before SetTransitionFromActivity
            // adds it to the new one.
            originalFromActivity.OutputTransitions.Remove(transition);

            ICanvasNode nodeToClean = (ICanvasNode)modelViewAssociation.GetAssociatedCanvasObject(originalFromActivity);
            // An output port can start several links; it goes only when the moved link was its
            // last one, since removing a port also takes its links off the canvas.
            if (nodeToClean != null && originalFromPort != null && originalFromPort.CanvasLinks.Length == 0)
            {
                nodeToClean.RemoveOutputPort(originalFromPort);
            }
        }
    }
}
