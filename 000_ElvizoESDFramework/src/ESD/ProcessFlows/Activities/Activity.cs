using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Flows.FlowEvents.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESD.ProcessFlows.Variables;
using log4net;

namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// A step of a process flow. It is joined to the steps before and after it by transitions, and it
    /// answers the flow's questions about the variables of other activities it uses.
    /// </summary>
    public class Activity : IProcessFlowNode, IViewable, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Activity));

        private readonly ActivityMetadata metadata;
        private readonly TransitionCollection inputTransitions = new TransitionCollection();
        private readonly TransitionCollection outputTransitions = new TransitionCollection();
        private readonly ActivityVisualCue visualCue = new ActivityVisualCue();
        private EventHelper flowEventHelper;

        public Activity(ActivityMetadata activityMetadata)
        {
            if (activityMetadata == null)
            {
                throw new ArgumentNullException("activityMetadata");
            }
            metadata = activityMetadata;
            JoinType = BranchType.Xor;
            SplitType = BranchType.Xor;
            flowEventHelper = new EventHelper(new IEventSubscription[]
                {
                    new EventSubscription(typeof(CheckActivityVariableUsageEvent), OnCheckActivityVariableUsage),
                    new EventSubscription(typeof(ActivityVariableRemovedEvent), OnActivityVariableRemoved)
                });
        }

        public ActivityMetadata Metadata
        {
            get { return metadata; }
        }

        public string ID
        {
            get { return metadata.ID; }
        }

        public string Name
        {
            get { return metadata.Label; }
            set { metadata.Label = value; }
        }

        public IModel Model
        {
            get { return metadata.ActivityWrapperModel; }
        }

        /// <summary>
        /// The settings dialog's view, or null when the activity has none.
        /// </summary>
        public IView View { get; set; }

        public IPainter ActivityPainter
        {
            get { return metadata.ActivityPainter; }
        }

        public ActivityVisualCue VisualCue
        {
            get { return visualCue; }
        }

        public BranchType JoinType { get; set; }

        public BranchType SplitType { get; set; }

        public TransitionCollection InputTransitions
        {
            get { return inputTransitions; }
        }

        public TransitionCollection OutputTransitions
        {
            get { return outputTransitions; }
        }

        /// <summary>
        /// The application's mediator, where the activity asks for its settings dialog.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        /// <summary>
        /// The mediator of the flow the activity is in, shared by its activities only; null while the
        /// activity is in no flow.
        /// </summary>
        public IEventMediator FlowEventMediator
        {
            get { return flowEventHelper == null ? null : flowEventHelper.EventMediator; }
            set
            {
                if (flowEventHelper != null)
                {
                    flowEventHelper.EventMediator = value;
                }
            }
        }

        public void ShowView()
        {
            if (EventMediator != null)
            {
                EventMediator.FireEvent(new ShowNodeViewEvent(this));
            }
        }

        public void RegenerateID()
        {
            metadata.ID = Guid.NewGuid().ToString();
        }

        public override string ToString()
        {
            return Name;
        }

        public void Dispose()
        {
            if (flowEventHelper != null)
            {
                flowEventHelper.Dispose();
                flowEventHelper.EventMediator = null;
                flowEventHelper = null;
            }
        }

        /// <summary>
        /// Another activity's variable is about to go: report this activity if it refers to it.
        /// </summary>
        private void OnCheckActivityVariableUsage(IApplicationEvent applicationEvent)
        {
            var checkEvent = applicationEvent as CheckActivityVariableUsageEvent;
            if (checkEvent != null && !metadata.ActivityWrapperModel.ActivityVariables.Contains(checkEvent.Variable)
                && metadata.ActivityWrapperModel.Uses(checkEvent.Variable))
            {
                checkEvent.Activities.Add(this);
            }
        }

        /// <summary>
        /// Another activity's variable went: drop this activity's references to it.
        /// </summary>
        private void OnActivityVariableRemoved(IApplicationEvent applicationEvent)
        {
            var removedEvent = applicationEvent as ActivityVariableRemovedEvent;
            if (removedEvent != null && !metadata.ActivityWrapperModel.ActivityVariables.Contains(removedEvent.Variable))
            {
                int removed = metadata.ActivityWrapperModel.RemoveReferences(removedEvent.Variable);
                if (removed > 0)
                {
                    log.DebugFormat("{0} dropped {1} reference(s) to {2}", Name, removed, removedEvent.Variable.Name);
                }
            }
        }
    }
}
