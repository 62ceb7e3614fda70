/*
 * Turns a request to remove a report node into a delete of its canvas object through the inherited
 * FireDeleteObjectEvent.
 */
#region

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Events;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class RemoveReportOperator : AbstractObjectDeletingOperator
    {
#pragma warning disable 219
        private static readonly ILog log = LogManager.GetLogger(typeof (RemoveReportOperator));
#pragma warning restore 219

        #region IDataflowOperator Members

        public override bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var removeReportEvent = applicationEvent as ReportNodeRemovedEvent;
            // Unlike channels and nodes, there is no sub-graph fallback: only reports held
            // directly by the controller's dataflow are accepted.
            return removeReportEvent != null && controller.Dataflow.Contains(removeReportEvent.ReportNode);
        }

        public override bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");
            var removeReportEvent = applicationEvent as ReportNodeRemovedEvent;
            FireDeleteObjectEvent(removeReportEvent.ReportNode, controller, applicationEvent);
            return false;
        }
        #endregion
    }
}
