// Stands in for the enterprise server's folder service: the server explorer's folder tree (root folders, add, rename, move, delete), over the in-process server's state.
using System;
using log4net;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The folders of the in-process server. Folders and flow items are held as the server's own
    /// copies; callers get copies back.
    /// </summary>
    public class InProcessFolderService : IFolderService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessFolderService));

        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessFolderService(ServerState state)
        {
            this.state = state;
        }

        public FolderCollection GetRootFolders()
        {
            lock (state.SyncRoot)
            {
                return FlowXml.CopyOf(state.RootFolders);
            }
        }

        public void AddFolder(Folder folder, string parentId)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }
            lock (state.SyncRoot)
            {
                if (string.IsNullOrEmpty(folder.ID))
                {
                    folder.ID = Guid.NewGuid().ToString();
                }
                FolderCollection holder;
                if (state.FindFolder(folder.ID, out holder) != null)
                {
                    throw new ArgumentException(string.Format("The folder '{0}' already exists.", folder.ID), "folder");
                }
                Children(parentId).Add(FlowXml.CopyOf(folder));
                log.DebugFormat("Added folder {0} ({1}) under {2}", folder.ID, folder.label, parentId ?? "the root");
            }
        }

        public void RenameFolder(string folderId, string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentException("A folder needs a name.", "newName");
            }
            lock (state.SyncRoot)
            {
                FolderCollection holder;
                Find(folderId, out holder).label = newName;
            }
        }

        public void MoveFolder(string folderId, string parentId)
        {
            lock (state.SyncRoot)
            {
                FolderCollection holder;
                Folder folder = Find(folderId, out holder);
                FolderCollection target = Children(parentId);
                if (parentId != null && (parentId == folderId || Contains(folder, parentId)))
                {
                    throw new ArgumentException("A folder can't be moved into itself.", "parentId");
                }
                holder.Remove(folder);
                target.Add(folder);
            }
        }

        public void DeleteFolder(string folderId)
        {
            lock (state.SyncRoot)
            {
                FolderCollection holder;
                Folder folder = Find(folderId, out holder);
                holder.Remove(folder);
                log.DebugFormat("Deleted folder {0} ({1})", folder.ID, folder.label);
            }
        }

        private static bool Contains(Folder folder, string id)
        {
            if (folder.items == null)
            {
                return false;
            }
            foreach (Folder child in folder.items)
            {
                if (child.ID == id || Contains(child, id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The items of the parent folder; the root folders for a null parent.
        /// </summary>
        private FolderCollection Children(string parentId)
        {
            if (parentId == null)
            {
                return state.RootFolders;
            }
            FolderCollection holder;
            Folder parent = Find(parentId, out holder);
            if (parent.items == null)
            {
                parent.items = new FolderCollection();
            }
            return parent.items;
        }

        private Folder Find(string folderId, out FolderCollection holder)
        {
            Folder folder = state.FindFolder(folderId, out holder);
            if (folder == null)
            {
                throw new ArgumentException(string.Format("The server has no folder '{0}'.", folderId), "folderId");
            }
            return folder;
        }
    }
}
