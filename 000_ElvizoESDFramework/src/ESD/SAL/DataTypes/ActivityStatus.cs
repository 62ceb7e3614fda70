using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The state of one activity of a process.
    /// </summary>
    [Serializable]
    public class ActivityStatus
    {
        /// <summary>
        /// The activity's ID.
        /// </summary>
        [XmlAttribute]
        public string ActivityId { get; set; }

        /// <summary>
        /// The activity's label.
        /// </summary>
        [XmlAttribute]
        public string Label { get; set; }

        /// <summary>
        /// The activity's state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// The activity's return code, once finished.
        /// </summary>
        public long? ReturnCode { get; set; }

        /// <summary>
        /// When the activity started.
        /// </summary>
        public DateTime? Started { get; set; }

        /// <summary>
        /// When the activity finished.
        /// </summary>
        public DateTime? Finished { get; set; }

        /// <summary>
        /// The activity's comment.
        /// </summary>
        public string Comment { get; set; }
    }
}
