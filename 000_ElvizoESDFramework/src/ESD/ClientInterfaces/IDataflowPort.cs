using System.Collections;

namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// A connection point of a dataflow node; a channel joins an output port to an input port.
    /// </summary>
    public interface IDataflowPort
    {
        /// <summary>
        /// Gets the port's id.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gets or sets the port's name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the port's label as shown on the canvas.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets or sets the node the port belongs to.
        /// </summary>
        IDataflowNode DataflowNode { get; set; }

        /// <summary>
        /// Gets or sets the channel attached to the port; null when none is.
        /// </summary>
        IDataflowChannel Channel { get; set; }

        /// <summary>
        /// Gets a value indicating whether the port's fields follow what is linked to it.
        /// </summary>
        bool IsDynamic { get; }

        /// <summary>
        /// Gets a value indicating whether the port may stay unlinked.
        /// </summary>
        bool IsOptional { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the port feeds a report.
        /// </summary>
        bool IsReport { get; set; }

        /// <summary>
        /// Returns the node at the other end of the port's channel, or null.
        /// </summary>
        IDataflowNode GetOtherNode();

        /// <summary>
        /// Returns all fields (IField) at the port: its own and those its channel carries.
        /// </summary>
        IList GetAllFields();
    }
}
