namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A flow as the server stores it: a dataflow or a process flow definition.
    /// </summary>
    public interface IFlowDefinition
    {
        /// <summary>
        /// The flow's ID on the server.
        /// </summary>
        string ID { get; set; }
    }
}
