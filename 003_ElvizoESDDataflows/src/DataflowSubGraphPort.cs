using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows
{
    /// <summary>
    /// A port of a stage that holds a sub-graph (embedded flow, iterator, subflow). Besides the
    /// ordinary channel outside the stage it has a slot for the channel inside the sub-graph that
    /// runs to it, so both can be attached at once.
    /// </summary>
    public class DataflowSubGraphPort : Port
    {
        public DataflowSubGraphPort(PortSpecification portSpec)
            : base(portSpec)
        {
        }

        public DataflowSubGraphPort(string id, PortSpecification portSpec)
            : base(id, portSpec)
        {
        }

        /// <summary>
        /// The internal channel of the child flow that starts or ends at this port; null when none
        /// does. Set by the channel itself when it is an internal channel.
        /// </summary>
        public IDataflowChannel InternalChannel { get; set; }
    }
}
