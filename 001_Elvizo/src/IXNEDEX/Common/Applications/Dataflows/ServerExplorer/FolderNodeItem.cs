/*
 * Represents a folder node in the server explorer tree and carries its context menu: rename,
 * delete, new folders, jobs, services, subflows and process flows, and importing dataflows or
 * process flows. Each action hands the server work to the shared ServerExplorerItemHelper. It then
 * mirrors the result in the tree by adding child nodes and selecting them, and for new flows it
 * fires an open event through the event mediator. Dragging another folder onto this one moves it
 * under this folder, both in the local Folder model and on the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class FolderNodeItem: AbstractExplorerItem
    {
        /// <summary>
        /// Folder For ServerExplorer.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="label"></param>
        /// <param name="eventMediator"></param>
        /// <param name="painter"></param>
        /// <param name="serverObject"></param>
        /// <param name="itemHelper"></param>
        /// <param name="type"></param>
        public FolderNodeItem(string ID, string label, IEventMediator eventMediator, IPainter painter, object serverObject,ServerExplorerItemHelper itemHelper, int type)
            : base(ID, label, eventMediator, painter, serverObject,itemHelper,type)
        {
            // Folders can be renamed in place from the start, and they show no tooltip.
            base.Override.LabelEdit = DefaultableBoolean.True;
            this.showTooltip = false;
            BuildActionHandlers();
        }
        public override bool IsDraggable
        {
            get
            {
                return true;
            }
            
        }
        /// <summary>
        /// Only drops whose server object is a Folder are handled; anything else is ignored. The
        /// dragged node is first detached from its current parent and the folder is appended to
        /// this folder's items. The new parent is then written to the server through the helper,
        /// and only after that is the node reattached here, selected and the subtree expanded.
        /// </summary>
        public override void ObjectDropped(AbstractExplorerItem dropObject)
        {
           Folder dropFolder =  dropObject.ServerObject as Folder;
           if (dropFolder != null)
           {
               log.Debug("Object Droped : " + dropFolder.label);
               dropObject.Parent.Nodes.RemoveAt(dropObject.Index);
               log.Debug("Dropped Object Deleted from Tree");
               // A folder without children may have a null items collection, so it is created
               // before the first add.
               if (((Folder)this.serverObject).items == null)
               {  
                   ((Folder)this.serverObject).items = new FolderCollection();
               }
               ((Folder)this.serverObject).items.Add(dropFolder);
               log.Debug("Dropped Object Added to new Parent: " + this.label);
               itemHelper.UpdateParent(dropFolder, this.ServerObject as Folder);
               log.Debug("Dropped Object updated to the server with Parent as: " + ((Folder)this.serverObject).label);
               this.Nodes.Add(dropObject);
               dropObject.Selected = true;
               this.ExpandAll(ExpandAllType.OnlyNodesWithChildren);
           }
        }
        public override bool IsDropable
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Builds the context menu in display order: a New submenu, an Import submenu, Rename and
        /// Delete. Rename is also stored as defaultAction, so the same ActionItem instance is both
        /// the default action and a menu entry.
        /// </summary>
        private void BuildActionHandlers()
        {
            ArrayList actions = new ArrayList();
            defaultAction = new ActionItem("FolderRename", Properties.Resources.Rename, new DefaultPainter("folder_edit.png"), EditLabel);
            actions.Add(new ActionItem("FolderNew", Properties.Resources.New, new DefaultPainter("add.png"), new ActionItem[] { new ActionItem("FolderNewFolder", Properties.Resources.Folder, new DefaultPainter("folder_add.png"), NewFolder),
                                                                                                   new ActionItem("FolderNewJobName", Properties.Resources.JobName, new DefaultPainter("service.png"), NewJob),
                                                                                                   new ActionItem("FolderNewServiceName", Properties.Resources.ServiceName , new DefaultPainter("document_gear.png"), NewService),
                                                                                                   new ActionItem("FolderNewSubflowName", Properties.Resources.SubflowName , new DefaultPainter("service.png"), NewSubflow),
                                                                                                   new ActionItem("FolderNewProcessflow", Properties.Resources.Processflow , new DefaultPainter("gears.png"), NewProcessFlow)}));
            actions.Add(new ActionItem("FolderImport", Properties.Resources.Import, new DefaultPainter("import2.png"), new ActionItem[] { new ActionItem("FolderImportDataflow", Properties.Resources.ImportDataflow, new DefaultPainter("import2.png"), ImportDataflow),
                                                                                                                                            new ActionItem("FolderImportProcessFlow", Properties.Resources.ImportProcessFlow , new DefaultPainter("import2.png"), ImportProcessFlow) })); 
            actions.Add(defaultAction);
            actions.Add(new ActionItem("FolderDelete", Properties.Resources.Delete, new DefaultPainter("delete.png"), DeleteFolder, true));
            actionItems = actions.ToArray(typeof (ActionItem)) as ActionItem[];
        }

        /// <summary>
        /// Both open helpers cast the node's server object to FolderItem and send its key, so they
        /// only work for nodes built around a FolderItem.
        /// </summary>
        private void FireOpenEvent(AbstractExplorerItem nodeItem)
        {
            eventMediator.FireEvent(new PreOpenDataflowEvent(((FolderItem) nodeItem.ServerObject).key));
        }

        private void FireOpenProcessFlowEvent(AbstractExplorerItem nodeItem)
        {
            eventMediator.FireEvent(new PreOpenProcessFlowEvent(((FolderItem)nodeItem.ServerObject).key));
        }


        /// <summary>
        /// Each New action asks the helper to create the object inside this folder, and a null
        /// result leaves the tree unchanged. Jobs, services and subflows all open through the
        /// dataflow open event, while process flows use the process-flow one.
        /// </summary>
        private void NewJob()
        {
            AbstractExplorerItem item = this.itemHelper.CreateNewJob(this.serverObject as Folder);
            if (item != null)
            {
                this.Nodes.Add(item);
                item.Selected = true;
                this.FireOpenEvent(item);
            }
        }
        private void NewService()
        {
            AbstractExplorerItem item = this.itemHelper.CreateNewService(this.serverObject as Folder);
            if (item != null)
            {
                this.Nodes.Add(item);
                item.Selected = true;
                this.FireOpenEvent(item);
            }
        }

        private void NewSubflow()
        {
            AbstractExplorerItem item = this.itemHelper.CreateNewSubflow(this.serverObject as Folder);
            if (item != null)
            {
                this.Nodes.Add(item);
                item.Selected = true;
                this.FireOpenEvent(item);
            }
        }

        private void NewProcessFlow()
        {
            AbstractExplorerItem item = this.itemHelper.CreateNewProcessFlow(this.serverObject as Folder);
            if (item != null)
            {
                this.Nodes.Add(item);
                item.Selected = true;
                this.FireOpenProcessFlowEvent(item);
            }
        }
        /// <summary>
        /// Sets LabelEdit again right before BeginEdit, so the in-place rename does not depend on
        /// the constructor's setting still being in place.
        /// </summary>
        private void EditLabel()
        {
            this.Override.LabelEdit = DefaultableBoolean.True;
            this.BeginEdit();
        }

        /// <summary>
        /// The helper receives a one-element list. Afterwards selection moves to the parent node,
        /// if there is one.
        /// </summary>
        private void DeleteFolder()
        {
            itemHelper.DeleteItems(new List<AbstractExplorerItem> { this });
            if (this.Parent != null)
            {
                this.Parent.Selected = true;
            }
        }

        /// <summary>
        /// A new folder is added, selected and put straight into label edit so its name can be
        /// typed. Nodes with children are then expanded so the new child is visible.
        /// </summary>
        private void NewFolder()
        {
            AbstractExplorerItem item = this.itemHelper.CreateNewFolder(this.serverObject as Folder);
            if (item != null)
            {
                this.Nodes.Add(item);
                item.Selected = true;
                item.Override.LabelEdit = DefaultableBoolean.True;
                item.BeginEdit();
                this.ExpandAll(ExpandAllType.OnlyNodesWithChildren);
            }
        }
        /// <summary>
        /// Imported items are appended as direct children in the order the helper returns them, and
        /// a null or empty list adds nothing. Unlike NewFolder, nothing is selected or expanded
        /// afterwards.
        /// </summary>
        private void ImportDataflow()
        {
            List<AbstractExplorerItem> items = this.itemHelper.ImportDataflow(this.serverObject as Folder);
            if (items != null && items.Count > 0)
            {
                foreach (AbstractExplorerItem item in items)
                {
                    this.Nodes.Add(item);
                }
            }
        }
        private void ImportProcessFlow()
        {
            List<AbstractExplorerItem> items = this.itemHelper.ImportProcessflow(this.serverObject as Folder);
            if (items != null && items.Count > 0)
            {
                foreach (AbstractExplorerItem item in items)
                {
                    this.Nodes.Add(item);
                }
            }
        }
        static readonly ILog log = LogManager.GetLogger(typeof(FolderNodeItem));
    }
}
