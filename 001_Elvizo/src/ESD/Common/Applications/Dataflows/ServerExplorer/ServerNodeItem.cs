/*
 * Represents a server as a root node in the explorer tree. The node cannot be dragged but accepts
 * drops, taking dropped items as children and detaching dropped folders from their old parent. On
 * construction it registers five context actions. Their handlers ask the shared item helper to
 * create a folder, job, service, subflow or process flow and add the result under this node. They
 * then select it and either open it through a mediator event or start renaming it.
 */
using System;
using log4net;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using System.Collections;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;


namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class ServerNodeItem : AbstractExplorerItem
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(ServerNodeItem));

        #endregion

        #region Constructor

        public ServerNodeItem(string ID, string label,
            IEventMediator eventMediator, IPainter painter, object serverObject, ServerExplorerItemHelper itemHelper, int type)
            : base(ID, label, eventMediator, painter, serverObject, itemHelper, type)
        {
            this.BuildActionHandlers();
        }

        #endregion

        #region Properties



        #region IsDraggable
        /// <summary>
        /// A server node can never be dragged; it can only be dropped onto.
        /// </summary>
        public override bool IsDraggable
        {
            get
            {
                return false;
            }
        }
        #endregion IsDraggable

        #region ObjectDropped
        public override void ObjectDropped(AbstractExplorerItem DropObject)
        {
            // Only folders are detached from their current parent node and reparented through the
            // helper. Other dropped items go straight to the Nodes.Add below.
            Folder deletedFolder = (DropObject.ServerObject as Folder);
            if (deletedFolder != null)
            {
                log.Debug("Object Droped : " + deletedFolder.label);
                DropObject.Parent.Nodes.RemoveAt(DropObject.Index);

                log.Debug("Dropped Object Deleted from Tree");

                // Passes null as the new parent, matching the folder now sitting directly under
                // this server node.
                itemHelper.UpdateParent(deletedFolder, null);

            }

            log.Debug("Dropped Object added to the server with Parent as: " + this.Label);

            this.Nodes.Add(DropObject);
            DropObject.Selected = true;

            // Expands the whole subtree so the dropped item is shown under the server.
            this.ExpandAll(ExpandAllType.Always);
        }



        #region IsDropable
        public override bool IsDropable
        {
            get
            {
                return true;
            }
        }
        #endregion IsDropable

        #endregion IsDraggable
        #endregion

        #region Private

        private void BuildActionHandlers()
        {
            ArrayList workArray = new ArrayList(){
                    new ActionItem("ServerNewFolder",Resources.NewFolder,new DefaultPainter("folder_add.png"), new ActionHandler(this.NewFolder)), 
                    new ActionItem("ServerNewJob",Resources.NewJob,new DefaultPainter("service.png"), new ActionHandler(this.NewJob)),
                    new ActionItem("ServerNewService",Resources.NewService,new DefaultPainter("document_gear.png"), new ActionHandler(this.NewService)),
                    new ActionItem("ServerNewSublflow",Resources.NewSublflow,new DefaultPainter("service.png"), new ActionHandler(this.NewSubflow)),
                new ActionItem("ServerNewProcessFlow",Resources.NewProcessFlow,new DefaultPainter("gears.png"), new ActionHandler(this.NewProcessFlow))};

            // Stored in the inherited actionItems field as a typed array; the ArrayList only
            // serves to build it.
            this.actionItems = workArray.ToArray(typeof(ActionItem)) as ActionItem[];

        }

        private void FireOpenEvent(AbstractExplorerItem nodeItem)
        {
            // The cast assumes the new node's ServerObject is a FolderItem. Any other type makes
            // this throw InvalidCastException, and a null one causes a NullReferenceException on
            // key.
            this.eventMediator.FireEvent(new PreOpenDataflowEvent(((Elvizo.ESD.SAL.DataTypes.FolderItem)nodeItem.ServerObject).key));
        }

        private void FireOpenProcessFlowEvent(AbstractExplorerItem nodeItem)
        {
            this.eventMediator.FireEvent(new PreOpenProcessFlowEvent(((Elvizo.ESD.SAL.DataTypes.FolderItem)nodeItem.ServerObject).key));
        }

        private void NewJob()
        {
            // serverObject as Folder yields null whenever the server object is not a Folder, such
            // as the null that ServerNodeFactory passes, so the helper then gets no parent folder.
            // A null result means nothing is added or opened.
            AbstractExplorerItem nodeItem = itemHelper.CreateNewJob(serverObject as Folder);
            if (nodeItem != null)
            {
                this.Nodes.Add(nodeItem);
                nodeItem.Selected = true;
                FireOpenEvent(nodeItem);

            }
        }

        private void NewService()
        {
            AbstractExplorerItem nodeItem = itemHelper.CreateNewService(serverObject as Folder);
            if (nodeItem != null)
            {
                this.Nodes.Add(nodeItem);
                nodeItem.Selected = true;
                FireOpenEvent(nodeItem);

            }
        }

        private void NewSubflow()
        {
            AbstractExplorerItem nodeItem = itemHelper.CreateNewSubflow(serverObject as Folder);
            if (nodeItem != null)
            {
                this.Nodes.Add(nodeItem);
                nodeItem.Selected = true;
                FireOpenEvent(nodeItem);

            }
        }

        private void NewProcessFlow()
        {
            AbstractExplorerItem nodeItem = itemHelper.CreateNewProcessFlow(serverObject as Folder);
            if (nodeItem != null)
            {
                this.Nodes.Add(nodeItem);
                nodeItem.Selected = true;
                // Process flows open through their own pre-open event instead of the dataflow
                // event used for jobs, services and subflows.
                FireOpenProcessFlowEvent(nodeItem);
            }
        }

        private void NewFolder()
        {
            // The helper gets null as the parent folder, the same parent a dropped folder is
            // given.
            AbstractExplorerItem  nodeItem = itemHelper.CreateNewFolder(null);
            if (nodeItem != null)
            {              
                this.Nodes.Add(nodeItem);

                nodeItem.Selected = true;
                nodeItem.Override.LabelEdit = DefaultableBoolean.True;
                // turn on edit so the new folder name can be typed in the tree node
                nodeItem.BeginEdit();

                // Expands the whole subtree so the new folder is shown under the server.
                this.ExpandAll(ExpandAllType.Always);
            }
        }

        #endregion Private
    }
}
