using System.Drawing;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas
{
    /// <summary>
    /// A canvas seen as a document of objects.
    /// </summary>
    public interface ICanvas
    {
        /// <summary>
        /// Unique ID of the canvas; the events it raises carry it.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// The objects on the canvas's top level (nodes, subgraphs, links and inspection points;
        /// not the contents of subgraphs).
        /// </summary>
        ICanvasObject[] CanvasObjects { get; }

        /// <summary>
        /// The document point of the last context click (set by whoever handles the click).
        /// </summary>
        Point PointClicked { get; set; }

        /// <summary>
        /// Puts an object on the canvas; an object already there stays as it is.
        /// </summary>
        void Add(ICanvasObject canvasObject);

        /// <summary>
        /// True when the object is on the canvas, on the top level or inside a subgraph.
        /// </summary>
        bool Contains(ICanvasObject canvasObject);
    }
}
