namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Actions
{
    using System;
    using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
    using Elvizo.ESD.Dataflows.ProcessFlow.Events;
    using Elvizo.ESD.ProcessFlows;
    using Elvizo.ESD.ProcessFlows.Transitions;
    using log4net;
    using ApplicationShell.Events.Framework;
    using Elvizo.ESD.Common.Applications.Dataflows.Properties;

    /// <summary>
    /// Context menu actions for a transition
    /// </summary>
    public class TransitionContextActions
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivityContextActions));

        /// <summary>
        /// private event mediator
        /// </summary>
        private IEventMediator eventMediator;
        /// <summary>
        /// private transition
        /// </summary>
        private Transition transition;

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
        /// Initializes a new instance of the TransitionContextActions class
        /// </summary>
        /// <param name="link">The link</param>
        public TransitionContextActions(IProcessFlowLink link)
        {
            if (link == null)
            {
                throw new ArgumentNullException("link");
            }

            // Any link type is accepted by the signature, but only a Transition can be stored;
            // other link types fail here with an argument exception.
            transition = link as Transition;

            if (transition == null)
            {
                throw new ArgumentException(Resources.TransitionString, Resources.TransitionArgumentException);
            }
        }

        /// <summary>
        /// Deletes the transition from the map
        /// </summary>
        public void OnDeleteTransition()
        {
            // Without a mediator the delete request is dropped silently.
            if (eventMediator != null)
            {
                eventMediator.FireEvent(new RemoveTransitionEvent(transition));
            }
        }

        /// <summary>
        /// Launch the options window
        /// </summary>
        public void OnLinkOptions()
        {
            log.Debug("OnNodeOptions");
            // Opens the transition's own view directly; no mediator is needed.
            transition.ShowView();
        }
    }
}
