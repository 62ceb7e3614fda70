namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Services
{
    /// <summary>
    /// A file or directory of a file server.
    /// </summary>
    public class DirectoryItem
    {
        /// <summary>
        /// Gets or sets the item's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is a directory.
        /// </summary>
        public bool IsDirectory { get; set; }
    }
}
