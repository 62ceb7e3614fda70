namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Actions
{
    using System;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
    using Elvizo.ESD.ProcessFlows.Activities;
    using Elvizo.ESD.Dataflows.ProcessFlow.Events;
    using Elvizo.ESD.Managers.Views;
    using log4net;
    using ApplicationShell.Events.Framework;

    /// <summary>
    /// Context actions that can be performed on an activity
    /// </summary>
    public class ActivityContextActions
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityContextActions));
        private IEventMediator eventMediator;
        private Activity activity;

        /// <summary>
        /// Gets or sets the event mediator
        /// </summary>
        public IEventMediator EventMediator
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
        /// Initializes a new instance of the ActivityContextActions class
        /// </summary>
        /// <param name="newActivity">The new activity</param>
        public ActivityContextActions(Activity newActivity)
        {
            // Every handler dereferences the activity, so a null activity is rejected at
            // construction rather than when the menu item is clicked.
            if (newActivity == null)
            {
                throw new ArgumentNullException("newActivity");
            }
            this.activity = newActivity;
        }

        /// <summary>
        /// Sets the branch type on the input to be xor
        /// </summary>
        public void OnXorBranchType()
        {
            log.Debug("OnXorBranchType");
            // With no mediator the request is dropped silently rather than failing.
            if (eventMediator != null)
            {
                // An event is fired only when the join type would actually change, so choosing the
                // mode that is already checked does nothing.
                if (activity.JoinType != BranchType.XOR)
                {
                    eventMediator.FireEvent(new ActivityXorBranchTypeEvent(activity));
                }
            }
        }

        /// <summary>
        /// Sets the branch type on the input to be AND
        /// </summary>
        public void OnAndBranchType()
        {
            log.Debug("OnAndBranchType");
            if (eventMediator != null)
            {
                if (activity.JoinType != BranchType.AND)
                {
                    eventMediator.FireEvent(new ActivityAndBranchTypeEvent(activity));
                }
            }
        }

        /// <summary>
        /// Sets the branch type on the output to be xor
        /// </summary>
        public void OnXorSplitType()
        {
            log.Debug("OnXorSplitType");
            if (eventMediator != null)
            {
                if (activity.SplitType != BranchType.XOR)
                {
                    // The false argument marks this as a split change, not a join change; the same
                    // event type carries both, and the default form used above applies to the
                    // input side.
                    eventMediator.FireEvent(new ActivityXorBranchTypeEvent(activity, false));
                }
            }
        }

        /// <summary>
        /// Sets the branch type on the output to be AND
        /// </summary>
        public void OnAndSplitType()
        {
            log.Debug("OnAndSplitType");
            if (eventMediator != null)
            {
                if (activity.SplitType != BranchType.AND)
                {
                    // The false argument selects the output side, as in the first-output handler.
                    eventMediator.FireEvent(new ActivityAndBranchTypeEvent(activity, false));
                }
            }
        }

        /// <summary>
        /// Deletes the activity from the map
        /// </summary>
        public void OnDeleteActivity()
        {
            log.Debug("OnDeleteActivity");
            if (eventMediator != null)
            {
                eventMediator.FireEvent(new RemoveActivityNodeEvent(activity));
            }
        }

        /// <summary>
        /// Launch the options window
        /// </summary>
        public void OnNodeOptions()
        {
            log.Debug("OnNodeOptions");
            // Opens the view directly, without going through the mediator, so it works even when
            // no mediator is set.
            activity.ShowView();
        }
    }
}
