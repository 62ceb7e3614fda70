namespace Elvizo.ESD.Dataflows.Stages.Views.Runtime
{
    using Elvizo.ESD.Dataflows.Stages.Views.RemoteOptions;
    using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
    using Elvizo.ESD.SAL.DataTypes;
    using System.Collections.Generic;

    /// <summary>
    /// This model is used to track changes made in the Options -> Run Time dialog
    /// on a dataflow node.  It maintains the initial state of the options when the
    /// dialog is initially opened and is used to determine if the state changed if the
    /// dialog is canceled.  This class may be cloned.
    /// </summary>
    public class RuntimeOptionsModel : BaseModel
    {
        /// <summary>
        /// These defaults match the control's designer defaults. The current values start at 0,
        /// false or null until Initialize copies the initial ones in. RemoteModel is not created
        /// here, and Initialize, Save and the remote pass-through properties need it assigned
        /// first.
        /// </summary>
        public RuntimeOptionsModel()
        {
            InitialRuntimeInstances = 1;
            InitialBatchSize = 10000;
            InitialDistributed = false;
            InitialGroupFieldName = null;
        }

        public RemoteServiceOptionsModel RemoteModel { get; set; }

        /// <summary>
        /// Indicates whether the node is distributable.
        /// </summary>
        public bool IsDistributable { get; set; }

        /// <summary>
        /// Gets and sets the runtime instances.
        /// </summary>
        public int RuntimeInstances { get; set; }

        /// <summary>
        /// Gets and sets the initial runtime instances.
        /// </summary>
        public int InitialRuntimeInstances { get; set; }

        /// <summary>
        /// Gets and sets the batch size.
        /// </summary>
        public int BatchSize { get; set; }

        /// <summary>
        /// Gets and sets the initial batch size.
        /// </summary>
        public int InitialBatchSize { get; set; }

        /// <summary>
        /// Gets and sets the distributed state.
        /// </summary>
        public bool Distributed { get; set; }

        /// <summary>
        /// Gets and sets the intial distributed state.
        /// </summary>
        public bool InitialDistributed { get; set; }

        /// <summary>
        /// Gets and sets the group field name.
        /// </summary>
        public string GroupFieldName { get; set; }

        /// <summary>
        /// Gets and sets the initial group field name.
        /// </summary>
        public string InitialGroupFieldName { get; set; }

        /// <summary>
        /// Gets and sets the input fields.
        /// </summary>
        public List<string> InputFields { get; set; }

        /// <summary>
        /// Indicates whether the node has runtime instances.
        /// </summary>
        public bool HasRuntimeInstances { get; set; }

        /// <summary>
        /// This and the properties below pass through to RemoteModel and throw
        /// NullReferenceException while it is null. Only RemoteServerStageDefaultsCollection and
        /// GetRemoteStageTitle allow for a null RemoteModel.
        /// </summary>
        public bool HasLocal
        { 
            get
            {
                return this.RemoteModel.HasLocal;
            }
            set
            {
                this.RemoteModel.HasLocal = value;
            }
        }

        public bool Remote
        {
            get
            {
                return this.RemoteModel.RoutingRemote;
            }

            set
            {
                this.RemoteModel.RoutingRemote = value;
            }
        }

        public bool InitialRemote
        {
            get
            {
                return this.RemoteModel.InitialRoutingRemote;
            }

            set
            {
                this.RemoteModel.InitialRoutingRemote = value;
            }
        }

        public bool IsRemotable
        {
            get
            {
                return this.RemoteModel.HasRemoteRouting();
            }
        }

        public serverStageDefaults RemoteServer
        {
            get
            {
                return this.RemoteModel.RemoteServer;
            }

            set
            {
                this.RemoteModel.RemoteServer = value;
            }
        }

        public serverStageDefaults InitialRemoteServer
        {
            get
            {
                return this.RemoteModel.InitialRemoteServer;
            }

            set
            {
                this.RemoteModel.InitialRemoteServer = value;
            }
        }

        public bool IsRoutingChanged
        {
            get
            {
                return this.RemoteModel.IsRoutingChanged;
            }

            set
            {
                this.RemoteModel.IsRoutingChanged = value;
            }
        }

        /// <summary>
        /// With no RemoteModel the getter returns null and the setter does nothing, which leaves
        /// the control's server list unbound.
        /// </summary>
        public ServerStageDefaultsCollection RemoteServerStageDefaultsCollection
        {
            get
            {
                if (RemoteModel == null)
                {
                    return null;
                }
                return RemoteModel.RemoteServerStageDefaultsCollection;
            }
            set
            {
                if (RemoteModel != null)
                {
                    RemoteModel.RemoteServerStageDefaultsCollection = value;
                }
            }
        }

        /// <summary>
        /// Initializes the state of the model with the initial values.
        /// </summary>
        public void Initialize()
        {
            // Discards edits by copying each initial value back over the current one.
            this.RuntimeInstances = this.InitialRuntimeInstances;
            this.BatchSize = this.InitialBatchSize;
            this.Distributed = this.InitialDistributed;
            this.GroupFieldName = this.InitialGroupFieldName;
            this.RemoteModel.Initialize();
        }

        /// <summary>
        /// Saves the state of the model, so it can be used an initial state when again opened.
        /// </summary>
        public void Save()
        {
            // After this, the local fields compare equal in IsDirty until one is edited again.
            this.InitialRuntimeInstances = this.RuntimeInstances;
            this.InitialBatchSize = this.BatchSize;
            this.InitialDistributed = this.Distributed;
            this.InitialGroupFieldName = this.GroupFieldName;
            this.RemoteModel.Save();
        }

        /// <summary>
        /// Indicates whether the state of the model has changed, i.e. has the user made any changes
        /// to the initial state of the model.
        /// </summary>
        /// <returns>True if the state is no the same as the initial state, false if it is the same.</returns>
        public bool IsDirty()
        {
            // Strings compare by value, so null and "" differ. RuntimeOptionsView turns an empty
            // group field into null before storing it.
            return this.RuntimeInstances != this.InitialRuntimeInstances ||
                    this.BatchSize != this.InitialBatchSize ||
                    this.Distributed != this.InitialDistributed ||
                    this.GroupFieldName != this.InitialGroupFieldName ||
                    this.IsRemoteRoutingChange();
        }

        /// <summary>
        /// Servers compare by serverId, and only when both are non-null, so a change to or from no
        /// server does not count by itself. Example: Remote is true in both, the initial serverId
        /// is 3 and the current one is 5, which gives true.
        /// </summary>
        public bool IsRemoteRoutingChange()
        {
            bool result = false;

            if (this.Remote != this.InitialRemote)
            {
                result = true;
            }
            else if (this.RemoteServer != null && this.InitialRemoteServer != null &&
                     this.RemoteServer.serverId != this.InitialRemoteServer.serverId)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// IMPORTANT : This method is called by the validation process and thus must not never throw an exception, just
        /// returning what was passed in on error.
        /// Gets the name bestowed on the remote stage done by the local proxy stage.
        /// This may be called from the validation process and if local routing is selected, null is returned (no error message)
        /// or a valid remote name is returned.
        /// On any error, the input title is returned such that the validation process can continue.
        /// This method must not be allowed to throw and exception, but it may log and error (though warnings are preferred).
        /// </summary>
        /// <returns>Name for the possible remote stage or the input title on any error.</returns>
        public string GetRemoteStageTitle( string title)
        {
            // Returning the title unchanged keeps the no-throw rule when there is no RemoteModel.
            if( this.RemoteModel == null)
            {
                return title;
            }
            return this.RemoteModel.GetRemoteComponentTitle( title);
        }

        /// <summary>
        /// Clones the runtime options model.
        /// </summary>
        /// <returns>A new RuntimeOptionsModel.</returns>
        public override object Clone()
        {
            // Copies only the local fields. RemoteModel, IsDistributable, InputFields and
            // HasRuntimeInstances keep their defaults, so the clone needs a RemoteModel before
            // Initialize, Save or the remote properties are used.
            return new RuntimeOptionsModel()
                   {
                       InitialRuntimeInstances = this.InitialRuntimeInstances,
                       RuntimeInstances = this.RuntimeInstances,
                       InitialBatchSize = this.InitialBatchSize,
                       BatchSize = this.BatchSize,
                       InitialDistributed = this.InitialDistributed,
                       Distributed = this.Distributed,
                       GroupFieldName = this.GroupFieldName,
                       InitialGroupFieldName = this.InitialGroupFieldName
                   };
        }
    }
}
