using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Options.OptionsView.Wrapper
{
    /// <summary>
    /// A view of a stage's options that can redraw itself from its model.
    /// </summary>
    public interface IOptionView : IView
    {
        /// <summary>
        /// Shows the model's current values again, e.g. after the model changed under the view.
        /// </summary>
        void Refresh();
    }
}
