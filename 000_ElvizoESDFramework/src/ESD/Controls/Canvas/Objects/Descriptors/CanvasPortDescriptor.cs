namespace Elvizo.ESD.Controls.Canvas.Objects.Descriptors
{
    /// <summary>
    /// Describes one port a canvas factory puts on a new node.
    /// </summary>
    public class CanvasPortDescriptor
    {
        /// <summary>
        /// The port's name, shown as its tool tip.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// True for a port that need not be linked.
        /// </summary>
        public bool Optional { get; set; }

        /// <summary>
        /// True for a report port.
        /// </summary>
        public bool Report { get; set; }
    }
}
