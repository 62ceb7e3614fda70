using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Managers.Views
{
    /// <summary>
    /// An object of a flow that has an editor: a model shown by a view.
    /// </summary>
    public interface IViewable
    {
        string ID { get; }

        string Name { get; set; }

        IModel Model { get; }

        /// <summary>
        /// The editor of the model, or null when the object has none.
        /// </summary>
        IView View { get; }

        /// <summary>
        /// Asks for the object's editor to be shown.
        /// </summary>
        void ShowView();
    }
}
