/*
 * Server explorer data access: root folders and folder edits addressed by string IDs, dataflow and
 * process flow descriptors fetched in bulk or by ID, and existence checks for both flow kinds and
 * for descriptor items inside a folder.
 */
using System.Collections;
using Elvizo.ESD.SAL.DataTypes;
using Infragistics.Win.UltraWinTree;
using System.Drawing.Design;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public interface IServerExplorerManager
    {
        /// <summary>
        /// A non-generic Hashtable, so keys and values are untyped objects and need casting by
        /// callers.
        /// </summary>
        Hashtable LoadedItems { get; }
        FolderCollection GetRootFolders();
        DataflowDescriptorCollection GetDataflowDescriptors();
        ProcessFlowDescriptor[] GetProcessFlowDescriptors();
        void AddFolder( Folder folder, string parentId );
        void RenameFolder( string id, string newName );
        void MoveFolder( string id, string parentId );
        void DeleteFolder( string id );
        bool DataflowExists( string id );
        bool ProcessFlowExists( string id );
        bool HasDescriptorItem( Folder folder );
        bool HasProcessFlowDescriptorItem( Folder folder );
        DataflowDescriptor GetDataflowDescriptor( string id );
        ProcessFlowDescriptor GetProcessFlowDescriptor( string id );
        string GetFolderParentID( string folderId );
        string MapParent( string folderId, string parentId );
    }
}
