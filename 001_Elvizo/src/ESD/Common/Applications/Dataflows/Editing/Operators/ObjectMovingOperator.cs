using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Channels;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents a Dataflow editor inspection point moving operator. 
    /// </summary>
    public class ObjectMovingOperator : IDataflowOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof(ObjectMovingOperator));
        #endregion

        #region -- IDataflowOperator Members --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is ObjectMoveEvent;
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
            bool proceed = true;

            log.Debug("Operate");
            ObjectMoveEvent objectMoveEvent = (ObjectMoveEvent)applicationEvent;

            if (objectMoveEvent != null)
            {
                // Only inspection points are handled here. Moves of other canvas objects still
                // reach this code, but nothing is done for them.
                if (objectMoveEvent.CanvasObject is ICanvasInspectionPoint)
                {
                    DataflowInspectionController dataflowInspectionController = 
                        controller.DataflowInspectionController;
                    if (dataflowInspectionController != null)
                    {
                        dataflowInspectionController.OnInspectionPointMove(objectMoveEvent);
                    }
                }

                // Returns false for every ObjectMoveEvent, including moves that are not inspection
                // points.
                proceed = false;
            }

            return proceed;
        }

        #endregion
    }
}
