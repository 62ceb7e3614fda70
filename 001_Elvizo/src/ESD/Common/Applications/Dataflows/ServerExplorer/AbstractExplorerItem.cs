/*
 * Wraps a server object as an Infragistics tree node for the server explorer. The node holds an
 * id, a label, a painter icon, context actions and an item kind derived from a numeric type code.
 * Subclasses fill actionItems, defaultAction and EntityType in their own constructors, after this
 * base constructor has run. HasPermission(ActionItem) combines an action's required permission
 * with the label and EntityType and asks the ACL service whether the action may run. Renaming
 * through Label writes the new name back to a Folder server object and asks the shared
 * ServerExplorerItemHelper to rename it.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer 
{
    using System;

    using Infragistics.Win.UltraWinTree;
    using Elvizo.ESD.Common.Applications.Dataflows.Properties;
    using Elvizo.ESD.ApplicationShell.Events.Framework;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.SAL.DataTypes;
    using Elvizo.ESDCommonUI;

    public abstract class AbstractExplorerItem : UltraTreeNode, IExplorerItem
    {
        #region Type
        ///<summary>
        ///enum for Server explorer item type
        ///</summary>
        public enum ServerExplorerItemType
        {
            /// <summary>
            /// Folder is -1 while Subflow is 0, so a type field left at its default value reads as
            /// Subflow.
            /// </summary>
            Folder   = -1,
            Subflow  = 0,
            Service  = 1,
            Job      = 2,
            ProcessFlow = 3,
        }
        #endregion


        #region Public abstract members
        /// <summary>
        /// Returns if item draggable.
        /// The custom Tree over-rides the nodes DragStart, DragMove & DragEnd. When item is clicked these events are fired.
        /// </summary>
        public abstract bool IsDraggable { get; }

        /// <summary>
        /// Called once the Tree has been droped on a dropable item. Allows items in the Tree to drag
        /// between them-self and respond to the event on the dropped object.
        /// </summary>
        /// <param name="DropObject">The dropable item the object was dropped on.</param>
        public virtual void ObjectDropped(AbstractExplorerItem DropObject) {}
        #endregion Public abstract members

        #region Public properties
        public object ServerObject
        {
            get
            {
                return serverObject;
            }
        }

        /// <summary>
        /// Gets the IExplorerItem id.
        /// </summary>
        public string ID
        {
            get
            {
                return id;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                // Only a changed label does anything. For a Folder server object the new label is
                // copied into the folder and the helper's RenameFolder is called; any other server
                // object is left untouched.
                if (label != value)
                {
                    label = value;
                    if (serverObject is Folder)
                    {
                        Folder f = serverObject as Folder;
                        f.label = value;
                        itemHelper.RenameFolder(f);
                    }
                }
            }
        }

        public IPainter Painter
        {
            get
            {
                return painter;
            }
        }

        /// <summary>
        /// Indicates whether the object is dropable. Override me.
        /// </summary>
        public virtual bool IsDropable
        {
            get
            {
                return true;
            }
        }

        public ActionItem[] ActionItems
        {
            get
            {
                return actionItems;
            }
        }

        public ActionItem DefaultAction
        {
            get
            {
                return defaultAction;
            }
        }

        public ServerExplorerItemType Type
        {
            get
            {
                return type;
            }
        }

        public string Tooltip
        {
            get
            {
                string tooltip;
                // Job has no case of its own, so it and any value not listed fall through to the
                // default and show the job name text.
                switch(type)
                {
                    case ServerExplorerItemType.Folder:
                        tooltip = Resources.Folder;
                        break;
                    case ServerExplorerItemType.Subflow:
                        tooltip = Resources.SubflowName;
                        break;
                    case ServerExplorerItemType.Service:
                        tooltip = Resources.ServiceName;
                        break;
                    case ServerExplorerItemType.ProcessFlow:
                        tooltip = Resources.Processflow;
                        break;
                    default:
                        tooltip = Resources.JobName;
                        break;
                }
                return tooltip;
            }
        }

        public bool ShowTooltip
        {
            get
            {
                return showTooltip;
            }
        }
        #endregion Public properties

        #region Constructor
        public AbstractExplorerItem(string ID, string label, IEventMediator eventMediator, IPainter painter,
            object serverObject, ServerExplorerItemHelper itemHelper, int type)
        {
            this.id = ID;
            // The id also becomes the tree node's Key, and the label becomes its displayed Text.
            this.Key = ID;
            this.label = label;
            this.Text = label;
            this.eventMediator = eventMediator;
            this.painter = painter;
            this.serverObject = serverObject;
            this.itemHelper = itemHelper;

            // Maps the service layer's numeric kind to the local enum. A code that matches none of
            // the five constants leaves type at its default 0, which is Subflow, so such an item
            // reports Type Subflow and shows the SubflowName tooltip.
            switch(type)
            {
                case (int) SAL.DataTypes.Dataflow.DataflowConstants.FOLDER:
                    this.type = ServerExplorerItemType.Folder;
                    break;
                case (int) SAL.DataTypes.Dataflow.DataflowConstants.JOB:
                    this.type = ServerExplorerItemType.Job;
                    break;
                case (int) SAL.DataTypes.Dataflow.DataflowConstants.SERVICE:
                    this.type = ServerExplorerItemType.Service;
                    break;
                case (int) SAL.DataTypes.Dataflow.DataflowConstants.SUBFLOW:
                    this.type = ServerExplorerItemType.Subflow;
                    break;
                case (int) SAL.DataTypes.Dataflow.DataflowConstants.PROCESS_FLOW:
                    this.type = ServerExplorerItemType.ProcessFlow;
                    break;
                default:
                    break;
            }
            // The painter's image becomes the node's left icon; without a painter the node shows
            // no image.
            if (this.painter != null)
            {
                LeftImages.Add(this.painter.Image);
            }

        }
        #endregion Constructor

        /// <summary>
        /// Implements IDisposable. Call when finished with IExplorerItem.
        /// </summary>
        public void Dispose()
        {
            // Releases the tree node first, then shuts down the painter and disposes each action
            // item and the default action, clearing the references as it goes.
            base.Dispose();
            painter.Shutdown();
            painter = null;
            for (int i = 0; i < actionItems.Length; ++i)
            {
                actionItems[i].Dispose();
                actionItems[i] = null;
            }
            actionItems = null;
            if (defaultAction != null)
            {
                defaultAction.Dispose();
                defaultAction = null;
            }
            serverObject = null;
        }

        #region Private and Protected Methods
        /// <summary>
        /// Delegates to the ACL service through the ServiceFacade singleton, passing the action's
        /// permission value unchanged.
        /// </summary>
        private bool HasPermission(string entityId, string entityType, int permission)
        {
            return Elvizo.ESD.SAL.ServiceFacade.Instance.AclService.HasPermission(entityId, entityType, permission);
        }
        #endregion Private and Protected Methods

        #region Protected fields
        protected string id;
        protected string label;

        protected IEventMediator eventMediator;
        protected IPainter painter;

        protected ActionItem[] actionItems;
        protected ActionItem defaultAction;

        protected object serverObject;
        protected ServerExplorerItemHelper itemHelper;

        protected ServerExplorerItemType type;
        /// <summary>
        /// Null in the base class; each subclass sets its own entity type name, which is sent with
        /// every ACL check.
        /// </summary>
        protected string EntityType = null;
        protected bool showTooltip = true;
        #endregion

        #region IHasPermissions Members

        /// <summary>
        /// Check if the given ActionItem has permission to be executed.
        /// </summary>
        /// <param name="actionItem"></param>
        /// <returns></returns>
        public virtual bool HasPermission(ActionItem actionItem)
        {
            // A required permission of 0 means no service call is made and the action is allowed.
            // Otherwise the ACL service is asked with the item's label, not its id, and with
            // EntityType. For example, the delete action on a dataflow node checks permission 8
            // for the node label under Platform.Dataflow.
            bool retVal = true;
            int requiredPermission = actionItem.RequredPermission;
            if(requiredPermission != 0)
            {
                retVal = HasPermission(this.Label, this.EntityType, requiredPermission);
            }
            return retVal;
        }

        #endregion
    }
}
