using System;
using System.IO;

namespace Elvizo.ESD.Core
{
    /// <summary>
    /// The folders the program reads from and writes to.
    /// </summary>
    public static class ApplicationPaths
    {
        /// <summary>
        /// The folder of the program's images: "Images" beside the program.
        /// </summary>
        public static DirectoryInfo Images
        {
            get { return new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images")); }
        }

        /// <summary>
        /// The folder downloaded reports are kept in, under the user's local application data; made when
        /// missing.
        /// </summary>
        public static DirectoryInfo Reports
        {
            get
            {
                string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.GetTempPath();
                }
                return Directory.CreateDirectory(Path.Combine(root, "Elvizo.ESD", "Reports"));
            }
        }
    }
}
