using System;
using System.Collections.Generic;
using System.IO;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;
using log4net;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways
{
    /// <summary>
    /// The file server of this installation: one default connection whose paths lie in the
    /// FileServer folder under the user's application-data folder.
    /// </summary>
    public class FileServerService : IFileServerService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FileServerService));

        /// <summary>
        /// Name of the default file server connection.
        /// </summary>
        public const string DefaultConnectionName = "Default File Server";

        private readonly FileServerConnection defaultConnection;

        /// <summary>
        /// Creates the service with the default connection; its folder is created when missing.
        /// </summary>
        public FileServerService()
        {
            string root = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Path.Combine("Elvizo", "ESD")), "FileServer");
            try
            {
                Directory.CreateDirectory(root);
            }
            catch (Exception e)
            {
                log.Warn("The file server folder " + root + " can't be created", e);
            }
            defaultConnection = new FileServerConnection(DefaultConnectionName, root);
        }

        /// <inheritdoc />
        public FileServerConnection GetDefaultFileServerConnection()
        {
            return defaultConnection;
        }

        /// <inheritdoc />
        public DirectoryItem[] FindDirectoryItems(string connectionName, string path, string filter)
        {
            if (connectionName != defaultConnection.Name)
            {
                throw new ArgumentException("Unknown file server connection: " + connectionName, "connectionName");
            }

            string serverPath = "/" + (path ?? string.Empty).Replace('\\', '/').Trim('/');
            string root = Path.GetFullPath(defaultConnection.RootFolder);
            string folder = Path.GetFullPath(Path.Combine(root, serverPath.TrimStart('/')));

            // Paths may not lead out of the file server's folder, e.g. through "..".
            if (folder != root && !folder.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new DirectoryNotFoundException(serverPath);
            }
            if (!Directory.Exists(folder))
            {
                throw new DirectoryNotFoundException(serverPath);
            }

            List<DirectoryItem> items = new List<DirectoryItem>();
            foreach (string directory in Directory.GetDirectories(folder))
            {
                items.Add(new DirectoryItem { Name = Path.GetFileName(directory), IsDirectory = true });
            }
            foreach (string file in Directory.GetFiles(folder, string.IsNullOrEmpty(filter) ? "*" : filter))
            {
                items.Add(new DirectoryItem { Name = Path.GetFileName(file), IsDirectory = false });
            }

            return items.ToArray();
        }
    }
}
