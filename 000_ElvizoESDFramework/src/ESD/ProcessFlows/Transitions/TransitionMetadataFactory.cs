using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ProcessFlows.Transitions.Conditions;

namespace Elvizo.ESD.ProcessFlows.Transitions
{
    /// <summary>
    /// Makes the metadata of new transitions: a model whose condition is that the activity before
    /// succeeded, and a <see cref="TransitionView"/> for it, both registered with the managers.
    /// </summary>
    public class TransitionMetadataFactory : ITransitionMetadataFactory
    {
        /// <summary>
        /// The application's mediator, given to the views.
        /// </summary>
        public IEventMediator EventMediator { get; set; }

        public ViewManager ViewManager { get; set; }

        public ModelManager ModelManager { get; set; }

        public TransitionMetadata Create()
        {
            var model = new TransitionModel(new ExpressionTransitionCondition(ExpressionTransitionCondition.SucceededExpression));
            var view = new TransitionView { EventMediator = EventMediator };
            if (ViewManager != null)
            {
                ViewManager.Add(view);
            }
            if (ModelManager != null)
            {
                ModelManager.Add(model);
            }
            return new TransitionMetadata(model, view);
        }
    }
}
