using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A summary of a stored process flow, as the server lists them.
    /// </summary>
    [Serializable]
    public class ProcessFlowDescriptor : FlowDescriptor
    {
    }
}
