using System.Drawing;
using Elvizo.ESD.Managers.Models;

namespace Elvizo.ESD.Managers.Painters
{
    /// <summary>
    /// Gives the look of a node or menu item: its image and its base label.
    /// </summary>
    public interface IPainter
    {
        /// <summary>
        /// The painter's unique ID, under which <see cref="PainterManager"/> keeps it.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The label new nodes painted by this painter are named after.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// The image to draw, or null for none.
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Builds the image for the node whose model is given.
        /// </summary>
        void Initialize(IModel model);

        /// <summary>
        /// Called when the painted node goes away.
        /// </summary>
        void Shutdown();
    }
}
