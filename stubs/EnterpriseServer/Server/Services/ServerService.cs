// Stands in for the enterprise server's server service client that the program creates with new.
using System.Collections.Generic;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services
{
    /// <summary>
    /// The server service as the program creates it with new: it works on the server that
    /// <see cref="ServiceFacade.Instance"/> holds, so it shares that server's state.
    /// </summary>
    public class ServerService
    {
        private static IServerService Service
        {
            get { return ServiceFacade.Instance.ServerService; }
        }

        /// <summary>
        /// The remote servers; throws <see cref="StageServiceException"/> when they cannot be listed.
        /// </summary>
        public List<RemoteServerDescriptor> listRemoteServerDescriptors()
        {
            return Service.listRemoteServerDescriptors();
        }

        /// <summary>
        /// Tests the remote server; throws <see cref="StageServiceException"/> when it does not answer.
        /// </summary>
        public void testRemoteServerByName(string serverName)
        {
            Service.testRemoteServerByName(serverName);
        }
    }
}
