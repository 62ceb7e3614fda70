/*
 * Fetches the report template descriptors from the server's report service and returns them
 * unchanged, logging each request at debug level.
 */
using log4net;

using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Reports
{
    public class DefaultReportDescriptorRetriever : IReportDescriptorRetriever
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DefaultReportDescriptorRetriever));

        public DefaultReportDescriptorRetriever()
        {

        }

        public ReportTemplateDescriptor[] GetReportDescriptors()
        {
            log.Debug("Retrieving report template descriptors from server");
            return ServiceFacade.Instance.ReportService.listAllReportTemplateDescriptors();
        }
    }
}
