/*
 * Backs the server explorer tree's folder and flow actions. Creating a dataflow or process flow
 * takes a fresh object from the Spring context, may ask for an ID, saves it, registers a folder
 * record with the manager and builds a tree node through the first factory that accepts it. Import
 * follows the same path for each definition the exporter returns. Deletion first checks out every
 * selected flow (recursing into folders), asks for confirmation, then deletes through the service
 * helpers and prunes folder records and nodes. The manager holds the shared folder tree, parent
 * map and loaded-item cache, and ApplicationContext and EventMediator must be set before these
 * actions run.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
  
    using log4net;
    using Infragistics.Win.UltraWinTree;
    using Elvizo.ESD.ApplicationShell.Events;
    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
    using Elvizo.ESD.Common.Applications.Dataflows.Events;
    using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Editing;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ProcessFlowService;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving;
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESD.Dataflows;
    using Elvizo.ESD.ProcessFlows;
    using Spring.Context;
    using Elvizo.ESD.CM;
    using Elvizo.ESD.Common.Applications.Dataflows.Properties;
    using Elvizo.ESDCommonUI;
    using Elvizo.ESD.Common.Applications.Editing;
    using Elvizo.ESD.Common.Applications.Editing.Events;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
    using DataflowType = Elvizo.ESD.Dataflows.DataflowType;

    public class ServerExplorerItemHelper : IApplicationContextAware
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ServerExplorerItemHelper));
        /// <summary>
        /// Spring container that supplies the NewDataflow, NewProcessFlow and ServerExplorerBuilder
        /// objects; it is set through the IApplicationContextAware property, not the constructor.
        /// </summary>
        private IApplicationContext applicationContext;
        private IEventMediator eventMediator;
        /// <summary>
        /// Shared store for folder records, the parent map, flow descriptors and the LoadedItems
        /// cache that all actions read and update.
        /// </summary>
        private IServerExplorerManager manager;
        private DataflowSaveHelper dataflowSaveHelper;
        private ProcessFlowSaveHelper processFlowSaveHelper;
        private DataflowIDHelper dataflowIDHelper;
        private ProcessFlowIDHelper processFlowIDHelper;
        private DataflowExporter dataflowExporter;
        /// <summary>
        /// Node factories copied from the ServerExplorerBuilder on the first node build; if no
        /// builder is found this stays null and the lookup is retried on the next call.
        /// </summary>
        private IServerExplorerNodeFactory[] factories;
        private CommonEditorDialogFactory commonEditorDialogFactory;
        /// <summary>
        /// Created only by SetDataflowServiceHelper, which DeleteItems calls before any checkout or
        /// delete uses it.
        /// </summary>
        private DataflowServiceHelper dataflowServicehelper;
        private ProcessFlowServiceHelper processFlowServiceHelper;
        /// <summary>
        /// Created on the first process-flow import if nothing has set it by then, using the dialog
        /// factory and mediator current at that moment.
        /// </summary>
        private ProcessFlowExporter processFlowExporter;

        #region Properties
        public DataflowIDHelper DataflowIDHelper
        {
            get { return this.dataflowIDHelper; }
            set { this.dataflowIDHelper = value; }
        }

        public ProcessFlowIDHelper ProcessFlowIDHelper
        {
            get { return this.processFlowIDHelper; }
            set { this.processFlowIDHelper = value; }
        }

        public DataflowExporter DataflowExporter
        {
            get { return this.dataflowExporter; }
            set { this.dataflowExporter = value; }
        }

        public CommonEditorDialogFactory CommonEditorDialogFactory
        {
            get { return commonEditorDialogFactory; }
            set { commonEditorDialogFactory = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The manager and the dataflow save helper are required and throw when null; the
        /// process-flow save helper is stored without a check.
        /// </summary>
        public ServerExplorerItemHelper(IServerExplorerManager serverExplorerManager, DataflowSaveHelper saveHelper, ProcessFlowSaveHelper processFlowSaveHelper)
        {
            if (serverExplorerManager == null)
                throw new ArgumentException("ServerExplorerManager");
            this.manager = serverExplorerManager;
            this.dataflowSaveHelper = saveHelper;
            this.processFlowSaveHelper = processFlowSaveHelper;
            if (this.dataflowSaveHelper == null)
                throw new ArgumentNullException("saveHelper");
        }
        #endregion

        #region IApplicationContextAware Members

        public IApplicationContext ApplicationContext
        {
            get { return this.applicationContext; }
            set { this.applicationContext = value; }
        }

        /// <summary>
        /// Carries the refresh, delete, and export events these actions fire, so it must be set
        /// before any of them run.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return this.eventMediator; }
            set { this.eventMediator = value; }
        }
        #endregion

        public void AddFolder(Folder folder, string parentId)
        {
            manager.AddFolder(folder, parentId);
        }

        /// <summary>
        /// Create a new Folder
        /// </summary>
        public AbstractExplorerItem CreateNewFolder(Folder parent)
        {
            // Create and add the model data
            Folder childFolder = new Folder();
            // Each folder gets a fresh GUID as its ID, so two folders may share a label but never
            // an ID.
            childFolder.ID = Guid.NewGuid().ToString();
            // The label is made unique among the parent's children, or among the root folders when
            // there is no parent.
            childFolder.label = GetNewFolderName(parent);
            childFolder.editable = true;
            childFolder.deleteable = true;
            childFolder.items = null;

            // A child folder is registered with the manager, appended to the parent's in-memory
            // items (the collection is created if absent) and recorded in the parent map; a root
            // folder is only registered, with a null parent ID.
            if( parent != null)
            {
                manager.AddFolder(childFolder, parent.ID);

                if (parent.items == null)
                {
                    parent.items = new FolderCollection();
                }
                parent.items.Add(childFolder);

                manager.MapParent(childFolder.ID, parent.ID);
            }
            else
            {
                manager.AddFolder(childFolder, null);
            }

            // Create and return AbstractExplorerItem
            return CreateNewNodeItem(childFolder);
        }

        /// <summary>
        /// A null parent moves the item to the root and clears its entry in the parent map; the
        /// move is done before the map is updated.
        /// </summary>
        public void UpdateParent(Folder item, Folder parent)
        {
            string parentId = null;
            string newMapParentId = null;
            // if parent is null (not originally a root item, passed to item drag/drop handler)
            // update (destroy) the parent in our system
            if (parent != null)
            {
                parentId = newMapParentId = parent.ID;
            }

            log.DebugFormat("parent id {0} for item id {1}", parentId, item.ID);

            // update parent
            manager.MoveFolder(item.ID, newMapParentId);

            log.DebugFormat("updating our parent map");
            manager.MapParent(item.ID, parentId);
        }

        public void RenameFolder(Folder folder)
        {
            string parentId = manager.GetFolderParentID(folder.ID);

            log.DebugFormat("renaming folder id {0} to {1}", folder.ID, folder.label);
            manager.RenameFolder(folder.ID, folder.label);
        }

        public AbstractExplorerItem CreateNewSubflow(Folder parent)
        {
            return InternalCreateNew(DataflowType.Subflow, parent, Resources.NewSublflow, true);
        }

        public AbstractExplorerItem CreateNewService(Folder parent)
        {
            return InternalCreateNew(DataflowType.Service, parent, Resources.NewService, true);
        }

        public AbstractExplorerItem CreateNewJob(Folder parent)
        {
            return InternalCreateNew(DataflowType.Job, parent, Resources.NewJob, true);
        }

        /// <summary>
        /// Create New ProcessFlow
        /// </summary>
        public AbstractExplorerItem CreateNewProcessFlow(Folder parent)
        {
            return InternalCreateNew(parent, Resources.NewProcessFlow, true);
        }

        /// <summary>
        /// Each imported definition gets a folder record labelled with its ID under the given
        /// parent, then a tree node. Items no factory can build stay registered but are left out of
        /// the returned list, and a refresh is fired only when at least one definition came back.
        /// </summary>
        public List<AbstractExplorerItem> ImportDataflow(Folder parent)
        {
            List<AbstractExplorerItem> importedItems = new List<AbstractExplorerItem>();
            // Uses the injected dataflow exporter as is; unlike the process-flow path, it is not
            // created here on demand.
            IFlowDefinition[] definitions = dataflowExporter.Import();
            if (definitions != null && definitions.Length != 0)
            {
                foreach (IFlowDefinition definition in definitions)
                {
                    FolderItem folderItem = CreateDataflowFolderItem(definition.ID, parent);
                    AbstractExplorerItem item = CreateNewNodeItem(folderItem);
                    if (item != null)
                    {
                        importedItems.Add(item);
                    }
                }
                eventMediator.FireEvent(new RefreshEvent());
            }

            return importedItems;
        }

        public List<AbstractExplorerItem> ImportProcessflow(Folder parent)
        {
            List<AbstractExplorerItem> importedItems = new List<AbstractExplorerItem>();
            // Built lazily so the dialog factory and mediator set after construction are the ones
            // it gets.
            if (processFlowExporter == null)
            {
                this.processFlowExporter = new ProcessFlowExporter()
                {
                    CommonEditorDialog = CommonEditorDialogFactory,
                    EventMediator = eventMediator
                };
            }

            IFlowDefinition[] definitions = processFlowExporter.Import();

            if (definitions != null && definitions.Length != 0)
            {
                foreach (IFlowDefinition definition in definitions)
                {
                    FolderItem folderItem = CreateProcessflowFolderItem(definition.ID, parent);
                    AbstractExplorerItem item = CreateNewNodeItem(folderItem);
                    if (item != null)
                    {
                        importedItems.Add(item);
                    }
                }
                eventMediator.FireEvent(new RefreshEvent());
            }

            return importedItems;
        }

        /// <summary>
        /// Returns null when the ID dialog returns false, the save fails, or no factory builds a
        /// node; otherwise the new process flow is saved, the manager's descriptor list is reloaded
        /// and the flow is filed under the parent.
        /// </summary>
        private AbstractExplorerItem InternalCreateNew(Folder parent, string defaultName, bool useIDHelper)
        {
            AbstractExplorerItem newItem = null;

            //Create a new definition
            Elvizo.ESD.ProcessFlows.ProcessFlow processflow = GetNewProcessFlow();
            // Put up save as dialog   
            bool validSave = true;
            // With no ID helper, or when useIDHelper is false, the ID prompt is skipped and
            // validSave stays true, so the save is still attempted.
            if (processFlowIDHelper != null & useIDHelper == true)
            {
                validSave = processFlowIDHelper.GetProcessFlowID(processflow.Metadata as ProcessFlowMetadata, defaultName, false);
            }

            // Save definition
            if (validSave && processFlowSaveHelper.Save(processflow, defaultName, true).Success)
            {
                //Update the manager cache.
                manager.GetProcessFlowDescriptors();
                // Create folder item
                FolderItem folderitem = CreateFolderItem(processflow, parent);
                // Create node and return
                if (folderitem != null)
                {
                    newItem = CreateNewNodeItem(folderitem);
                }
            }
         
            return newItem;
        }

        /// <summary>
        /// Internal create new item 
        /// </summary>
        private AbstractExplorerItem InternalCreateNew(DataflowType dataflowType, Folder parent, string defaultName, bool useIDHelper)
        {
            AbstractExplorerItem newItem = null;

            //Create a new definition
            Dataflow dataflow = GetNewDataflow();
            // Set its metadata
            (dataflow.Metadata as DataflowMetadata).DataflowType = dataflowType;
            // Put up save as dialog   
            bool validSave = true;
            if (dataflowIDHelper != null & useIDHelper == true)
            {
                validSave = dataflowIDHelper.GetDataflowID(dataflow.Metadata as DataflowMetadata, false, defaultName);
            }
            
            // Save definition
            if (validSave && dataflowSaveHelper.Save(dataflow, defaultName, true).Success)
            {
                //Update the manager cache.
                manager.GetDataflowDescriptors();
                // Create folder item
                FolderItem folderitem = CreateFolderItem(dataflow, parent);
                // Create node and return
                if (folderitem != null)
                {
                    newItem = CreateNewNodeItem(folderitem);
                }
            }
            return newItem;
        }


        /// <summary>
        /// Delete a folder
        /// </summary>
        public void DeleteFolder(Folder folder)
        {
            // A null folder is ignored; otherwise only the manager's record is removed, not any
            // tree node.
            if (folder != null)
            {
                manager.DeleteFolder(folder.ID);
            }
        }

        /// <summary>
        /// Get a new dataflow from the application context
        /// </summary>
        /// <returns>New dataflow</returns>
        public Dataflow GetNewDataflow()
        {
            // A null object from the container, or one that is not a Dataflow, throws instead of
            // returning null.
            Dataflow dataflow = this.applicationContext.GetObject("NewDataflow") as Dataflow;
            if (dataflow == null)
                throw new Exception("Failed to get a new Dataflow object");

            return dataflow;
        }

        /// <summary>
        /// Get New ProcessFlow
        /// </summary>
        public Elvizo.ESD.ProcessFlows.ProcessFlow GetNewProcessFlow()
        {
            // A null object from the container, or one that is not a ProcessFlow, throws instead
            // of returning null.
            Elvizo.ESD.ProcessFlows.ProcessFlow processFlow = this.applicationContext.GetObject("NewProcessFlow") as Elvizo.ESD.ProcessFlows.ProcessFlow;
            if (processFlow == null)
                throw new Exception("Failed to get a new Process flow object");

            return processFlow;
        }

        public bool IsDuplicateFolderItem(FolderItem folderItem)
        {
            bool isDuplicate = false;
            // The cache key joins label and type, so a label "Load" of type "DATAFLOW" keys as
            // "LoadDATAFLOW" and the same label with another type is not a duplicate.
            if (manager.LoadedItems.ContainsKey(folderItem.label + folderItem.type))
            {
                log.DebugFormat("Duplicate dataflow name: {0}. Skiping this folder item.", folderItem.label);
                isDuplicate = true;
            }

            return isDuplicate;
        }

        public void AddToItemList(FolderItem folderItem)
        {
            log.Debug("Adding FolderItem to Manager.LoadedItems: " + folderItem.label);
            // Duplicates are only logged and skipped, so an existing entry keeps its original
            // FolderItem.
            if (!this.IsDuplicateFolderItem(folderItem))
            {
                this.manager.LoadedItems.Add(folderItem.label + folderItem.type, folderItem);
            }
        }

        public bool HasDescriptorItem(String ID)
        {
            return manager.DataflowExists(ID);
        }

        public bool HasProcessFlowItem(String ID)
        {
            return manager.ProcessFlowExists(ID);
        }

        public DataflowDescriptor GetDataflowDescriptor(string ID)
        {
            return manager.GetDataflowDescriptor(ID);
        }

        public ProcessFlowDescriptor GetProcessFlowDescriptor(string ID)
        {
            return manager.GetProcessFlowDescriptor(ID);
        }

        #region Private Members

        private FolderItem CreateFolderItem(Dataflow dataflow, Folder parent)
        {
            // Dataflow folder items are labelled and keyed by the dataflow's metadata ID.
            return CreateDataflowFolderItem(dataflow.Metadata.ID, parent);
        }

        private FolderItem CreateDataflowFolderItem(string label, Folder parent)
        {
            return CreateFolderItem(label, parent, FolderItem.FolderItemType.DATAFLOW.ToString());
        }

        private FolderItem CreateFolderItem(Elvizo.ESD.ProcessFlows.ProcessFlow processFlow, Folder parent)
        {
            return CreateProcessflowFolderItem(processFlow.Metadata.ID, parent);
        }

        private FolderItem CreateProcessflowFolderItem(string label, Folder parent)
        {
            return CreateFolderItem(label, parent, FolderItem.FolderItemType.PROCESSFLOW.ToString());
        }

        /// <summary>
        /// Label and key both hold the flow ID, and the item gets its own GUID; a null parent files
        /// the item at the root.
        /// </summary>
        private FolderItem CreateFolderItem(string label, Folder parent, string folderType)
        {
            FolderItem folderitem = new FolderItem();
            folderitem.ID = Guid.NewGuid().ToString();
            folderitem.label = label;
            folderitem.key = label;
            folderitem.items = null;
            folderitem.deleteable = true;
            folderitem.editable = true;
            folderitem.type = folderType;
            // The item is registered with the manager right away, before any node exists for it.
            manager.AddFolder(folderitem, parent == null ? null : parent.ID);
            return folderitem;
        }

        /// <summary>
        /// Create a new node item based on a folder.  In the situation where a factory cannot be
        /// found or one does not build a node null is returned.
        /// </summary>
        private AbstractExplorerItem CreateNewNodeItem(Folder folder)
        {
            AbstractExplorerItem abstractExplorerItem;

            // The builder is looked up only while factories is null, so once found the factory
            // array is reused for every later node.
            if (factories == null)
            {
                ServerExplorerBuilder serverExplorerBuilder = this.applicationContext.GetObject("ServerExplorerBuilder") as ServerExplorerBuilder;
                if (serverExplorerBuilder != null)
                {
                    factories = serverExplorerBuilder.Factories;
                }
            }

            abstractExplorerItem = null;
            if (factories != null)
            {
                // The first factory in array order whose CanBuild accepts the folder builds the
                // node; later factories are not consulted.
                foreach (IServerExplorerNodeFactory factory in factories)
                {
                    if (factory.CanBuild(folder))
                    {
                        abstractExplorerItem = factory.Build(folder);
                        break;
                    }
                }
            }
            return abstractExplorerItem;
        }

        /// <summary>
        /// Walks the siblings once and bumps the name each time a label equals the current
        /// candidate, so the result depends on sibling order. With siblings N and N1, in that
        /// order, where N is the resource text, the candidate becomes N1 and then N2.
        /// </summary>
        private string GetNewFolderName(Folder parent)
        {
            string folderName = Resources.NewFolder;

            int count = 1;
            FolderCollection folderItems = null;

            // check to see if parent or manager is null
            if (parent != null)
            {
                folderItems = parent.items;
            }
            else
            {
                // At root level the siblings come from the manager's root folders.
                folderItems = manager.GetRootFolders();
            }
            if (folderItems != null)
            {
                foreach (Folder existingfolder in folderItems)
                {
                    if (existingfolder.label == folderName)
                    {
                        folderName = Resources.NewFolder + count.ToString();
                        count++;
                    }
                }
            }
            return folderName;
        }

        /// <summary>
        /// Created once and then reused by every later delete.
        /// </summary>
        private void SetDataflowServiceHelper()
        {
            if (dataflowServicehelper == null)
            {
                dataflowServicehelper = new DataflowServiceHelper();
            }
        }

        private void SetProcessflowServiceHelper()
        {
            if (processFlowServiceHelper == null)
            {
                processFlowServiceHelper = new ProcessFlowServiceHelper();
            }
        }

        #endregion

        #region Delete Items

        /// <summary>
        /// Delete the items after the user has confirmed the deletion.
        /// </summary>
        /// <param name="toDeletedNodes"></param>
        public void DeleteItems(List<AbstractExplorerItem> toDeletedNodes)
        {
            // Both helpers must exist before CanDeleteItems checks items out and DeleteItem
            // removes them.
            SetDataflowServiceHelper();
            SetProcessflowServiceHelper();

            bool needRefresh = false;
            // Check the items for dependencies and makes sure that
            // every item to delete is editable.
            List<string> dependencies = new List<string>();

            // CanDeleteItems fills the dependencies list, which each DeleteItem call then reads to
            // decide which deleted dataflows need their dependents unexposed.
            if (CanDeleteItems(toDeletedNodes, dependencies))
            {
                // Every selected node is attempted, including those that failed checkout; the
                // service delete decides what is actually removed.
                foreach (AbstractExplorerItem node in toDeletedNodes)
                {
                    if (DeleteItem(node, dependencies))
                    {
                        needRefresh = true;
                    }
                }
            }

            // A single refresh at the end, fired only when a deleted dataflow had dependents.
            if (needRefresh)
            {
                eventMediator.FireEvent(new RefreshEvent());
            }
        }

        /// <summary>
        /// Delete an item
        /// </summary>
        public bool DeleteItem(AbstractExplorerItem node, ICollection<string> dependencies)
        {
            // doRefresh reports whether a refresh is needed and isDeletedNodeItem whether the node
            // was deleted; only doRefresh is returned.
            bool doRefresh = false;
            bool isDeletedNodeItem = false;

            if (node is DataflowNodeItem)
            {
                isDeletedNodeItem = DeleteDataflowNode(node, dependencies, ref doRefresh);
            }
            else if (node is ProcessFlowNodeItem)
            {
                isDeletedNodeItem = DeleteProcessFlowNode(node);
            }
            else if (node is Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer.FolderNodeItem)
            {
                isDeletedNodeItem = DeleteFolder(node, dependencies, ref doRefresh);
            }

            // After a successful delete the node's folder record is removed from the manager and
            // the node from its parent's Nodes; this relies on ServerObject being a Folder and
            // Parent being non-null.
            if (isDeletedNodeItem)
            {
                // delete folder
                DeleteFolder((Folder)node.ServerObject);
                // delete node
                node.Parent.Nodes.Remove(node);
            }

            return doRefresh;
        }

        private bool DeleteDataflowNode(AbstractExplorerItem node, ICollection<string> dependencies, ref bool needRefresh)
        {
            bool isDeleted = false;
            // The node's Text serves as the dataflow name for the close event, the service delete
            // and the dependency lookup.
            String dataflowName = node.Text;
            // Let anyone listening know that the viewer is to be closed if open
            DeleteDataflowEvent deleteDataflowEvent = new DeleteDataflowEvent(dataflowName);
            // The close event fires before the delete attempt, so viewers close even if the delete
            // then fails.
            eventMediator.FireEvent(deleteDataflowEvent);

            if (dataflowServicehelper.DeleteDataflow(dataflowName))
            {
                isDeleted = true;

                // Only dataflows that CanDeleteItems found to have dependents are unexposed and
                // flagged for a refresh.
                if (dependencies.Contains(dataflowName))
                {
                    // Unexpose
                    UnExposedDependentDataflows(dataflowName);
                    //Update Tree and flows warning if any
                    needRefresh = true;
                }
            }
            return isDeleted;
        }

        private bool DeleteProcessFlowNode(AbstractExplorerItem node)
        {
            bool isDeleted = false;
            // The node's Text is the process-flow name passed to the close event and the service
            // delete.
            var processFlowName = node.Text;

            // Let anyone listening know that the processflow viewer is to be closed if open
            DeleteProcessFlowEvent deleteDataFlowEvent = new DeleteProcessFlowEvent(processFlowName);
            // The close event fires before the delete attempt, even if that attempt then fails.
            eventMediator.FireEvent(deleteDataFlowEvent);

            if (processFlowServiceHelper.DeleteProcessFlow(processFlowName))
            {
                isDeleted = true;
            }

            return isDeleted;
        }

        private bool DeleteFolder(AbstractExplorerItem node, ICollection<string> dependencies, ref bool needRefresh)
        {
            // The folder counts as deleted only when every child was deleted, and an empty folder
            // counts as deleted.
            bool isDeleted = true;
            // The &= keeps going after a failure, so every child is attempted. Children are
            // deleted only at the service level: their folder records and nodes stay, and the
            // caller removes only this folder's own record and node.
            foreach (AbstractExplorerItem childNode in node.Nodes)
            {
                if (childNode is DataflowNodeItem)
                {
                    isDeleted &= DeleteDataflowNode(childNode, dependencies, ref needRefresh);
                }
                else if (childNode is ProcessFlowNodeItem)
                {
                    isDeleted &= DeleteProcessFlowNode(childNode);
                }
                else if (childNode is FolderNodeItem)
                {
                    isDeleted &= DeleteFolder(childNode, dependencies, ref needRefresh);
                }
            }
            return isDeleted;
        }

        /// <summary>
        /// Check if can delete items
        /// </summary>
        private bool CanDeleteItems(ICollection<AbstractExplorerItem> selectedNodes, List<string> dependencies)
        {
            // Checks out each selected flow, recursing into folders, and sorts the names into
            // checkout failures, deletable items and dataflows with dependents; it then shows the
            // in-use viewer or a yes/no prompt.
            bool canDelete = false;
            bool hasFolder = false;
            var folderItemsCheckoutError = new List<string>();
            var deleteItems = new List<string>();

            for (int i = 0; i < selectedNodes.Count; i++)
            {
                AbstractExplorerItem explorerItem = selectedNodes.ElementAt(i);
                string itemName = explorerItem.Text;

                if (explorerItem is DataflowNodeItem)
                {
                    CheckDataflowNodeItem(itemName, folderItemsCheckoutError, deleteItems, dependencies);
                }
                else if (explorerItem is ProcessFlowNodeItem)
                {
                    CheckProcessflowNodeItem(itemName, folderItemsCheckoutError, deleteItems);
                }
                else if (explorerItem is FolderNodeItem)
                {
                    hasFolder = true;
                    CheckFolderNodeItem(explorerItem.Nodes, folderItemsCheckoutError, deleteItems, dependencies);
                }
            }

            //tell the user non of the dataflow where checked out
            if (folderItemsCheckoutError.Count > 0 && folderItemsCheckoutError.Count == selectedNodes.Count)
            {
                return false;
            }

            bool hasDependencyData = false;
            DataflowInUseViewer dependencyViewer = null;
            // The in-use viewer is built only when some checked-out dataflow has dependents, and
            // it is shown only when its Initialize returns true.
            if (dependencies.Count > 0)
            {
                dependencyViewer = new DataflowInUseViewer(commonEditorDialogFactory);
                hasDependencyData = dependencyViewer.Initialize(dependencies, deleteItems, hasFolder);
            }

            if (hasDependencyData)
            {
                canDelete = ShowDataflowInUseViewer(dependencyViewer);
            }
            else
            {
                String message = Resources.DeleteConfirmationMsg;
                // The plural wording is used when more than one top-level selection is left after
                // subtracting failures, e.g. 3 selected with 1 failed gives 2; a selected folder
                // switches to the folder wording.
                if (selectedNodes.Count - folderItemsCheckoutError.Count > 1)
                {
                    message = hasFolder ? Resources.DeleteMultiFlowFolderConfirmationMsg : Resources.DeleteMultiConfirmationMsg;
                }
                // The default button is the second (No), and only Yes confirms the delete.
                canDelete = Elvizo.ESD.CM.MessageBox.Show(message, Resources.ServerExplorerCaption,
                                            MessageButtons.YesNo, MessageIcon.Question, MessageDefaultButton.Button2) == MessageResult.Yes;
            }

            return canDelete;
        }

        private void CheckDataflowNodeItem(string name, ICollection<string> checkoutError, ICollection<string> deleteItemsList, ICollection<string> dependencies)
        {
            // The definition's ID from CheckOut is what the checkout status is checked against; an
            // item not checked out is recorded as a failure and skips the delete list and the
            // dependency check.
            var definition = dataflowServicehelper.CheckOut(name);
            if (!dataflowServicehelper.IsCheckedOut(definition.ID))
            {
                checkoutError.Add(name);
                return;
            }

            deleteItemsList.Add(name);
            // Only dataflows that were checked out are checked for dependents.
            if (dataflowServicehelper.HasDependencies(name))
            {
                dependencies.Add(name);
            }
        }

        private void CheckProcessflowNodeItem(string name, ICollection<string> checkoutError, ICollection<string> deleteItemsList)
        {
            // Process flows go through the same checkout test as dataflows but get no dependency
            // check.
            var definition = processFlowServiceHelper.CheckOut(name);
            if (!processFlowServiceHelper.IsCheckedOut(definition.ID))
            {
                checkoutError.Add(name);
                return;
            }

            deleteItemsList.Add(name);
        }

        private void CheckFolderNodeItem(TreeNodesCollection childNodes, ICollection<string> checkoutError,
            ICollection<string> deleteItemsList, ICollection<string> dependencies)
        {
            // Recurses through nested folders so that every flow under a selected folder is
            // checked out and classified.
            foreach (var explorerItem in childNodes)
            {
                string name = ((AbstractExplorerItem)explorerItem).Text;
                if (explorerItem is ProcessFlowNodeItem)
                {
                    CheckProcessflowNodeItem(name, checkoutError, deleteItemsList);
                }
                else if (explorerItem is DataflowNodeItem)
                {
                    CheckDataflowNodeItem(name, checkoutError, deleteItemsList, dependencies);
                }
                else if (explorerItem is ServerExplorer.FolderNodeItem)
                {
                    CheckFolderNodeItem(((AbstractExplorerItem)explorerItem).Nodes, checkoutError, deleteItemsList, dependencies);
                }
            }
        }

        private bool ShowDataflowInUseViewer(DataflowInUseViewer dataflowInUseViewer)
        {
            bool deleteConfirmed = false;
            // The dialog offers OK and Cancel, and only OK confirms the delete; any other result
            // leaves deleteConfirmed false.
            Form dialog = this.commonEditorDialogFactory.CreateCommonEditorDialog(dataflowInUseViewer, Resources.DataflowInUse, EditorButtons.OK | EditorButtons.Cancel);
            
            // Get the user response text
            if ((dialog.ShowDialog()) == DialogResult.OK)
            {
                  deleteConfirmed = true;
            }
            return deleteConfirmed;
        }
        #endregion

        private void UnExposedDependentDataflows(string dataflowID)
        {
            // A new helper is built for each call with the current dialog factory and mediator;
            // the argument is the node text used as the dataflow name.
            DataflowDependentHelper dataflowDependentHelper = new DataflowDependentHelper()
            {
                CommonEditorDialogFactory = commonEditorDialogFactory,
                EventMediator = eventMediator
            };
            dataflowDependentHelper.UnExposedDependentDataflows(dataflowID);
        }

        /// <summary>
        /// Export the selected nodes
        /// </summary>
        /// <param name="selectedNodes"></param>
        public void ExportItems(List<AbstractExplorerItem> selectedNodes)
        {
            List<FlowInfo> flowInfoList = new List<FlowInfo>();

            // Only dataflow and process-flow nodes are exported, labelled by their node Text;
            // folders are neither exported nor searched for flows.
            foreach (AbstractExplorerItem explorerItem in selectedNodes)
            {
                if (explorerItem is DataflowNodeItem)
                {
                    FlowInfo dataflowInfo = new FlowInfo() { FlowId = explorerItem.Text, FlowType = Elvizo.ESD.Common.Applications.Editing.FlowTypes.Flow.Dataflow };
                    flowInfoList.Add(dataflowInfo);
                }
                else if (explorerItem is ProcessFlowNodeItem)
                {
                    FlowInfo processflowInfo = new FlowInfo() { FlowId = explorerItem.Text, FlowType = Elvizo.ESD.Common.Applications.Editing.FlowTypes.Flow.ProcessFlow };
                    flowInfoList.Add(processflowInfo);
                }
            }
            // The export event fires even when the list is empty.
            eventMediator.FireEvent(new ExportEvent(flowInfoList));
        }
    }
}
