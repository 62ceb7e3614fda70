namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A port of a canvas node, where links start or end.
    /// </summary>
    public interface ICanvasPort : ICanvasObject
    {
        /// <summary>
        /// The node the port belongs to, or null while it is on none.
        /// </summary>
        ICanvasNode CanvasNode { get; }

        /// <summary>
        /// The links that start or end at this port.
        /// </summary>
        ICanvasLink[] CanvasLinks { get; }

        /// <summary>
        /// True for a port on the node's input (left) side.
        /// </summary>
        bool IsInputPort { get; }

        /// <summary>
        /// True for a port on the node's output (right) side.
        /// </summary>
        bool IsOutputPort { get; }
    }
}
