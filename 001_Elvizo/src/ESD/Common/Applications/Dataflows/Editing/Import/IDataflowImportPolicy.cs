using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Import
{
    /// <summary>
    /// Interface for import policy classes that can determine
    /// whether or not a dataflow can be imported.
    /// </summary>
    public interface IDataflowImportPolicy
    {
        /// <summary>
        /// The result tells whether the dataflow XML may be imported, and it reports the reasons
        /// when it may not.
        /// </summary>
        IValidationResult CanImport( string dataflowXml );
    }
}
