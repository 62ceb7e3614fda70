using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The ports and options of a kind of stage.
    /// </summary>
    [Serializable]
    public class StageInterface
    {
        /// <summary>
        /// The input ports.
        /// </summary>
        public PortSpecificationCollection inputPorts { get; set; }

        /// <summary>
        /// The output ports.
        /// </summary>
        public PortSpecificationCollection outputPorts { get; set; }

        /// <summary>
        /// The options.
        /// </summary>
        public OptionCollection options { get; set; }
    }
}
