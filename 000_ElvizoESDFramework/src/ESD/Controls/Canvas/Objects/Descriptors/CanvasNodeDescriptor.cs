namespace Elvizo.ESD.Controls.Canvas.Objects.Descriptors
{
    /// <summary>
    /// Describes a node for a canvas factory to create: its name and its ports.
    /// </summary>
    public class CanvasNodeDescriptor
    {
        /// <summary>
        /// The node's initial label.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The input ports, top to bottom; null for none.
        /// </summary>
        public CanvasPortDescriptor[] InputPortSpecifications { get; set; }

        /// <summary>
        /// The output ports, top to bottom; null for none.
        /// </summary>
        public CanvasPortDescriptor[] OutputPortSpecifications { get; set; }

        /// <summary>
        /// True when a link dropped on the node's left side may add an input port.
        /// </summary>
        public bool AllowDynamicInputPorts { get; set; }

        /// <summary>
        /// True when a link drawn from the node's right side may add an output port.
        /// </summary>
        public bool AllowDynamicOutputPorts { get; set; }

        /// <summary>
        /// True for a node that can feed reports.
        /// </summary>
        public bool IsReportable { get; set; }
    }
}
