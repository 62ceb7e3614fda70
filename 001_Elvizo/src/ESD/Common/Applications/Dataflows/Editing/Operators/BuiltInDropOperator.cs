using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Managers;
using Elvizo.ESD.Managers.Painters;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents the dataflow editor builtin drop Operator. 
    /// </summary>
    public class BuiltInDropOperator : IDataflowOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof (BuiltInDropOperator));

        #endregion

        #region -- Data Members --

        private BuiltInBuilder builtInBuilder;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="BuiltInDropOperator"/>.
        /// </summary>
        /// <param name="newBuiltInBuilder">The built in Builder.</param>
        public BuiltInDropOperator(BuiltInBuilder newBuiltInBuilder)
        {
            if (newBuiltInBuilder == null)
            {
                throw new ArgumentNullException("builtInBuilder");
            }
            builtInBuilder = newBuiltInBuilder;
        }

        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is BuiltInSpecDroppedEvent;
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
            // Returns true after a normal run and false when an exception is caught and logged.
            bool returnValue = true;
            try
            {
                log.Debug("Operate");

                BuiltInSpecDroppedEvent evt = applicationEvent as BuiltInSpecDroppedEvent;
                BuiltInSpec builtInSpec = evt.BuiltInSpec;
                DataflowInterface dataflowInterface = builtInBuilder.ConstructBuiltIn(builtInSpec);
                
                // The painter is set up from the model before it is given to the canvas node, so
                // SetImage draws the right icon.
                dataflowInterface.StagePainter.Initialize(dataflowInterface.Model);
                evt.CanvasNode.Painter = dataflowInterface.StagePainter;
                evt.CanvasNode.SetImage();
                dataflowInterface.DataflowInfo = new DataflowInfo(controller.Dataflow);
                // The association is added before the node joins the dataflow, so handlers that
                // react to the addition can find its canvas node.
                controller.ModelViewAssociation.AddAssociation(evt.CanvasNode, dataflowInterface);
                controller.Dataflow.AddNode(dataflowInterface);
                // The label is made after AddNode, so the name is generated with the new node
                // already in the dataflow.
                dataflowInterface.Name = controller.GenerateStageLabel(dataflowInterface);
                evt.CanvasNode.Text = dataflowInterface.Name;
                // In an embedded flow, the parent flow is told about the drop through its canvas
                // ID and the ID of this dataflow.
                if (controller.Parentflow != null)
                {
                    controller.EventMediator.FireEvent(new EmbeddedFlowBuiltInDropEvent(dataflowInterface,
                                                                                         evt.CanvasID,
                                                                                         controller.Dataflow.Metadata.
                                                                                             ID,
                                                                                         controller.Parentflow));
                }

                controller.FireDocumentNodeAddedEvent(dataflowInterface);
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Error during operator: {0}", exception));
                returnValue = false;
            }
            return returnValue;
        }

        #endregion
    }
}
