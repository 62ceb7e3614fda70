using System.Drawing;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// Anything drawn on a canvas: nodes, subgraphs, ports, links and inspection points.
    /// </summary>
    public interface ICanvasObject
    {
        /// <summary>
        /// Unique ID of the object, made when it is created.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Position in document coordinates.
        /// </summary>
        PointF Location { get; set; }
    }
}
