using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents a Dataflow editor inspection point add operator. 
    /// </summary>
    public class InspectionPointAddOperator : IDataflowOperator
    {
        #region -- Data Members --
        protected IEventMediator eventMediator;

        #endregion
       
        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="InspectionPointAddOperator"/>.
        /// </summary>
        /// <param name="eventMediator">The event mediator.</param>
        public InspectionPointAddOperator(IEventMediator eventMediator)
        {
            log.Debug("Created");
            this.eventMediator = eventMediator;
        }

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
            InspectionPointAddEvent evt = applicationEvent as InspectionPointAddEvent;
            // The channel must belong to this dataflow, so channels from other flows are refused.
            return evt != null && controller.Dataflow.Contains(evt.Channel);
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
            log.Debug("Operate");
            InspectionPointAddEvent evt = applicationEvent as InspectionPointAddEvent;

            DataflowInspectionController dataflowInspectionController = controller.DataflowInspectionController;
            if (dataflowInspectionController != null)
            {
                // evt is not null here because CanOperate accepted the event. With no inspection
                // controller, nothing is added.
                dataflowInspectionController.OnInspectionPointAdded(evt.Channel);
            }

            // Always returns false.
            return false;
        }

        #endregion

        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof (InspectionPointAddOperator));

        #endregion

    }
}
