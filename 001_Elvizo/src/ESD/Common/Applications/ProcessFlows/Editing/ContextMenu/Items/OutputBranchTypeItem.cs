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
    /// Provides the context menu items for branch type
    /// </summary>
    public class OutputBranchTypeItem : IProcessFlowContextItemProvider
    {
        #region Private Member Variables
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(OutputBranchTypeItem));

        private const string outputModesString = "OutputModes";
        private const string allString = "AllOutput";
        private const string firstString = "FirstOutput";

        private const string imageName = "check2.png";

        #endregion

        /// <summary>
        /// Event mediator
        /// </summary>
        private Elvizo.ESD.ApplicationShell.Events.Framework.IEventMediator eventMediator;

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
        /// Initializes a new instance of the <see cref="OutputBranchTypeItem"/> class.
        /// </summary>
        public OutputBranchTypeItem(Elvizo.ESD.Utilities.I18N.LocalResourceManager localResourceManager)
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
            bool result = false;
            Activity activity = o as Activity;
            // The output-mode menu is offered only for activities whose descriptor declares
            // dynamic outputs; other activities keep a fixed split behaviour.
            if (activity != null && activity.Metadata.ActivityInfo.Descriptor.ActivityMetadata.DynamicOutputs)
            {
                result = true;
            }
            // Edit permission is required as well, so a read-only flow never shows the menu, even
            // for dynamic-output activities.
            return result && controller.AccessMode.Allows(FlowPermissions.Edit);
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

            // The mediator set on this provider is handed to a fresh actions object per request;
            // if it is null, picking a mode does nothing.
            ActivityContextActions actions = new ActivityContextActions(activity);
            actions.EventMediator = eventMediator;


            ActionItem xor = GetXorItem(activity, actions);
            ActionItem and = GetAndItem(activity, actions);

            IPainter painter = new NullPainter();
            // Parent entry with the two output modes as children, mirroring the input-mode menu.
            ActionItem parent = new ActionItem(outputModesString, localResource.GetString(outputModesString), painter, xor, and);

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
            // The check mark reflects the split type, not the join type, because this menu
            // controls how outgoing paths fan out.
            bool enableXorSplitType = activity.SplitType == BranchType.XOR;
            ActionHandler xorTypeHandler = new ActionHandler(activityContextAction.OnXorSplitType);

            return new ActionItem(firstString, localResource.GetString(firstString), enableXorSplitType ? (IPainter)new DefaultPainter(imageName) : new NullPainter(), xorTypeHandler);
        }
        /// <summary>
        /// Gets the And Action item
        /// </summary>
        /// <param name="activity">the map</param>
        /// <param name="activityContextAction">the action to add</param>
        /// <returns>Action Item</returns>
        private ActionItem GetAndItem(Activity activity, ActivityContextActions activityContextAction)
        {
            // Checked only when the split type is already AND.
            bool enableAndSplitType = activity.SplitType == BranchType.AND;
            ActionHandler andTypeHandler = new ActionHandler(
                activityContextAction.OnAndSplitType);

            return new ActionItem(allString, localResource.GetString(allString), enableAndSplitType ? (IPainter)new DefaultPainter(imageName) : new NullPainter(), andTypeHandler);
        }

        #endregion

    }
}
