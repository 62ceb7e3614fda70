/*
 * Builds the server explorer tree and keeps it in step with saved and deleted flows. BuildNodes
 * creates one server node through the first factory that accepts the connection host, then hangs
 * the root folders under it by recursing through BuildItem. It then adds a synthetic FolderItem
 * for each dataflow or process-flow descriptor not already recorded in the manager's LoadedItems.
 * The event handlers consult the same LoadedItems table, keyed by flow ID plus type name: a save
 * adds a node for an unknown flow, and a delete removes the key so a later save can add it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class ServerExplorerBuilder
    {
        /// <summary>
        /// Factories are tried in array order, and the first whose CanBuild accepts an object
        /// builds it, both for the server node and for every folder, so more specific factories
        /// must come earlier.
        /// </summary>
        private readonly IServerExplorerNodeFactory[] factories;
        private readonly IServerExplorerManager manager;

        private EventHelper eventHelper;
        /// <summary>
        /// Holds the server node from the last BuildNodes call; the save handlers add their nodes
        /// under it and do nothing while it is null.
        /// </summary>
        private AbstractExplorerItem serverNode;

        /// <summary>
        /// Enum names used both as FolderItem type values and as key suffixes; enum ToString yields
        /// the member name, so these are DATAFLOW and PROCESSFLOW.
        /// </summary>
        private static readonly string DATAFLOW_TYPE = FolderItem.FolderItemType.DATAFLOW.ToString();
        private static readonly string PROCESSFLOW_TYPE = FolderItem.FolderItemType.PROCESSFLOW.ToString();

        /// <summary>
        /// Creates all nodes for the Server Explorer
        /// </summary>
        /// <param name="factories"></param>
        /// <param name="manager"></param>
        public ServerExplorerBuilder(IServerExplorerNodeFactory[] factories, IServerExplorerManager manager)
        {
            if (factories == null)
            {
                throw new ArgumentException("ServerExplorerNodeFactories");
            }
            if (manager == null)
            {
                throw new ArgumentException("ServerExplorerManager");
            }

            this.manager = manager;
            this.factories = factories;

            // Subscriptions are registered here, and the EventMediator property only forwards to
            // the helper created by this call, so it can be set only after construction.
            InitializeEventSubscriptions();
        }

        public IEventMediator EventMediator
        {
            get { return eventHelper.EventMediator; }
            set { eventHelper.EventMediator = value; }
        }

        public IServerExplorerNodeFactory[] Factories
        {
            get { return factories; }
        }

        /// <summary>
        /// Returns null when there is no connection host; otherwise it returns a one-element array
        /// holding the server node. Throws when no factory accepts the host string.
        /// </summary>
        public AbstractExplorerItem[] BuildNodes()
        {
            log.Debug("BuildNodes started");
            string host = ServiceFacade.Instance.Connection.Host;
            AbstractExplorerItem[] itemsArray = null;
            if (!string.IsNullOrEmpty(host))
            {
                // use a factory from the array to build the server node.
                // use BuildItem to recursively build any server objects.

                foreach (IServerExplorerNodeFactory factory in factories)
                {
                    if (factory.CanBuild(host))
                    {
                        serverNode = factory.Build(host);
                        break;
                    }
                }
                if (serverNode == null)
                {
                    throw new Exception(Properties.Resources.CannotBuildServerNodeException);
                }
                // LoadedItems is cleared so the lookups below reflect only this build and not a
                // previous one.
                manager.LoadedItems.Clear();
                // GetFolders returns null when reading the root folders fails; in that case only
                // descriptor-based nodes are added.
                FolderCollection folders = GetFolders();
                DataflowDescriptorCollection dfDescriptors;
                ProcessFlowDescriptor[] pfDescriptors;

                dfDescriptors = manager.GetDataflowDescriptors();
                pfDescriptors = manager.GetProcessFlowDescriptors();

                if (folders != null)
                {
                    foreach (Folder folder in folders)
                    {
                        
                        AbstractExplorerItem item = BuildItem(null, folder);
                        if (item != null)
                        {
                            serverNode.Nodes.Add(item);
                        }
                    }
                }
                foreach (DataflowDescriptor descriptor in dfDescriptors)
                {
                    // A descriptor whose key is missing from LoadedItems gets a synthetic
                    // FolderItem placed directly under the server node. It has a fresh GUID as ID,
                    // the descriptor ID as both key and label, and an empty items collection,
                    // which BuildItem needs because it reads items.Count. It is registered with
                    // the manager only if a factory built a node for it.
                    if (manager.LoadedItems[GetDataflowKey(descriptor.ID)] == null)
                    {
                        log.Debug("Descriptor item was not in RootFolder, adding a FolderItem: " + descriptor.ID);
                        FolderItem folderItem = new FolderItem
                        {
                            ID = Guid.NewGuid().ToString(),
                            key = descriptor.ID,
                            type = DATAFLOW_TYPE,
                            label = descriptor.ID,
                            items = new FolderCollection(),
                            editable = true,
                            deleteable = true
                        };
                        AbstractExplorerItem item = BuildItem(null, folderItem);
                        if (item != null)
                        {
                            serverNode.Nodes.Add(item);
                            this.manager.AddFolder(folderItem, this.manager.GetFolderParentID(folderItem.ID));
                        }
                    }
                }

                // Add to Tree Node pfDescriptors
                foreach (ProcessFlowDescriptor descriptor in pfDescriptors)
                {
                    if (manager.LoadedItems[GetProcessFlowKey(descriptor.ID)] == null)
                    {
                        log.Debug("Descriptor item was not in RootFolder, adding a FolderItem: " + descriptor.ID);
                        FolderItem folderItem = new FolderItem
                            {
                                ID = Guid.NewGuid().ToString(),
                                key = descriptor.ID,
                                type = PROCESSFLOW_TYPE,
                                label = descriptor.ID,
                                items = new FolderCollection(),
                                editable = true,
                                deleteable = true
                            };
                        AbstractExplorerItem item = BuildItem(null, folderItem);
                        if (item != null)
                        {
                            serverNode.Nodes.Add(item);
                            this.manager.AddFolder(folderItem, this.manager.GetFolderParentID(folderItem.ID));
                        }
                    }
                }
                itemsArray = new[] {serverNode};
            }
            log.Debug("BuildNodes completed");
            return itemsArray;
        }

        /// <summary>
        /// Determine if a Folder exists within a given parent node.
        /// </summary>
        /// <param name="label">Label of the Folder</param>
        /// <param name="parentItem">AbstractExplorerItem for the Parent.</param>
        /// <returns>True if the folder exists within the parent.</returns>
        public bool FolderExists(string label, AbstractExplorerItem parentItem)
        {
            // When no Folder stands behind the parent node, the root folders from the manager are
            // searched instead. Only plain folders count, since FolderItem entries are skipped.
            // Labels are compared with string equality, so case must match: for label "Reports", a
            // folder labelled "reports" is not a match.
            bool folderExists = false;
            Folder eFolder = parentItem.ServerObject as Folder;
            FolderCollection items = eFolder != null ? eFolder.items : manager.GetRootFolders();
            
            if (items != null)
            {
                foreach (Folder folder in items)
                {
                    if (!(folder is FolderItem))
                    {
                        if (folder.label == label)
                        {
                            folderExists = true;
                            break;
                        }
                    }
                }
            }
            return folderExists;
        }

        /// <summary>
        /// Removing the key lets a later save of a flow with the same ID add a fresh node; the tree
        /// node itself is not touched here.
        /// </summary>
        private void OnDataflowDeletedEvent(IApplicationEvent applicationEvent)
        {
            DeleteDataflowEvent dataflowDeletedEvent = applicationEvent as DeleteDataflowEvent;
            if (dataflowDeletedEvent != null)
            {
                this.manager.LoadedItems.Remove(GetDataflowKey(dataflowDeletedEvent.DataflowID));
            }
        }

        /// <summary>
        /// Adds a node only when the tree exists and the saved flow's key is not yet in
        /// LoadedItems, which keeps a re-save of a known flow from adding a duplicate. Any
        /// exception is logged and not passed on to the code that fired the event.
        /// </summary>
        private void OnDataflowSavedEvent(IApplicationEvent applicationEvent)
        {

            try {
                DataflowSavedEvent dataflowSavedEvent = applicationEvent as DataflowSavedEvent;
                if (dataflowSavedEvent != null &&
                    serverNode != null &&
                    serverNode.Nodes != null &&
                    manager.LoadedItems[GetDataflowKey(dataflowSavedEvent.FlowID)] == null)
                {
                    FolderItem folderItem = new FolderItem
                        {
                            ID = Guid.NewGuid().ToString(),
                            key = dataflowSavedEvent.FlowID,
                            type = DATAFLOW_TYPE,
                            label = dataflowSavedEvent.FlowID,
                            items = new FolderCollection(),
                            editable = true,
                            deleteable = true
                        };
                    serverNode.Nodes.Add(BuildItem(null, folderItem));
                    this.manager.AddFolder(folderItem, this.manager.GetFolderParentID(folderItem.ID));
                }
            }
            catch (Exception e)
            {
                log.Error(e.Message, e);
            }
        }

        private void OnProcessFlowDeletedEvent(IApplicationEvent applicationEvent)
        {
            DeleteProcessFlowEvent processFlowDeletedEvent = applicationEvent as DeleteProcessFlowEvent;
            if (processFlowDeletedEvent != null)
            {
                this.manager.LoadedItems.Remove(GetProcessFlowKey(processFlowDeletedEvent.ProcessFlowID));
            }
        }

        /// <summary>
        /// Mirrors OnDataflowSavedEvent for process flows, but without the exception handling.
        /// </summary>
        private void OnProcessFlowSavedEvent(IApplicationEvent applicationEvent)
        {
            ProcessFlowSavedEvent processFlowSavedEvent = applicationEvent as ProcessFlowSavedEvent;
            if (processFlowSavedEvent != null &&
                serverNode != null &&
                serverNode.Nodes != null &&
                manager.LoadedItems[GetProcessFlowKey(processFlowSavedEvent.FlowID)] == null)
            {
                ProcessFlowDescriptor descriptor = this.manager.GetProcessFlowDescriptor(processFlowSavedEvent.FlowID);
                FolderItem folderItem = new FolderItem
                    {
                        ID = Guid.NewGuid().ToString(),
                        key = processFlowSavedEvent.FlowID,
                        type = PROCESSFLOW_TYPE,
                        label = processFlowSavedEvent.FlowID,
                        items = new FolderCollection(),
                        editable = true,
                        deleteable = true
                    };
                serverNode.Nodes.Add(BuildItem(null, folderItem));
                this.manager.AddFolder(folderItem, this.manager.GetFolderParentID(folderItem.ID));
            }
        }

        /// <summary>
        /// Keys are the flow ID plus the type name, so a dataflow and a process flow with the same
        /// ID stay apart: ID Load gives LoadDATAFLOW and LoadPROCESSFLOW.
        /// </summary>
        private string GetProcessFlowKey(string processFlowId)
        {
            return processFlowId + PROCESSFLOW_TYPE;
        }
        private string GetDataflowKey(string dataflowId)
        {
            return dataflowId  + DATAFLOW_TYPE;
        }

        /// <summary>
        /// A failure to read the root folders is logged at debug level and turned into a null
        /// result.
        /// </summary>
        private FolderCollection GetFolders()
        {
            FolderCollection folders = null;
            try
            {
                folders = manager.GetRootFolders();
            }
            catch (Exception e)
            {
                log.Debug(e.Message);
            }
            return folders;
        }

        private void InitializeEventSubscriptions()
        {

            // Each subscription pairs an event type with its handler; each handler casts the event
            // to that type and ignores anything else.
            IEventSubscription[] eventSubscriptions = new IEventSubscription[]
                                                          {
                                                              new EventSubscription(typeof (DataflowSavedEvent),
                                                                                    OnDataflowSavedEvent),
                                                              new EventSubscription(typeof (ProcessFlowSavedEvent),
                                                                                    OnProcessFlowSavedEvent),
                                                              new EventSubscription(typeof (DeleteDataflowEvent),
                                                                                    OnDataflowDeletedEvent),
                                                                new EventSubscription(typeof (DeleteProcessFlowEvent),
                                                                                        OnProcessFlowDeletedEvent),
                                                          };
            eventHelper = new EventHelper(
                eventSubscriptions);
        }
         
        /// <summary>
        /// Recursively builds a node and its subtree, depth first. For a non-root folder, the
        /// folder's ID is mapped to the parent node's ID in the manager before any factory is
        /// asked, so even a folder that no factory accepts is mapped. If no factory accepts the
        /// folder, it and all its children are left out and null is returned. folder.items must not
        /// be null.
        /// </summary>
        private AbstractExplorerItem BuildItem(AbstractExplorerItem parentNode, Folder folder)
        {
            if (parentNode != null)
            {
                log.DebugFormat("mapping parent {0} for folder {1}", parentNode.Label, folder.label);
                manager.MapParent(folder.ID, parentNode.ID);
            }
            else
            {
                log.DebugFormat("no parent for folder {0}", folder.label);
            }

            AbstractExplorerItem nodeItem =
                (from factory in factories where factory.CanBuild(folder) select factory.Build(folder)).
                    FirstOrDefault();
            if (nodeItem != null)
            {
                // Children are built with the new node as parent, so each one gets its ID mapped
                // under nodeItem's ID.
                if (folder.items.Count > 0)
                {
                    foreach (Folder item in folder.items)
                    {
                        AbstractExplorerItem childItem = BuildItem(nodeItem, item);
                        if (childItem != null)
                        {
                            nodeItem.Nodes.Add(childItem);
                        }
                    }
                }
            }
            return nodeItem ;
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(ServerExplorerBuilder));
    }
}
