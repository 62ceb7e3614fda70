namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A link drawn from an output port to an input port.
    /// </summary>
    public interface ICanvasLink : ICanvasObject
    {
        /// <summary>
        /// The port the link starts at; setting it moves that end.
        /// </summary>
        ICanvasPort FromCanvasPort { get; set; }

        /// <summary>
        /// The port the link ends at; setting it moves that end.
        /// </summary>
        ICanvasPort ToCanvasPort { get; set; }
    }
}
