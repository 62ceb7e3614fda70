/*
 * Exposes Disconnect, GetFilesForJob and GetFileConnection as public methods; each body is empty,
 * so calls return without effect.
 */
using System;

namespace Elvizo.ESD.Common.Applications.Dataflows.FileProcessor.SocketCommunication
{
    public class FileServerSocketService
    {
        #region Methods

        public void Disconnect()
        { }

        public void GetFilesForJob(String jobId)
        {

        }

        public void GetFileConnection(String jobId, string path)
        {
        }

        #endregion
    }
}
