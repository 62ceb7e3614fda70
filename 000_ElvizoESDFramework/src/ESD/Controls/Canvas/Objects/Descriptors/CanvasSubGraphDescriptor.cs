namespace Elvizo.ESD.Controls.Canvas.Objects.Descriptors
{
    /// <summary>
    /// Describes a subgraph (a node that holds other nodes); a canvas factory makes a
    /// <see cref="CanvasSubGraph"/> from it.
    /// </summary>
    public class CanvasSubGraphDescriptor : CanvasNodeDescriptor
    {
    }
}
