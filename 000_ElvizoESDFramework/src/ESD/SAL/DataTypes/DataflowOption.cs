using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A dataflow option and the stages it applies to.
    /// </summary>
    [Serializable]
    public class DataflowOption
    {
        /// <summary>
        /// The option.
        /// </summary>
        public Option Option { get; set; }

        /// <summary>
        /// What the option applies to.
        /// </summary>
        public DataflowOptionTargets Targets { get; set; }
    }
}
