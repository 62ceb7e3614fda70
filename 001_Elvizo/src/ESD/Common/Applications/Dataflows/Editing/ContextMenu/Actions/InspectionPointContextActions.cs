using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions
{
    /// <summary>
    /// Context menu actions for an inspection point
    /// </summary>
    public class InspectionPointContextActions
    {
        private IEventMediator eventMediator;
        private InspectionPoint point;

        /// <summary>
        /// Gets or sets the event mediator
        /// </summary>
        /// <value>
        /// The event mediator
        /// </value>
        public IEventMediator EventMediator
        {
            get
            {
                return eventMediator;
            }
            set
            {
                eventMediator = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inspectionPoint">An inspection point</param>
        public InspectionPointContextActions(InspectionPoint inspectionPoint)
        {
            if (inspectionPoint == null)
            {
                throw new System.ArgumentNullException(Resources.InspectionPointNullException);
            }

            point = inspectionPoint;
        }

        /// <summary>
        /// Called when the inspection point is to be deleted
        /// </summary>
        public void OnDeleteInspectionPoint()
        {
            log.Debug(@"OnDeleteInspectionPoint");
            // Without a mediator, deleting does nothing apart from the debug log entry.
            if (eventMediator != null)
            {
                RemoveInspectionPointEvent removeInspectionPointEvent = new RemoveInspectionPointEvent(point);
                eventMediator.FireEvent(removeInspectionPointEvent);
            }
        }

        /// <summary>
        /// This logger is static and shared by all instances, and it is initialised before any
        /// instance method can log.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(InspectionPointContextActions));
    }
}
