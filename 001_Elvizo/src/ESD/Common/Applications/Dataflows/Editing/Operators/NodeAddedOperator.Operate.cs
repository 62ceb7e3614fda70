#region

using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// Keeps the controller's bookkeeping in step with a node that joined its dataflow before it
    /// was drawn (a pasted, copied or converted stage): the stage's model is bound to the stage,
    /// and the node's label and port labels are registered with the naming manager (when not
    /// known yet), so that later generated labels do not collide with them. The drawing itself is made by whoever
    /// added the node; this operator never creates a canvas object.
    /// </summary>
    public partial class NodeAddedOperator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NodeAddedOperator));

        /// <summary>
        /// Returns true so the following operators see the event too, and false when the
        /// bookkeeping failed.
        /// </summary>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            bool returnValue = true;
            try
            {
                var nodeAddedEvent = applicationEvent as DataflowNodeAddedEvent;
                IDataflowNode node = nodeAddedEvent.DataflowNode;

                // The event reaches every open controller; only the flow that holds the node
                // reacts.
                if (controller.Dataflow != null && controller.Dataflow.Contains(node))
                {
                    log.DebugFormat("Node '{0}' was added to dataflow '{1}'", node.ID, controller.Dataflow.Metadata.ID);

                    Stage stage = node as Stage;
                    if (stage != null)
                    {
                        IStageModel stageModel = stage.Model as IStageModel;
                        if (stageModel != null && stageModel.DataflowNode != stage)
                        {
                            stageModel.DataflowNode = stage;
                        }
                    }

                    AbstractDataflowNode dataflowNode = node as AbstractDataflowNode;
                    if (controller.NamingManager != null && dataflowNode != null)
                    {
                        // Names are reference counted, and the code that added the node may have
                        // registered them already, so only unknown names are added.
                        RegisterName(controller, dataflowNode.Name);
                        foreach (IDataflowPort port in node.InputPorts)
                        {
                            RegisterName(controller, node.ID + ".input." + port.Label);
                        }
                        foreach (IDataflowPort port in node.OutputPorts)
                        {
                            RegisterName(controller, node.ID + ".output." + port.Label);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Error during operator: {0}", exception));
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// The key format of port names must match the one DataflowController uses
        /// ("&lt;nodeID&gt;.input.&lt;label&gt;").
        /// </summary>
        private static void RegisterName(DataflowController controller, string name)
        {
            if (!string.IsNullOrEmpty(name) && !controller.NamingManager.IsNameExisting(name))
            {
                controller.NamingManager.AddExistingName(name);
            }
        }
    }
}
