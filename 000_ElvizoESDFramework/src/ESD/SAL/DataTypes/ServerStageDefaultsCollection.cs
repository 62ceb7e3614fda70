using System;
using System.Collections.Generic;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The servers a kind of stage can run on.
    /// </summary>
    [Serializable]
    public class ServerStageDefaultsCollection : List<serverStageDefaults>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public ServerStageDefaultsCollection()
        {
        }

        /// <summary>
        /// Returns the entry of the server, or null.
        /// </summary>
        public serverStageDefaults GetByServerId(string serverId)
        {
            return Find(defaults => defaults.serverId == serverId);
        }

        /// <summary>
        /// Returns the entry of the local server, or null.
        /// </summary>
        public serverStageDefaults GetLocalServer()
        {
            return Find(defaults => !defaults.remote);
        }
    }
}
