/*
 * Decides which server folder items become dataflow nodes and builds them. CanBuild claims
 * FolderItems whose type is the dataflow type, treating a missing type as dataflow, and deletes
 * duplicate folder items instead of claiming them. Build looks up a dataflow descriptor by the
 * folder label, creates a DataflowNodeItem from it and registers the folder with the shared item
 * helper. If building fails for a reason other than an access denial, and no descriptor item
 * exists for the label, the folder is deleted.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer {
    using System;
    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESDCommonUI;
    using log4net;

    public class DataflowNodeFactory : IServerExplorerNodeFactory
    {

        #region Private class fields
        /// <summary>
        /// Compared exactly against the exception message, to tell a permission failure apart from
        /// other failures.
        /// </summary>
        private const string AccessDeniedMsg = "Access is denied";
        private IEventMediator eventMediator;
        private ServerExplorerItemHelper itemHelper;
        /// <summary>
        /// Set through the property, not the constructor; it is handed to each node built, which
        /// uses it to show its dialogs.
        /// </summary>
        private CommonEditorDialogFactory commonEditorDialogFactory;
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowNodeFactory));
        #endregion

        public DataflowNodeFactory(IEventMediator eventMediator, ServerExplorerItemHelper itemHelper)
        {
            if (eventMediator == null)
            {
                throw new ArgumentNullException("EventMediator");
            }
            this.eventMediator = eventMediator;
            if (itemHelper == null)
            {
                throw new ArgumentException("ServerExplorerItemHelper");
            }
            this.itemHelper = itemHelper;
        }

        public CommonEditorDialogFactory CommonEditorDialogFactory
        {
            get { return commonEditorDialogFactory; }
            set { commonEditorDialogFactory = value; }
        }

        #region IServerExplorerNodeFactory Members
        public bool CanBuild(object item)
        {
            bool canBuild = false;
            FolderItem folderItem = item as FolderItem;
            if (folderItem != null)
            {
                // A null type is written back into the item as DATAFLOW, so the change stays on
                // the object and any later check of the same item sees it as a dataflow.
                folderItem.type = (folderItem.type == null) ? FolderItem.FolderItemType.DATAFLOW.ToString() : folderItem.type;
                if (folderItem.type.Equals(FolderItem.FolderItemType.DATAFLOW.ToString()))
                {
                    // A duplicate is deleted through the helper and refused rather than built.
                    if (!itemHelper.IsDuplicateFolderItem(folderItem))
                    {
                        canBuild = true;
                    } else
                    {
                        log.Debug("Can not find Descriptor Item for this folder Item: " + folderItem.label + " Deleting the folder item");
                        itemHelper.DeleteFolder((Folder)item);
                        canBuild = false;
                    }
                }
            }
            return canBuild;
        }
        
        public AbstractExplorerItem Build(object item)
        {
            FolderItem DataflowItem = item as FolderItem;
            DataflowNodeItem DataflowNodeItem = null;
            try
            {
                // The descriptor supplies the numeric type code that the base class maps to the
                // node kind. A null descriptor leaves the result null and the folder unregistered.
                DataflowDescriptor dataflowDescriptor = ((ServerExplorerItemHelper) itemHelper).GetDataflowDescriptor(((Folder)DataflowItem).label);
                if(dataflowDescriptor !=null)
                {
                    DataflowNodeItem = new DataflowNodeItem(((Folder)DataflowItem).ID, ((Folder)DataflowItem).label, eventMediator,
                        new DefaultPainter("service.png"), item, itemHelper, dataflowDescriptor.Type, commonEditorDialogFactory);
                    itemHelper.AddToItemList(DataflowItem);
                }
            }
            catch (Exception ex)
            {
                // When an inner exception exists its message is used as the reason; otherwise the
                // outer message is used.
                string reason = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                log.DebugFormat("Could not create DataflowNodeItem for folder item '{0}'. Reason: {1}", ((Folder) DataflowItem).label, reason);
                // An access denial keeps the folder, and so does a label that still has a
                // descriptor item; any other failure deletes it. Every failure path returns null.
                if (! AccessDeniedMsg.Equals(reason) && !itemHelper.HasDescriptorItem(((Folder)DataflowItem).label))
                {
                    log.Debug("The dataflow has been deleted. Deleting the folder item.");
                    itemHelper.DeleteFolder((Folder)item);
                }
            }
            return DataflowNodeItem;
        }
        #endregion
    }
}
