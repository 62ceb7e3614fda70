using Versioning = Elvizo.ESD.SAL.DataTypes.Versioning;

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

        /// <summary>
        /// Records the stored flow as a new version of it, with the comment given.
        /// </summary>
        Versioning.VersionHistory AddVersion(string flowId, string comment);

        /// <summary>
        /// Exposes (publishes) the stored flow, or takes it back.
        /// </summary>
        void Expose(string flowId, bool exposed);
    }
}
