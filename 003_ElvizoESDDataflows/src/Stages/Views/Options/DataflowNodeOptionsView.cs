/*
 * Wraps a stage's inner option view (optionsView) in a DataflowNodeOptionsControl that adds an
 * override-defaults checkbox, and combines it with runtime-instance options and remote routing
 * handled by RuntimeOptionsModel, RuntimeOptionsView and RoutingView. Callers construct it, set
 * ViewManager and optionally HasRuntimeInstances and IsDistributable, call Initialize with the
 * stage options model, and only then read Control, since building the control reads the model and
 * adds the inner view to ViewManager. Save and revert requests arrive as application events
 * carrying this instance's id, and change events from the inner view are re-fired under that id.
 * Saving writes the checkbox state, the inner view, runtime values and routing back to the stage
 * model in that order.
 */
using System;
using System.Windows.Forms;
using log4net;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views.Runtime;
using Elvizo.ESD.Dataflows.Stages.Views.RemoteOptions;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using Elvizo.ESD.Options.OptionsView;
using Elvizo.ESD.Options.OptionsView.Wrapper;
using System.Collections;


namespace Elvizo.ESD.Dataflows.Stages.Views.Options
{
    public class DataflowNodeOptionsView : IOptionView, IView, IOptionalView, IHelpTopic, IHasRuntimeInstances, IDistributable, IRemoteRouting
    {
        private bool readOnly = false;
        private bool showView = false;
        private string id = string.Empty;
        /// <summary>
        /// Set on the first Control read to the wrapping control; while null, the next read
        /// rebuilds the inner view, which is how Shutdown forces a rebuild for hybrid views.
        /// </summary>
        private Control viewControl = null;
        private string modelName = string.Empty;

        private DataflowNodeOptionsControl dataflowNodeOptionsControl = null;
        private IStageOptionsModel stageOptionsModel = null;
        private IOptionView optionsView = null;

        private IEventSubscription[] eventSubscriptions;
        private EventHelper eventHelper;

