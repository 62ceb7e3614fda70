namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// Where the report catalog gets the report templates from.
    /// </summary>
    public interface IReportDescriptorRetriever
    {
        /// <summary>
        /// The report templates.
        /// </summary>
        ReportTemplateDescriptor[] GetReportDescriptors();
    }
}
