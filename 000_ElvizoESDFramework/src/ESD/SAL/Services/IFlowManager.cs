namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// What the editing contexts need of the service that stores their kind of flow.
    /// </summary>
    public interface IFlowManager
    {
        /// <summary>
        /// The XML of the stored version of a flow, as an export file holds it.
        /// </summary>
        string ExportByVersionID(string versionId);
    }
}
