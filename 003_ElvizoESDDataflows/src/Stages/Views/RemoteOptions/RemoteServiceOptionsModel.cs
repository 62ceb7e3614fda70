namespace Elvizo.ESD.Dataflows.Stages.Views.RemoteOptions
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.SAL.DataTypes;

    /// <summary>
    /// Keeps the working routing values alongside an Initial snapshot. Initialize resets the
    /// working values from the snapshot, and Save commits them into it.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Agreed to dismiss")]
    public class RemoteServiceOptionsModel : BaseModel
    {
        #region Properties
        /// <summary>
        /// Gets or sets the remote server stage defaults collection.
        /// </summary>
        public ServerStageDefaultsCollection RemoteServerStageDefaultsCollection { get; set; }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the node has local.
        /// </summary>
        /// <value>True if routing local, otherwise false.</value>
        public bool HasLocal { get; set; }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the node is routing remote.
        /// </summary>
        /// <value>True if routing remote, otherwise false.</value>
        public bool RoutingRemote { get; set; }

        /// <summary>     
        /// Gets or sets the initial routing remote.
        /// </summary>
        public bool InitialRoutingRemote { get; set; }


        /// <summary>          
        /// Gets or sets the remote server.
        /// </summary>
        public serverStageDefaults RemoteServer { get; set; }

        /// <summary>          
        /// Gets the remote server name.
        /// </summary>
        public string RemoteServerName
        {
            get 
            {
                // Empty when no server is set, so GetRemoteComponentTitle adds no suffix.
                string remoteServerName = string.Empty;
                if (this.RemoteServer != null)
                {
                    remoteServerName = this.RemoteServer.serverName;
                }

                return remoteServerName;
            }   
        }

        /// <summary>          
        /// Gets or sets the initial remote server.
        /// </summary>
        public serverStageDefaults InitialRemoteServer { get; set; }

        /// <summary>
        /// Gets or sets a Boolean indicating whether the routing is changed and the appropriate dirty in not set.
        /// </summary>
        public bool IsRoutingChanged { get; set; }
        
        /// <summary>
        /// Gets or sets a Boolean indicating whether the routing server is changed through forced synchronization
        /// and if the appropriate dirty in not set.
        /// </summary>
        public bool IsRoutingServerForcedChanged { get; set; }
        #endregion

        /// <summary>
        /// Create a new instance of RemoteServiceOptionsModel.
        /// </summary>
        public RemoteServiceOptionsModel()
        {
            // By default the stage routes remote and local is available. InitialRemoteServer must
            // be assigned before InitializeRemoteServerStageDefaults, which dereferences it.
            this.IsRoutingServerForcedChanged = false;
            this.IsRoutingChanged = false;
            this.InitialRemoteServer = null;
            this.RemoteServer = null;
            this.HasLocal = true;
            this.RemoteServerStageDefaultsCollection = null;
            this.InitialRoutingRemote = true;
        }

        /// <summary>
        /// Initialize Remote Server Stage Defaults.
        /// </summary>
        /// <param name="serverStageDefaultsCollection">The server stage defaults.</param>
        /// <param name="serverId">The server id to initialize to.  If a server is invalid, then pass in null or string.empty.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "serverId", Justification = "Fix for defect 3045 confirmed to not to break anything in the future.")]
        public void InitializeRemoteServerStageDefaults(ServerStageDefaultsCollection serverStageDefaultsCollection, string serverId)
        {
            // Cleared on each call, so the flag reflects only this initialization.
            this.IsRoutingServerForcedChanged = false;

            // Get all the remote servers.
            this.RemoteServerStageDefaultsCollection = new ServerStageDefaultsCollection();
            // The collection must not be null. Only entries with remote set are kept for the
            // server list.
            foreach (serverStageDefaults serverDefaults in serverStageDefaultsCollection)
            {
                if (serverDefaults.remote)
                {
                    this.RemoteServerStageDefaultsCollection.Add(serverDefaults);
                }
            }

            // Gets the unfiltered collection, so the local-server lookup can still see non-remote
            // entries.
            this.InitializeRemoteServer(serverStageDefaultsCollection, serverId);
        }

        /// <summary>
        /// Initialize Remote Server.
        /// </summary>
        /// <param name="serverStageDefaultsCollection">The server stage defaults.</param>
        /// <param name="serverId">The server id to initialize to.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "serverId", Justification = "Fix for defect 3045 confirmed to not to break anything in the future.")]
        private void InitializeRemoteServer(ServerStageDefaultsCollection serverStageDefaultsCollection, string serverId)
        {
            // Define properties that need to be set whether the server initializes successfully or not.
            if (!string.IsNullOrEmpty(serverId) && serverId != this.InitialRemoteServer.serverId)
            {
                // A serverId that differs from the saved server counts as a change before the user
                // acts. A null or empty serverId skips this check.
                this.IsRoutingChanged = true;
                this.IsRoutingServerForcedChanged = true;
            }

            // A non-remote saved server means the stage starts local, and HasLocal keeps its
            // previous value.
            if (!this.InitialRemoteServer.remote)
            {
                this.InitialRoutingRemote = false;
                return;
            }

            // Local routing is offered only when the collection contains a local server.
            this.HasLocal = serverStageDefaultsCollection.GetLocalServer() != null;
            this.InitialRoutingRemote = true;
        }

        /// <summary>
        /// Initialize Model.
        /// </summary>
        public void Initialize()
        {
            // A forced server change stays dirty after a reset. RemoteServer is left as it was
            // when the initial routing is local.
            this.IsRoutingChanged = this.IsRoutingServerForcedChanged;
            this.RoutingRemote = this.InitialRoutingRemote;
            if (this.RoutingRemote)
            {
                this.RemoteServer = this.InitialRemoteServer;
            }
        }

        #region ISave Members

        /// <summary>
        /// Save the model.
        /// </summary>
        public void Save()
        {
            this.IsRoutingServerForcedChanged = false;
            this.IsRoutingChanged = false;
            // RemoteServer is committed only for remote routing, so switching to local keeps the
            // last remote server as the snapshot.
            this.InitialRoutingRemote = this.RoutingRemote;
            if (this.RoutingRemote)
            {
                this.InitialRemoteServer = this.RemoteServer;
            }
        }
        #endregion

        #region IsDirty Members

        /// <summary>
        /// Determine whether the server routing has changed.
        /// </summary>
        /// <returns>True if dirty, otherwise false.</returns>
        public bool IsDirty()
        {
            // Dirty comes from the flag, not a comparison, so reselecting the original server
            // still counts as a change.
            return this.IsRoutingChanged;
        }
        #endregion

        /// <summary>
        /// Gets remote component title.
        /// </summary>
        /// <param name="componentTitle">A string representing a component's title.</param>
        /// <returns>Remote component title.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Agreed to dismiss.")]
        public string GetRemoteComponentTitle(string componentTitle)
        {
            string remoteComponentTitle = componentTitle;

            // For example, "Sort" with server "S1" gives "Sort - S1". Local routing or a missing
            // server returns the title unchanged.
            if (this.RoutingRemote && !string.IsNullOrEmpty(this.RemoteServerName))
            {
                remoteComponentTitle = componentTitle + " - " + this.RemoteServerName;
            }

            return remoteComponentTitle;
        }

        /// <summary>
        /// Determines if the node has remote routing.
        /// </summary>
        /// <returns>A Boolean indicating whether the node has remote routing available.</returns>
        public bool HasRemoteRouting()
        {
            bool hasRemoteRouting = false;
            
            if (this.RemoteServerStageDefaultsCollection != null)
            {
                // False both before the list is initialized (null) and when no server is remote.
                hasRemoteRouting = this.RemoteServerStageDefaultsCollection.Count != 0;
            }

            return hasRemoteRouting;
        }

        /// <summary>
        /// Creates a new, default instance of the model.
        /// </summary>
        /// <returns>A new RemoteServiceOptionsModel.</returns>
        public override object Clone()
        {
            // Returns a model with default values and copies no state from this one.
            return new RemoteServiceOptionsModel();
        }
    }
}
