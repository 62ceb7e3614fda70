/*
 * Completes the model side of deleting a canvas object. CanOperate accepts an ObjectDeletedEvent
 * only when the deleted canvas object still has an associated model object. Operate fetches that
 * model object, stores it on the event, and dispatches on its type. Reports, nodes and channels go
 * to the injected DataflowObjectDeleteHelper, and inspection points go to the inspection
 * controller. Any other model type, or a missing association, is logged and reported as an error.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.ClientInterfaces;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class ObjectDeletedOperator : IDataflowOperator
    {
        /// <summary>
        ///  Defines a logger for this class.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(ObjectDeletedOperator));

        private readonly DataflowObjectDeleteHelper deleteHelper;
        public ObjectDeletedOperator(
            DataflowObjectDeleteHelper dataflowObjectDeleteHelper)
        {
            // The helper is required because every report, node and channel deletion goes through
            // it.
            if (dataflowObjectDeleteHelper == null) throw new ArgumentNullException("dataflowObjectDeleteHelper");
            deleteHelper = dataflowObjectDeleteHelper;
        }

        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var deleteEvent = applicationEvent as ObjectDeletedEvent;

            // det if we have this associated.
            return deleteEvent != null &&
                   controller.ModelViewAssociation.IsAssociatedCanvasObject(deleteEvent.CanvasObject);
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");

            var deleteEvent = applicationEvent as ObjectDeletedEvent;

            var errors = false;
            var model = controller.ModelViewAssociation.GetAssociatedModelObject(deleteEvent.CanvasObject);
            if (model != null)
            {
                // The model object is set on the event before dispatch, including for types that
                // then fail.
                deleteEvent.Model = model;
                // The checks run in order, so a Report is handled as a report even if it also
                // implements IDataflowNode.
                if (model is Report)
                {
                    deleteHelper.Delete(model as Report, controller);
                }
                else if (model is IDataflowNode)
                {
                    deleteHelper.Delete(model as IDataflowNode, controller);
                }
                else if (model is IDataflowChannel)
                {
                    deleteHelper.Delete(model as IDataflowChannel, controller);
                }
                else if (model is InspectionPoint)
                {
                    var diController = controller.DataflowInspectionController;
                    // Inspection points are passed on by canvas object, not by model; when there
                    // is no inspection controller, nothing happens and no error is reported.
                    if (diController != null) diController.OnInspectionPointDeleted(deleteEvent.CanvasObject);
                }
                else
                {

                    log.Error(string.Format("Don't know how to remove this object: {0}", model));
                    errors = true;
                }
            }
            else
            {
                log.Error(
                    string.Format("Could not get the dataflow object for this object: {0}", deleteEvent.CanvasObject));

                errors = true;
            }
            return errors;
        }

        #endregion
    }
}
