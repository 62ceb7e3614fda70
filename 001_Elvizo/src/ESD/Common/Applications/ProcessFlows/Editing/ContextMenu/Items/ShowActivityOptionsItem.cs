namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Items
{
    using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Actions;
    using Elvizo.ESDCommonUI;
    using Elvizo.ESD.Managers.Painters;
    using Elvizo.ESD.Managers.Views;
    using Elvizo.ESD.ProcessFlows;
    using Elvizo.ESD.ProcessFlows.Activities;
    using Elvizo.ESD.ProcessFlows.Transitions;
    using Elvizo.ESD.Utilities.I18N;
    using log4net;

    /// <summary>
    /// Provides a context menu item used to show options for a process flow node.
    /// </summary>
    public class ShowActivityOptionsItem : IProcessFlowContextItemProvider
    {
        #region Private Member Variables
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ShowActivityOptionsItem));

        /// <summary>
        /// Strings
        /// </summary>
        private const string OPTIONS = "Options";

        /// <summary>
        /// Local resource manager
        /// </summary>
        private LocalResourceManager localResource;
        /// <summary>
        /// event mediator
        /// </summary>
        private Elvizo.ESD.ApplicationShell.Events.Framework.IEventMediator eventMediator;
        #endregion

        #region Public Properties
        /// <summary>
        /// Event Mediator
        /// </summary>
        public Elvizo.ESD.ApplicationShell.Events.Framework.IEventMediator EventMediator
        {
            set
            {
                eventMediator = value;
            }
            get
            {
                return eventMediator;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowActivityOptionsItem"/> class.
        /// </summary>
        /// <param name="localResourceManager">Local Resource Manager</param>
        public ShowActivityOptionsItem(Elvizo.ESD.Utilities.I18N.LocalResourceManager localResourceManager)
        {
            localResource = localResourceManager;
        }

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
            bool blnCanGet = false;

            Activity a = o as Activity;

            if (a != null)
            {
                IOptionalView view = a.View as IOptionalView;
                // An activity qualifies if it has a view that is not optional, or an optional view
                // that says it should be shown. An activity with no view at all gets no options
                // item.
                if (a.View != null && view == null || view != null && view.ShowView)
                {
                    blnCanGet = true;
                }
            }
            else
            {
                // Any transition gets the options item, with no view or permission check.
                Transition t = o as Transition;
                if (t != null)
                {
                    blnCanGet = true;
                }
            }
            return blnCanGet;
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
            log.Debug("GetActionItems");

            // The handler is chosen by the object's type; an object that is neither a flow node
            // nor a transition gets a null handler.
            ActionHandler actionHandler = GetActionHandler(o);

            // Create the item to add to the context menu
            ActionItem actionItem = new ActionItem("ShowActivityOption", localResource.GetString(OPTIONS), new DefaultPainter("edit16.png"), actionHandler);

            ActionItem[] actionItems = new ActionItem[] { actionItem };
            return actionItems;
        }

        #endregion

        /// <summary>
        /// Get the proper action handler for the given object.
        /// </summary>
        /// <param name="o">The object that we need an event handler for.</param>
        /// <returns>An action handler that is appropriate for the given object.</returns>
        private ActionHandler GetActionHandler(object o)
        {
            ActionHandler actionHandler = null;
            // The check is on IProcessFlowNode, but the cast is to Activity. A node that is not an
            // Activity becomes null, and the ActivityContextActions constructor then throws.
            if (o is IProcessFlowNode)
            {
                ActivityContextActions activityContextAction = new ActivityContextActions(o as Activity);
                activityContextAction.EventMediator = eventMediator;
                ActionHandler handler = new ActionHandler(activityContextAction.OnNodeOptions);
                actionHandler = handler;
            }
            else if (o is Transition)
            {
                // The direct cast matches the type test above; the constructor still checks that
                // the link is a Transition.
                TransitionContextActions transitionContextAction = new TransitionContextActions((Transition)o);
                transitionContextAction.EventMediator = eventMediator;
                ActionHandler handler = new ActionHandler(transitionContextAction.OnLinkOptions);
                actionHandler = handler;
            }
            return actionHandler;
        }
    }
}
