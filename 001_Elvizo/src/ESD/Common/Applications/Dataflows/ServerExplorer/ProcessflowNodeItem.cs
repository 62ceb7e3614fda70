/*
 * A server explorer node for a process flow, with three context actions: open, export and delete.
 * Open and export fire events through the event mediator, keyed by the folder item's key, and
 * export also tags the flow type as a process flow. Delete goes through the shared
 * ServerExplorerItemHelper. Open requires permission 1 and delete permission 8, checked by the
 * base class against the Platform.ProcessFlow entity type; export needs none. The node can be
 * dragged but refuses drops.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    using System.Collections.Generic;
    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Managers.Painters;
    using Common.Applications.Dataflows.Properties;
    using Common.Applications.Editing.Events;
    using Common.Applications.ProcessFlows.Events;
    using SAL.DataTypes;
    using System.Collections;
    using Elvizo.ESDCommonUI;

    /// <summary>
    /// Represents an item in a <c>ServerExplorer</c>.
    /// </summary>
    public class ProcessFlowNodeItem : AbstractExplorerItem
    {
        private CommonEditorDialogFactory commonEditorDialogFactory;

        #region Constructors
        public ProcessFlowNodeItem(string ID, string label, IEventMediator eventMediator, IPainter painter,
            object serverObject, ServerExplorerItemHelper itemHelper, int type, CommonEditorDialogFactory commonEditorDialogFactory) :
                base(ID, label, eventMediator, painter, serverObject, itemHelper, type)
        {
            // Entity type name sent with the base class's ACL checks for this node's actions.
            EntityType = "Platform.ProcessFlow";
            BuildActionHandlers();
            this.commonEditorDialogFactory = commonEditorDialogFactory;
        }

        #endregion Constructors

        #region Inherited AbstractExplorerItem methods

        public override bool IsDraggable
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Drops are ignored, matching IsDropable returning false.
        /// </summary>
        public override void ObjectDropped(AbstractExplorerItem DropObject)
        { }

        /// <summary>
        /// Indicates whether the object is dropable.
        /// </summary>
        public override bool IsDropable
        {
            get
            {
                return false;
            }
        }

        #endregion Inherited AbstractExplorerItem methods

        #region ActionHandler
        /// <summary>
        /// Open is both the default action and the first list entry. Export and Delete are marked
        /// to show a separator.
        /// </summary>
        private void BuildActionHandlers()
        {
            ArrayList actions = new ArrayList();
            defaultAction = new ActionItem("ProcessFlowOpen",
                                           Resources.Open, new DefaultPainter("folder_out.png"),
                                           new ActionHandler(OpenProcessFlow))
                                {
                                    RequredPermission = 1
                                };
            actions.Add(defaultAction);
            actions.Add(new ActionItem("ProcessFlowExport",
                                       Resources.Export, new DefaultPainter("export.png"),
                                       new ActionHandler(Export), SeparatorShown:true));
            ActionItem delActionItem = new ActionItem("ProcessFlowDelete",
                                        Resources.Delete, new DefaultPainter("delete.png"),
                                        new ActionHandler(DeleteProcessFlow), SeparatorShown: true){
                                            RequredPermission = 8};
            actions.Add(delActionItem);
            actionItems = actions.ToArray(typeof(ActionItem)) as ActionItem[];
        }

        private void Export()
        {
            // Unlike the dataflow export, this event carries the PROCESSFLOW flow type alongside
            // the key.
            eventMediator.FireEvent(
                new ExportEvent(((FolderItem)serverObject).key, Elvizo.ESD.Common.Applications.Editing.FlowTypes.Flow.PROCESSFLOW));
        }

        private void OpenProcessFlow()
        {
            eventMediator.FireEvent(
                new PreOpenProcessFlowEvent(((FolderItem)serverObject).key));
        }

        private void DeleteProcessFlow()
        {
            // The helper deletes this node, passed as a one-element list. The parent, if there is
            // one, is then selected to move the selection off the removed node.
            itemHelper.DeleteItems(new List<AbstractExplorerItem> { this });
            if (base.Parent != null)
            {
                base.Parent.Selected = true;
            }
        }
        #endregion

        #region Private class fields
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ProcessFlowNodeItem));
        #endregion
    }
}
