/*
 * Decides which server folder items become process flow nodes and builds them, mirroring the
 * dataflow factory. CanBuild claims FolderItems whose type is PROCESSFLOW, stamps that type onto
 * items that have none, and deletes duplicates instead of claiming them. Build checks for a
 * process flow descriptor under the folder label, creates a ProcessFlowNodeItem with the fixed
 * PROCESS_FLOW type code and registers the folder with the item helper. When building throws, the
 * folder is deleted unless the cause was an access denial or a descriptor item still exists for
 * the label.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    using log4net;
    using System;
    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Common.Applications.Dataflows.Events;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
    using Elvizo.ESD.Common.Applications.Dataflows.Properties;
    using Elvizo.ESD.Common.Applications.Editing;
    using Elvizo.ESD.Common.Applications.Editing.Events;
    using Elvizo.ESDCommonUI;

    public class ProcessFlowNodeFactory : IServerExplorerNodeFactory
    {
        /// <summary>
        /// Matched exactly against the exception message so that a permission failure does not
        /// delete the folder.
        /// </summary>
        private const string AccessDeniedMsg = "Access is denied";
        private readonly IEventMediator eventMediator;
        private readonly ServerExplorerItemHelper itemHelper;
        /// <summary>
        /// Set through the property, not the constructor, and handed to each node built.
        /// </summary>
        private CommonEditorDialogFactory commonEditorDialogFactory;
        private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowNodeFactory));

        public ProcessFlowNodeFactory(IEventMediator eventMediator, ServerExplorerItemHelper itemHelper)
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
                // A null type becomes PROCESSFLOW and is stored on the item. Because the dataflow
                // factory stamps DATAFLOW the same way, whichever factory sees an untyped item
                // first decides its kind.
                folderItem.type = (folderItem.type == null) ? FolderItem.FolderItemType.PROCESSFLOW.ToString() :  folderItem.type;

                if (folderItem.type.Equals(FolderItem.FolderItemType.PROCESSFLOW.ToString()))
                {
                    // Duplicates are deleted through the helper, and canBuild stays false.
                    if (!itemHelper.IsDuplicateFolderItem(folderItem))
                    {
                        canBuild = true;
                    }
                    else
                    {
                        log.Debug("Can not find Descriptor Item for this folder Item: "+ folderItem.label + " Deleting the folder item");
                        itemHelper.DeleteFolder((Folder)item);
                    }
                }
            }
            return canBuild;
        }

        public AbstractExplorerItem Build(object item)
        {
            FolderItem processflowItem = item as FolderItem;
            ProcessFlowNodeItem processFlowNodeItem = null;

            try
            {
                // Only the descriptor's existence matters here. Unlike dataflows, the type code is
                // the fixed PROCESS_FLOW constant rather than one read from the descriptor.
                if(itemHelper.GetProcessFlowDescriptor(processflowItem.label) != null)
                {
                    processFlowNodeItem = new ProcessFlowNodeItem(processflowItem.ID, processflowItem.label, eventMediator,
                        new DefaultPainter("gears.png"), item, itemHelper,
                        (int) SAL.DataTypes.Dataflow.DataflowConstants.PROCESS_FLOW, commonEditorDialogFactory);
                    itemHelper.AddToItemList(processflowItem);
                }

            }
            catch (Exception ex)
            {
                // The inner exception's message is used when there is one.
                string reason = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                log.DebugFormat("Could not create ProcessFlowNodeItem for folder item '{0}'. Reason: {1}", ((Folder) processflowItem).label, reason);
                // Null is returned on every failure. The folder survives an access denial or a
                // label that still has a descriptor item.
                if (! AccessDeniedMsg.Equals(reason) && !itemHelper.HasDescriptorItem(((Folder)processflowItem).label))
                {
                    log.Debug("The dataflow has been deleted. Deleting the folder item.");
                    itemHelper.DeleteFolder((Folder)item);
                }
            }
            return processFlowNodeItem;
        }

        #endregion
    }
}
