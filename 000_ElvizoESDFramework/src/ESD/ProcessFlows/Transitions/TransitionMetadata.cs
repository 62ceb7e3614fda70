using System;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// What a transition is made of: its ID, its label, the model of its condition and the view that
    /// edits it.
    /// </summary>
    public class TransitionMetadata
    {
        public TransitionMetadata(TransitionModel transitionModel, IView transitionView)
        {
            if (transitionModel == null)
            {
                throw new ArgumentNullException("transitionModel");
            }
            ID = Guid.NewGuid().ToString();
            Label = "Transition";
            TransitionModel = transitionModel;
            TransitionView = transitionView;
        }

        public string ID { get; set; }

        public string Label { get; set; }

        public TransitionModel TransitionModel { get; private set; }

        public IView TransitionView { get; private set; }
    }
}
