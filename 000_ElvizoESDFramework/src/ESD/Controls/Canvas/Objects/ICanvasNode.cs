namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A node on a canvas, with input ports on its left side and output ports on its right side.
    /// </summary>
    public interface ICanvasNode : ICanvasObject
    {
        /// <summary>
        /// The input ports, top to bottom.
        /// </summary>
        ICanvasPort[] InputCanvasPorts { get; }

        /// <summary>
        /// The output ports, top to bottom.
        /// </summary>
        ICanvasPort[] OutputCanvasPorts { get; }

        /// <summary>
        /// Takes an input port off the node, with the links on it.
        /// </summary>
        void RemoveInputPort(ICanvasPort port);

        /// <summary>
        /// Takes an output port off the node, with the links on it.
        /// </summary>
        void RemoveOutputPort(ICanvasPort port);

        /// <summary>
        /// Takes every port without a link off the node.
        /// </summary>
        void RemoveUnconnectedPorts();
    }
}
