using System;
using System.Collections.Generic;
using Elvizo.ESD.Controls.FileBrowser;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Services;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways
{
    /// <summary>
    /// The enterprise server's default file server as a place the file browser can browse.
    /// </summary>
    public class EnterpriseServerRemoteFilePlace : IPlace
    {
        private readonly IFileServerService fileServerService;
        private string[] currentLocationDescriptor = new string[0];

        /// <summary>
        /// Creates the place of the file server service's default file server.
        /// </summary>
        public EnterpriseServerRemoteFilePlace(IFileServerService fileServerService)
        {
            if (fileServerService == null)
            {
                throw new ArgumentNullException("fileServerService");
            }
            this.fileServerService = fileServerService;
        }

        /// <summary>
        /// Gets the name of the default file server connection; empty when there is none.
        /// </summary>
        public string Name
        {
            get
            {
                FileServerConnection connection = fileServerService.GetDefaultFileServerConnection();
                return connection == null ? string.Empty : connection.Name;
            }
        }

        /// <summary>
        /// Gets or sets the directory the place is at, as directory names from the root down.
        /// </summary>
        public string[] CurrentLocationDescriptor
        {
            get { return currentLocationDescriptor; }
            set { currentLocationDescriptor = value ?? new string[0]; }
        }

        /// <summary>
        /// Returns the names of the directories in the current location.
        /// </summary>
        /// <exception cref="InvalidOperationException">There is no default file server.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">The current location does not exist.</exception>
        public string[] GetDirectories()
        {
            FileServerConnection connection = fileServerService.GetDefaultFileServerConnection();
            if (connection == null)
            {
                throw new InvalidOperationException("There is no default file server.");
            }

            List<string> directories = new List<string>();
            foreach (DirectoryItem item in fileServerService.FindDirectoryItems(connection.Name,
                PathFormatter.FormatFullPath(currentLocationDescriptor), string.Empty))
            {
                if (item.IsDirectory)
                {
                    directories.Add(item.Name);
                }
            }
            return directories.ToArray();
        }
    }
}
