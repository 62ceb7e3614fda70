// Stands in for the enterprise server's report service: the report templates and the system report configuration of ServerData.xml.
using System.Linq;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The report templates and report settings of the in-process server; callers get copies.
    /// </summary>
    public class InProcessReportService : IReportService
    {
        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessReportService(ServerState state)
        {
            this.state = state;
        }

        public ReportConfiguration getSystemReportConfiguration()
        {
            return FlowXml.CopyOf(state.Data.reportConfiguration) ?? new ReportConfiguration();
        }

        public ReportTemplateDescriptor[] listAllReportTemplateDescriptors()
        {
            return (state.Data.reportTemplates ?? new ReportTemplateDescriptor[0]).Select(FlowXml.CopyOf).ToArray();
        }
    }
}
