/*
 * Keeps the remote-routing state of one stage in a RemoteServiceOptionsModel and maps it onto the
 * stage: which server-defaults entry applies, the stage's ServerId, the plugin context's server id
 * and the status painter's remote flag. CreateRemoteOptionsModel must run first, since
 * HasRemoteRouting and GetServerStageDefaults use the model without a null check. The chosen entry
 * comes from GetServerStageDefaults, which takes the model's remote server when routing remotely
 * and the descriptor's local server otherwise. EventHelper must be set before saving so painter
 * changes can be announced.
 */
using System.Windows.Forms;
using log4net;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages.Views.Runtime;
using Elvizo.ESD.Dataflows.Stages.Views.RemoteOptions;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Options.OptionsView.Wrapper;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.Dataflows.Stages.Views.Options
{
    public class RoutingView
    {
        public EventHelper EventHelper { get; set; }

        /// <summary>
        /// Produces titles such as "Sort (NodeB)" for a stage titled Sort routed to server NodeB.
        /// </summary>
        private const string TitleFormat = "{0} ({1})";

        #region Remote routing

        public RemoteServiceOptionsModel RemoteServiceOptionsModel
        {
            get;
            set;
        }

        public bool IsDirty
        {
            get
            {
                return RemoteServiceOptionsModel != null &&
                    RemoteServiceOptionsModel.IsDirty();
            }
        }

        /// <summary>
        /// Rebound on each CreateRemoteOptionsModel call; the stage read from its DataflowNode
        /// drives every lookup here.
        /// </summary>
        private IStageOptionsModel StageOptionsModel;

        public RoutingView()
        {
            RemoteServiceOptionsModel = null;
            EventHelper = null;
        }

        #endregion
        /// <summary>
        /// The remote model is built and initialized only on the first call; later calls just
        /// rebind the stage options model.
        /// </summary>
        public void CreateRemoteOptionsModel(IStageOptionsModel nodeOptionsModel)
        {
            StageOptionsModel = nodeOptionsModel;
            if (RemoteServiceOptionsModel == null)
            {
                RemoteServiceOptionsModel = new RemoteServiceOptionsModel();
                InitializeRemoteOptionsModel();
            }
        }

        private void InitializeRemoteOptionsModel()
        {
            if (RemoteServiceOptionsModel != null && StageOptionsModel != null)
            {
                Stage stage = StageOptionsModel.DataflowNode as Stage;
                if (stage != null)
                {
                    ServerStageDefaultsCollection remoteOptions = stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults;
                    // ESD-17931, ESD-18002
                    if (stage.ServerId != null)
                    {
                        // The initial server is the defaults entry matching the stage's ServerId.
                        RemoteServiceOptionsModel.InitialRemoteServer = remoteOptions.GetByServerId(stage.ServerId);
                    }

                    if (RemoteServiceOptionsModel.InitialRemoteServer == null) 
                    {
                        // With a null ServerId or no matching entry, the first entry of the
                        // descriptor's collection is used.
                        RemoteServiceOptionsModel.InitialRemoteServer = remoteOptions[0];
                    }
                    
                    RemoteServiceOptionsModel.InitializeRemoteServerStageDefaults(remoteOptions, stage.ServerId);
                }
                // Runs even when the node is not a Stage, in which case no server defaults are
                // loaded.
                RemoteServiceOptionsModel.Initialize();

            }
        }

        /// <summary>
        /// Requires CreateRemoteOptionsModel to have run.
        /// </summary>
        public bool HasRemoteRouting()
        {
            return RemoteServiceOptionsModel.HasRemoteRouting();
        }

        /// <summary>
        /// A server name is appended only when routing is remote and the name is non-empty;
        /// otherwise the title comes back unchanged.
        /// </summary>
        public string GetRemoteStageTitle(string title)
        {
            string remoteStageTitle = title;
            string remoteStageServerName = string.Empty;
            if (RemoteServiceOptionsModel != null && RemoteServiceOptionsModel.RoutingRemote &&
                !string.IsNullOrEmpty(RemoteServiceOptionsModel.RemoteServerName))
            {
                remoteStageServerName = RemoteServiceOptionsModel.RemoteServerName;
            }

            if (!string.IsNullOrEmpty(remoteStageServerName))
            {
                remoteStageTitle = string.Format(TitleFormat, title, remoteStageServerName);
            }
            return remoteStageTitle;
        }

        /// <summary>
        /// Points the stage at the chosen entry's server id (remote or local), updates the painter,
        /// then saves the model; if no entry is found the stage keeps its ServerId.
        /// </summary>
        public void SaveRemoteOptionsChanges()
        {
            if (RemoteServiceOptionsModel != null && StageOptionsModel != null)
            {
                Stage stage = StageOptionsModel.DataflowNode as Stage;
                if (stage != null)
                {
                    serverStageDefaults remoteOptionsVersion = GetServerStageDefaults();
                    if (remoteOptionsVersion != null)
                    {
                        stage.ServerId = remoteOptionsVersion.serverId;
                    }
                }
                UpdateRemotePainter();
                RemoteServiceOptionsModel.Save();
            }
        }

        public void RefreshRemoteOptions()
        {
            if (RemoteServiceOptionsModel != null)
            {
                InitializeRemoteOptionsModel();
            }
        }

        /// <summary>
        /// When the initial server still matches the stage's ServerId it is cleared, so
        /// re-initialization picks it afresh and falls back to the first entry if the id lookup
        /// finds nothing; otherwise the existing initial server stays unless the lookup replaces
        /// it.
        /// </summary>
        public void Revert()
        {
            if (StageOptionsModel == null)
                return;

            Stage stage = StageOptionsModel.DataflowNode as Stage;
            if (stage != null && RemoteServiceOptionsModel != null && RemoteServiceOptionsModel.InitialRemoteServer != null &&
                RemoteServiceOptionsModel.InitialRemoteServer.serverId == stage.ServerId)
            {
                RemoteServiceOptionsModel.InitialRemoteServer = null;
            }
            RefreshRemoteOptions();
        }

        /// <summary>
        /// Fires StagePainterChangedEvent only when the painter's remote flag actually changes;
        /// stages whose painter is not a StatusPainter are left alone.
        /// </summary>
        private void UpdateRemotePainter()
        {
            bool isRemoteServer = false;
            if (StageOptionsModel != null)
            {
                Stage stage = StageOptionsModel.DataflowNode as Stage;
                if (stage != null)
                {
                    StatusPainter statusPainter = stage.StagePainter as StatusPainter;
                    if (statusPainter != null)
                    {
                        if (RemoteServiceOptionsModel.RoutingRemote)
                        {
                            isRemoteServer = true;
                        }
                        
                        if (statusPainter.RemoteServer != isRemoteServer)
                        {
                            statusPainter.RemoteServer = isRemoteServer;
                            EventHelper.FireEvent(new StagePainterChangedEvent(stage));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns true only when the remote model reports a routing change; the plugin context
        /// then gets the server id of the newly chosen entry.
        /// </summary>
        public bool ChangeRouting(bool isOptionChanged, IPlugInContext pluginContext)
        {
            bool routingChanged = false;

            if (StageOptionsModel != null && RemoteServiceOptionsModel != null && RemoteServiceOptionsModel.IsRoutingChanged)
            {
                routingChanged = true;
                serverStageDefaults remoteOptionsVersion = GetServerStageDefaults();
                SetPluginContextServerId(pluginContext, remoteOptionsVersion);
            }

            return routingChanged;
        }

        public void SetPluginContextServerId(IPlugInContext pluginContext)
        {
            serverStageDefaults remoteOptionsVersion = GetServerStageDefaults();
            SetPluginContextServerId(pluginContext, remoteOptionsVersion);
        }

        /// <summary>
        /// Leaves the context untouched when either the entry or the context is null.
        /// </summary>
        private void SetPluginContextServerId(IPlugInContext pluginContext, serverStageDefaults serverStageDefault)
        {
            if (serverStageDefault != null && pluginContext != null)
            {
                pluginContext.ServerId = serverStageDefault.serverId;
            }
        }

        /// <summary>
        /// Null when there is no stage options model or the node is not a Stage.
        /// </summary>
        private serverStageDefaults GetServerStageDefaults()
        {
            serverStageDefaults remoteOptionsVersion = null;

            if (StageOptionsModel != null)
            {
                Stage stage = StageOptionsModel.DataflowNode as Stage;
                if (stage != null)
                {
                    if (RemoteServiceOptionsModel.RoutingRemote)
                    {
                        remoteOptionsVersion = RemoteServiceOptionsModel.RemoteServer;
                    }
                    else
                    {
                        remoteOptionsVersion = stage.StageMetadata.StageInfo.Descriptor.serverStageDefaults.GetLocalServer();
                    }
                }
            }
            return remoteOptionsVersion;
        }
    }
}
