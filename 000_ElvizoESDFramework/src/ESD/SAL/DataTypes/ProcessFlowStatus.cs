using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A process run by the server, with its state and its activities' states.
    /// </summary>
    [Serializable]
    public class ProcessFlowStatus
    {
        /// <summary>
        /// The process's ID.
        /// </summary>
        [XmlAttribute]
        public string ProcessId { get; set; }

        /// <summary>
        /// The process's number.
        /// </summary>
        [XmlAttribute]
        public long ProcessNum { get; set; }

        /// <summary>
        /// The process flow's ID.
        /// </summary>
        [XmlAttribute]
        public string ProcessFlowId { get; set; }

        /// <summary>
        /// Who started the process.
        /// </summary>
        public string StartedBy { get; set; }

        /// <summary>
        /// The process's state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// When the process started.
        /// </summary>
        public DateTime? Started { get; set; }

        /// <summary>
        /// When the process finished.
        /// </summary>
        public DateTime? Finished { get; set; }

        /// <summary>
        /// The process's comments.
        /// </summary>
        public string[] Comments { get; set; }

        /// <summary>
        /// The states of the activities.
        /// </summary>
        public ActivityStatus[] ActivitiesStatus { get; set; }
    }
}
