using System.Collections.Generic;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The remote servers the server knows.
    /// </summary>
    public interface IServerService
    {
        /// <summary>
        /// The remote servers; throws <see cref="StageServiceException"/> when they cannot be listed.
        /// </summary>
        List<RemoteServerDescriptor> listRemoteServerDescriptors();

        /// <summary>
        /// Tests the remote server; throws <see cref="StageServiceException"/> when it does not answer.
        /// </summary>
        void testRemoteServerByName(string serverName);
    }
}
