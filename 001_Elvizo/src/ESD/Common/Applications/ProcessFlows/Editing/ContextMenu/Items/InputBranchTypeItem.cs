namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Items
{
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Actions;
    using Elvizo.ESDCommonUI;
    using Elvizo.ESD.Flows.FlowAccess;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.ProcessFlows;
    using Elvizo.ESD.ProcessFlows.Activities;
    using log4net;

    /// <summary>
    /// Provide the context menu items for branch type
    /// </summary>
    public class InputBranchTypeItem : IProcessFlowContextItemProvider
    {
        #region Private Member Variables
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(InputBranchTypeItem));

        /// <summary>
        /// INPUT_MODES
        /// </summary>
        private const string INPUT_MODES = "InputModes";

        /// <summary>
        /// AND
        /// </summary>
        private const string AND = "All";

        /// <summary>
        /// FIRST
        /// </summary>
        private const string FIRST = "First";

        /// <summary>
        /// Event mediator
        /// </summary>
        private Elvizo.ESD.ApplicationShell.Events.Framework.IEventMediator eventMediator;
        #endregion

        /// <summary>
        /// local resource manager
        /// </summary>
        private Elvizo.ESD.Utilities.I18N.LocalResourceManager localResource;
        #region Implementation of IProcessFlowContextItemProvider
        /// <summary>
        /// Gets or sets the event mediator
        /// </summary>
        public Elvizo.ESD.ApplicationShell.Events.Framework.IEventMediator EventMediator
        {
            get
            {
                return eventMediator;
            }

            set
            {
                eventMediator = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputBranchTypeItem"/> class.
        /// </summary>
        public InputBranchTypeItem(Elvizo.ESD.Utilities.I18N.LocalResourceManager localResourceManager)
        {
            localResource = localResourceManager;
        }
        #endregion

        #region IProcessFlowContextItemProvider Members

        /// <summary>
        /// Can get action items for given object and controller.
        /// </summary>
        /// <param name="o">
        /// The object that the context menu is requested for.
        /// </param>
        /// <param name="controller">The process flow controller.</param>
        /// <returns>
        /// <c>True</c> if the context menu items are available, otherwise returns 
        /// <c>false</c>.
        /// </returns>
        public bool CanGet(object o, ProcessFlowController controller)
        {
            // Items are offered only for activities, and only when the controller's access mode
            // allows editing; links and read-only flows get no input-mode menu.
            return o is Activity && controller.AccessMode.Allows(FlowPermissions.Edit);
        }

        /// <summary>
        /// Creates the Action items for the action item menu.
        /// </summary>
        /// <param name="o">The object that this action item is for.</param>
        /// <param name="controller">The process flow controller.</param>
        /// <returns>
        /// An array of <see cref="ActionItem"/>s for the action menu.
        /// </returns>
        public ActionItem[] GetActionItems(object o, ProcessFlowController controller)
        {
            log.DebugFormat("GetActionItems");

            // Create the item to add to the context menu
            Activity activity = o as Activity;

            // A fresh actions object is bound to this activity on every menu request, so the
            // handlers always act on the activity that was right-clicked.
            ActivityContextActions actions = new ActivityContextActions(activity);
            // The mediator must be passed on here; without it the handlers return without firing
            // any event and the menu choice has no effect.
            actions.EventMediator = eventMediator;


            ActionItem xor = GetXorItem(activity, actions);
            ActionItem and = GetAndItem(activity, actions);

            IPainter painter = new NullPainter();
            // One parent entry whose two children are the modes, so both choices appear together
            // under a single submenu.
            ActionItem parent = new ActionItem(INPUT_MODES, localResource.GetString(INPUT_MODES), painter, xor, and);

            ActionItem[] actionItems = new ActionItem[] { parent };

            return actionItems;
        }
        /// <summary>
        /// Gets the XOR item for the Node
        /// </summary>
        /// <param name="activity">The node</param>
        /// <param name="activityContextAction">The action</param>
        /// <returns>Action Item</returns>
        private ActionItem GetXorItem(Activity activity, ActivityContextActions activityContextAction)
        {
            // The check mark follows the current join type; only the mode in effect is painted
            // with the check image, the other gets a null painter.
            bool enableXorBranchType = activity.JoinType == BranchType.XOR;
            ActionHandler xorTypeHandler = new ActionHandler(activityContextAction.OnXorBranchType);

            // "FirstInput" is the item's key, while the label comes from the resource string for
            // "First".
            return new ActionItem("FirstInput", localResource.GetString(FIRST), enableXorBranchType ? (IPainter)new DefaultPainter("check2.png") : new NullPainter(), xorTypeHandler);
        }
        /// <summary>
        /// Gets the And Action item
        /// </summary>
        /// <param name="activity">the map</param>
        /// <param name="activityContextAction">the action to add</param>
        /// <returns>Action Item</returns>
        private ActionItem GetAndItem(Activity activity, ActivityContextActions activityContextAction)
        {
            // Same rule as the first-input item: checked only when the join type is already AND.
            bool enableAndBranchType = activity.JoinType == BranchType.AND;
            ActionHandler andTypeHandler = new ActionHandler(
                activityContextAction.OnAndBranchType);

            return new ActionItem("AllInput", localResource.GetString(AND), enableAndBranchType ? (IPainter)new DefaultPainter("check2.png") : new NullPainter(), andTypeHandler);
        }

        #endregion
    }
}
