namespace Elvizo.ESD.ClientInterfaces
{
    /// <summary>
    /// A dataflow object with an id of its own (node, port, channel) that can be given a new one,
    /// e.g. when it is copied.
    /// </summary>
    public interface IDataflowIDObject
    {
        /// <summary>
        /// Gets the object's id.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gives the object a new unique id.
        /// </summary>
        void RegenerateID();
    }
}
