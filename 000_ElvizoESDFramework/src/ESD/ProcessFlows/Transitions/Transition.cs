/*
 * Transition wraps a TransitionMetadata and reads its ID, name, model and view straight from it,
 * so RegenerateID and renames change the metadata itself. FromActivity and ToActivity are set from
 * outside, and ProcessFlowStructure.Remove uses them to take the transition off both activities.
 * ShowView does nothing until EventMediator is set.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// A link of a process flow from one activity to the next, taken when its condition holds after
    /// the first activity ran.
    /// </summary>
    public class Transition : IProcessFlowLink, IViewable
    {
        private readonly TransitionMetadata metadata;

        public Transition(TransitionMetadata transitionMetadata)
        {
            if (transitionMetadata == null)
            {
                throw new ArgumentNullException("transitionMetadata");
            }
            metadata = transitionMetadata;
        }

        public TransitionMetadata Metadata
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
            // Renaming writes the metadata's Label, so anything holding the same metadata sees the
            // new name.
            set { metadata.Label = value; }
        }

        public IModel Model
        {
            get { return metadata.TransitionModel; }
        }

        public IView View
        {
            get { return metadata.TransitionView; }
        }

        public Activity FromActivity { get; set; }

        public Activity ToActivity { get; set; }

        /// <summary>
        /// The application's mediator, where the transition asks for its settings dialog.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        public void ShowView()
        {
            if (EventMediator != null)
            {
                // Without a mediator the request is dropped silently; the event carries this
                // transition itself.
                EventMediator.FireEvent(new ShowNodeViewEvent(this));
            }
        }

        public void RegenerateID()
        {
            // Only the metadata's ID changes, so ProcessFlowStructure.FindByID finds the
            // transition only by the new value.
            metadata.ID = Guid.NewGuid().ToString();
        }

        public override string ToString()
        {
            // string.Format prints an end that is not yet set as empty text, so an unconnected
            // target gives text ending in "-> ".
            return string.Format("{0} -> {1}", FromActivity, ToActivity);
        }
    }
}
