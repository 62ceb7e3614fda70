using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A dataflow option's target: one stage, or one option of one stage.
    /// </summary>
    [Serializable]
    public class StageTarget : OptionTarget
    {
        /// <summary>
        /// The stage's ID.
        /// </summary>
        [XmlAttribute]
        public string StageId { get; set; }

        /// <summary>
        /// The stage option the value goes to; empty for the stage as a whole.
        /// </summary>
        [XmlAttribute]
        public string OptionName { get; set; }

        /// <summary>
        /// Creates an empty target.
        /// </summary>
        public StageTarget()
        {
        }

        /// <summary>
        /// Creates a target for the stage's option.
        /// </summary>
        public StageTarget(string stageId, string optionName)
        {
            StageId = stageId;
            OptionName = optionName;
        }
    }
}
