using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents a Dataflow editor remove inspection point operator. 
    /// </summary>
    internal class RemoveInspectionPointOperator : AbstractObjectDeletingOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
           LogManager.GetLogger(typeof(RemoveInspectionPointOperator));
        #endregion

        #region  -- Public Methods --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public override bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            RemoveInspectionPointEvent evt = applicationEvent as RemoveInspectionPointEvent;
            // The point must be known to the inspection controller. Without an inspection
            // controller nothing is removed.
            return evt != null &&
                controller.DataflowInspectionController != null &&
                controller.DataflowInspectionController.Contains(evt.InspectionPoint);
        }

        #endregion

        public override bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            bool proceed;
            RemoveInspectionPointEvent evt = applicationEvent as RemoveInspectionPointEvent;

            DataflowInspectionController dataflowInspectionController = controller.DataflowInspectionController;
            if (dataflowInspectionController != null && evt != null)
            {
                // Removal goes through the shared delete path in the base class, not a direct call
                // to the inspection controller.
                FireDeleteObjectEvent(evt.InspectionPoint, controller, applicationEvent);
                // Returns false once the delete has been fired, and true when there is no
                // controller or the event is of another type.
                proceed = false;
            }
            else
            {
                proceed = true;
            }
           
            return proceed;
        }

    }
}
