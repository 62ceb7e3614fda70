// Stands in for the enterprise server's server service: the remote servers of ServerData.xml, which the in-process server reaches only when they run on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The remote servers of the in-process server.
    /// </summary>
    public class InProcessServerService : IServerService
    {
        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessServerService(ServerState state)
        {
            this.state = state;
        }

        public List<RemoteServerDescriptor> listRemoteServerDescriptors()
        {
            return (state.Data.remoteServers ?? new RemoteServerDescriptor[0])
                .Select(server => new RemoteServerDescriptor { ID = server.ID, Name = server.Name }).ToList();
        }

        /// <summary>
        /// A remote server answers when it is known and its name is this machine's.
        /// </summary>
        public void testRemoteServerByName(string serverName)
        {
            RemoteServerDescriptor server = (state.Data.remoteServers ?? new RemoteServerDescriptor[0]).FirstOrDefault(candidate => candidate.Name == serverName);
            if (server == null)
            {
                throw new StageServiceException(string.Format("The server knows no remote server '{0}'.", serverName));
            }
            bool local = string.Equals(serverName, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(serverName, state.Host, StringComparison.OrdinalIgnoreCase)
                || string.Equals(serverName, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase);
            if (!local)
            {
                throw new StageServiceException(string.Format("The remote server '{0}' does not answer.", serverName));
            }
        }
    }
}
