using System.Collections.Generic;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.ProcessFlows;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// Asks for flows on the server to be exported to files.
    /// </summary>
    public class ExportEvent : AbstractEvent
    {
        private readonly List<FlowInfo> flows;

        /// <summary>
        /// Exports one dataflow.
        /// </summary>
        public ExportEvent(string flowId)
            : this(flowId, FlowTypes.Flow.Dataflow)
        {
        }

        /// <summary>
        /// Exports one flow of the given kind.
        /// </summary>
        public ExportEvent(string flowId, FlowTypes.Flow flowType)
            : this(new List<FlowInfo> { new FlowInfo { FlowId = flowId, FlowType = flowType } })
        {
        }

        /// <summary>
        /// Exports several flows.
        /// </summary>
        public ExportEvent(List<FlowInfo> flows)
        {
            this.flows = flows ?? new List<FlowInfo>();
        }

        /// <summary>
        /// The flows to export, in order.
        /// </summary>
        public IList<FlowInfo> Flows
        {
            get { return flows; }
        }
    }
}
