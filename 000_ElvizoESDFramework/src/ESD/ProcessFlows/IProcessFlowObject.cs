namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// Any object of a process flow's structure: an activity or a transition.
    /// </summary>
    public interface IProcessFlowObject
    {
        string ID { get; }

        /// <summary>
        /// Gives the object a new ID, e.g. when the flow is saved as a copy.
        /// </summary>
        void RegenerateID();
    }
}
