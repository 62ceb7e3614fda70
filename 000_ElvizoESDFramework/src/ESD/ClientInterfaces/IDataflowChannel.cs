namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// A channel of a dataflow: it carries fields from an output port to an input port.
    /// </summary>
    public interface IDataflowChannel
    {
        /// <summary>
        /// Gets the channel's id.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gets or sets the port the channel starts at (upstream).
        /// </summary>
        IDataflowPort FromPort { get; set; }

        /// <summary>
        /// Gets or sets the port the channel ends at (downstream).
        /// </summary>
        IDataflowPort ToPort { get; set; }

        /// <summary>
        /// Returns the port at the other end from the given one.
        /// </summary>
        IDataflowPort GetOtherPort(IDataflowPort port);

        /// <summary>
        /// Tells the channel that fields at one of its ports changed.
        /// </summary>
        void OnFieldChanged(FieldChangedEventArgs e);
    }
}
