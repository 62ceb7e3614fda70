using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Reports;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents the ReportPainterChanged operator.
    /// </summary>
    public class ReportPainterChangedOperator: IDataflowOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof(ReportPainterChangedOperator));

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
            return applicationEvent is ReportPainterChangedEvent;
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
            bool error = false;
            try
            {
                ReportPainterChangedEvent evt = applicationEvent as ReportPainterChangedEvent;
                Report report = evt.ReportNode;
                CanvasNode graphNode =
                    controller.ModelViewAssociation.GetAssociatedCanvasObject(report) as CanvasNode;
                // The association is looked up before the null check on the report. A missing
                // report or node leaves the canvas unchanged.
                if (report != null && graphNode != null)
                {
                    graphNode.Painter = report.ReportPainter;
                    // The image is rebuilt after the painter is set so the node shows the new
                    // painter.
                    graphNode.SetImage();
                }
            }
            catch (Exception exception)
            {
                // Any exception is logged and reported by returning true.
                log.Error(string.Format("Error during operator: {0}", exception));
                error = true;
            }
            return error;
        }

        #endregion
    }
}
