using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A stored Output built-in: where records leave the dataflow.
    /// </summary>
    [Serializable]
    public class DataflowOutput : DataflowInterfaceDefinition
    {
        /// <summary>
        /// The built-in's input port.
        /// </summary>
        public PortDefinition inputPort { get; set; }
    }
}
