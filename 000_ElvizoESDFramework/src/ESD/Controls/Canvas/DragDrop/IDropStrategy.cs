using System.Windows.Forms;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.DragDrop
{
    /// <summary>
    /// Turns one kind of data dragged onto a canvas (from the toolbox) into canvas objects.
    /// </summary>
    public interface IDropStrategy
    {
        /// <summary>
        /// True when the dragged data is of the kind this strategy handles.
        /// </summary>
        bool CanDrop(DiagramView view, DragEventArgs dragEventArgs);

        /// <summary>
        /// Adds the objects for the dropped data to the view's document and returns them, or null
        /// when nothing was added.
        /// </summary>
        ICanvasObject[] Drop(DiagramView view, DragEventArgs dragEventArgs);
    }
}
