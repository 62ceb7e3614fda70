using System;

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

        /// <summary>
        /// Who created the flow, and when.
        /// </summary>
        string CreatedBy { get; set; }

        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Who saved the flow last, and when.
        /// </summary>
        string LastModifiedBy { get; set; }

        DateTime LastModifiedDate { get; set; }
    }
}
