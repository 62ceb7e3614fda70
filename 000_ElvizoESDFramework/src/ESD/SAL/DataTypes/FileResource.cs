using System;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// A local file that a job or process needs.
    /// </summary>
    [Serializable]
    public class FileResource
    {
        /// <summary>
        /// The file's path on the default file server.
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// Where on this machine the file goes; empty for the job's own folder.
        /// </summary>
        public string LocalPath { get; set; }
    }
}
