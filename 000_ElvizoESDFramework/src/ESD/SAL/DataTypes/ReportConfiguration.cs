using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// How a dataflow's reports are produced and archived (a dataflow's own, or the system one).
    /// </summary>
    [Serializable]
    public class ReportConfiguration
    {
        /// <summary>
        /// The dataflow the configuration belongs to; null for the system one.
        /// </summary>
        public string dataflowDefinitionId { get; set; }

        /// <summary>
        /// The default output format of new reports.
        /// </summary>
        public string defaultOutputFormat { get; set; }

        /// <summary>
        /// Whether a snapshot of the report data is kept with each job.
        /// </summary>
        public bool storeSnapshot { get; set; }

        /// <summary>
        /// Whether reports are archived.
        /// </summary>
        public bool archiveReport { get; set; }

        /// <summary>
        /// Where reports are archived.
        /// </summary>
        public string archivePath { get; set; }

        /// <summary>
        /// Whether an archived report overwrites an existing file.
        /// </summary>
        public bool archiveOverwriteExisting { get; set; }

        /// <summary>
        /// What archive file names hold (NamingTemplate flags).
        /// </summary>
        public int archiveOutputFilenameTemplateBitmask { get; set; }
    }
}
