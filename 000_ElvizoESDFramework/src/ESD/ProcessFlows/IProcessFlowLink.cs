using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// A link of a process flow: it leads from one activity to the next.
    /// </summary>
    public interface IProcessFlowLink : IProcessFlowObject
    {
        Activity FromActivity { get; }

        Activity ToActivity { get; }
    }
}
