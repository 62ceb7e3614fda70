/*
 * Turns a canvas selection into a new embedded flow stage. Boundary inputs and outputs are
 * computed from the selection itself, the current controller is cached under its flow ID, and
 * EmbeddedFlowBuilder builds the child flow. If DataflowIdHelper does not accept an ID the method
 * returns null; otherwise the stage is created, the child controller cached under its name, and
 * the navigation bar refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using log4net;
using Spring.Context;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    public class EmbeddedFlowCreateConverter : IApplicationContextAware
    {
        public IApplicationContext ApplicationContext { get; set; }

        public DataflowIDHelper DataflowIdHelper { get; set; }

        public EmbeddedFlowBuilder EmbeddedFlowBuilder { get; set; }

        public EmbeddedFlowStageConverter EmbeddedFlowStageConverter { get; set; }       

        public Stage Convert(EmbeddedFlowEditingContext flowContext, NewEmbeddedFlowEvent newEmbeddedFlowEvent)
        {
            ICanvasObject[] canvasObjects = newEmbeddedFlowEvent.CanvasObjects;
            Hashtable selectedStages = newEmbeddedFlowEvent.NodesToStages;

            List<ICanvasObject> orderedCanvasObject = EmbeddedFlowBuilder.OrderCanvasObjects(canvasObjects);
            List<ICanvasNode> selectedInputs = new List<ICanvasNode>();
            List<ICanvasNode> selectedOutputs = new List<ICanvasNode>();
            EmbeddedFlowBuilder.GetInputOutput(orderedCanvasObject, selectedInputs, selectedOutputs);

            string flowID = flowContext.DataflowController.FlowID;

            // Falls back to the context's FlowID when the controller's is null or empty.
            if (string.IsNullOrEmpty(flowID))
            {
                flowID = flowContext.FlowID;
            }
            flowContext.CacheController(flowID);

            Log.Debug("Build new embedded flow");
            DataflowController controller = EmbeddedFlowBuilder.Build(flowContext, selectedStages, selectedInputs, selectedOutputs);

            // A false result stops here with null, after the current controller has already been
            // cached.
            if (!DataflowIdHelper.GetEmbeddedflowID(flowContext.DataflowController.Dataflow, controller.Dataflow.Metadata as DataflowMetadata, string.Empty))
            {
                return null;
            }

            // The ID accepted above is passed through GenerateStageLabel and replaced by its
            // result.
            controller.Dataflow.Metadata.ID = flowContext.GenerateStageLabel(controller.Dataflow.Metadata.ID);

            Stage newEmbeddedflowStage = EmbeddedFlowStageConverter.Convert(selectedInputs, selectedOutputs, orderedCanvasObject, selectedStages, flowContext, controller);

            flowContext.CacheController(newEmbeddedflowStage.Name, controller);

            // The bar is re-initialised and the current selection's child locations reset only
            // after the new stage and its controller are cached.
            flowContext.InitializeNavigationBar();

            flowContext.UiContainer.EditContextControl.ResetLocations();
            return newEmbeddedflowStage;
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(EmbeddedFlowCreateConverter));
    }
}
