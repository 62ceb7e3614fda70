namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways
{
    /// <summary>
    /// A connection to a file server: its name and the folder its paths start at.
    /// </summary>
    public class FileServerConnection
    {
        /// <summary>
        /// Creates a connection.
        /// </summary>
        /// <param name="name">The connection's name.</param>
        /// <param name="rootFolder">The local folder the file server's "/" is.</param>
        public FileServerConnection(string name, string rootFolder)
        {
            Name = name;
            RootFolder = rootFolder;
        }

        /// <summary>
        /// Gets the connection's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the local folder the file server's "/" is.
        /// </summary>
        public string RootFolder { get; private set; }
    }
}
