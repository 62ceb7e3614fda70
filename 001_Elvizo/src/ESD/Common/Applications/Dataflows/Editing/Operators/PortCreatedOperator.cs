/*
 * Creates the model port for a port just added to a canvas node. Operate finds the dataflow node
 * associated with the port's canvas node and builds a Port labelled by the controller. It copies
 * that label onto the canvas port, associates the two, and adds the port to the node as an input
 * or an output. A canvas node without a model node, or a port that is neither input nor output, is
 * logged and reported as an error.
 */
#region

using Northwoods.Go;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class PortCreatedOperator : IDataflowOperator
    {
        /// <summary>
        ///  Defines a logger for this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (PortCreatedOperator));

        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is PortCreatedEvent;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var hadErrors = false;
            // A PortCreatedEvent without a CanvasPort is skipped and counts as success.
            var canvasPort = (applicationEvent as PortCreatedEvent).CanvasPort;
            if (canvasPort != null)
            {
                ICanvasNode node = canvasPort.CanvasNode;
                var dataflowNode =
                    controller.ModelViewAssociation.GetAssociatedModelObject(node) as AbstractDataflowNode;

                if (dataflowNode != null)
                {
                    // Instantiate a model object to manage this port
                    var port = new Port {Label = controller.GeneratePortLabel(dataflowNode.ID, canvasPort.IsInputPort)};
                    {
                        var canvasDataflowPort = canvasPort as CanvasPort;
                        // Only a concrete CanvasPort gets the label as its Name; other port types
                        // keep their own.
                        if (canvasDataflowPort != null) canvasDataflowPort.Name = port.Label;
                    }

                    // associate the ports...
                    controller.ModelViewAssociation.AddAssociation(canvasPort, port);

                    // Add the port to the dataflow node.
                    if (canvasPort.IsInputPort)
                    {
                        dataflowNode.AddInputPort(port);
                    }
                    else if (canvasPort.IsOutputPort)
                    {
                        dataflowNode.AddOutputPort(port);
                    }
                    else
                    {
                        // By this point the association is already made, but the port belongs to
                        // no node, and the error is only logged.
                        Log.Error(string.Format("This port doesn't appear to be attached to a node! id = {0}",
                                                canvasPort.ID));
                        hadErrors = true;
                    }
                }
                else
                {
                    Log.Error(
                        string.Format(
                            "Found a canvas object that doesn't have an association with the model: id = {0}",
                            node.ID));
                    hadErrors = true;
                }
            }
            return hadErrors;
        }
        #endregion
    }
}
