/*
 * A server explorer node for a dataflow, with five context actions: open, export, used-by,
 * properties and delete. Open and export fire events through the event mediator, keyed by the
 * folder item's key. Used-by and properties query the dataflow service and show modal dialogs
 * built by the CommonEditorDialogFactory, and delete goes through the shared
 * ServerExplorerItemHelper. Only open and delete carry a required permission, so the base
 * HasPermission lets the other three through without an ACL call. The node can be dragged but
 * refuses drops.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
    using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
    using Elvizo.ESD.Common.Applications.Dataflows.Properties;
    using Elvizo.ESD.Common.Applications.Editing.Events;
    using Elvizo.ESD.Common.Applications.Dataflows.Events;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESD.Common.Applications.Editing;
    using Elvizo.ESDCommonUI;

    public class DataflowNodeItem : AbstractExplorerItem
    {
        /// <summary>
        /// Assigned after BuildActionHandlers in the constructor; the handlers read it only when
        /// they are invoked, by which time it is set.
        /// </summary>
        private CommonEditorDialogFactory commonEditorDialogFactory = null;
        #region Private fields
        #region DataflowService members
        /// <summary>
        /// The DataflowService for invoking service layer methods
        /// </summary>
        private DataflowServiceHelper helper;
        #endregion DataflowService members
        
        #region DataflowUsedByHelper members
        /// <summary>
        /// To show used by result.
        /// </summary>
        private UsedByViewer viewer;
        #endregion DataflowUsedByHelper members
        #endregion Private fields
        

        #region Constructors
        public DataflowNodeItem(string ID, string label, IEventMediator eventMediator, IPainter painter, 
            object serverObject, ServerExplorerItemHelper itemHelper, int type, CommonEditorDialogFactory commonEditorDialogFactory) :
            base(ID, label, eventMediator, painter, serverObject, itemHelper, type)
        {
            // Entity type name sent with the base class's ACL checks for this node's actions.
            EntityType = "Platform.Dataflow";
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
        {}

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

        #region Private and Protected Methods
        #region ActionHandler
        /// <summary>
        /// The list order is the order of the action items. Open is both the default action and the
        /// first entry. Required permission 1 on Open and 8 on Delete are passed to the ACL
        /// service; the other actions keep 0 and need no check.
        /// </summary>
        private void BuildActionHandlers()
        {
            ArrayList actions = new ArrayList();
            defaultAction = new ActionItem("DataflowOpen",
                                           Resources.Open, new DefaultPainter("folder_out.png"),
                                           new ActionHandler(OpenDataflow))
                                {
                                    RequredPermission = 1
                                };
            actions.Add(defaultAction);
            actions.Add(new ActionItem("DataflowExport",
                                       Resources.Export, new DefaultPainter("export.png"),
                                       new ActionHandler(Export), SeparatorShown:true));
            actions.Add(new ActionItem("DataflowUsedBy",
                                       Resources.UsedByTitle, new DefaultPainter("link.png"),
                                       new ActionHandler(UsedByDataflows)));
            actions.Add(new ActionItem("DataflowProperties",
                                       Resources.DataflowProperties, new DefaultPainter("gear_preferences.png"),
                                       new ActionHandler(ViewDataflowProperties)));
            ActionItem delActionItem = new ActionItem("DataflowDelete",
                                        Resources.Delete, new DefaultPainter("delete.png"),
                                        new ActionHandler(DeleteDataflow), SeparatorShown: true){
                                            RequredPermission = 8};
            actions.Add(delActionItem);
            // ArrayList.ToArray with the element type yields the ActionItem[] the base field
            // expects.
            actionItems = actions.ToArray(typeof(ActionItem)) as ActionItem[];
        }

        /// <summary>
        /// Creates the service helper lazily on first use and keeps it for later calls.
        /// </summary>
        private void SetDataflowServiceHelper()
        {
            if(this.helper == null)
            {
                this.helper = new DataflowServiceHelper();
            }
        }

        private void Export()
        {
            // The folder item's key, not its label, identifies the dataflow in the event.
            eventMediator.FireEvent(
                new ExportEvent(((FolderItem)serverObject).key));
        }

        private void OpenDataflow()
        {
            eventMediator.FireEvent(
                new PreOpenDataflowEvent(((FolderItem)serverObject).key));
        }
        
        private void ViewDataflowProperties()
        {
            string entityName = ((FolderItem)serverObject).key;
            SetDataflowServiceHelper();
            // Fetches the definition by key; a null result returns without showing anything.
            DataflowDefinition df = this.helper.Get(entityName, false);
            if (df == null)
            {
                return;
            }

            log.Debug("ViewDataflowPropertiesEvent received");
            // Get information for the Dataflow
            DataflowPropertiesViewer viewer = new DataflowPropertiesViewer();
            
            // no changes are allowed, since there is no updateDataflow method.
            viewer.IsEditable = false;
            // Version and audit fields are copied into the read-only viewer before it is shown in
            // a modal Close-only dialog.
            viewer.Version = df.version;
            viewer.CreatedBy = df.CreatedBy;
            viewer.CreatedDate = df.CreatedDate;
            viewer.ModifiedBy = df.LastModifiedBy;
            viewer.ModifiedDate = df.LastModifiedDate;

            ((System.Windows.Forms.Form)commonEditorDialogFactory.CreateCommonEditorDialog(viewer, CommonApplicationsDataflows.DataflowProperties, EditorButtons.Close)).ShowDialog();
        }

        private void UsedByDataflows()
        {
            string entityName = ((FolderItem)serverObject).key;
            SetDataflowServiceHelper();
            // One UsedByViewer is kept per node and re-initialised with the key on each call, so
            // repeated use reuses the same control.
            if(viewer == null)
            {
                viewer = new UsedByViewer();
            }
            log.Debug("UsedBy(): * Attempting to get 'used by' flows for flow with name:" + entityName);
			viewer.Initialize(entityName);
			((System.Windows.Forms.Form)commonEditorDialogFactory.CreateCommonEditorDialog(viewer, CommonApplicationsDataflows.UsedBy, EditorButtons.Close)).ShowDialog();
        }

        private void DeleteDataflow()
        {
            // The helper deletes this node, passed as a one-element list. The parent, if any, is
            // then selected so the selection moves off the deleted node.
            itemHelper.DeleteItems(new List<AbstractExplorerItem> {this});
            if (base.Parent != null)
            {
                base.Parent.Selected = true;
            }
        }
        #endregion Private and Protected Methods
        #endregion

        #region Private class fields
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DataflowNodeItem));
        #endregion
    }
}
