/*
 * Builds a report when a report spec is dropped on the canvas. Operate asks the injected
 * ReportBuilder for the report, names it, and attaches it to the controller's dataflow with a
 * default output format. It associates the report with the dropped canvas node and removes canvas
 * input ports that have no model port. It then adds the report to the dataflow, initialises its
 * painter, refreshes the canvas node's painter, image and text, and announces the new node. Any
 * exception is logged and returned as an error.
 */
#region

using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.SAL;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class ReportDropOperator : IDataflowOperator
    {
        private readonly ReportBuilder builder;

        /// <summary>
        ///  Defines a logger for this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (ReportDropOperator));

        public ReportDropOperator(ReportBuilder reportBuider)
        {
            if (reportBuider == null) throw new ArgumentNullException("reportBuider");
            builder = reportBuider;
        }

        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is ReportSpecDroppedEvent;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var errors = false;
            try
            {
                var reportSpecDroppedEvent = applicationEvent as ReportSpecDroppedEvent;
                ReportSpec reportSpec = reportSpecDroppedEvent.ReportSpec;

                var report = builder.ConstructReport(reportSpec);

                report.Name = controller.GenerateReportLabel(report);
                report.Dataflow = controller.Dataflow;

                report.DataflowReportFormat = GetDefaultReportFormat(controller.Dataflow);

                controller.ModelViewAssociation.AddAssociation(reportSpecDroppedEvent.CanvasNode, report);
                // A canvas port with no report port behind it (a deployed report has none; it
                // takes its stage from its options) is taken off, as the reopened flow shows it,
                // so no link can end on it.
                foreach (var port in reportSpecDroppedEvent.CanvasNode.InputCanvasPorts)
                {
                    if (!controller.ModelViewAssociation.IsAssociatedCanvasObject(port))
                    {
                        reportSpecDroppedEvent.CanvasNode.RemoveInputPort(port);
                    }
                }
                controller.Dataflow.AddNode(report);
                // The canvas node takes the report's painter only after Initialize has run on it,
                // and SetImage then redraws with that painter.
                report.ReportPainter.Initialize(report.Model);

                reportSpecDroppedEvent.CanvasNode.Painter = report.ReportPainter;
                reportSpecDroppedEvent.CanvasNode.SetImage();
                reportSpecDroppedEvent.CanvasNode.Text = report.Name;

                controller.FireDocumentNodeAddedEvent(report);
            }
            catch (Exception e)
            {
                // Steps done before a failure, such as the association or AddNode, are not undone.
                log.Error(string.Format("Error during operator: {0}", e));
                errors = true;
            }
            return errors;
        }

        #endregion

        /// <summary>
        /// Per-flow ReportOptions win; only when the flow metadata has none is the system report
        /// configuration fetched through ServiceFacade.
        /// </summary>
        private string GetDefaultReportFormat(Dataflow dataflow)
        {
            string defaultReportFormat = null;

            var reportConfiguration = (dataflow.Metadata as DataflowMetadata).ReportOptions;
            if (reportConfiguration != null)
            {
                defaultReportFormat = reportConfiguration.defaultOutputFormat;
            }
            else
            {
                defaultReportFormat = ServiceFacade.Instance.ReportService.getSystemReportConfiguration().defaultOutputFormat;
            }
            return defaultReportFormat;
        }
    }

}
