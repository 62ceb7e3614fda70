using System;
using System.IO;
using log4net;

namespace Elvizo.ESD.Managers.MRU
{
    /// <summary>
    /// Keeps the list of the most recently used flows in a text file (one entry a line, newest first),
    /// read when made and written after each change.
    /// </summary>
    public class MRUFileManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MRUFileManager));

        /// <summary>
        /// The most entries kept.
        /// </summary>
        private const int MaxCount = 10;

        private readonly string filePath;

        /// <summary>
        /// A manager of the list kept in the given file; a missing file starts an empty list.
        /// </summary>
        public MRUFileManager(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }
            this.filePath = filePath;
            FileList = new MRUFileList(MaxCount);
            try
            {
                if (File.Exists(filePath))
                {
                    FileList.Load(File.ReadAllLines(filePath));
                }
            }
            catch (Exception ex)
            {
                log.Warn("Cannot read the recently used list " + filePath, ex);
            }
            FileList.Changed += OnFileListChanged;
        }

        /// <summary>
        /// The recently used entries.
        /// </summary>
        public MRUFileList FileList { get; private set; }

        private void OnFileListChanged(object sender, EventArgs e)
        {
            try
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
                Directory.CreateDirectory(folder);
                File.WriteAllLines(filePath, FileList.List);
            }
            catch (Exception ex)
            {
                log.Warn("Cannot write the recently used list " + filePath, ex);
            }
        }
    }
}
