/*
 * Wraps an injected service facade to load and change the server's folder tree and to look up
 * dataflow and process flow descriptors. GetDataflowDescriptors and GetProcessFlowDescriptors
 * fetch the full lists from the service and keep them in fields. The existence checks and the
 * single-descriptor lookups then search those cached lists, so the lists need loading before those
 * methods run. On a cache miss, the single-descriptor lookups ask the service and append whatever
 * it returns to the cache. Folder edits pass straight through to the service, while a separate
 * in-memory table keeps folder-to-parent links recorded through MapParent.
 */
#region UsingDirectives

using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Spring.Context;
using Spring.Context.Support;
using log4net;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class ServerExplorerManager : IServerExplorerManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ServerExplorerManager));

        #region Constructors

        /// <summary>
        /// The parameterless constructor delegates to the shared ServiceFacade.Instance, so the
        /// null check in the other constructor also guards it.
        /// </summary>
        public ServerExplorerManager()
            : this(ServiceFacade.Instance)
        {
            log.Debug("Instantiated ServerExplorerManager");
        }

        /// <summary>
        /// Rejecting a null facade here lets every other method use serviceFacade without checking
        /// it.
        /// </summary>
        public ServerExplorerManager(IServiceFacade serviceFacade)
        {
            if (serviceFacade == null)
            {
                throw new System.ArgumentNullException("serviceFacade");
            }
            this.serviceFacade = serviceFacade;
        }

        #endregion

        #region Properties

        readonly Hashtable loadedItems = new Hashtable();
        public Hashtable LoadedItems
        {
            get { return loadedItems; }
        }
        #endregion

        #region Public Methods

        public FolderCollection GetRootFolders()
        {
            log.Debug("Getting Root Folders");

            return serviceFacade.FolderServices.GetRootFolders();
        }

        /// <summary>
        /// Stays null until GetDataflowDescriptors runs, and DataflowExists, HasDescriptorItem and
        /// GetDataflowDescriptor read it without a null check.
        /// </summary>
        private DataflowDescriptorCollection dataflowDescriptorCollection;
        public DataflowDescriptorCollection GetDataflowDescriptors()
        {
            log.DebugFormat("Getting Dataflow Descriptor Collection started at {0}", Environment.TickCount);
            // Each call replaces the whole cache, so descriptors that GetDataflowDescriptor
            // appended earlier are dropped unless the service returns them again; the two
            // TickCount values logged around the call give its elapsed milliseconds.
            dataflowDescriptorCollection = serviceFacade.DataFlowService.GetDataflowDescriptors();
            log.DebugFormat("Got {0} items in Dataflow Descriptor Collection ended at {1}", dataflowDescriptorCollection.Count, Environment.TickCount);

            return dataflowDescriptorCollection;
        }

        /// <summary>
        /// Like the dataflow cache it starts null, but it is an array, so appending a descriptor
        /// means rebuilding it.
        /// </summary>
        private ProcessFlowDescriptor[] processFlowDescriptors;
        public ProcessFlowDescriptor[] GetProcessFlowDescriptors()
        {
            log.Debug("Getting Process flow Descriptors");
            processFlowDescriptors = serviceFacade.ProcessflowService.GetDescriptors();
            return processFlowDescriptors;
        }

        /// <summary>
        /// Maps a folder id to its parent id and is filled only through MapParent; the folder add,
        /// move and delete calls below leave it unchanged.
        /// </summary>
        private readonly Hashtable parentsMap = new Hashtable();
        public void AddFolder(Folder folder, string parentId)
        {
            log.Debug("Adding Folder: " + folder.label);
            serviceFacade.FolderServices.AddFolder(folder, parentId);
        }

        public void RenameFolder(string id, string newName)
        {
            log.Debug("Rename Folder: " + id + " to " + newName);
            serviceFacade.FolderServices.RenameFolder(id, newName);
        }

        public void MoveFolder(string id, string parentId)
        {
            log.Debug("Moving Folder: " + id + " to " + parentId);
            serviceFacade.FolderServices.MoveFolder(id, parentId);
        }

        public void DeleteFolder(string id)
        {
            log.Debug("Deleting Folder: " + id);
            serviceFacade.FolderServices.DeleteFolder(id);
        }

        public bool DataflowExists(string id)
        {
            // Answers from the cached list only and makes no service call, so an id missing from
            // the last load gives false.
            return dataflowDescriptorCollection.ContainsID(id);
        }

        public bool ProcessFlowExists(string id)
        {
            return processFlowDescriptors.Any(processFlowDescriptor => processFlowDescriptor.ID == id);
        }

        /// <summary>
        /// Compares the folder's label, not its key, with each descriptor ID.
        /// </summary>
        public bool HasDescriptorItem(Folder folder)
        {
            return dataflowDescriptorCollection.Cast<DataflowDescriptor>().Any(dataflowDescriptor => folder.label == dataflowDescriptor.ID);
        }

        public bool HasProcessFlowDescriptorItem(Folder folder)
        {
            return processFlowDescriptors.Any(processFlowDescriptor => folder.label == processFlowDescriptor.ID);
        }

        public DataflowDescriptor GetDataflowDescriptor(string id)
        {
            // Cache first, then the service. For example, with "A" cached, id "A" is found
            // locally, while id "B" triggers a service call; if that returns a descriptor, it is
            // added so the next "B" lookup stays local.
            var dataflowDescriptor = dataflowDescriptorCollection.Cast<DataflowDescriptor>().FirstOrDefault(descriptor => id == descriptor.ID);

            if (dataflowDescriptor == null)
            {
                dataflowDescriptor = serviceFacade.DataFlowService.GetDataflowDescriptor(id);

                if (dataflowDescriptor != null)
                {
                    dataflowDescriptorCollection.Add(dataflowDescriptor);
                }
            }

            return dataflowDescriptor;
        }

        public ProcessFlowDescriptor GetProcessFlowDescriptor(string id)
        {
            ProcessFlowDescriptor processFlowDescriptor = null;
            // Unlike the dataflow lookup, this returns null without asking the service when the
            // process flow list has never been loaded.
            if (processFlowDescriptors != null)
            {
                processFlowDescriptor = processFlowDescriptors.FirstOrDefault(d => d.ID == id);

                if (processFlowDescriptor == null)
                {
                    processFlowDescriptor = serviceFacade.ProcessflowService.GetDescriptor(id);

                    if (processFlowDescriptor != null)
                    {
                        // The cached array has a fixed length, so it is copied into a list,
                        // extended and turned back into an array.
                        var tempProcessFlowDescriptorList = processFlowDescriptors.ToList();
                        tempProcessFlowDescriptorList.Add(processFlowDescriptor);
                        processFlowDescriptors = tempProcessFlowDescriptorList.ToArray();
                    }
                }
            }
            return processFlowDescriptor;
        }

        public string GetFolderParentID(string folderId)
        {
            // parentsMap is readonly and initialised at construction, so this branch is the one
            // taken. For an unmapped folder id, the Hashtable indexer yields null, not an empty
            // string.
            if (parentsMap != null)
            {
                string id = parentsMap[folderId] as string;
                log.DebugFormat("found parent id {0} for folderId {1}", id, folderId);
                return id;
            }
            return string.Empty;
        }

        /// <summary>
        /// The first mapping for a folder is stored as given, even when parentId is empty. A later
        /// call replaces the mapping, or removes it when parentId is null or empty. The return
        /// value is always string.Empty.
        /// </summary>
        public string MapParent(string folderId, string parentId)
        {
            log.DebugFormat("map parent called to map folder id {0} to parent id {1}", folderId, parentId);
            if (parentsMap != null)
            {
                if (!parentsMap.ContainsKey(folderId))
                {
                    parentsMap.Add(folderId, parentId);
                }
                else
                {
                    parentsMap.Remove(folderId);
                    if (!string.IsNullOrEmpty(parentId))
                    {
                        parentsMap.Add(folderId, parentId);
                    }
                }
            }
            return string.Empty;
        }
        #endregion

        #region Constructors Properties
        private readonly IServiceFacade serviceFacade;
        #endregion
    }
    /// <summary>
    /// Immutable pair of an item id and its type string; ServerExplorerOpener uses it to report
    /// each selected node.
    /// </summary>
    public struct NodeInfo
    {
        string id;
        string type;

        public NodeInfo(string Id, string Type)
        {
            id = Id;
            type = Type;
        }

        public string Id 
        {
            get { return id; }
        }

        public string Type 
        {
            get { return type; }
        }
    }
}
