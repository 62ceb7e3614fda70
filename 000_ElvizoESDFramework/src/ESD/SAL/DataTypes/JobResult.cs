using System;
using System.Xml.Serialization;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A job run by the server, with its state and record counts.
    /// </summary>
    [Serializable]
    public class JobResult
    {
        /// <summary>
        /// The job's ID.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>
        /// The job's number.
        /// </summary>
        [XmlAttribute]
        public int num { get; set; }

        /// <summary>
        /// The dataflow's name.
        /// </summary>
        [XmlAttribute]
        public string name { get; set; }

        /// <summary>
        /// Who submitted the job.
        /// </summary>
        public string user { get; set; }

        /// <summary>
        /// The job's state.
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// The job's comment.
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// When the job started.
        /// </summary>
        public DateTime started { get; set; }

        /// <summary>
        /// When the job finished; not after started while it runs.
        /// </summary>
        public DateTime finished { get; set; }

        /// <summary>
        /// Records processed without error.
        /// </summary>
        public long recordsSucceeded { get; set; }

        /// <summary>
        /// Records that failed.
        /// </summary>
        public long recordsFailed { get; set; }

        /// <summary>
        /// Records that were malformed.
        /// </summary>
        public long recordsMalformed { get; set; }

        /// <summary>
        /// The reports the job produced.
        /// </summary>
        public ReportDescriptor[] reports { get; set; }

        /// <summary>
        /// The resources the job used.
        /// </summary>
        public ResourceBundleDescriptor[] resourceBundles { get; set; }
    }
}
