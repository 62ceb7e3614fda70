/*
 * Stage view for stages with no settings of their own: its main control has nothing to edit,
 * Validate always passes, and its only editable content is the shared runtime options (instance
 * count, batch size, distribution, group field). These appear only when HasRuntimeInstances or
 * IsDistributable is true, and both flags must be set before Initialize, because the constructor
 * clears them and Initialize checks them. Initialize captures the stage settings model and builds
 * a runtime options model and view from it. SaveChanges, called directly or through a
 * SaveViewEvent carrying this view's id, copies the runtime values back into the settings model
 * and then fires a ViewChangedEvent.
 */
using System;
using System.Windows.Forms;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views.Runtime;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using Elvizo.ESD.Options.OptionsView.Wrapper;

namespace Elvizo.ESD.Dataflows.Stages.Views.NoOptions
{
    public class NoOptionsStageView : IOptionalView, IView, IHasRuntimeInstances, IDistributable
    {
        /// <summary>
        /// A fresh GUID per instance. SaveViewEvents are matched against it, and ViewChangedEvent
        /// carries it.
        /// </summary>
        private string id = string.Empty;

        private bool isActive = false;
        private bool isShown = false;
        private NoOptionsStageControl control = null;
        private bool readOnly = false;
        private IStageSettingsModel settingModel = null;
        private EventHelper eventHelper = null;

        private RuntimeOptionsModel runtimeOptionsModel = null;
        private RuntimeOptionsView runtimeOptionsView = null;

        /// <summary>
        /// NoOptionsStageView constructor
        /// </summary>
        public NoOptionsStageView()
        {
            // With both flags false, Initialize builds no runtime model, Dirty stays false and
            // SaveChanges does nothing until a caller turns a flag on.
            HasRuntimeInstances = false;
            IsDistributable = false;
            id = Guid.NewGuid().ToString();
            control = new NoOptionsStageControl();

            // The event helper exists from construction on. A mediator is attached later through
            // EventMediator.
            InitializeEventSubscriptions();
        }

        private void OnViewContentChanged(object sender, EventArgs e)
        {
            this.eventHelper.FireEvent(new ViewChangedEvent(this.id));
        }

        private void InitializeEventSubscriptions()
        {
            // Define all the events supported for this view
            // When the Event before and after event paradigm used, both the events should be
            // added.
            IEventSubscription[] supportedEventSubscriptions =
                new IEventSubscription[] {
                new EventSubscription(typeof(SaveViewEvent), new EventFiredHandler(OnSaveViewEvent))};

            // initialize the EventHelper object to support the events defined above
            this.eventHelper = new EventHelper(supportedEventSubscriptions);
        }

        /// <summary>
        /// Method to handle SaveViewEvent
        /// </summary>
        /// <param name="applicationEvent">ApplicationEvent, SaveViewEvent</param>
        private void OnSaveViewEvent(IApplicationEvent applicationEvent)
        {
            SaveViewEvent saveviewEvent = applicationEvent as SaveViewEvent;

            // check if application event is not SaveViewEvent, return and ignore
            // also check if the id in the event is this instance, if not ignore
            if (saveviewEvent == null || saveviewEvent.ViewID != this.id)
            {
                return;
            }

            this.SaveChanges();
        }

        #region IView implementation

        public IEventMediator EventMediator
        {
            get
            {
                IEventMediator eventMediator = null;
                if (this.eventHelper != null)
                {
                    eventMediator = this.eventHelper.EventMediator;
                }
                return eventMediator;
            }
            set
            {
                // If there were no helper, the assigned mediator would be dropped and the getter
                // would return null.
                if (this.eventHelper != null)
                {
                    this.eventHelper.EventMediator = value;
                }
            }
        }

        public string ID
        {
            get { return this.id; }
        }

        public Control Control
        {
            get { return this.control; }
        }

        public bool Dirty
        {
            get
            {
                // Dirtiness comes only from the runtime options model. Without one, the view never
                // reports unsaved changes.
                if ((HasRuntimeInstances || IsDistributable) && runtimeOptionsModel != null)
                {
                    return runtimeOptionsModel.IsDirty();
                }

                return false;
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
            }
        }

