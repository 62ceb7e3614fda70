using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Dataflows.Stages;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// Builds a stage from a stage spec dropped from the toolbox, ties it to the canvas node the
    /// drop strategy placed, adds it to the flow and labels it.
    /// </summary>
    public class StageDropOperator : AbstractStageDropOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof (StageDropOperator));

        #endregion

        #region -- Data Members --

        private readonly StageBuilder stageBuilder;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="StageDropOperator"/>.
        /// </summary>
        /// <param name="newStageBuilder">The stage builder.</param>
        public StageDropOperator(StageBuilder newStageBuilder)
        {
            if (newStageBuilder == null)
            {
                throw new ArgumentNullException("newStageBuilder");
            }
            stageBuilder = newStageBuilder;
        }

        #endregion

        #region -- IDataflowOperator Members --

        /// <summary>
        /// Returns true after a normal run. When the stage can't be built, the dropped canvas node
        /// is taken off the canvas again (the drop strategy then reports that nothing was
        /// dropped) and false is returned.
        /// </summary>
        public override bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            bool returnValue = true;
            StageSpecDroppedEvent evt = applicationEvent as StageSpecDroppedEvent;
            try
            {
                log.Debug("Operate");

                Stage stage = stageBuilder.ConstructStage(evt.StageSpec);
                if (stage == null)
                {
                    throw new InvalidOperationException("No stage could be built for '" + evt.StageSpec.Name + "'");
                }

                // The painter is set up from the model before it is given to the canvas node, so
                // SetImage draws the right icon.
                stage.StagePainter.Initialize(stage.Model);
                evt.CanvasNode.Painter = stage.StagePainter;
                evt.CanvasNode.SetImage();

                // The association is added before the node joins the dataflow, so handlers that
                // react to the addition find its canvas node.
                controller.ModelViewAssociation.AddAssociation(evt.CanvasNode, stage);
                controller.Dataflow.AddNode(stage);

                // The label is made after AddNode, so the name is generated with the new node
                // already in the dataflow.
                stage.Name = controller.GenerateStageLabel(stage);
                evt.CanvasNode.Text = stage.Name;
                if (controller.NamingManager != null)
                {
                    controller.InitializeExistingPortNames(stage, "input");
                    controller.InitializeExistingPortNames(stage, "output");
                }

                controller.FireDocumentNodeAddedEvent(stage);
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Error during operator: {0}", exception));
                if (evt != null && controller.Canvas != null && controller.Canvas.Contains(evt.CanvasNode))
                {
                    controller.Canvas.Delete(evt.CanvasNode);
                }
                returnValue = false;
            }
            return returnValue;
        }

        #endregion
    }
}
