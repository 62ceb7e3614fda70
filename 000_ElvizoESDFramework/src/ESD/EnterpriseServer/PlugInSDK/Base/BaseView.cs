using System;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// Base of plug-in views: a control that a host shows (e.g. in a stage's options dialog), filled
    /// from a plug-in model and written back to it. The view follows the read-only and active state
    /// of the view state its model's context offers.
    /// </summary>
    public abstract class BaseView
    {
        private IViewState viewState;

        /// <summary>
        /// Gets the control the view shows.
        /// </summary>
        public abstract Control Control { get; }

        /// <summary>
        /// Gets the help page of the view.
        /// </summary>
        public abstract string HelpTopic { get; }

        /// <summary>
        /// Gets the model the view was last loaded from.
        /// </summary>
        protected IPlugInModel Model { get; private set; }

        /// <summary>
        /// Gets the context of the model; null before the view is loaded.
        /// </summary>
        protected IPlugInContext Context
        {
            get { return Model == null ? null : Model.Context; }
        }

        /// <summary>
        /// Fills the view from a model and starts following its context's view state.
        /// </summary>
        public void LoadFromModel(IPlugInModel model)
        {
            Model = model;

            IViewState newViewState = Context == null ? null : Context.GetInterface<IViewState>();
            if (newViewState != viewState)
            {
                DetachViewState();
                viewState = newViewState;
                if (viewState != null)
                {
                    viewState.ReadOnlyChanged += OnReadOnlyChanged;
                    viewState.ActiveChanged += OnActiveChanged;
                }
            }

            OnLoadFromModel();
        }

        /// <summary>
        /// Writes the view's data back to the model it was loaded from.
        /// </summary>
        public void StoreToModel()
        {
            OnStoreToModel();
        }

        /// <summary>
        /// Called when the view state's read-only flag changed; the sender is the view state.
        /// </summary>
        protected abstract void OnReadOnlyChanged(object sender, EventArgs e);

        /// <summary>
        /// Called when the view state's active flag changed; the sender is the view state.
        /// </summary>
        protected abstract void OnActiveChanged(object sender, EventArgs e);

        /// <summary>
        /// Fills the control from <see cref="Model"/>.
        /// </summary>
        protected abstract void OnLoadFromModel();

        /// <summary>
        /// Writes the control's data to <see cref="Model"/>.
        /// </summary>
        protected abstract void OnStoreToModel();

        /// <summary>
        /// Ends the view; views that hold resources release them and call this base.
        /// </summary>
        protected virtual void OnTerminate()
        {
            DetachViewState();
            viewState = null;
        }

        private void DetachViewState()
        {
            if (viewState != null)
            {
                viewState.ReadOnlyChanged -= OnReadOnlyChanged;
                viewState.ActiveChanged -= OnActiveChanged;
            }
        }
    }
}