        /// <summary>
        /// Copy of the model's option values, retaken on every Initialize call; Revert(false)
        /// restores OptionValues from it.
        /// </summary>
        private Hashtable initialOptions;

        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowNodeOptionsView));

        /// <summary>
        /// Guards the one-time setup in Initialize and gates CheckViewReadOnly; Shutdown clears it
        /// for hybrid views so that setup runs again.
        /// </summary>
        private bool hasInitializedView = false;
        /// <summary>
        /// True when the model passed to Initialize is an IStageSettingsModel; only such views are
        /// torn down by Shutdown.
        /// </summary>
        private bool isHybridView = false;

        // for runtime instances number change
        private RuntimeOptionsModel runtimeOptionsModel;
        private RuntimeOptionsView runtimeOptionsView;

        //RoutingView
        private RoutingView routingView;

        //Use for removing event for checkbox in the runtime down to avoid call it more than one time.
        public EventHandler OverrideCheckChange;

        /// <summary>
        /// Set to true by Initialize; the Control getter compares it with whether the model has any
        /// option values to decide on the checkbox handler, and forces the inner view editable
        /// while it is false.
        /// </summary>
        public bool hasOptionValues = false;

        /// <summary>
        /// Each instance gets a fresh GUID id, which is how save and revert events are matched to
        /// it. HasRuntimeInstances and IsDistributable start false and are read during Initialize,
        /// so they must be set before that call to enable the runtime options view.
        /// </summary>
        public DataflowNodeOptionsView(IOptionView view, string modelName, bool showView)
        {
            this.ViewManager = null;
            this.ModelManager = null;
            this.HasRuntimeInstances = false;
            this.IsDistributable = false;

            this.IsShown = false;
            this.IsActive = false;
            isHybridView = false;

            this.id = Guid.NewGuid().ToString();

            this.optionsView = view;
            this.modelName = modelName;
            this.showView = showView;

            InitializeEventSubscriptions();
            log.Debug("Constructed");
        }

        #region IView Members

        public IEventMediator EventMediator
        {
            get
            {
                IEventMediator eventMediator = null;

                if (eventHelper != null)
                {
                    eventMediator = eventHelper.EventMediator;
                }

                return eventMediator;
            }
            set
            {
                if (eventHelper != null)
                {
                    eventHelper.EventMediator = value;
                }
            }
        }

        public bool HasRuntimeInstances { get; set; }

        public ViewManager ViewManager { get; set; }

        public ModelManager ModelManager { get; set; }

        public IStageOptionsModel StageOptionsModel
        {
            get { return stageOptionsModel; }
        }

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// Dirty when the inner view is dirty, the checkbox differs from the model's override flag,
        /// or the runtime model reports changes. Reading it also copies the checkbox state into
        /// IsGlobalOptionsOverriden, so a checkbox difference is reported only by the first read
        /// after it appears.
        /// </summary>
        public bool Dirty
        {
            get
            {
                bool isDirty = false;
                if (optionsView != null)
                {
                    isDirty = optionsView.Dirty;
                }

                if (dataflowNodeOptionsControl != null && stageOptionsModel != null)
                {
                    if (dataflowNodeOptionsControl.IsOverrideDefaultCheck != stageOptionsModel.IsGlobalOptionsOverriden)
                    {
                        isDirty = true;

                        stageOptionsModel.IsGlobalOptionsOverriden = dataflowNodeOptionsControl.IsOverrideDefaultCheck;
                    }
                }

                if (runtimeOptionsModel != null)
                {
                    if (runtimeOptionsModel.IsDirty())
                    {
                        isDirty = true;
                    }
                }

                return isDirty;
            }
        }

        public Control Control
        {
            get
            {
                // Built once; later reads return the cached control.
                if (viewControl == null)
                {
                    if (dataflowNodeOptionsControl == null)
                    {
                        dataflowNodeOptionsControl = new DataflowNodeOptionsControl();

                        if (stageOptionsModel != null)
                        {
                            // The box starts checked when the model overrides global options or
                            // the stage is not a service; for example, a non-service stage with
                            // IsGlobalOptionsOverriden false still shows it checked.
                            dataflowNodeOptionsControl.IsOverrideDefaultCheck = stageOptionsModel.IsGlobalOptionsOverriden || !IsService;
                        }

                        // After Initialize hasOptionValues is true, so the handler is attached
                        // only when the model holds at least one option value; with an empty table
                        // the comparison is false and checkbox changes are not handled here.
                        if (hasOptionValues == CheckViewHasOptionValues())
                        {
                            dataflowNodeOptionsControl.OverrideCheckBox.CheckedChanged += new EventHandler(OnOverrideCheckedChanged);
                        }
                    }

                    viewControl = dataflowNodeOptionsControl;

                    // The inner view is created after viewControl is set and needs ViewManager to
                    // be non-null.
                    CreateOptionsView();
                    CheckViewReadOnly();
                    // HideOverrideDefaultCheck(false) is called unless the view has option values
                    // and the stage is a service.
                    if (!(hasOptionValues && IsService))
                    {
                        dataflowNodeOptionsControl.HideOverrideDefaultCheck(false);
                    }
                }

                // Runs on every read, not just the first, so the inner view is made editable each
                // time while hasOptionValues is false.
                if (!hasOptionValues)
                {
                    optionsView.IsReadOnly = false;
                }

                return viewControl;
            }
        }

        /// <summary>
        /// Reads the service flag from the stage descriptor; nodes that are not a Stage count as
        /// services. Needs stageOptionsModel to be set.
        /// </summary>
        private bool IsService
        {
            get
            {
                bool isService = true;

                Stage stageModel = stageOptionsModel.DataflowNode as Stage;
                if (stageModel != null)
                {
                    isService = stageModel.StageMetadata.StageInfo.Descriptor.service;
                }

                return isService;
            }
        }

        public bool IsActive
        {
            get;
            set;
        }

        public bool IsShown
        {
            get;
            set;
        }

        public bool IsReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                readOnly = value;
                CheckViewReadOnly();
            }
        }

        /// <summary>
        /// Check the Readonly properties for the optionsView if the readonly is not true
        /// Otherwise set readonly for both
        /// </summary>
        private void CheckViewReadOnly()
        {
            // Does nothing until Initialize has run and both the wrapper control and the inner
            // view exist.
            if (optionsView != null && dataflowNodeOptionsControl != null && hasInitializedView)
            {
                if (!readOnly)
                {
                    bool check = !dataflowNodeOptionsControl.IsOverrideDefaultCheck;
                    // The last assignment wins: the inner view ends read-only exactly when the
                    // override box is unchecked, after its setter has first run with the opposite
                    // value.
                    optionsView.IsReadOnly = !check;
                    optionsView.IsReadOnly = check;
                }
                else
                {
                    // A read-only wrapper also disables the checkbox control; clearing readOnly
                    // later goes through the branch above, which sets only the inner view.
                    optionsView.IsReadOnly = true;
                    dataflowNodeOptionsControl.SetEnabled(false);
                }
            }

        }

        /// <summary>
        /// The first call binds the model, initializes the inner view, creates the routing model
        /// and then the runtime options, which depend on the routing view. Every call, including
        /// later ones, retakes the initialOptions snapshot.
        /// </summary>
        public void Initialize(IModel model)
        {
            if (!hasInitializedView)
            {

                stageOptionsModel = model as IStageOptionsModel;

                if (stageOptionsModel != null)
                {
                    EventHelper.SetEventMediator(stageOptionsModel, EventMediator);
                    if (optionsView != null)
                    {
                        optionsView.Initialize(stageOptionsModel);
                    }
                }
                if (routingView == null)
                {
                    // Shares this view's EventHelper so painter-change events raised by routing go
                    // through the same mediator.
                    routingView = new RoutingView() { EventHelper = eventHelper };
                }
                routingView.CreateRemoteOptionsModel(stageOptionsModel);
                InitializeRuntimeOptionsView();
                hasInitializedView = true;
                hasOptionValues = true;
                isHybridView = model is IStageSettingsModel;
            }

            if (stageOptionsModel != null)
            {
                Hashtable optionValues = stageOptionsModel.OptionValues;

                // A fresh table per call, filled entry by entry, so later edits to OptionValues
                // leave the snapshot's entries as they were.
                initialOptions = new Hashtable();
                foreach (DictionaryEntry option in optionValues)
                {
                    initialOptions.Add(option.Key, option.Value);
                }
            }
        }

        /// <summary>
        /// Only hybrid views are torn down; clearing viewControl and hasInitializedView makes the
        /// next Initialize and Control read redo setup, while the existing
        /// DataflowNodeOptionsControl is reused without re-attaching the checkbox handler.
        /// </summary>
        public void Shutdown()
        {
            if (isHybridView)
            {
                optionsView.Shutdown();
                viewControl = null;
                hasInitializedView = false;
            }
        }

        public bool Validate()
        {
            return optionsView.Validate();
        }

        /// <summary>
        /// When the model does not override global options, values go back to the global defaults;
        /// otherwise they go back to the snapshot from the last Initialize.
        /// </summary>
        public void Revert()
        {
            Revert(!StageOptionsModel.IsGlobalOptionsOverriden);
        }

        /// <summary>
        /// The checkbox and inner view are saved only once Control has been built; runtime and
        /// routing values are saved regardless.
        /// </summary>
        public void SaveChanges()
        {
            if (dataflowNodeOptionsControl != null)
            {
                // make sure we save any change to the check box setting.
                stageOptionsModel.IsGlobalOptionsOverriden = dataflowNodeOptionsControl.IsOverrideDefaultCheck;

                if (optionsView != null)
                {
                    optionsView.SaveChanges();
                }
            }

            SaveRuntimeOptionsChanges();
        }
        #endregion

        #region IOptionView Members

        /// <summary>
        /// Reloads the inner view, resyncs the checkbox from the model, then reverts routing and
        /// reloads runtime options.
        /// </summary>
        public void Refresh()
        {
            if (optionsView != null)
            {
                optionsView.Refresh();
            }

            SetOverrideDefaultCheck();

            RefreshRuntimeOptions();
        }
        /// <summary>
        /// Updates only when box and model differ, using the same rule as Control: checked if
        /// overridden or the stage is not a service.
        /// </summary>
        public void SetOverrideDefaultCheck()
        {
            if (dataflowNodeOptionsControl != null && stageOptionsModel != null)
            {
                if (dataflowNodeOptionsControl.IsOverrideDefaultCheck != stageOptionsModel.IsGlobalOptionsOverriden)
                {
                    dataflowNodeOptionsControl.IsOverrideDefaultCheck = stageOptionsModel.IsGlobalOptionsOverriden || !IsService;

                }
            }

        }
        #endregion

        #region EventSubscriptions

        /// <summary>
        /// Subscribes to save, revert and view-changed events; EventHelper delivers them through
        /// the mediator set via EventMediator.
        /// </summary>
        private void InitializeEventSubscriptions()
        {
            eventSubscriptions = new IEventSubscription[]
            {
                new EventSubscription(typeof(SaveViewEvent),new EventFiredHandler(OnSaveViewEvent)),
                new EventSubscription(typeof(RevertViewEvent),new EventFiredHandler(OnRevertViewEvent)),
                new EventSubscription(typeof(ViewChangedEvent),new EventFiredHandler(OnViewChangedEvent))
            };

            eventHelper = new EventHelper(eventSubscriptions);
        }

        private void OnSaveViewEvent(IApplicationEvent applicationEvent)
        {
            log.Debug("OnSaveViewEvent");

            SaveViewEvent saveEvent = applicationEvent as SaveViewEvent;
            // Only save events addressed to this wrapper's id are handled. When dirty, the inner
            // view is told to save under its own id before this view saves its own state and
            // announces the change.
            if (saveEvent != null && saveEvent.ViewID == id)
            {
                log.DebugFormat("Received save event. Saving... id = {0}", id);
                if (Dirty)
                {
                    eventHelper.FireEvent(new SaveViewEvent(optionsView.ID));

                    SaveChanges();
                    ViewChanged();
                }
            }
        }

        private void OnRevertViewEvent(IApplicationEvent applicationEvent)
        {
            RevertViewEvent revertEvent = applicationEvent as RevertViewEvent;

            if (revertEvent != null && revertEvent.ViewID == id)
            {
                log.DebugFormat("Received revert event. Reverting... id = {0}", id);
                Revert();
            }
        }

        /// <summary>
        /// Relays a change from the inner view under this wrapper's id, so listeners keyed on the
        /// wrapper see edits made inside it.
        /// </summary>
        private void OnViewChangedEvent(IApplicationEvent applicationEvent)
        {
            ViewChangedEvent viewChangedEvent = applicationEvent as ViewChangedEvent;

            if (viewChangedEvent != null && optionsView != null && viewChangedEvent.ViewID == optionsView.ID)
            {
                log.DebugFormat("Received view changed event. View Changing... id = {0}", optionsView.ID);
                eventHelper.FireEvent(new ViewChangedEvent(id));
            }
        }

        /// <summary>
        /// Updates read-only state first, notifies OverrideCheckChange subscribers, and on
        /// unchecking drops the values back to the global defaults before announcing the change.
        /// </summary>
        private void OnOverrideCheckedChanged(object sender, EventArgs e)
        {
            CheckViewReadOnly();

            if (OverrideCheckChange != null)
            {
                OverrideCheckChange(this, new EventArgs());
            }

            if (!dataflowNodeOptionsControl.IsOverrideDefaultCheck)
            {
                Revert(true);
            }

            ViewChanged();
        }
        #endregion

        #region Private Methods

        private void ViewChanged()
        {
            eventHelper.FireEvent(new ViewChangedEvent(id));
        }

        /// <summary>
        /// ViewManager.Add is called before the null check on optionsView, so ViewManager must
        /// already be assigned.
        /// </summary>
        private void CreateOptionsView()
        {
            ViewManager.Add(optionsView);

            if (optionsView != null)
            {
                CheckViewReadOnly();
                // The inner view is initialized with the stage model before its Control is read
                // and embedded in the wrapper.
                optionsView.Initialize(stageOptionsModel);

                if (dataflowNodeOptionsControl != null)
                {
                    Control optionsViewControl = optionsView.Control;
                    if (optionsViewControl != null)
                    {
                        dataflowNodeOptionsControl.InnerControl = optionsViewControl;
                    }
                }

                // Check the readonly again because have to wait the control to be initialised.
                CheckViewReadOnly();
            }
        }

        /// <summary>
        /// Requires stageOptionsModel; an empty OptionValues table gives false.
        /// </summary>
        private bool CheckViewHasOptionValues()
        {
            return stageOptionsModel.OptionValues.Count != 0;
        }

        /// <summary>
        /// In the snapshot branch OptionValues is cleared and refilled in place, so the model keeps
        /// the same table instance. Routing and runtime options are reset even when there is no
        /// inner view.
        /// </summary>
        private void Revert(bool toGlobal)
        {
            if (optionsView != null)
            {
                if (toGlobal)
                {
                    // Assigns a copy of the initial table, so later edits leave the defaults as
                    // they are.
                    stageOptionsModel.OptionValues = new Hashtable(stageOptionsModel.InitialOptionValues);
                }
                else
                {
                    stageOptionsModel.OptionValues.Clear();
                    foreach (DictionaryEntry option in initialOptions)
                    {
                        stageOptionsModel.OptionValues.Add(option.Key, option.Value);
                    }
                }

                optionsView.Revert();
            }
            RefreshRuntimeOptions();//just for reseting on cancel changes.
        }

        #endregion

        public bool ShowView
        {
            get { return showView; }
        }

        #region IHelpTopic Members

        /// <summary>
        /// Null unless the inner view also implements IHelpTopic.
        /// </summary>
        public string Topic
        {
            get
            {
                string viewTopic = null;

                if (optionsView is IHelpTopic)
                {
                    viewTopic = (optionsView as IHelpTopic).Topic;
                }

                return viewTopic;
            }
        }

        #endregion

        #region Remote Server routing

        /// <summary>
        /// Reads the wrapper control directly, so it is only usable after Control has been built.
        /// </summary>
        public bool IsOverrideDefaultCheck
        {
            get
            {
                return dataflowNodeOptionsControl.IsOverrideDefaultCheck;
            }
        }

        /// <summary>
        /// False until Initialize has created the routing view.
        /// </summary>
        public bool HasRemoteRouting
        {
            get
            {
                bool hasRemote = false;
                if (routingView != null)
                {
                    hasRemote = routingView.HasRemoteRouting();
                }
                return hasRemote;
            }
        }

        /// <summary>
        /// Delegates to the runtime model; without one (no runtime instances, distribution or
        /// remote routing at Initialize) the title is returned unchanged.
        /// </summary>
        public string GetRemoteStageTitle(string title)
        {
            string remoteStageTitle = title;
            if (runtimeOptionsModel != null)
            {
                remoteStageTitle = runtimeOptionsModel.GetRemoteStageTitle(title);
            }
            return remoteStageTitle;
        }

        /// <summary>
        /// Commits the inner view before routing changes are checked; when RoutingView reports a
        /// change, the plugin context has been given the new server id and the inner view is
        /// refreshed.
        /// </summary>
        public void ChangeRouting(IPlugInContext pluginContext)
        {
            optionsView.SaveChanges();
            bool isOptionChanged = optionsView.Dirty;

            if (routingView != null && routingView.ChangeRouting(isOptionChanged, pluginContext))
            {
                optionsView.Refresh();
            }
        }

        public void SetPluginContextServerId(IPlugInContext pluginContext)
        {
            if (routingView != null)
            {
                routingView.SetPluginContextServerId(pluginContext);
            }
        }

        private void RevertRouting()
        {
            if (routingView != null)
            {
                routingView.Revert();
            }
        }

        #endregion

        #region Runtime Options

        /// <summary>
        /// Reloads the runtime view from runtimeOptionsModel on each read; null when Initialize did
        /// not create a runtime view.
        /// </summary>
        public Control RuntimeOptionsControl
        {
            get
            {
                Control control = null;
                if (runtimeOptionsView != null)
                {
                    control = runtimeOptionsView.Control;
                    runtimeOptionsView.LoadFromModel(runtimeOptionsModel);
                }
                return control;
            }
        }

        /// <summary>
        /// Created at most once, seeding its initial values from the stage model and linking the
        /// routing view's remote model, so routingView must exist first.
        /// </summary>
        private void CreateRuntimeOptionsModel()
        {
            if (runtimeOptionsModel == null)
            {
                runtimeOptionsModel = new RuntimeOptionsModel();

                if (stageOptionsModel != null)
                {
                    runtimeOptionsModel.HasRuntimeInstances = HasRuntimeInstances;
                    runtimeOptionsModel.InitialRuntimeInstances = stageOptionsModel.NumberOfRuntimeInstances;
                    runtimeOptionsModel.InitialBatchSize = stageOptionsModel.BatchSize;
                    runtimeOptionsModel.InitialDistributed = stageOptionsModel.Distributed;
                    runtimeOptionsModel.InitialGroupFieldName = stageOptionsModel.GroupFieldName;
                    runtimeOptionsModel.IsDistributable = stageOptionsModel.IsDistributable;

                    Stage stage = stageOptionsModel.DataflowNode as Stage;
                    if (stage != null)
                    {
                        runtimeOptionsModel.InputFields = stage.GetInputFieldName();
                    }
                }

                runtimeOptionsModel.RemoteModel = routingView.RemoteServiceOptionsModel;
                runtimeOptionsModel.Initialize();
            }
        }

        /// <summary>
        /// Runtime options exist only if the stage has runtime instances, is distributable or has
        /// remote routing; runtimeOptionsModel and runtimeOptionsView are always created together
        /// here.
        /// </summary>
        private void InitializeRuntimeOptionsView()
        {
            if (HasRuntimeInstances || IsDistributable || routingView.HasRemoteRouting())
            {
                bool isNewView = false;
                CreateRuntimeOptionsModel();
                if (runtimeOptionsView == null)
                {
                    runtimeOptionsView = new RuntimeOptionsView();
                    isNewView = true;
                }

                runtimeOptionsView.LoadFromModel(runtimeOptionsModel);
                // Read-only state is applied only to a newly created view.
                if (isNewView)
                {
                    runtimeOptionsView.ReadOnly = IsReadOnly;
                }
            }
        }

        /// <summary>
        /// SaveRuntimeOptionsChanges reads runtimeOptionsModel, not the view, so edits in the
        /// runtime view reach the stage model only after this has pushed them through StoreToModel.
        /// </summary>
        public void StoreRuntimeOptionsChangeToModel()
        {
            if (runtimeOptionsView != null)
            {
                runtimeOptionsView.StoreToModel();
            }
        }

        /// <summary>
        /// Copies instance count, batch size, distribution and group field to the stage model, then
        /// saves routing (which sets the stage's server id and painter) before the runtime model's
        /// own save. Nothing is saved, routing included, when no runtime model exists.
        /// </summary>
        private void SaveRuntimeOptionsChanges()
        {
            if (runtimeOptionsModel != null && stageOptionsModel != null)
            {
                stageOptionsModel.NumberOfRuntimeInstances = runtimeOptionsModel.RuntimeInstances;
                stageOptionsModel.BatchSize = runtimeOptionsModel.BatchSize;
                stageOptionsModel.Distributed = runtimeOptionsModel.Distributed;
                stageOptionsModel.GroupFieldName = runtimeOptionsModel.GroupFieldName;
                routingView.SaveRemoteOptionsChanges();
                runtimeOptionsModel.Save();
            }
        }

        /// <summary>
        /// Routing is reverted first so the runtime model re-initializes against the restored
        /// remote model; runtimeOptionsView is non-null whenever runtimeOptionsModel is.
        /// </summary>
        private void RefreshRuntimeOptions()
        {
            RevertRouting();
            if (runtimeOptionsModel != null)
            {
                runtimeOptionsModel.Initialize();
                runtimeOptionsView.LoadFromModel(runtimeOptionsModel);
            }
        }
        #endregion


         #region IDistributable Members

        public Boolean IsDistributable
        {
            get;
            set;
        }

        #endregion
    }
}
