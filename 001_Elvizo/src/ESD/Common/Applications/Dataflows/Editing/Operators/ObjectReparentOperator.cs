/*
 * Keeps the model in step when a stage's canvas node is dragged into or out of a subgraph.
 * CanOperate needs an ObjectReparentEvent whose child and parent canvas objects are both non-null
 * and registered with the model-view association. Operate resolves the child stage and the
 * subgraph's stage. On the before-change pass it only regenerates IDs; on the after-change pass it
 * moves the stage between the controller's dataflow and the parent stage's child dataflow and
 * fires an IteratorChangedEvent.
 */
using System.Collections.Generic;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// Operator that moves a stage into or out of a sub graph.
    /// </summary>
    public class ObjectReparentOperator : IDataflowOperator
    {
        #region -- IDataflowOperator Members --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller,
                               IApplicationEvent applicationEvent)
        {
            ObjectReparentEvent reparentObjectEvent = applicationEvent as ObjectReparentEvent;

            return reparentObjectEvent != null
                   && reparentObjectEvent.CanvasObject != null
                   && reparentObjectEvent.ParentObject != null
                   && controller.ModelViewAssociation.IsAssociatedCanvasObject(
                       reparentObjectEvent.CanvasObject)
                   && controller.ModelViewAssociation.IsAssociatedCanvasObject(
                       reparentObjectEvent.ParentObject);
        }

        /// <summary>
        /// Operates the specified application event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation returns an error and should terminate
        /// the loop; otherwise, false.</returns>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            // Never set to true, so Operate returns false on every path.
            bool error = false;
            // A direct cast that relies on CanOperate having confirmed the event type.
            ObjectReparentEvent evt = (ObjectReparentEvent)applicationEvent;
            CanvasNode childGraphNode = evt.CanvasObject as CanvasNode;

            // Nothing happens unless the child is a CanvasNode mapped to a Stage and the parent is
            // a CanvasSubGraph mapped to a Stage.
            if(childGraphNode != null)
            {
                Stage childStage =
                    controller.ModelViewAssociation.GetAssociatedModelObject(childGraphNode) as Stage;

                if (childStage != null && evt.ParentObject != null)
                {
                    CanvasSubGraph subGraph = evt.ParentObject as CanvasSubGraph;

                    if (subGraph != null)
                    {
                        Stage parentStage =
                            controller.ModelViewAssociation.GetAssociatedModelObject(subGraph) as Stage;

                        if (parentStage != null)
                        {
                            if (evt.BeforeChange)
                            {
                                // Before the move, the child stage and every channel on its ports,
                                // including subgraph ports' internal channels, receive new IDs.
                                RegenerateID(childStage);
                            }
                            else {
                                // IsRemoved means the stage leaves the subgraph: it goes from the
                                // parent's child dataflow to the controller's dataflow, otherwise
                                // the reverse. In both cases it is removed from the old dataflow
                                // before being added to the new one.
                                if (evt.IsRemoved)
                                {
                                    parentStage.ChildDataflow.RemoveNode(childStage);
                                    controller.Dataflow.AddNode(childStage as IDataflowNode);
                                }
                                else
                                {
                                    controller.Dataflow.RemoveNode(childStage as IDataflowNode);
                                    parentStage.ChildDataflow.AddNode(childStage);
                                }
                                // Fired once per after-change pass, whichever way the stage moved.
                                controller.EventMediator.FireEvent(new IteratorChangedEvent());
                            }
                        }
                    }
                }
            }

            return error;
        }

        private void RegenerateID(AbstractDataflowNode stage)
        {
            stage.RegenerateID();
            RegenerateChannelID(stage.InputPorts);
            RegenerateChannelID(stage.OutputPorts);
        }


        /// <summary>
        /// A port without a channel, or whose channel lacks IDataflowIDObject, skips only that
        /// channel; the internal channel check below still runs.
        /// </summary>
        private void RegenerateChannelID(IEnumerable<IDataflowPort> ports)
        {
            foreach (IDataflowPort port in ports)
            {
                IDataflowChannel channel = port.Channel;

                if (channel != null)
                {
                    IDataflowIDObject idObject = channel as IDataflowIDObject;
                    if (idObject != null)
                    {
                        idObject.RegenerateID();
                    }
                }
                // For a DataflowSubGraphPort the internal channel, when present and an
                // IDataflowIDObject, also gets a new ID alongside the port's outer channel.
                if (port is DataflowSubGraphPort)
                {
                    IDataflowChannel embeddedChannel = (port as DataflowSubGraphPort).InternalChannel;
                    if (embeddedChannel != null)
                    {
                        IDataflowIDObject idObject = embeddedChannel as IDataflowIDObject;
                        if (idObject != null)
                        {
                            idObject.RegenerateID();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
