namespace Elvizo.ESD.Dataflows.Stages.Views.RemoteOptions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    
    using ESD = Elvizo.ESD.SAL.DataTypes;
    
    /// <summary>
    /// Moves routing values between a RemoteServiceOptionsModel and its control. A Model of any
    /// other type is ignored.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops", MessageId = "+", Justification = "Review Complete - Agreed to Dismiss")]
    public class RemoteServiceOptionsView : BaseView
    {
      // Fields
        private readonly RemoteServiceOptionsControl control;

        /// <summary>
        /// Gets or sets a boolean indicating whether the view is readonly.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                this.control.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets the view's control.
        /// </summary>
        public override Control Control
        {
            get
            {   
                return control;
            }
        }

        private string helpTopic = String.Empty;    
        /// <summary>      
        /// Helptopic.     
        /// </summary>
        public override string HelpTopic
        {
            get
            {
                return this.helpTopic;
            }
        }

        /// <summary>
        /// Initialize a new instance of RemoteServiceOptionsView.
        /// </summary>
        public RemoteServiceOptionsView()
        {
            this.control = new RemoteServiceOptionsControl();
        }

        /// <summary>
        /// Handles the event when the read-only has changed.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">The arguments.</param>
        protected override void OnReadOnlyChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the event when the active property has changed.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">The arguments.</param>
        protected override void OnActiveChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles loading the control from the model.
        /// </summary>
        protected override void OnLoadFromModel()
        {
            RemoteServiceOptionsModel model = this.Model as RemoteServiceOptionsModel;
            if (model != null)
            {
                // Copied first. The assignments below can raise control handlers that set the
                // control's flag to true, and OnStoreToModel copies that flag back.
                this.control.IsRoutingchanged = model.IsRoutingChanged;
                this.control.EnableLocal = model.HasLocal;
                // Both are assigned because setting a radio button to false does not check the
                // other one.
                this.control.RoutingLocal = !model.RoutingRemote;
                this.control.RoutingRemote = model.RoutingRemote;
                // This selects the first server. A remote model then overrides it below, while a
                // local model leaves the first server shown.
                this.control.InitializeRemoteServers(model.RemoteServerStageDefaultsCollection);

                if (model.RoutingRemote)
                {
                    this.control.RemoteServer = model.RemoteServer;
                }
            }
        }

        /// <summary>
        /// Handles saving the control to the model.
        /// </summary>
        protected override void OnStoreToModel() 
        {
            RemoteServiceOptionsModel model = this.Model as RemoteServiceOptionsModel;
            if (model != null)
            {
                model.IsRoutingChanged = this.control.IsRoutingchanged;
                model.RoutingRemote = this.control.RoutingRemote;

                if (model.RoutingRemote)
                {
                    // While routing is local, model.RemoteServer keeps its previous value.
                    model.RemoteServer = this.control.RemoteServer;
                }
            }
        }
    }
}
