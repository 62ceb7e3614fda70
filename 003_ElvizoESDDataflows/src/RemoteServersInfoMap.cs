/*
 * Keeps a snapshot of the remote servers reported by ServerService, indexed by ID and by name.
 * Each descriptor gets an availability flag set by a live test at load time. Refresh replaces all
 * three collections with new ones and must run before any lookup, since the dictionaries are
 * created only there. Lookups return null, or false for availability, when the key is unknown.
 */
using System;
using System.Collections.Generic;
using log4net;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.Dataflows
{
    #region Server Monitor
    public class RemoteServersInfoMap : IRemoteServersInfoMap
    {
        private Dictionary<String, RemoteServerDescriptor> remoteServersByName;
        private Dictionary<String, RemoteServerDescriptor> remoteServersByID;
        private List<RemoteServerDescriptor> remoteServers;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(RemoteServersInfoMap));

        public RemoteServersInfoMap()
            : base()
        {
        }

        /// <summary>
        /// A failure to list servers is logged at debug level and leaves the list empty, so the
        /// loop in finally adds nothing and every lookup misses. Listed servers are tested one
        /// after another, each within this call.
        /// </summary>
        public void Refresh()
        {
            log.Info("Refreshing RemoteServersInfoMap.");

            ServerService serverService = new ServerService();
            this.remoteServersByName = new Dictionary<String, RemoteServerDescriptor>();
            this.remoteServersByID = new Dictionary<String, RemoteServerDescriptor>();
            this.remoteServers = new List<RemoteServerDescriptor>();

            try
            {
                this.remoteServers = serverService.listRemoteServerDescriptors();
            }
            catch (StageServiceException e)
            {
                log.DebugFormat("Server Service throw exception while accessing ListRemoteServers. Exception: {0}", e.Message);
            }
            finally
            {
                try
                {
                    foreach (RemoteServerDescriptor currentServer in this.remoteServers)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated ID or name. That
                        // is not a StageServiceException, so it leaves Refresh with the maps
                        // holding only the servers before it.
                        this.remoteServersByID.Add(currentServer.ID, currentServer);
                        this.remoteServersByName.Add(currentServer.Name, currentServer);
                        this.SetStatus(currentServer, serverService);
                    }
                }
                catch (StageServiceException e)
                {
                    log.DebugFormat("Server Service throw exception while accessing listRemoteServices. Exception: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// The list as last loaded; null before the first Refresh.
        /// </summary>
        public List<RemoteServerDescriptor> RemoteServers
        {
            get { return this.remoteServers; }
        }

        public RemoteServerDescriptor GetRemoteServerByID(string id)
        {
            RemoteServerDescriptor returned = null;

            if (this.remoteServersByID.ContainsKey(id))
            {
                returned = this.remoteServersByID[id];
            }

            return returned;
        }

        public RemoteServerDescriptor GetRemoteServerByName(string name)
        {
            RemoteServerDescriptor returned = null;

            if (this.remoteServersByName.ContainsKey(name))
            {
                returned = this.remoteServersByName[name];
            }

            return returned;
        }

        /// <summary>
        /// False when the ID is unknown; otherwise the flag SetStatus wrote at the last Refresh,
        /// not a fresh test.
        /// </summary>
        public bool IsRemoteServerAvailable(String id)
        {
            bool returned = false;
            RemoteServerDescriptor server = this.GetRemoteServerByID(id);
            if(server != null)
            {
                returned = server.IsAvailable;
            }

            return returned;
        }

        /// <summary>
        /// Marks the server available only when testRemoteServerByName returns without throwing.
        /// Any exception marks it unavailable and is logged, so one failing server does not stop
        /// Refresh.
        /// </summary>
        private void SetStatus(RemoteServerDescriptor server, ServerService service)
        {
            try
            {
                service.testRemoteServerByName(server.Name);
                server.IsAvailable = true;
            }
            catch (StageServiceException e)
            {
                server.IsAvailable = false;
                log.InfoFormat("Server status test failed for {0}. Exception: {1}", server.Name, e.Message);
            }
            catch (Exception e)
            {
                server.IsAvailable = false;
                log.InfoFormat("Server status test failed for {0}. Exception: {1}", server.Name, e.Message);
            }
        }
    }
#endregion
}
