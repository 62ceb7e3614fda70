namespace Elvizo.ESD.Controls.FileBrowser
{
    /// <summary>
    /// A tree of directories the <see cref="OpenFileForm"/> can browse, such as a file server.
    /// </summary>
    public interface IPlace
    {
        /// <summary>
        /// The name shown for the place.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The directory the place is at: the directory names from the root down, empty at the root.
        /// <see cref="PathFormatter.FormatFullPath"/> turns it into a path.
        /// </summary>
        string[] CurrentLocationDescriptor { get; set; }

        /// <summary>
        /// The names of the directories in the current location.
        /// </summary>
        string[] GetDirectories();
    }
}
