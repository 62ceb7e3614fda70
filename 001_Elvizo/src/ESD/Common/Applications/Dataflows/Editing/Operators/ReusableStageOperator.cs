/*
 * Converts a stage on the canvas into a reusable stage when a NewReusableStageEvent names it.
 * CanOperate accepts only a non-embedded stage held directly by the controller's dataflow whose
 * associated canvas object is an associated CanvasNode. Operate passes the stage to the injected
 * ReusableStageConverter and, on success, asks for the document tree to be refreshed.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class ReusableStageOperator : IDataflowOperator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReusableStageOperator));
        private ReusableStageConverter reusableStageConverter;

        public ReusableStageOperator(ReusableStageConverter converter)
        {
            if (converter == null) throw new ArgumentNullException("converter");
            reusableStageConverter = converter;
        }

        public ReusableStageOperator()
        {

        }
        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var operate = false;
            var newReusableStageEvent = applicationEvent as NewReusableStageEvent;
            if (newReusableStageEvent != null)
            {
                var stage = newReusableStageEvent.Stage;
                if (stage != null &&
                    (controller.Dataflow.ContainsNode(stage) && !stage.IsEmbeddedFlow))
                {
                    var obj = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage);
                    // The association is checked from both sides: the stage must map to a
                    // CanvasNode, and that node must map back to a model object.
                    operate = (obj is CanvasNode) &&
                              controller.ModelViewAssociation
                                        .IsAssociatedCanvasObject((CanvasNode)obj);                     
                }
                // Logged only for a NewReusableStageEvent, whatever the outcome.
                log.Debug(String.Format("CanOperate result = {0}", operate));
            }
            return operate;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");

            var stage = ((NewReusableStageEvent)applicationEvent).Stage;

            log.Debug("Build new subflow");
            var returnValue = reusableStageConverter.Convert(controller, stage);
            // Convert's result is returned as is, and the document tree refresh is fired only when
            // it is true.
            if (returnValue)
            {
                var docEvent = new UpdateDocumentTreeEvent(controller);
                controller.EventMediator.FireEvent(docEvent);
            }
            return returnValue;
        }
        #endregion
    }
}
