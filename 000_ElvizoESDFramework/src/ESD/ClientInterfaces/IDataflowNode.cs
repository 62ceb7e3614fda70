using System.Collections;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// A node of a dataflow (stage, built-in input or output, report) with its input and output
    /// ports and the fields that reach them.
    /// </summary>
    public interface IDataflowNode
    {
        /// <summary>
        /// Gets the node's id.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gets or sets the node's name as shown on the canvas.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the node's input ports.
        /// </summary>
        IDataflowPort[] InputPorts { get; }

        /// <summary>
        /// Gets the node's output ports.
        /// </summary>
        IDataflowPort[] OutputPorts { get; }

        /// <summary>
        /// Returns the input port of the given id, or null.
        /// </summary>
        IDataflowPort GetInputPort(string portID);

        /// <summary>
        /// Returns the output port of the given id, or null.
        /// </summary>
        IDataflowPort GetOutputPort(string portID);

        /// <summary>
        /// Returns the fields (IField) the node takes in on an input port, or null.
        /// </summary>
        IList GetInputFields(string portID);

        /// <summary>
        /// Returns the fields (IField) the node puts out on an output port, or null.
        /// </summary>
        IList GetOutputFields(string portID);

        /// <summary>
        /// Tells the node that fields reaching one of its ports changed.
        /// </summary>
        void OnFieldChanged(FieldChangedEventArgs e);
    }
}
