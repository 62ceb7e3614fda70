using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server explorer's folders.
    /// </summary>
    public interface IFolderService
    {
        /// <summary>
        /// The root folders with their sub-folders and flow items.
        /// </summary>
        FolderCollection GetRootFolders();

        /// <summary>
        /// Adds the folder (or flow item) under the parent; a null parent adds a root folder.
        /// </summary>
        void AddFolder(Folder folder, string parentId);

        /// <summary>
        /// Renames the folder.
        /// </summary>
        void RenameFolder(string folderId, string newName);

        /// <summary>
        /// Moves the folder (or flow item) under another parent.
        /// </summary>
        void MoveFolder(string folderId, string parentId);

        /// <summary>
        /// Deletes the folder (or flow item) and what it holds.
        /// </summary>
        void DeleteFolder(string folderId);
    }
}
