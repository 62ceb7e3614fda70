using System;

using log4net;

using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;

namespace Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders
{
    /// <summary>
    /// Builds reports from the report factory by name. Only the name is passed on, so positions and
    /// other per-instance values must be set by the caller afterwards.
    /// </summary>
    public class ReportBuilder
    {

        #region Constructors

        public ReportBuilder(ReportFactory newReportFactory)
        {
            if (newReportFactory == null)
            {
                throw new ArgumentNullException("newReportFactory");
            }
            this.reportFactory = newReportFactory;
        }

        #endregion

        #region Attributes

        private static readonly ILog log = LogManager.GetLogger(typeof(ReportBuilder));

        /// <summary>
        /// A reference to a report factory.
        /// </summary>
        private ReportFactory reportFactory;
        #endregion

        #region Methods

        /// <summary>
        /// Uses the prototype factory to build a report based on its report spec.  
        /// Any non-spec attributes, such as x, y positions, that were not 
        /// initalized by the factory will be updated later.
        /// </summary>
        /// <param name="spec">report specification</param>
        /// <returns></returns>
        public Report ConstructReport(ReportSpec spec)
        {
            // A null spec throws NullReferenceException here; unlike the other builders there is
            // no argument check.
            log.Debug(string.Format("ConstructReport with spec {0}", spec.Name));
            Report report = reportFactory.CreateReport(spec.Name);
            return report;
        }

        /// <summary>
        /// Uses the prototype factory to build a report based on an existing report.  
        /// Any non-spec attributes, such as x, y positions, that were not 
        /// initalized by the factory will be updated later.
        /// </summary>
        /// <param name="report">report to copy</param>
        /// <returns></returns>
        public Report ConstructReport(Report report)
        {
            log.Debug(string.Format("ConstructReport with spec {0}", report.Name));
            // Only the name of the existing report is used, so its settings are not carried into
            // the new report; the caller must copy anything beyond what the factory sets by
            // default.
            Report newReport = reportFactory.CreateReport(report.Name);
            return newReport;
        }

        #endregion

    }
}
