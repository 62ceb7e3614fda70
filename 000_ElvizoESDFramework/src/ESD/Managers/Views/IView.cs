using System.Windows.Forms;
using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Managers.Views
{
    /// <summary>
    /// A node's editor: a control that shows and edits a model. A view answers the
    /// <see cref="Events.SaveViewEvent"/> and <see cref="Events.RevertViewEvent"/> carrying its ID and
    /// raises <see cref="Events.ViewChangedEvent"/> when it changed something.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// The view's unique ID, under which <see cref="ViewManager"/> keeps it and by which its events
        /// are addressed.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The control that shows the view.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// True when the view holds changes not yet saved to its model.
        /// </summary>
        bool Dirty { get; }

        bool IsActive { get; set; }

        bool IsShown { get; set; }

        /// <summary>
        /// True when the view shows its model without letting it be changed.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Fills the view from the model.
        /// </summary>
        void Initialize(IModel model);

        /// <summary>
        /// True when the view's values may be saved.
        /// </summary>
        bool Validate();

        /// <summary>
        /// Puts the view's values back as they were in the model.
        /// </summary>
        void Revert();

        /// <summary>
        /// Writes the view's values to the model.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Called when the view's dialog closes.
        /// </summary>
        void Shutdown();
    }
}
