using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;

namespace Elvizo.ESD.Controls.Canvas
{
    /// <summary>
    /// Makes canvas nodes from descriptors.
    /// </summary>
    public interface ICanvasFactory
    {
        /// <summary>
        /// Makes a node: a report node for a <see cref="CanvasReportDescriptor"/>, an activity node
        /// for a <see cref="CanvasActivityDescriptor"/>, a subgraph for a
        /// <see cref="CanvasSubGraphDescriptor"/>, otherwise a plain node. It is not yet on a canvas.
        /// </summary>
        ICanvasNode CreateNode(CanvasNodeDescriptor descriptor);

        /// <summary>
        /// Makes a subgraph. It is not yet on a canvas.
        /// </summary>
        ICanvasNode CreateSubGraphNode(CanvasSubGraphDescriptor descriptor);
    }
}
