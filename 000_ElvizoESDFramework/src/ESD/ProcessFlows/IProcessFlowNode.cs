using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;

namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// A node of a process flow: the transitions that lead into it and out of it, how the incoming
    /// ones are joined and how the outgoing ones are split.
    /// </summary>
    public interface IProcessFlowNode : IProcessFlowObject
    {
        TransitionCollection InputTransitions { get; }

        TransitionCollection OutputTransitions { get; }

        /// <summary>
        /// XOR: the node runs when the first incoming transition fires; AND: when all have fired.
        /// </summary>
        BranchType JoinType { get; set; }

        /// <summary>
        /// XOR: the first outgoing transition whose condition holds fires; AND: all that hold fire.
        /// </summary>
        BranchType SplitType { get; set; }
    }
}
