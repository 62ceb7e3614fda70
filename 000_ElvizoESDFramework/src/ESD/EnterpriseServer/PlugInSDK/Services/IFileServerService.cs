using Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Services
{
    /// <summary>
    /// Access to the file servers the enterprise server knows: their connections and the items of
    /// their directories.
    /// </summary>
    public interface IFileServerService
    {
        /// <summary>
        /// Returns the connection of the default file server, or null when there is none.
        /// </summary>
        FileServerConnection GetDefaultFileServerConnection();

        /// <summary>
        /// Returns the items of a directory of a file server: its sub-directories and the files
        /// matching the filter.
        /// </summary>
        /// <param name="connectionName">Name of the file server connection.</param>
        /// <param name="path">The directory, e.g. "/reports/archive".</param>
        /// <param name="filter">A file name pattern such as "*.pdf"; empty for all files.</param>
        /// <exception cref="System.IO.DirectoryNotFoundException">The directory does not exist.</exception>
        DirectoryItem[] FindDirectoryItems(string connectionName, string path, string filter);
    }
}
