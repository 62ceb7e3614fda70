using System;
using System.IO;
using Elvizo.ESD.Common.Applications.FileProcessor.ExceptionListener;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Gateways;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Common.Applications.FileProcessor
{
    /// <summary>
    /// Fetches the result files a job or process left on the file server onto this machine: each
    /// file goes to the local path its resource names, or, without one, into the run's own folder
    /// under the user's local application data.
    /// </summary>
    public class LocalFileManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LocalFileManager));

        /// <summary>
        /// Copies every file of the run; a file that fails is reported to each listener and the
        /// others are still fetched. Runs on the calling thread.
        /// </summary>
        /// <param name="fileResources">The files of the run; null or empty does nothing.</param>
        /// <param name="jobId">The ID of the job or process.</param>
        /// <param name="listeners">Told about each file that could not be fetched.</param>
        public void ProcessLocalFiles(FileResource[] fileResources, string jobId, params IExceptionListener[] listeners)
        {
            if (fileResources == null || fileResources.Length == 0)
            {
                return;
            }

            FileServerConnection connection =
                FileServerServiceFactory.Instance.FileServerService.GetDefaultFileServerConnection();

            foreach (FileResource fileResource in fileResources)
            {
                try
                {
                    string source = GetServerFile(connection, fileResource.ServerPath);
                    string target = string.IsNullOrEmpty(fileResource.LocalPath)
                                        ? Path.Combine(GetRunFolder(jobId), Path.GetFileName(source))
                                        : fileResource.LocalPath;

                    string targetFolder = Path.GetDirectoryName(Path.GetFullPath(target));
                    Directory.CreateDirectory(targetFolder);
                    File.Copy(source, target, true);
                    log.DebugFormat("Fetched '{0}' of '{1}' to '{2}'", fileResource.ServerPath, jobId, target);
                }
                catch (Exception e)
                {
                    if (listeners != null)
                    {
                        foreach (IExceptionListener listener in listeners)
                        {
                            listener.OnException(jobId, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The file's place in the file server's folder; a path that leads out of it throws.
        /// </summary>
        private static string GetServerFile(FileServerConnection connection, string serverPath)
        {
            if (connection == null)
            {
                throw new InvalidOperationException("There is no default file server.");
            }
            if (string.IsNullOrEmpty(serverPath))
            {
                throw new ArgumentException("The file resource names no file.", "serverPath");
            }

            string root = Path.GetFullPath(connection.RootFolder);
            string file = Path.GetFullPath(Path.Combine(root, serverPath.Replace('\\', '/').TrimStart('/')));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new FileNotFoundException("Not a file of the file server: " + serverPath, serverPath);
            }
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("No such file on the file server: " + serverPath, serverPath);
            }
            return file;
        }

        private static string GetRunFolder(string jobId)
        {
            string jobs = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Path.Combine("Elvizo", "ESD")), "Jobs");
            return Path.Combine(jobs, jobId ?? "unknown");
        }
    }
}
