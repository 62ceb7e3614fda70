using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server's report templates and report settings.
    /// </summary>
    public interface IReportService
    {
        /// <summary>
        /// The system-wide report configuration.
        /// </summary>
        ReportConfiguration getSystemReportConfiguration();

        /// <summary>
        /// The report templates the server offers.
        /// </summary>
        ReportTemplateDescriptor[] listAllReportTemplateDescriptors();
    }
}
