using System;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Flows;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.ProcessFlows
{
    /// <summary>
    /// A process flow: activities (the jobs to run and the end it must reach) joined by transitions,
    /// with its metadata. Its activities talk to each other on a mediator of the flow's own.
    /// </summary>
    public class ProcessFlow : IFlow, IDisposable
    {
        private ProcessFlowMetadata metadata;
        private ProcessFlowStructure structure;

        /// <summary>
        /// An empty process flow.
        /// </summary>
        public ProcessFlow()
            : this(new ProcessFlowMetadata(), new ProcessFlowStructure())
        {
        }

        public ProcessFlow(ProcessFlowMetadata processFlowMetadata, ProcessFlowStructure processFlowStructure)
        {
            if (processFlowMetadata == null)
            {
                throw new ArgumentNullException("processFlowMetadata");
            }
            if (processFlowStructure == null)
            {
                throw new ArgumentNullException("processFlowStructure");
            }
            metadata = processFlowMetadata;
            structure = processFlowStructure;
            structure.FlowEventMediator = new EventMediator();
        }

        public IFlowMetadata Metadata
        {
            get { return metadata; }
        }

        public ProcessFlowStructure Structure
        {
            get { return structure; }
        }

        /// <summary>
        /// True when an activity of the flow runs the flow with the ID.
        /// </summary>
        public bool ContainsActivity(string flowID)
        {
            return flowID != null
                   && structure.Activities.Any(activity => activity.Metadata.ActivityInfo.Name == flowID);
        }

        public void Dispose()
        {
            if (structure != null)
            {
                structure.Clear();
                structure.FlowEventMediator = null;
            }
            structure = null;
            metadata = null;
        }
    }
}
