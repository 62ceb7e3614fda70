using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Reports;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions
{
    /// <summary>
    /// Context menu actions for a report node
    /// </summary>
    public class ReportContextActions
    {
        private IEventMediator eventMediator;
        private Report node;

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
        /// <param name="reportNode">A report node</param>
        public ReportContextActions(Report reportNode)
        {
            if (reportNode == null)
            {
                throw new System.ArgumentNullException(Resources.ReportNodeNullException);
            }

            node = reportNode;
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ReportContextActions));
        /// <summary>
        /// Called when the report node is to be deleted
        /// </summary>
        public void OnDeleteReport()
        {
            log.Debug(@"OnDeleteReport");
            if (eventMediator != null)
            {
                eventMediator.FireEvent(new ReportNodeRemovedEvent(node));
            }
        }

        /// <summary>
        /// Called when the report node's options are to be edited
        /// </summary>
        public void OnNodeOptions()
        {
            log.Debug(@"OnNodeOptions");
            node.ShowView();
        }
    }
}
