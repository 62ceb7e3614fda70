/*
 * Connects a process flow held by a controller to the shared editing framework, exposing the
 * flow's dirty state, id, panes and validation to the shell, and running, exporting or serializing
 * the flow. The constructor takes a controller, a converter and a container factory, puts the
 * controller's canvas into the built container, creates the state object that tracks changes, and
 * subscribes to two application events through an event helper. The event mediator is assigned
 * after construction and is handed to both the helper and the state object. Run, Export and
 * ToFlowDefinition share one path: the converter fills a new definition from the flow, and
 * InsertViewData appends a serialized layout property before the definition is passed on.
 * Validation results flow back into each activity's painter and visual cue, and an
 * ActivityPainterChangedEvent is fired only for activities whose flags actually changed.
 */
using System;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.NodeViews;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Editing.Properties;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Dataflows.Runner;
using Elvizo.ESD.Common.Applications.Dataflows.Validation;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Common.Applications.Editing.Flows.Properties;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Dataflows.Options;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Conversion;
using Elvizo.ESD.ProcessFlows.Events;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Infragistics.Win.UltraWinDock;
using log4net;
using Spring.Context;
using Spring.Objects.Factory;
using IFlowManager = Elvizo.ESD.SAL.Services.IFlowManager;
using MessageBox = Elvizo.ESD.CM.MessageBox;
using ToolboxControlFilterEvent = Elvizo.ESD.Common.Applications.ProcessFlows.Events.ToolboxControlFilterEvent;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing
{
    public class ProcessFlowEditingContext : EditingContext, IApplicationContextAware
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProcessFlowEditingContext));
        /// <summary>
        /// Holds the subscriptions made in InitializeEventSubscriptions; it is created in the
        /// constructor and set to null in Dispose.
        /// </summary>
        private Elvizo.ESD.ApplicationShell.Events.Framework.EventHelper EventHelper;
        /// <summary>
        /// Backs Dirty, DirtyType and ContextState; it is built in the constructor from the
        /// controller and the UI container.
        /// </summary>
        private ProcessFlowEditingContextState ProcessFlowEditingContextState;
        /// <summary>
        /// Fetched by name from the Spring context the first time the context gains focus, then
        /// kept.
        /// </summary>
        private ActivityInfoMap ActivityInfoMap;

        /// <summary>
        /// Starts true, so a freshly built context counts as a new flow until NewFlow is set to
        /// false.
        /// </summary>
        private bool NewProcessFlow = true;
        private string Id = string.Empty;
        /// <summary>
        /// Sticky flag: once an event sets it, it stays true until the user accepts the refresh
        /// prompt in OnGainedFocus.
        /// </summary>
        private bool DataflowCriticalChanged;

        public IApplicationContext ApplicationContext { get; set; }
        /// <summary>
        /// The mediator is stored in EventHelper; the setter also copies it into the state object
        /// when that exists, so both use the same mediator.
        /// </summary>
        public override IEventMediator EventMediator
        {
            get
            {
                return EventHelper.EventMediator;
            }
            set
            {
                EventHelper.EventMediator = value;
                if (ProcessFlowEditingContextState != null)
                {
                    ProcessFlowEditingContextState.EventMediator = value;
                }
            }
        }
        public override IFlowController FlowController
        {
            get
            {
                return ProcessFlowController;
            }
        }
        public override IFlowManager FlowManager
        {
            get
            {
                // Read from the ServiceFacade singleton on each access rather than stored in this
                // context.
                return ServiceFacade.Instance.ProcessflowService;
            }
        }
        public ProcessFlowController ProcessFlowController { get; private set; }
        public ProcessFlowConverter ProcessFlowConverter { get; private set; }
        public override string FlowID
        {
            get
            {
                return Id;
            }
            set
            {
                // Setting the id also pushes it into UIContainer, so the container must exist when
                // this runs.
                Id = value;
                UIContainer.FlowID = Id;
            }
        }
        public override bool NewFlow
        {
            get
            {
                return NewProcessFlow;
            }
            set
            {
                // Setting false also clears Dirty, so a flow marked as existing starts out
                // unchanged; setting true leaves Dirty as it was.
                NewProcessFlow = value;
                UIContainer.New = NewProcessFlow;

                if (!NewProcessFlow)
                {
                    Dirty = false;
                }
            }
        }
        public override bool Dirty
        {
            get
            {
                return ProcessFlowEditingContextState.Dirty;
            }
            set
            {
                ProcessFlowEditingContextState.Dirty = value;
            }
        }
        public override ChangeTypes DirtyType
        {
            get
            {
                return ProcessFlowEditingContextState.DirtyType;
            }
            set
            {
                ProcessFlowEditingContextState.DirtyType = value;
            }
        }
        public override IFlowEditingContextState ContextState
        {
            get
            {
                return ProcessFlowEditingContextState;
            }
        }
        public ViewSerializer ViewSerializer { get; set; }
        public string FlowType
        {
            set
            {
                UIContainer.FlowType = value;
            }
        }
        public ProcessFlowValidator ProcessFlowValidationHelper { get; set; }

        public override DockablePaneBase AnalysisControlPane
        {
            set
            {
            }
        }

        public override DockablePaneBase InspectControlPane
        {
            // The pane is not stored here; it is forwarded to the controller only when one is
            // present.
            set
            {
                if (ProcessFlowController != null)
                {
                    ProcessFlowController.InspectControlPane = value;
                }
            }
        }

        public override DockablePaneBase ValidateControlPane
        {
            // The same validation pane goes to both the validation helper and the controller, each
            // only if it is set.
            set
            {
                if (ProcessFlowValidationHelper != null)
                {
                    ProcessFlowValidationHelper.ValidateControlPane = value;
                }
                if (ProcessFlowController != null)
                {
                    ProcessFlowController.ValidateControlPane = value;
                }
            }

        }

        public ProcessFlowEditingContext(ProcessFlowController controller, ProcessFlowConverter converter, ContainerControlFactory containerControlFactory)
        {
            ProcessFlowValidationHelper = null;
            ViewSerializer = null;
            UIContainer = null;
            ProcessFlowConverter = null;
            ApplicationContext = null;
            CommonEditorDialogFactory = null;
            Deleting = false;

            // All three arguments are required; the ArgumentNullException names the first null
            // one, checked in the order controller, converter, factory.
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }
            if (containerControlFactory == null)
            {
                throw new ArgumentNullException("containerControlFactory");
            }

            ProcessFlowController = controller;
            ProcessFlowConverter = converter;

            // The factory may return null; the canvas wiring is then skipped, and the state object
            // below is built with a null container.
            UIContainer = containerControlFactory.BuildContainerControl();
            if (UIContainer != null)
            {
                UIContainer.CanvasControl = ProcessFlowController.Canvas;
                IEditContextControl editContext = UIContainer.EditContextControl;
                // The edit control is told there is no embedded flow and is given no dataflow
                // nodes.
                editContext.HasEmbeddedFlow = false;
                editContext.DataflowNodes = null;
            }
            // Created after UIContainer is assigned, because the state receives the container.
            ProcessFlowEditingContextState = new ProcessFlowEditingContextState(controller, UIContainer);
            // After this EventHelper exists, so the EventMediator setter can be called once
            // construction is done; before it the setter would hit a null helper.
            InitializeEventSubscriptions();
        }

        private void InitializeEventSubscriptions()
        {
            IEventSubscription[] subscriptions =
            {
                new EventSubscription(typeof (ShowNodeViewEvent), OnShowNodeViewEvent),
                new EventSubscription(typeof (DataflowCriticalChangedEvent), OnDataflowCriticalChangedEvent)
            };
            EventHelper = new Elvizo.ESD.ApplicationShell.Events.Framework.EventHelper(subscriptions);
        }

        private void OnShowNodeViewEvent(IApplicationEvent applicationEvent)
        {
            ShowNodeViewEvent showNodeViewEvent = applicationEvent as ShowNodeViewEvent;
            if (showNodeViewEvent != null)
            {
                IViewable node = showNodeViewEvent.Node;
                // Requests for nodes outside this controller's flow structure, such as those of
                // other open flows, are ignored.
                if (node is IProcessFlowObject && ProcessFlowController.ProcessFlow.Structure.Contains(node as IProcessFlowObject))
                {
                    IOptionalView optionalView = node.View as IOptionalView;
                    // Because && binds tighter than ||, a view is shown when the node has a plain
                    // non-optional view, or an IOptionalView whose ShowView is true; a null view
                    // or ShowView false gives the information message.
                    if (node.View != null && optionalView == null || optionalView != null && optionalView.ShowView)
                    {
                        ShowView(node);
                    }
                    else
                    {
                        MessageBox.Show(Resources.NoActivityViewText, Resources.NoActivityViewCaption, MessageButtons.OK, MessageIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Also reached from ShowSelectNodeView, which does not check the view, so the same test is
        /// repeated here.
        /// </summary>
        private void ShowView(IViewable node)
        {
            IOptionalView optionalView = node.View as IOptionalView;
            if (node.View != null && optionalView == null || optionalView != null && optionalView.ShowView)
            {
                DataflowNodeViewer dataflowNodeViewer = null;
                try
                {
                    // If the context does not return a DataflowNodeViewer under this name, nothing
                    // is shown and no message appears.
                    dataflowNodeViewer = ApplicationContext.GetObject("NewDataflowNodeViewer") as DataflowNodeViewer;
                    if (dataflowNodeViewer != null)
                    {
                        dataflowNodeViewer.EventMediator = EventMediator;
                        DataflowNodeViewerControl dataflowNodeViewerControl = ApplicationContext.GetObject("NewDataflowNodeViewerControl") as DataflowNodeViewerControl;

                        // The viewer is read-only unless the controller's access mode allows
                        // Modify.
                        dataflowNodeViewer.IsReadOnly = !ProcessFlowController.AccessMode.Allows(FlowPermissions.Modify);
                        dataflowNodeViewer.Initialize(node, dataflowNodeViewerControl, CommonEditorDialogFactory, "ProcessFlow_");

                        // Only an OK result counts: the state is marked as a DataflowConfiguration
                        // change if the view changed, and the unconfigured painter flag is cleared
                        // either way.
                        if (dataflowNodeViewer.ShowDialog(UIContainer as Control) == DialogResult.OK)
                        {
                            if (dataflowNodeViewer.ViewChanged)
                            {
                                ProcessFlowEditingContextState.SetState(ChangeTypes.DataflowConfiguration);
                            }
                            UpdatePainter(node);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.ErrorFormat("Exception showing view: {0}", e);
                    MessageBox.ShowError(Resources.ErrorShowingView, e);
                }
                finally
                {
                    if (dataflowNodeViewer != null)
                    {
                        dataflowNodeViewer.Dispose();
                    }
                }
            }
            else
            {
                MessageBox.Show(Resources.NoActivityViewText, Resources.NoActivityViewCaption, MessageButtons.OK, MessageIcon.Information);
            }
        }
        private void OnDataflowCriticalChangedEvent(IApplicationEvent applicationEvent)
        {
            DataflowCriticalChangedEvent dataflowCriticalChangedEvent = applicationEvent as DataflowCriticalChangedEvent;
            if (dataflowCriticalChangedEvent != null)
            {
                // The flag is OR-ed, so a later event for an unrelated flow does not clear it; it
                // is set only when the event's FlowID is an activity of this process flow.
                DataflowCriticalChanged = DataflowCriticalChanged || ProcessFlowController.ProcessFlow.ContainsActivity(dataflowCriticalChangedEvent.FlowID);
            }
        }

        public override bool Validate(bool showVerifyOkDialog)
        {
            // Same as the two-argument form with a null path.
            return Validate(showVerifyOkDialog, null);
        }

        public override bool Validate(bool showVerifyOkDialog, string path)
        {
            // Returns false without touching any painter when there is no flow or no validation
            // helper.
            bool isValid = false;
            ProcessFlow processflow = ProcessFlowController.ProcessFlow;
            if (processflow != null && ProcessFlowValidationHelper != null)
            {
                isValid = ProcessFlowValidationHelper.Validate(this, processflow, showVerifyOkDialog, path);
                // Results are read from the helper's viewer and kept on the controller so that
                // OnGainedFocus can hand them back to the helper later.
                FlowValidationResults validationResults = ProcessFlowValidationHelper.ValidationResultsViewer.Results;
                ProcessFlowController.ValidateResults = validationResults;
                UpdatePainter(processflow, validationResults);
            }
            return isValid;
        }

        public override RunResults Run()
        {
            RunResults runResults = new RunResults();
            // IsProcessFlow is set even when nothing runs; without a controller or flow, Success
            // and ExecutionID stay as the new RunResults holds them.
            runResults.IsProcessFlow = true;
            // FlowController returns ProcessFlowController, so this cast fails only when the
            // controller is null.
            ProcessFlowController processFlowController = FlowController as ProcessFlowController;
            if (processFlowController != null)
            {
                ProcessFlow processFlow = processFlowController.ProcessFlow;
                if (processFlow != null)
                {
                    ProcessFlowDefinition processFlowDefinition = new ProcessFlowDefinition();
                    ProcessFlowConverter.ConvertToDefinition(processFlow, processFlowDefinition);
                    InsertViewData(processFlowDefinition);
                    // The runner receives the definition with view data appended and the process
                    // flow service; its Run result becomes Success.
                    ProcessFlowRunner processFlowRunner = new ProcessFlowRunner(processFlowDefinition, ServiceFacade.Instance.ProcessflowService);
                    runResults.Success = processFlowRunner.Run();
                    runResults.ExecutionID = processFlowRunner.ExecutionID;
                }
            }
            return runResults;
        }

        public void InsertViewData(ProcessFlowDefinition processFlowDefinition)
        {
            InsertViewData(processFlowDefinition, ProcessFlowController, ViewSerializer);
        }

        /// <summary>
        /// Appends one property named ViewData holding the serialized layout, or SerializeEmpty
        /// output when no controller is given; with a null serializer the definition is left as is.
        /// Existing properties keep their order and the new one goes last: two properties become an
        /// array of three with ViewData at index 2. Existing ViewData entries are not looked for,
        /// so each call adds another one.
        /// </summary>
        public static void InsertViewData(ProcessFlowDefinition processFlowDefinition, ProcessFlowController controller, ViewSerializer serializer)
        {
            if (serializer != null)
            {
                DefinitionProperty viewDataProperty = new DefinitionProperty();
                viewDataProperty.Name = "ViewData";
                viewDataProperty.Value = controller == null ? serializer.SerializeEmpty() : serializer.Serialize(controller);
                // A null property array is treated as empty so the copy loop below works.
                if (processFlowDefinition.Properties == null)
                {
                    processFlowDefinition.Properties = new DefinitionProperty[0];
                }
                DefinitionProperty[] definitionProperties = new DefinitionProperty[processFlowDefinition.Properties.Length + 1];
                for (int i = 0; i < processFlowDefinition.Properties.Length; i++)
                {
                    definitionProperties[i] = processFlowDefinition.Properties[i];
                }
                definitionProperties[processFlowDefinition.Properties.Length] = viewDataProperty;
                processFlowDefinition.Properties = definitionProperties;
            }
        }

        public override void OnGainedFocus()
        {
            // Fetched once and reused on later focus changes.
            if (ActivityInfoMap == null)
            {
                ActivityInfoMap = ApplicationContext.GetObject("ActivityInfoMap") as ActivityInfoMap;
            }
            // Fires a toolbox filter event each time the context gains focus.
            EventHelper.FireEvent(new ToolboxControlFilterEvent());

            // The prompt appears only when a critical change was seen; answering No leaves the
            // flag set, so the prompt returns on the next focus.
            if (DataflowCriticalChanged && MessageBox.Show(Resources.FlowChangedText, Resources.FlowChangedCaption, MessageButtons.YesNo, MessageIcon.Question) == MessageResult.Yes)
            {
                EventHelper.FireEvent(new RefreshEvent());
                DataflowCriticalChanged = false;
            }

            // The controller refreshes first, then the helper is given the validation results
            // stored by the last Validate.
            if (ProcessFlowController != null)
            {
                ProcessFlowController.OnGainedFocus();
                ProcessFlowValidationHelper.OnGainedFocus(ProcessFlowController.ValidateResults);
            }
        }

        public override IFlowProperties GetFlowProperties()
        {
            // The metadata is cast with as, so metadata of another type is passed on as null.
            return new ProcessFlowProperties(ProcessFlowController.ProcessFlow.Metadata as ProcessFlowMetadata);
        }

        public override void EditNotifications()
        {
            // The view's Dirty value after construction decides whether the state is marked as a
            // DataflowConfiguration change.
            if ((new NotificationsView(ProcessFlowController.ProcessFlow, CommonEditorDialogFactory)).Dirty)
            {
                ProcessFlowEditingContextState.SetState(ChangeTypes.DataflowConfiguration);
            }
        }

        public override void EditWebServiceOptions()
        {

        }

        public override void Export()
        {
            string id = ProcessFlowController.Flow.Metadata.ID;
            // A flow whose metadata id is null or empty is not exported; only a warning is shown.
            if (id == null || string.Empty.Equals(id))
            {
                MessageBox.Show(Resources.ExportWarning);
                return;
            }

            ProcessFlowExporter exporter = new ProcessFlowExporter();
            exporter.EventMediator = EventMediator;
            exporter.CommonEditorDialog = CommonEditorDialogFactory;
            ProcessFlowDefinition processFlowDefinition = new ProcessFlowDefinition();
            // Same conversion and view data path as Run, after which the definition goes to the
            // exporter.
            ProcessFlowConverter.ConvertToDefinition(ProcessFlowController.ProcessFlow, processFlowDefinition);
            InsertViewData(processFlowDefinition);
            exporter.Export(processFlowDefinition);
        }

        public override IFlowDefinition ToFlowDefinition()
        {
            // Same conversion path as Run and Export, returning the definition without running or
            // exporting it.
            ProcessFlowDefinition processFlowDefinition = new ProcessFlowDefinition();
            ProcessFlowConverter.ConvertToDefinition(ProcessFlowController.ProcessFlow, processFlowDefinition);
            InsertViewData(processFlowDefinition);
            return processFlowDefinition;
        }

        /// <summary>
        /// Single-node update used after the node viewer closes with OK: it clears the unconfigured
        /// flags only when the activity has an IStatusPainter, a visual cue and StageUnConfig set.
        /// Error flags are left alone, and an event is fired only when that clearing happened.
        /// </summary>
        private void UpdatePainter(IViewable node)
        {
            Activity activity = node as Activity;
            if (activity != null)
            {
                bool fireEvent = false;
                IStatusPainter statusPainter = activity.ActivityPainter as IStatusPainter;
                if (statusPainter != null)
                {
                    ActivityVisualCue visualCue = activity.VisualCue;
                    if (visualCue != null && statusPainter.StageUnConfig)
                    {
                        statusPainter.StageUnConfig = false;
                        visualCue.ActivityUnConfig = false;
                        fireEvent = true;
                    }
                }
                if (fireEvent)
                {
                    EventMediator.FireEvent(new ActivityPainterChangedEvent(activity));
                }
            }
        }

        /// <summary>
        /// Whole-flow update after validation. For each activity the cue's ActivityUnConfig is
        /// cleared, the painter's StageUnConfig is cleared, and StageError is synced with HasError
        /// for the activity name. For example, an activity named Load with an error in the results
        /// and StageError false gets StageError and ActivityError set and fires an event;
        /// validating again with the same results fires nothing.
        /// </summary>
        private void UpdatePainter(ProcessFlow processflow, FlowValidationResults validationResults)
        {
            foreach (IProcessFlowObject processFlowObject in processflow.Structure.Objects)
            {
                Activity activity = processFlowObject as Activity;
                if (activity != null)
                {
                    bool fireEvent = false;

                    ActivityVisualCue visualCue = activity.VisualCue;
                    if (visualCue != null)
                    {
                        // Cleared even when no event is fired and even when the activity has no
                        // status painter.
                        visualCue.ActivityUnConfig = false;
                    }

                    IStatusPainter statusPainter = activity.ActivityPainter as IStatusPainter;
                    if (statusPainter != null)
                    {
                        if (statusPainter.StageUnConfig)
                        {
                            statusPainter.StageUnConfig = false;
                            fireEvent = true;
                        }

                        bool hasError = HasError(validationResults, activity.Name);
                        if (hasError != statusPainter.StageError)
                        {
                            statusPainter.StageError = hasError;
                            if (visualCue != null)
                            {
                                visualCue.ActivityError = hasError;
                            }
                            fireEvent = true;
                        }
                    }
                    if (fireEvent)
                    {
                        EventMediator.FireEvent(new ActivityPainterChangedEvent(activity));
                    }
                }
            }
        }

        public override void UpdateVisualCue(FlowValidationResults validationResults)
        {
            ProcessFlow processflow = ProcessFlowController.ProcessFlow;
            UpdatePainter(processflow, validationResults);
        }

        /// <summary>
        /// Matches an error whose Label equals the item name, using string.Equals, which is
        /// case-sensitive. Null or successful results mean no error, so a passing validation clears
        /// every error flag in UpdatePainter.
        /// </summary>
        private bool HasError(FlowValidationResults validationResults, string itemName)
        {
            bool hasError = false;
            if (validationResults != null && !validationResults.Success)
            {
                foreach (ValidationError validationError in validationResults.ValidationErrors)
                {
                    if (validationError.Label.Equals(itemName))
                    {
                        hasError = true;
                        break;
                    }
                }
            }
            return hasError;
        }

        public override void SelectNode(string label)
        {
            // Selection by label is handled by the controller.
            ProcessFlowController.SelectNode(label);
        }

        public override void ShowSelectNodeView(string label)
        {
            // If no node has this label, or the node is not IViewable, nothing happens.
            IViewable node = ProcessFlowController.FindNodeByName(label) as IViewable;
            if (node != null)
            {
                ShowView(node);
            }
        }

        /// <summary>
        /// The helper is disposed before its mediator is cleared; the state object and controller
        /// are disposed here, and every reference is then set to null.
        /// </summary>
        public override void Dispose()
        {
            EventHelper.Dispose();
            EventHelper.EventMediator = null;
            EventHelper = null;

            ApplicationContext = null;
            if (ProcessFlowEditingContextState != null)
            {
                ProcessFlowEditingContextState.Dispose();
            }
            ProcessFlowEditingContextState = null;
            if (ProcessFlowController != null)
            {
                ProcessFlowController.Dispose();
            }
            ProcessFlowController = null;
            ProcessFlowConverter = null;
            ProcessFlowValidationHelper = null;
            CommonEditorDialogFactory = null;
            ViewSerializer = null;
        }
    }
}
