using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A stored Input built-in: where records enter the dataflow.
    /// </summary>
    [Serializable]
    public class DataflowInput : DataflowInterfaceDefinition
    {
        /// <summary>
        /// The built-in's output port.
        /// </summary>
        public PortDefinition outputPort { get; set; }
    }
}
