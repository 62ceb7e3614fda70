/*
 * Builds the single "delete" entry of a process flow context menu. CanGet offers it whenever the
 * controller's access mode allows writing. GetActionItems chooses a key from the clicked object's
 * type (activity, transition or anything else) and uses that key both as the item's name and to
 * look up its display text. The click is bound to the delete handler of a new
 * ActivityContextActions or TransitionContextActions object. EventMediator should be set before
 * GetActionItems runs, because its current value is copied into those action objects when they are
 * created.
 */
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Utilities.I18N;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Items
{
    public class DeleteContextItem : IProcessFlowContextItemProvider
    {
        static readonly ILog log = LogManager.GetLogger(typeof(DeleteContextItem));

        /// <summary>
        /// These keys are used both as the item name and as resource keys in localResource, so each
        /// needs a matching localized string.
        /// </summary>
        private const string DELETE = "Delete";
        private const string DELETE_ACTIVITY = "DeleteActivity";
        private const string DELETE_TRANSITION = "DeleteTransition";

        private IEventMediator eventMediator;
        private LocalResourceManager localResource;

        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        public DeleteContextItem(LocalResourceManager localResourceManager)
        {
            localResource = localResourceManager;
        }

        public bool CanGet(object o, ProcessFlowController controller)
        {
            // The object is not inspected here, so the entry is offered for any clicked object
            // while writing is allowed.
            return controller.AccessMode.Allows(FlowPermissions.Write);
        }

        public ActionItem[] GetActionItems(object o, ProcessFlowController controller)
        {
            log.Debug("GetActionItems");

            // Handler and name are chosen with the same type tests, so an Activity always gets
            // DeleteActivity with the activity handler, and a Transition gets DeleteTransition
            // with the transition handler.
            ActionHandler actionHandler = GetActionHandler(o);
            string name = GetName(o);
            ActionItem item = new ActionItem(name, localResource.GetString(name), 
                                             new DefaultPainter("delete.png"), actionHandler);

            return new ActionItem[] { item };
        }

        private ActionHandler GetActionHandler(object o)
        {
            ActionHandler actionHandler = null;
            if (o is Activity)
            {
                // The mediator is copied when the item is built, so a later change to
                // EventMediator does not reach items that already exist.
                actionHandler = new ActionHandler(new ActivityContextActions(o as Activity){EventMediator = eventMediator}.OnDeleteActivity);
            }
            else if (o is Transition)
            {
                actionHandler = new ActionHandler(new TransitionContextActions(o as Transition){EventMediator = eventMediator}.OnDeleteTransition);
            }

            return actionHandler;
        }

        private string GetName(object o)
        {
            // The Activity test comes first, so an object that is both an Activity and a
            // Transition is named as an activity, the same way GetActionHandler treats it.
            if (o is Activity)
            {
                return DELETE_ACTIVITY;
            }
            if (o is Transition)
            {
                return DELETE_TRANSITION;
            }

            // The generic key is used for objects that are neither activities nor transitions.
            return DELETE;
        }
    }
}
