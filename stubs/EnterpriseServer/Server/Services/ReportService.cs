// Stands in for the enterprise server's report service client that the program creates with new.
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The report service as the program creates it with new: it works on the server that
    /// <see cref="ServiceFacade.Instance"/> holds, so it shares that server's state.
    /// </summary>
    public class ReportService
    {
        /// <summary>
        /// The system-wide report configuration.
        /// </summary>
        public ReportConfiguration getSystemReportConfiguration()
        {
            return ServiceFacade.Instance.ReportService.getSystemReportConfiguration();
        }
    }
}
