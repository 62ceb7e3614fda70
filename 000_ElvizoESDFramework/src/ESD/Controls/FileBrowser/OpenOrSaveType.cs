namespace Elvizo.ESD.Controls.FileBrowser
{
    /// <summary>
    /// What an <see cref="OpenFileForm"/> lets the user pick.
    /// </summary>
    public enum OpenOrSaveType
    {
        /// <summary>
        /// A directory to open.
        /// </summary>
        OpenDirectory
    }
}
