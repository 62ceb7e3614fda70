namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// Names the kinds of flow the designer edits.
    /// </summary>
    public static class FlowTypes
    {
        /// <summary>
        /// The kind of a flow: a dataflow (job, service or subflow) or a process flow.
        /// </summary>
        public enum Flow
        {
            Dataflow,
            ProcessFlow,
            PROCESSFLOW = ProcessFlow
        }
    }
}
