namespace Elvizo.ESD.Dataflows.Stages.Views.Runtime
{
    using System;
    using System.Windows.Forms;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

    /// <summary>
    /// This view is used by the Options -> Run Time dialog
    /// on a dataflow node.  It handles the creation of the
    /// RuntimeOptionsControl and provides the ReadOnly
    /// setting needed by the common editor dialog.  In regards
    /// to the model, the view implements loading/storing to the
    /// RuntimeOptionsModel.
    /// </summary>
    public class RuntimeOptionsView : BaseView
    {
        /// <summary>
        /// Gets the control.
        /// </summary>
        public override Control Control
        {
            get { return this.control; }
        }

        /// <summary>
        /// Gets the help topic.
        /// </summary>
        public override string HelpTopic
        {
            get { return this.helpTopic; }
        }

        /// <summary>
        /// Sets the readonly state of the control.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                this.control.ReadOnly = value;
            }
        }

        private readonly string helpTopic = string.Empty;
        private readonly RuntimeOptionsControl control;

        /// <summary>
        /// C'tor for creating the RuntimeOptionsView.
        /// </summary>
        public RuntimeOptionsView()
        {
            this.control = new RuntimeOptionsControl();
        }

        #region Ignored Methods

        /// <summary>
        /// Intentionally not implemented.
        /// </summary>
        protected override void OnReadOnlyChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Intentionally not implemented.
        /// </summary>
        protected override void OnActiveChanged(object sender, EventArgs e) { }

        #endregion

        /// <summary>
        /// Initializes the view (control) data from the model.
        /// </summary>
        protected override void OnLoadFromModel()
        {
            var model = this.Model as RuntimeOptionsModel;

            if (model != null)
            {
                control.IsDistributable = model.IsDistributable;
                // Both buttons are set because clearing Distributed does not check Local. If
                // Remote is set below, it takes over the check.
                control.Distributed = model.Distributed;
                control.Local = !model.Distributed;
                // The field list must be bound before GroupFieldName is set below.
                this.control.Initialize(model.InputFields);

                // RuntimeInstances holds the worker count when distributed and the local instance
                // count otherwise, so it goes into a different editor in each mode.
                if (model.Distributed)
                {
                    control.BatchSize = model.BatchSize;
                    control.NumMicroFlow = model.RuntimeInstances;
                    control.GroupFieldName = model.GroupFieldName;
                }
                else
                {
                    control.RuntimeInstances = model.RuntimeInstances;
                }
                
                this.control.InitializeRemoteServers(model.RemoteServerStageDefaultsCollection);
                this.control.HasLocal = model.HasLocal;
                this.control.HasRuntimeInstances = model.HasRuntimeInstances;
                this.control.IsRemotable = model.IsRemotable;
                this.control.Remote = model.Remote;
                // Left alone when not remote, so the combo keeps the first server.
                if (model.Remote)
                {
                    control.RemoteServer = model.RemoteServer;
                }
            }
        }

        /// <summary>
        /// Stores the view (control) data into the model.
        /// </summary>
        protected override void OnStoreToModel()
        {
            var model = this.Model as RuntimeOptionsModel;

            if (model != null)
            {
                bool distributed = control.Distributed;
                model.Distributed = distributed;
                // Example: Distributed with 8 workers and a batch of 500 stores 8 and 500; Local
                // with 3 instances stores 3 and a batch size of 0.
                model.RuntimeInstances = distributed ? control.NumMicroFlow : control.RuntimeInstances;
                model.BatchSize = distributed ? control.BatchSize : 0;
                string groupFieldName = control.GroupFieldName;

                // Null rather than "" keeps IsDirty from reporting a change against a null initial
                // name.
                if (!distributed || groupFieldName == string.Empty)
                {
                    groupFieldName = null;
                }

                model.GroupFieldName = groupFieldName;
                model.Remote = control.Remote;
                // When not remote, the model keeps its previous server.
                if (model.Remote)
                {
                    model.RemoteServer = control.RemoteServer;
                }

                // This only sets the flag; nothing here clears it.
                if (model.IsRemoteRoutingChange())
                {
                    model.IsRoutingChanged = true;
                }
            }
        }
    }
}