        public bool IsShown
        {
            get
            {
                return isShown;
            }
            set
            {
                isShown = value;
            }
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
                // Disabling the control blocks input on the main control. The runtime options view
                // takes this value only when InitializeRuntimeOptionsView first creates it.
                if (control != null)
                {
                    control.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Runtime values come from the model when it is a stage settings model; otherwise the
        /// runtime model starts with defaults.
        /// </summary>
        public void Initialize(IModel model)
        {
            settingModel = model as IStageSettingsModel;
            // A repeat call reuses the runtime model already built and only reloads the view from
            // it. It does not re-read the newly given settings model.
            InitializeRuntimeOptionsView();
        }

        public bool Validate()
        {
            // There are no stage options here to check.
            return true;
        }

        public void Revert()
        {
            if (runtimeOptionsModel != null)
            {
                // Re-runs the same Initialize call that CreateRuntimeOptionsModel makes after
                // setting the Initial values. The runtime view is not reloaded here.
                runtimeOptionsModel.Initialize();
            }
        }

        public void SaveChanges()
        {
            // SaveChanges does not call StoreRuntimeOptionsChangeToModel itself, so it works with
            // whatever the runtime model currently holds.
            if ((HasRuntimeInstances || IsDistributable) && Dirty)
            {
                SaveRuntimeOptionsChanges();
                // The event is fired after the copy, so listeners see the updated settings model.
                OnViewContentChanged(this.control, EventArgs.Empty);
            }
        }

        public void Shutdown()
        {

        }
        #endregion

        #region Runtime properties
        public bool ShowView
        {
            get
            {
                return (this.HasRuntimeInstances || this.IsDistributable);
            }
        }

        /// <summary>
        /// This sets if the runtime properties are visible or not
        /// </summary>
        public bool HasRuntimeInstances { get; set; }

        public Control RuntimeOptionsControl
        {
            get
            {
                // Stays null before Initialize, or when both runtime flags were false at
                // Initialize.
                Control runtimeOptionsControl = null;

                if (runtimeOptionsView != null)
                    runtimeOptionsControl = runtimeOptionsView.Control;

                return runtimeOptionsControl;
            }
        }

        /// <summary>
        /// Initializes runtime options model using values from dataflow stage
        /// </summary>
        private void CreateRuntimeOptionsModel()
        {
            // Built only once per view. Without a stage settings model, its Initial values are
            // left at the runtime model's own defaults.
            if (runtimeOptionsModel == null)
            {
                runtimeOptionsModel = new RuntimeOptionsModel();

                if (settingModel != null)
                {
                    runtimeOptionsModel.InitialRuntimeInstances = settingModel.NumberOfRuntimeInstances;
                    runtimeOptionsModel.InitialBatchSize = settingModel.BatchSize;
                    runtimeOptionsModel.InitialDistributed = settingModel.Distributed;
                    runtimeOptionsModel.InitialGroupFieldName = settingModel.GroupFieldName;
                    runtimeOptionsModel.IsDistributable = settingModel.IsDistributable;

                    // InputFields is filled only when the settings model's node is a Stage.
                    var stage = settingModel.DataflowNode as Stage;
                    if (stage != null)
                    {
                        runtimeOptionsModel.InputFields = stage.GetInputFieldName();
                    }
                }
                // Called after the Initial values are copied, so Initialize starts from them.
                runtimeOptionsModel.Initialize();
            }
        }

        /// <summary>
        /// Initializes RuntimeOptionsView.
        /// </summary>
        private void InitializeRuntimeOptionsView()
        {
            if (HasRuntimeInstances || IsDistributable)
            {
                // Tracks whether this call created the view, so read-only state is copied only
                // into a new view.
                bool viewCreated = false;

                CreateRuntimeOptionsModel();

                if (runtimeOptionsView == null)
                {
                    runtimeOptionsView = new RuntimeOptionsView();
                    viewCreated = true;
                }

                // Runs on every Initialize, including for an existing view, so the view always
                // reflects the current runtime model.
                runtimeOptionsView.LoadFromModel(runtimeOptionsModel);

                if (viewCreated)
                {
                    runtimeOptionsView.ReadOnly = IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Copies content of RuntimeOptionsView to RuntimeOptionsModel.
        /// </summary>
        public void StoreRuntimeOptionsChangeToModel()
        {
            if (runtimeOptionsView != null)
            {
                runtimeOptionsView.StoreToModel();
            }
        }

        /// <summary>
        /// Save (commits) runtimeOptionModel. Copies runtimeOptionModel to the stage settings model.
        /// </summary>
        private void SaveRuntimeOptionsChanges()
        {
            // Requires both models. Only the four edited values are written back, and
            // runtimeOptionsModel.IsDistributable, which was read from the settings model, is not
            // written back. The runtime model is saved after the copy.
            if (runtimeOptionsModel != null && settingModel != null)
            {
                settingModel.NumberOfRuntimeInstances = runtimeOptionsModel.RuntimeInstances;
                settingModel.BatchSize = runtimeOptionsModel.BatchSize;
                settingModel.Distributed = runtimeOptionsModel.Distributed;
                settingModel.GroupFieldName = runtimeOptionsModel.GroupFieldName;
                runtimeOptionsModel.Save();
            }
        }
        #endregion

        #region IDistributableView members

        /// <summary>
        /// Set by the host and combined with HasRuntimeInstances in ShowView, Dirty, SaveChanges
        /// and InitializeRuntimeOptionsView. It is separate from the runtime model's
        /// IsDistributable value.
        /// </summary>
        public bool IsDistributable { get; set; }
        #endregion
    }
}
