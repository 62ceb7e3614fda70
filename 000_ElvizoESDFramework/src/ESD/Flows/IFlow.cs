namespace Elvizo.ESD.Flows
{
    /// <summary>
    /// A flow the designer edits: a dataflow or a process flow.
    /// </summary>
    public interface IFlow
    {
        IFlowMetadata Metadata { get; }
    }
}
