/*
 * Edits one dataflow inside the application shell. The constructor builds a UI container and hands
 * the controller to an embedded-flow context, which holds the current and cached controllers. A
 * state object wraps the controller and container and tracks dirtiness and change types. Most
 * properties and navigation calls forward to the embedded context, so it must exist before the
 * controller is assigned. Application events arrive through an event helper and lead to dialogs,
 * consistency checks or controller calls, each recording a change type on the state. Export, run,
 * inspection and ToFlowDefinition all convert the live dataflow and attach serialized view data;
 * validation results are pushed into stage and report painters by flow path and label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Consistency;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.NodeViews;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Properties;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Dataflows.Runner;
using Elvizo.ESD.Common.Applications.Dataflows.Toolbox;
using Elvizo.ESD.Common.Applications.Dataflows.Validation;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Common.Applications.Editing.Flows.Properties;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Conversion;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Options;
using Elvizo.ESD.Dataflows.Options.TypeConversion;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Views.Runtime;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.WebServiceProxies.Dataflow;
using log4net;
using Infragistics.Win.UltraWinDock;
using Spring.Context;
using Spring.Objects.Factory;
using Elvizo.ESD.CM;
using Elvizo.ESDCommonUI;
using DataflowDefinition = Elvizo.ESD.SAL.DataTypes.DataflowDefinition;
using DataflowType = Elvizo.ESD.Dataflows.DataflowType;
using Resources = Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    public class DataflowEditingContext : EditingContext, IApplicationContextAware
    {
        /// <summary>
        /// Help prefix passed to the node viewer when the metadata type is Job; GetHelpPrefix picks
        /// one of these three.
        /// </summary>
        private const string JobHelpPrefix = "Job_";
        private const string SubflowHelpPrefix = "Subflow_";
        private const string ServiceHelpPrefix = "Service_";
        /// <summary>
        /// Path separator for nested flows, and also the path of the top-level flow when matching
        /// validation errors, so root nodes match errors whose Flow is exactly "/".
        /// </summary>
        private const string FlowSeparator = "/";

        private static readonly ILog Log = LogManager.GetLogger(typeof(DataflowEditingContext));

        private EventHelper _eventHelper;

        /// <summary>
        /// Sticky flag set by OnDataflowCriticalChangedEvent and cleared in OnGainedFocus only
        /// after a consistency check has run, which needs a ConsistencyChecker.
        /// </summary>
        private bool DataflowCriticalChanged = false;
        /// <summary>
        /// Starts true; the NewFlow setter mirrors it to the UI container and clears Dirty when it
        /// becomes false.
        /// </summary>
        private bool NewDataflow = true;
        private DataflowEditingContextState DataflowContextState;
        /// <summary>
        /// Created lazily by UsedBy and reused for later calls.
        /// </summary>
        private UsedByViewer Viewer = null;
        private string Id = string.Empty;
        /// <summary>
        /// Holds the current and working-copy controllers plus the controller cache; many members
        /// below return null or empty once it is null, as it is after Dispose.
        /// </summary>
        private EmbeddedFlowEditingContext _embeddedFlowEditingContext;

        private ViewSerializer _viewSerializer;
        private IApplicationContext _applicationContext;
        private ToolboxFilterProvider _toolboxFilterProvider;
        private NamingManager _namingManager;
        /// <summary>
        /// The setter forwards to the embedded context when one exists, so both share the same
        /// naming manager.
        /// </summary>
        public NamingManager NamingManager {
            set {
                _namingManager = value;
                if (_embeddedFlowEditingContext != null)
                { _embeddedFlowEditingContext.NamingManager = value; }
            }
            get { return _namingManager; }
        }

        public EventHelper EventHelper
        {
            get
            {
                return _eventHelper;
            }

            set
            {
                _eventHelper = value;
            }
        }

        /// <summary>
        /// Stored on the state object, so reading it before the constructor has built
        /// DataflowContextState, or after Dispose, fails.
        /// </summary>
        public override ChangeTypes DirtyType
        {
            get { return DataflowContextState.DirtyType; }
            set { DataflowContextState.DirtyType = value; }
        }

        /// <summary>
        /// The setter forwards to the embedded context when one exists; in the constructor it runs
        /// before that context is created, so only the field is set there.
        /// </summary>
        public IApplicationContext ApplicationContext
        {
            get
            {
                return _applicationContext;
            }
            set
            {
                _applicationContext = value;
                if (_embeddedFlowEditingContext != null)
                { _embeddedFlowEditingContext.ApplicationContext = value; }

            }
        }

        /// <summary>
        /// The getter reads from EventHelper, so EventHelper must be set first; the constructor
        /// does this in InitializeEventSubscriptions. The setter pushes the same mediator into the
        /// helper, the state object and the embedded context.
        /// </summary>
        public override IEventMediator EventMediator
        {
            get { return EventHelper.EventMediator; }
            set {
                EventHelper.EventMediator = value;
                if (DataflowContextState != null)
                {
                    DataflowContextState.EventMediator = value;
                }
                if (_embeddedFlowEditingContext != null)
                { _embeddedFlowEditingContext.EventMediator = value; }
            }
        }

        /// <summary>
        /// Kept by the embedded context; the getter yields an empty string and the setter does
        /// nothing when that context is absent.
        /// </summary>
        public override string FlowID
        {
            get {
                if (_embeddedFlowEditingContext == null)
                {
                    return string.Empty;
                }
                return _embeddedFlowEditingContext.FlowID;
            }
            set { if (_embeddedFlowEditingContext != null) { _embeddedFlowEditingContext.FlowID = value; } }
        }

        /// <summary>
        /// Reads and writes the type on the controller's dataflow metadata, which must be a
        /// DataflowMetadata or the cast throws.
        /// </summary>
        public DataflowType DataflowType
        {
            get
            {
                return ((DataflowMetadata)DataflowController.Dataflow.Metadata).DataflowType;
            }
            set
            {
                // Besides the metadata, the setter updates the container's type text and makes
                // sure a Service flow has default exposures; it does not record a change on the
                // state.
                DataflowMetadata metadata = (DataflowMetadata)DataflowController.Dataflow.Metadata;
                metadata.DataflowType = value;
                UIContainer.FlowType = GetDataflowType(value);
                SetServiceExposures(metadata);

            }
        }

        /// <summary>
        /// Adds default exposures only when the type is Service and none exist yet, so exposures
        /// configured earlier are kept and other types are left alone. The defaults are one SOAP
        /// exposure and one REST exposure with an empty base path and two GET resources with no
        /// input adapter: XML output at results.xml and JSON output at results.json.
        /// </summary>
        private void SetServiceExposures(DataflowMetadata metadata)
        {
            if (metadata.DataflowType == DataflowType.Service && metadata.ServiceExposures == null)
            {
                metadata.ServiceExposures = new DataflowDefinitionServiceExposures();
                metadata.ServiceExposures.Items = new ServiceExposure[]
                                                      {
                                                          new SOAPServiceExposure(),
                                                          new RESTServiceExposure()
                                                              {
                                                                  basePath = "",
                                                                  resources = new RESTResource[]
                                                                                  {
                                                                                      new RESTResource()
                                                                                          {
                                                                                              httpMethod = httpMethod.GET,
                                                                                              inputAdapter = "",
                                                                                              outputAdapter = "XML",
                                                                                              qualifierPath = "results.xml"
                                                                                          },
                                                                                      new RESTResource()
                                                                                          {
                                                                                              httpMethod = httpMethod.GET,
                                                                                              inputAdapter = "",
                                                                                              outputAdapter = "JSON",
                                                                                              qualifierPath = "results.json"
                                                                                          }
                                                                                  }
                                                              }
                                                      };
            }
        }

        public override IFlowController FlowController
        {
            get { return DataflowController; }
        }

        public override IFlowManager FlowManager
        {
            // Always the dataflow service from the service facade, not an instance held by this
            // context.
            get { return ServiceFacade.Instance.DataFlowService; }
        }

        /// <summary>
        /// Delegates to the embedded context, which can switch controllers while navigating; it
        /// reads null and assignments are dropped when that context is absent.
        /// </summary>
        public DataflowController DataflowController
        {
            get
            {
                if (_embeddedFlowEditingContext == null)
                {
                    return null;
                }
                return _embeddedFlowEditingContext.DataflowController;
            }
            set
            {
                if (_embeddedFlowEditingContext != null)
                {
                    _embeddedFlowEditingContext.DataflowController = value;
                }
            }
        }

        public DataflowConverter DataflowConverter { get; private set; }

        public DataflowValidator DataflowValidationHelper { get; set; }

        public ViewSerializer ViewSerializer
        {
            set {
                _viewSerializer = value;
                if (_embeddedFlowEditingContext != null)
                { _embeddedFlowEditingContext.ViewSerializer = value; }
            }
            get { return _viewSerializer; }
        }

        public DataflowObjectDeleteHelper DataflowObjectDeleteHelper { get; set; }

        public ToolboxFilterProvider ToolboxFilterProvider
        {
            set {
                _toolboxFilterProvider = value;
                if (_embeddedFlowEditingContext != null)
                { _embeddedFlowEditingContext.ToolboxFilterProvider = value; }
            }
            get { return _toolboxFilterProvider; }
        }

        public ConsistencyChecker ConsistencyChecker { get; set; }

        /// <summary>
        /// Setting it to false marks the flow as saved, so Dirty is reset; setting it to true
        /// leaves Dirty as it is.
        /// </summary>
        public override bool NewFlow
        {
            get
            {
                return NewDataflow;
            }
            set
            {
                NewDataflow = value;
                UIContainer.New = NewDataflow;
                if (!NewDataflow)
                {
                    Dirty = false;
                }
            }
        }

        public override bool Dirty
        {
            get { return DataflowContextState.Dirty; }
            set { DataflowContextState.Dirty = value; }
        }

        public override IFlowEditingContextState ContextState
        {
            get { return DataflowContextState; }
        }

        public DataflowExporter DataflowExporter { get; set; }


        /// <summary>
        /// The three pane setters pass the panes to the controller and, for validation, also to the
        /// validation helper, skipping any target that is null.
        /// </summary>
        public override DockablePaneBase AnalysisControlPane
        {
            set { if (DataflowController != null) { DataflowController.AnalysisControlPane = value; } }
        }

        public override DockablePaneBase InspectControlPane
        {
            set { if (DataflowController != null) { DataflowController.InspectControlPane = value; } }
        }

        public override DockablePaneBase ValidateControlPane
        {
            set
            {
                if (DataflowValidationHelper != null) { DataflowValidationHelper.ValidateControlPane = value; }
                if (DataflowController != null) { DataflowController.ValidateControlPane = value; }
            }
        }

        /// <summary>
        /// False when no controller is present; otherwise the controller decides.
        /// </summary>
        public bool HasInspectionData
        {
            get
            {
                bool hasInspectionData = false;
                if (DataflowController != null) { hasInspectionData = DataflowController.HasInspectionData; }
                return hasInspectionData;
            }
        }

        public EmbeddedFlowEditingContext EmbeddedFlowEditingContext
        {
            get { return _embeddedFlowEditingContext; }
        }

        /// <summary>
        /// All three arguments are required. The order matters: the embedded context must exist
        /// before DataflowController is assigned, since that setter forwards to it; the state
        /// object reads DataflowController, so it comes after; event subscriptions come last so
        /// handlers find a complete context.
        /// </summary>
        public DataflowEditingContext(DataflowController controller, DataflowConverter converter, ContainerControlFactory containerControlFactory)
        {
            if (controller == null) { throw new ArgumentNullException("controller"); }
            if (converter == null) { throw new ArgumentNullException("converter"); }
            if (containerControlFactory == null) { throw new ArgumentNullException("containerControlFactory"); }

            // Make sure to clear all the properties of the base class first
            CommonEditorDialogFactory = null;
            // These setters run before the embedded context exists, so they only clear local
            // values here; the real collaborators are assigned after construction.
            ConsistencyChecker = null;
            DataflowObjectDeleteHelper = null;

            ViewSerializer = null;
            DataflowValidationHelper = null;
            DataflowConverter = null;
            DataflowExporter = null;
            ApplicationContext = null;

            // The container may be null; then the canvas is not attached, but the embedded context
            // is still created with it.
            UIContainer = containerControlFactory.BuildContainerControl();
            if (UIContainer != null)
            {
                UIContainer.CanvasControl = controller.Canvas;
            }
            _embeddedFlowEditingContext = new EmbeddedFlowEditingContext(UIContainer);
            DataflowController = controller;
            // The same controller is also kept as the working copy that
            // ResetDataflowControllerFromWorkingCopy restores.
            _embeddedFlowEditingContext.DataflowControllerWorkingCopy = controller;
            DataflowConverter = converter;
            DataflowContextState = new DataflowEditingContextState(DataflowController, UIContainer);
            InitializeEventSubscriptions();
            _embeddedFlowEditingContext.DataflowContextState = DataflowContextState;
        }

        /// <summary>
        /// Wires four event types to their handlers; replacing EventHelper drops any earlier
        /// subscriptions held by the old helper object.
        /// </summary>
        private void InitializeEventSubscriptions()
        {
            IEventSubscription[] eventSubscriptions = new IEventSubscription[]
                {
                    new EventSubscription(typeof (ShowNodeViewEvent), OnShowNodeViewEvent),
                    new EventSubscription(typeof (DataflowCriticalChangedEvent), OnDataflowCriticalChangedEvent),
                    new EventSubscription(typeof(JobSubmittedEvent), OnJobSubmitted),
                    new EventSubscription(typeof(RefreshSubflowEvent), OnRefreshSubflowEvent)
                };
            EventHelper = new EventHelper(eventSubscriptions);
        }

        /// <summary>
        /// Raised when some flow changed critically. The flag records whether this dataflow refers
        /// to that flow by descriptor name. Once set, it stays set until focus is regained, so a
        /// later event for a flow it does not use leaves it set.
        /// </summary>
        private void OnDataflowCriticalChangedEvent(IApplicationEvent applicationEvent)
        {
            DataflowCriticalChangedEvent criticalChangedEvent = applicationEvent as DataflowCriticalChangedEvent;
            if (criticalChangedEvent != null)
            {
                // The OR keeps an earlier true value, and ContainsDescriptorName checks whether
                // this dataflow refers to the changed flow's ID.
                DataflowCriticalChanged = DataflowCriticalChanged || DataflowController.Dataflow.ContainsDescriptorName(criticalChangedEvent.FlowID);
            }
        }

        /// <summary>
        /// Checks the node against the currently selected controller, which may be an embedded
        /// subflow or the top-level controller; a node outside that dataflow is ignored.
        /// </summary>
        private void OnShowNodeViewEvent(IApplicationEvent applicationEvent)
        {
            ShowNodeViewEvent showNodeViewEvent = applicationEvent as ShowNodeViewEvent;
            if (showNodeViewEvent != null)
            {
                Log.Debug("OnShowNodeViewEvent");
                IViewable node = showNodeViewEvent.Node;
                var controller = GetSelectedFlowController();
                if (controller.Dataflow.ContainsNode(node))
                {
                    ShowView(node);
                }
            }
        }

        /// <summary>
        /// A node whose view is not optional, or whose optional view asks to be shown, opens the
        /// full node viewer. A node without a view, or with a hidden optional view, opens the
        /// runtime options viewer, and its painters are cleared of the unconfigured mark either
        /// way.
        /// </summary>
        private void ShowView(IViewable node)
        {
            IOptionalView optionalView = node.View as IOptionalView;
            if ((node.View != null && optionalView == null) || (optionalView != null && optionalView.ShowView))
            {
                ShowNodeViewer(node);
            }
            else
            {
                ShowRuntimeOptionViewer(node);
                UpdateStagePainter(node);
                UpdateReportPainter(node);
            }
        }

        /// <summary>
        /// Shows the modal node dialog and applies follow-up work only when the user presses OK and
        /// the viewer reports a change. Any exception is logged and shown to the user, and the
        /// viewer is always disposed.
        /// </summary>
        private void ShowNodeViewer(IViewable node)
        {
            DataflowNodeViewer viewer = null;
            try
            {

                // The notifier is built before the dialog opens and sends its notifications only
                // after an accepted change.
                FieldChangedNotifier notifier = new FieldChangedNotifier(node as IDataflowNode);
                // Both viewer objects come from the application context by name, so each call
                // works on the instances it returns.
                viewer = ApplicationContext.GetObject("NewDataflowNodeViewer") as DataflowNodeViewer;
                if (viewer != null)
                {
                    viewer.EventMediator = EventMediator;
                    DataflowNodeViewerControl viewerControl = ApplicationContext.GetObject("NewDataflowNodeViewerControl") as DataflowNodeViewerControl;
                    // The dialog is read-only unless the top-level controller's access mode allows
                    // Write.
                    viewer.IsReadOnly = !DataflowController.AccessMode.Allows(Flows.FlowAccess.FlowPermissions.Write);
                    if (viewerControl != null)
                    {
                        viewer.Initialize(node, viewerControl, CommonEditorDialogFactory, GetHelpPrefix());
                    }
                    Log.Debug("Initialized viewer, showing dialog");
                    if (viewer.ShowDialog(UIContainer as System.Windows.Forms.Control) == DialogResult.OK && viewer.ViewChanged)
                    {
                        // Reports re-check their input ports against the model-view association,
                        // and interface nodes let the embedded context react to the built-in
                        // change, before channel notifications go out.
                        if (node is Report)
                        {
                            ValidateReportInputPort(node as Report);
                        }
                        if (node is DataflowInterface)
                        {
                            EmbeddedFlowEditingContext.OnBuiltInChange(node as DataflowInterface);
                        }
                        // Measures how long the channel notifications took; the span is logged as
                        // hours, minutes and seconds.
                        DateTime start = DateTime.Now;
                        notifier.SendChannelNotifications();
                        TimeSpan ts = DateTime.Now - start;
                        Log.Debug(node.Name + " Field Change time span: " + ts.ToString(@"hh\:mm\:ss"));
                        // Reports record InputReportPorts and all other nodes record Dataflow; the
                        // painters are then cleared of the unconfigured mark.
                        DataflowContextState.SetState(GetChangeType(node));
                        UpdateStagePainter(node);
                        UpdateReportPainter(node);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception while showing view: {0}", ex);
                Elvizo.ESD.CM.MessageBox.ShowError(Resources.ErrorShowingView, ex);
            }
            finally
            {
                if (viewer != null)
                {
                    viewer.Dispose();
                }
            }
        }

        /// <summary>
        /// When the runtime viewer has nothing to show, an information box appears and no state
        /// changes. Otherwise the state changes only if the viewer reports a change.
        /// </summary>
        private void ShowRuntimeOptionViewer(IViewable node)
        {
            RuntimeOptionsViewer viewer = new RuntimeOptionsViewer(node)
                {
                    CommonEditorDialogFactory = CommonEditorDialogFactory,
                    EventMediator = EventMediator
                };
            if (viewer.ShowView)
            {
                viewer.IsReadOnly = !DataflowController.AccessMode.Allows(Flows.FlowAccess.FlowPermissions.Write);
                viewer.ShowRuntime();
                if (viewer.ViewChanged)
                {
                    DataflowContextState.SetState(GetChangeType(node));
                }
            }
            else
            {
                Elvizo.ESD.CM.MessageBox.Show(Resources.NoViewText, Resources.NoViewCaption, MessageButtons.OK, MessageIcon.Information);
            }

        }

        private void ValidateReportInputPort(Report report)
        {
            report.ValidateInputPorts(DataflowController.ModelViewAssociation);
        }

        /// <summary>
        /// Handles only stages in the top-level controller's dataflow. A RefreshEvent is fired
        /// before the stage check, and the state is marked only when the checker reports changed
        /// metadata.
        /// </summary>
        private void OnRefreshSubflowEvent(IApplicationEvent applicationevent)
        {
            Log.Debug("OnRefreshSubflowEvent");
            RefreshSubflowEvent refreshSubflowEvent = applicationevent as RefreshSubflowEvent;
            if (refreshSubflowEvent != null)
            {
                Stage stage = refreshSubflowEvent.Stage;
                if (DataflowController.Dataflow.ContainsNode(stage))
                {
                    Log.Debug("Event applies to this context");
                    Log.Debug("Refresh the Consistency Checker");

                    EventHelper.FireEvent(new RefreshEvent());
                    Log.Debug("Checking if stage metadata has changed");
                    if (ConsistencyChecker.CheckStage(DataflowController, stage))
                    {
                        Log.Debug("Stage metadata has changed");
                        DataflowContextState.SetState(GetChangeType(stage));
                    }
                }
            }
        }

        /// <summary>
        /// Reports map to InputReportPorts; every other node, a null one included, maps to
        /// Dataflow.
        /// </summary>
        private static ChangeTypes GetChangeType(IViewable node)
        {
            if (node is Report)
            {
                return ChangeTypes.InputReportPorts;
            }

            return ChangeTypes.Dataflow;
        }

        /// <summary>
        /// A flow without an ID (null or empty) has never been saved and cannot be exported; the
        /// user is told so and nothing is converted.
        /// </summary>
        public override void Export()
        {
            string experimentID = DataflowController.Dataflow.Metadata.ID;
            Log.Debug("Dataflow ID=" + experimentID);
           
            if ((experimentID == null) || (string.Empty.Equals(experimentID)))
            {
                Elvizo.ESD.CM.MessageBox.Show(Resources.MustBeSaved);
                return;
            }
           
            // Each export converts afresh, so the single ViewData property added next belongs to
            // this new definition only.
            DataflowDefinition dataflowDefinition = DataflowConverter.Convert(DataflowController.Dataflow);
            InsertViewData(dataflowDefinition);
            DataflowExporter.ExportDataflow(dataflowDefinition);
        }

        public void InsertViewData(DataflowDefinition dataflowDefinition)
        {
            InsertViewData(dataflowDefinition, DataflowController);
        }

        /// <summary>
        /// Adds ViewData to this definition, then walks its stages. A stage with a child definition
        /// gets view data only if a controller is cached under the stage's label, and only those
        /// subtrees are descended into. For example, stage "A" with a cached controller and nested
        /// stage "B" without one gives "A" ViewData but not "B".
        /// </summary>
        private void InsertViewData(DataflowDefinition dataflowDefinition, DataflowController controller)
        {
            InsertViewData(dataflowDefinition, controller, ViewSerializer);
            foreach (StageDefinition stageDefinition in dataflowDefinition.stages)
            {
                DataflowDefinition childDataflowDefinition = stageDefinition.childDataflowDefinition;
                if (childDataflowDefinition != null)
                {
                    DataflowController childDataflowController = GetCacheController(stageDefinition.label);
                    if (childDataflowController != null)
                    {
                        InsertViewData(childDataflowDefinition, childDataflowController);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a serializer. A null controller yields the serializer's empty form.
        /// The properties collection is created on demand, and Add appends, so each call on the
        /// same definition adds another ViewData entry; this is why every caller converts a fresh
        /// definition first.
        /// </summary>
        public static void InsertViewData(DataflowDefinition dataflowDefinition, DataflowController controller, ViewSerializer serializer)
        {
            if (serializer != null)
            {
                DefinitionProperty viewProperty = new DefinitionProperty()
                    {
                        Name = "ViewData",
                        Value = controller == null ? serializer.SerializeEmpty() : serializer.Serialize(controller)
                    };
                if (dataflowDefinition.properties == null)
                {
                    dataflowDefinition.properties = new DefinitionPropertyCollection();
                }
                dataflowDefinition.properties.Add(viewProperty);
            }
        }

        /// <summary>
        /// The options view is built on the selected controller's dataflow, which may be an
        /// embedded subflow; the job, type-conversion, web-service and notification editors below
        /// always use the top-level controller.
        /// </summary>
        public void EditOptions()
        {
            DataflowOptionsView optionsView = new DataflowOptionsView(GetSelectedFlowController().Dataflow, CommonEditorDialogFactory);
            // Dirty is read right after the view is constructed; only a dirty view records a
            // Dataflow change.
            if (optionsView.Dirty)
            {
                DataflowContextState.SetState(ChangeTypes.Dataflow);
            }
        }

        public void EditJobOptions()
        {
            JobOptionsView optionsView = new JobOptionsView(DataflowController.Dataflow, CommonEditorDialogFactory);
            if (optionsView.Dirty)
            {
                DataflowContextState.SetState(ChangeTypes.Dataflow);
            }
        }

        public void EditTypeConversionOptions()
        {
            TypeConversionOptionsView typeConversionOptionsView = new TypeConversionOptionsView(DataflowController.Dataflow, CommonEditorDialogFactory);
            if (typeConversionOptionsView.Dirty)
            {
                DataflowContextState.SetState(ChangeTypes.Dataflow);
            }
        }

        public override void EditWebServiceOptions()
        {
            Elvizo.ESD.Dataflows.Options.WebServices.WebServiceOptionsView webServiceOptionsView = new Elvizo.ESD.Dataflows.Options.WebServices.WebServiceOptionsView(DataflowController.Dataflow, CommonEditorDialogFactory);
            if (webServiceOptionsView.Dirty)
            {
                DataflowContextState.SetState(ChangeTypes.Dataflow);
            }
        }

        public override void EditNotifications()
        {
            Elvizo.ESD.Dataflows.Options.NotificationsView notificationsView = new Elvizo.ESD.Dataflows.Options.NotificationsView(DataflowController.Dataflow, CommonEditorDialogFactory);
            if (notificationsView.Dirty)
            {
                // Notification edits record their own change type instead of Dataflow.
                DataflowContextState.SetState(ChangeTypes.Notifications);
            }
        }

        /// <summary>
        /// The embedded context is refreshed first. Then, if a critical change of a referenced flow
        /// was seen, the user is warned, a RefreshEvent is fired and the whole controller is
        /// checked; a reported change marks the state. The flag is reset only on this path, so
        /// without a ConsistencyChecker it stays set.
        /// </summary>
        public override void OnGainedFocus()
        {
            _embeddedFlowEditingContext.OnGainedFocus();
            if (DataflowCriticalChanged && ConsistencyChecker != null)
            {
                Elvizo.ESD.CM.MessageBox.Show(Resources.SubflowChangedText, Resources.SubflowChangedCaption, MessageButtons.OK, MessageIcon.Warning);
                EventHelper.FireEvent(new RefreshEvent());
                if (ConsistencyChecker.CheckController(DataflowController))
                {
                    DataflowContextState.SetState(ChangeTypes.Dataflow);
                }

                DataflowCriticalChanged = false;
            }
            DataflowController.OnGainedFocus();
            // Gives the validation helper the results stored on the controller by the last
            // Validate call.
            DataflowValidationHelper.OnGainedFocus(DataflowController.ValidateResults);
        }

        public void OnLosingFocus()
        {
            DataflowController.OnLosingFocus();
        }

        public override IFlowProperties GetFlowProperties()
        {
            return new DataflowProperties(DataflowController.Dataflow.Metadata as DataflowMetadata);
        }

        /// <summary>
        /// The viewer is initialized with the embedded context's FlowID each time and shown in a
        /// modal common dialog that has only a Close button.
        /// </summary>
        public void UsedBy()
        {
            if (Viewer == null)
            {
                Viewer = new UsedByViewer();
            }
            Log.Debug("UsedBy(): * Attempting to get 'used by' flows for flow with name:" + FlowID);
            Log.Debug("UsedBy(): * and with ID: " + DataflowController.Dataflow.Metadata.ID);
            Viewer.Initialize(FlowID);

            Form form = (Form)CommonEditorDialogFactory.CreateCommonEditorDialog(Viewer, Resources.UsedByTitle, EditorButtons.Close);
            form.ShowDialog();
        }

        public override bool Validate(bool showVerifyOkDialog)
        {
            return Validate(showVerifyOkDialog, null);
        }

        /// <summary>
        /// Returns false when there is no dataflow or no validation helper. Otherwise the helper's
        /// viewer results are stored on the controller, so OnGainedFocus can restore them, and are
        /// painted onto stages and reports.
        /// </summary>
        public override bool Validate(bool showVerifyOkDialog, string path)
        {
            bool isValid = false;

            Dataflow dataflow = DataflowController.Dataflow;
            if (dataflow != null && DataflowValidationHelper != null)
            {
                isValid = DataflowValidationHelper.Validate(this, dataflow, showVerifyOkDialog, path);
                FlowValidationResults validationResults = DataflowValidationHelper.ValidationResultsViewer.Results;
                DataflowController.ValidateResults = validationResults;
                UpdatePainter(dataflow, validationResults);
            }

            return isValid;
        }

        /// <summary>
        /// With no dataflow the returned RunResults keeps its default values. The runner is tagged
        /// with this context so that OnJobSubmitted reacts only to jobs started here.
        /// </summary>
        public override RunResults Run()
        {
            RunResults runResults = new RunResults();
            Dataflow dataflow = DataflowController.Dataflow;
            if (dataflow != null)
            {
                DataflowDefinition dataflowDefinition = DataflowConverter.Convert(dataflow);
                InsertViewData(dataflowDefinition);

                JobRunner runner = new JobRunner(dataflowDefinition)
                    {
                        InvokingContext = this,
                        EventHelper = EventHelper
                    };
                runResults.Success = runner.Run();
                runResults.ExecutionID = runner.ExecutionID;
            }
            return runResults;
        }

        /// <summary>
        /// Nothing changes if the user cancels the confirmation. Otherwise the dataflow changes its
        /// type and returns the objects that no longer fit; inspection points are cleared, those
        /// objects are removed through the delete helper when one is set, the container type and
        /// title are refreshed, Service flows get default exposures, and a DataflowType change is
        /// recorded.
        /// </summary>
        public void ChangeDataflowType(DataflowType newType)
        {
            if (Elvizo.ESD.CM.MessageBox.Show(Resources.TypeChangeText, Resources.TypeChangeCaption, MessageButtons.OKCancel, MessageIcon.Question, MessageDefaultButton.Button1) == MessageResult.OK)
            {
                ArrayList deletedObjects = DataflowController.Dataflow.ChangeDataflowType(newType);
                DataflowController.ClearInspectionPoints();
                if (DataflowObjectDeleteHelper != null)
                {
                    DataflowObjectDeleteHelper.Delete(deletedObjects, DataflowController);
                }
                UIContainer.FlowType = GetDataflowType(newType);
                UIContainer.SetTitle();

                DataflowMetadata metadata = (DataflowMetadata)DataflowController.Dataflow.Metadata;
                SetServiceExposures(metadata);

                DataflowContextState.SetState(ChangeTypes.DataflowType);
                // The embedded context is refreshed as on focus so it reflects the new type.
                _embeddedFlowEditingContext.OnGainedFocus();
            }
        }

        /// <summary>
        /// Maps Service, Subflow and Job to their names; any other value gives an empty string.
        /// </summary>
        private static string GetDataflowType(DataflowType dataflowType)
        {
            string type = string.Empty;
            switch (dataflowType)
            {
                case DataflowType.Service:
                    type = "Service";
                    break;
                case DataflowType.Subflow:
                    type = "Subflow";
                    break;
                case DataflowType.Job:
                    type = "Job";
                    break;
            }
            return type;
        }

        public void ClearInspectionPoints()
        {
            DataflowController.ClearInspectionPoints();
        }

        /// <summary>
        /// Converts the current dataflow, attaches view data and hands the definition to the
        /// controller; nothing happens when there is no dataflow.
        /// </summary>
        public void RunInpsection()
        {
            if (DataflowController.Dataflow != null)
            {
                DataflowDefinition dataflowDefinition = DataflowConverter.Convert(DataflowController.Dataflow);
                InsertViewData(dataflowDefinition);
                DataflowController.RunInpsection(dataflowDefinition);
            }
        }

        /// <summary>
        /// Same as RunInpsection but also passes the caller's input data for the subflow.
        /// </summary>
        public void RunSubflowInpsection(InspectionInputData[] inspectInputData)
        {

            if (DataflowController.Dataflow != null)
            {
                DataflowDefinition dataflowDefinition = DataflowConverter.Convert(DataflowController.Dataflow);
                InsertViewData(dataflowDefinition);
                DataflowController.RunSubflowInpsection(dataflowDefinition, inspectInputData);
            }
        }
        public InspectionInputData[] GetSubflowInspectInputData(string stageId)
        {
            InspectionInputData[] inputData = null;

            //when DataflowController  and Dataflow are both null it will fail 
            if (DataflowController != null && DataflowController.Dataflow!=null)
            {
                inputData = DataflowController.GetSubflowInspectInputData(stageId);
            }

            return inputData;
        }
        /// <summary>
        /// call dataflow controller to find the source
        /// </summary>
        /// <param name="stageID"> Id of object select</param>
        /// <returns>true when it is source</returns>
        public bool IsSource(string stageID)
        {
            // False when there is no controller.
            bool bReturw = false;
            if (DataflowController != null)
            {
                bReturw = DataflowController.IsSource(stageID);
            }
            return bReturw;
        }

        private void OnJobSubmitted(IApplicationEvent applicationEvent)
        {
            JobSubmittedEvent jobSubmitted = applicationEvent as JobSubmittedEvent;
            // Filters by reference equality on the invoking context, so only the context whose
            // runner submitted the job passes the job ID to its controller.
            if (jobSubmitted != null && jobSubmitted.InvokingContext == this)
            {
                DataflowController.OnJobSubmitted(jobSubmitted.JobId);
            }
        }

        /// <summary>
        /// Returns an empty prefix when there is no controller, dataflow or DataflowMetadata, or
        /// when the type is none of the three cases.
        /// </summary>
        private string GetHelpPrefix()
        {
            string helpPrefix = string.Empty;
            if (DataflowController != null && DataflowController.Dataflow != null)
            {
                DataflowMetadata metadata = DataflowController.Dataflow.Metadata as DataflowMetadata;
                if (metadata != null)
                {
                    switch (metadata.DataflowType)
                    {
                        case DataflowType.Job:
                            helpPrefix = JobHelpPrefix;
                            break;
                        case DataflowType.Subflow:
                            helpPrefix = SubflowHelpPrefix;
                            break;
                        case DataflowType.Service:
                            helpPrefix = ServiceHelpPrefix;
                            break;
                    }
                }
            }
            return helpPrefix;
        }

        /// <summary>
        /// Builds the definition the same way as Export and Run, with fresh view data attached.
        /// </summary>
        public override IFlowDefinition ToFlowDefinition()
        {
            DataflowDefinition dataflowDefinition = DataflowConverter.Convert(DataflowController.Dataflow);
            InsertViewData(dataflowDefinition);
            return dataflowDefinition;
        }

        /// <summary>
        /// Updates the painter of the stage node to show that the stage is no longer unconfigured.
        /// </summary>
        private void UpdateStagePainter(IViewable node)
        {
            // Needs both a status painter and a visual cue; only a painter still marked
            // unconfigured is cleared, and only then is StagePainterChangedEvent fired.
            AbstractDataflowNode dataflowNode = node as AbstractDataflowNode;
            if (dataflowNode != null)
            {
                bool bChanged = false;
                IStatusPainter stagePainter = dataflowNode.StagePainter as IStatusPainter;
                if (stagePainter != null)
                {
                    DataflowNodeVisualCue visualCue = dataflowNode.VisualCue;
                    if (visualCue != null)
                    {
                        if (stagePainter.StageUnConfig)
                        {
                            stagePainter.StageUnConfig = false;
                            visualCue.StageUnConfig = false;
                            bChanged = true;
                        }
                    }
                }

                if (bChanged)
                {
                    EventMediator.FireEvent(new StagePainterChangedEvent(dataflowNode));
                }
            }
        }

        /// <summary>
        /// Depth-first pass over the nodes: for each stage with a child dataflow, its children are
        /// handled first with an extended path. The visual cue's unconfigured mark is always
        /// cleared. Errors are matched only for stages with a non-empty descriptor and for
        /// interfaces, and an event fires per node whose painter or cue changed. Returns true if
        /// any node in the tree changed.
        /// </summary>
        private bool UpdateStagePainter(IEnumerable<IDataflowNode> nodes, FlowValidationResults validationResults, string path)
        {
            bool bChanged = false;
            foreach (IDataflowNode node in nodes)
            {
                AbstractDataflowNode dataflowNode = node as AbstractDataflowNode;
                if (dataflowNode != null)
                {
                    if (UpdateChildDataflowStagePainter(dataflowNode, validationResults, path))
                    {
                        bChanged = true;
                    }

                    bool bNeedFiringEvent = false;

                    DataflowNodeVisualCue visualCue = dataflowNode.VisualCue;
                    if (visualCue != null)
                    {
                        visualCue.StageUnConfig = false;
                    }
                    IStatusPainter stagePainter = dataflowNode.StagePainter as IStatusPainter;
                    if (stagePainter != null)
                    {
                        if (stagePainter.StageUnConfig)
                        {
                            stagePainter.StageUnConfig = false;
                            bNeedFiringEvent = true;
                        }

                        // A change is detected when the painter or the cue disagrees with the new
                        // error state; both are then set to it.
                        if ((dataflowNode is Stage && !((Stage)dataflowNode).IsEmptyDescriptor) || dataflowNode is DataflowInterface)
                        {
                            bool bHasError = HasError(validationResults, dataflowNode.Name, path);
                            if (bHasError != stagePainter.StageError || (visualCue != null && bHasError != visualCue.StageError))
                            {
                                stagePainter.StageError = bHasError;
                                if (visualCue != null)
                                {
                                    visualCue.StageError = bHasError;
                                }
                                bNeedFiringEvent = true;
                            }
                        }
                    }

                    if (bNeedFiringEvent)
                    {
                        EventMediator.FireEvent(new StagePainterChangedEvent(dataflowNode));
                        bChanged = true;
                    }
                }
            }

            return bChanged;
        }

        /// <summary>
        /// Builds the child path by appending the stage name: at the root "/" plus "A" gives "/A",
        /// and below that "/A" plus "/" plus "B" gives "/A/B". That is the form validation errors
        /// must carry in their Flow value to be matched.
        /// </summary>
        private bool UpdateChildDataflowStagePainter(AbstractDataflowNode dataflowNode, FlowValidationResults validationResults, string path)
        {
            bool bChanged = false;

            Stage stage = dataflowNode as Stage;
            Dataflow childDataflow = stage?.ChildDataflow;
            if (childDataflow != null)
            {
                string newpath = path + ((AbstractDataflowNode)stage).Name;

                if (!FlowSeparator.Equals(path))
                {
                    newpath = path + FlowSeparator + ((AbstractDataflowNode)stage).Name;
                }
                bChanged = UpdateStagePainter(childDataflow.Structure.Nodes, validationResults, newpath);
            }
            return bChanged;

        }

        /// <summary>
        /// Stages are walked recursively from the root path "/", while reports are checked only
        /// among the top-level dataflow's reports. The change flags returned by both calls are not
        /// used.
        /// </summary>
        private void UpdatePainter(Dataflow dataflow, FlowValidationResults validationResults)
        {
            // Update the status of the visual cues of the stages, if necessary.
            IDataflowNode[] nodes = dataflow.Structure.Nodes;
            UpdateStagePainter(nodes, validationResults, FlowSeparator);

            // Update the error status of the visual cues of the reports, if necessary.
            UpdateReportPainter(dataflow.Reports.Nodes, validationResults, FlowSeparator);
        }

        /// <summary>
        /// Repaints the top-level controller's dataflow with results obtained elsewhere.
        /// </summary>
        public override void UpdateVisualCue(FlowValidationResults validationResults)
        {
            Dataflow dataflow = DataflowController.Dataflow;
            UpdatePainter(dataflow, validationResults);
        }

        /// <summary>
        /// Updates the painter of the report node to show that the report is no longer unconfigured.
        /// </summary>
        private void UpdateReportPainter(IViewable node)
        {
            // Clears the unconfigured mark only when both painter and cue are present and the
            // painter still has it; the event fires only then.
            Report report = node as Report;
            if (report != null)
            {
                bool bChanged = false;
                IStatusPainter reportPainter = report.ReportPainter as IStatusPainter;
                if (reportPainter != null)
                {
                    ReportVisualCue visualCue = report.VisualCue;
                    if (visualCue != null)
                    {
                        if (reportPainter.StageUnConfig)
                        {
                            reportPainter.StageUnConfig = false;
                            visualCue.UnConfig = false;
                            bChanged = true;
                        }
                    }
                }

                if (bChanged)
                {
                    EventMediator.FireEvent(new ReportPainterChangedEvent(report));
                }
            }
        }

        /// <summary>
        /// Skips nodes that are not reports. The cue's unconfigured mark is always cleared, but an
        /// error change is detected only by comparing with the painter's state; the cue's error
        /// flag is then set to match. Returns true if any report fired an event.
        /// </summary>
        private bool UpdateReportPainter(IEnumerable<IDataflowNode> nodes, FlowValidationResults validationResults, string path)
        {
            bool bChanged = false;
            foreach (IDataflowNode node in nodes)
            {
                Report report = node as Report;
                if (report != null)
                {
                    bool bNeedFiringEvent = false;

                    ReportVisualCue visualCue = report.VisualCue;
                    if (visualCue != null)
                    {
                        visualCue.UnConfig = false;
                    }
                    IStatusPainter reportPainter = report.ReportPainter as IStatusPainter;
                    if (reportPainter != null)
                    {
                        if (reportPainter.StageUnConfig)
                        {
                            reportPainter.StageUnConfig = false;
                            bNeedFiringEvent = true;
                        }

                        bool bHasError = HasError(validationResults, report.Name, path);
                        if (bHasError != reportPainter.StageError)
                        {
                            reportPainter.StageError = bHasError;
                            if (visualCue != null)
                            {
                                visualCue.Error = bHasError;
                            }
                            bNeedFiringEvent = true;
                        }
                    }

                    if (bNeedFiringEvent)
                    {
                        EventMediator.FireEvent(new ReportPainterChangedEvent(report));
                        bChanged = true;
                    }
                }
            }
            return bChanged;
        }

        /// <summary>
        /// False when there are no results or validation succeeded. Otherwise it scans for an error
        /// whose Flow equals the path and whose Label equals the item name, exactly and
        /// case-sensitively; an empty path or name never matches. For example, stage "B" inside
        /// stage "A" matches an error with Flow "/A" and Label "B".
        /// </summary>
        private bool HasError(FlowValidationResults validationResults, string itemName, string path)
        {
            bool bHasError = false;
            if (validationResults != null && !validationResults.Success)
            {
                foreach (ValidationError validationError in validationResults.ValidationErrors)
                {
                    if (!string.IsNullOrEmpty(path) && path.Equals(validationError.Flow) && !string.IsNullOrEmpty(itemName) && itemName.Equals(validationError.Label))
                    {
                        bHasError = true;
                        break;
                    }
                }
            }
            return bHasError;
        }

        /// <summary>
        /// These selection calls act on the currently selected controller, so they target whichever
        /// subflow is being shown.
        /// </summary>
        public override void SelectNode(string label)
        {
            DataflowController selectController = GetSelectedFlowController();
            selectController.SelectNode(label);
        }

        public void SelectSingleNode(string name)
        {
            DataflowController selectController = GetSelectedFlowController();
            selectController.SelectSingleNode(name);
        }

        public void SelectChannel(string channelId)
        {
            DataflowController selectController = GetSelectedFlowController();
            selectController.SelectChannel(channelId);
        }


        /// <summary>
        /// Opens the stage's dialog.
        /// </summary>
        /// <param name="label">Label/Name path of the stage.</param>
        public override void ShowSelectNodeView(string label)
        {
            // Resolves the label path through the top-level controller rather than the selected
            // one, so the path is read from the top of the flow.
            IViewable node = DataflowController.FindNodeByPath(label);
            if (node != null)
            {
                ShowView(node);
            }
        }

        public void ShowSelectChannelView(string channelId)
        {
            DataflowController selectController = GetSelectedFlowController();
            selectController.ShowSelectChannelView(channelId);
        }

        public DataflowController GetSelectedFlowController()
        { return _embeddedFlowEditingContext.GetSelectedFlowController() ?? DataflowController; }


        public void InitializeNavigationBar()
        { _embeddedFlowEditingContext.InitializeNavigationBar(); }

        /// <summary>
        /// Returns what the embedded context has cached under the key; InsertViewData uses stage
        /// labels as keys.
        /// </summary>
        public DataflowController GetCacheController(string key)
        { return _embeddedFlowEditingContext.GetCacheController(key); }

        public void SetNavigationBarSelection(string name)
        { _embeddedFlowEditingContext.SetNavigationBarSelection(name); }

        public void SetNavigationPath(string path)
        { _embeddedFlowEditingContext.SetNavigationPath(path); }

        public void CacheController(string key)
        { _embeddedFlowEditingContext.CacheController(key); }

        public void UngroupEmbeddedFlow(Stage stage, DataflowController controller)
        { _embeddedFlowEditingContext.UngroupEmbeddedFlow(stage,controller); }

        public void ClearControllerDictionary()
        { _embeddedFlowEditingContext.ClearControllerDictionary(); }

        /// <summary>
        /// Resets the data flow controller from working copy.
        /// </summary>
        public void ResetDataflowControllerFromWorkingCopy()
        {
            // The working copy is the controller given to the constructor unless the embedded
            // context has replaced it.
            _embeddedFlowEditingContext.DataflowController = _embeddedFlowEditingContext.DataflowControllerWorkingCopy;
        }
       
        /// <summary>
        /// Undoes the wiring in reverse: the event helper is disposed and detached before being
        /// cleared, then the state and the other collaborators are released. The setters that
        /// forward to the embedded context run while it still exists, so it receives the nulls
        /// before it is disposed. Afterwards, members that read EventHelper, DataflowContextState
        /// or the controller can no longer be used.
        /// </summary>
        public override void Dispose()
        {
            if (EventHelper != null)
            {
                EventHelper.Dispose();
                EventHelper.EventMediator = null;
                EventHelper = null;
            }

            ApplicationContext = null;
            if (DataflowContextState != null)
            {
                DataflowContextState.Dispose();
            }
            DataflowContextState = null;
            DataflowConverter = null;
            DataflowValidationHelper.Dispose();
            DataflowValidationHelper = null;
            CommonEditorDialogFactory = null;
            DataflowExporter = null;
            ViewSerializer = null;
            DataflowObjectDeleteHelper = null;
            ToolboxFilterProvider = null;
            ConsistencyChecker = null;
            _embeddedFlowEditingContext.Dispose();
            _embeddedFlowEditingContext = null;
            UIContainer = null;
        }
    }
}
