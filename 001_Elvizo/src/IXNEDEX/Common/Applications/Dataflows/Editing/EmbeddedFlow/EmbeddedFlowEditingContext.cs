using System;
using System.Collections.Generic;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Toolbox;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Naming;
using Spring.Context;
using Spring.Objects.Factory;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow
{
    /// <summary>
    /// Context for extracting commands bound in the spring.config for embedded flow editing. 
    /// </summary>
    /// <remarks>Modeled after the EditingContext class but focused on flow embedding for a given flow.</remarks>
    public class EmbeddedFlowEditingContext
    {

        #region Private Constants

        private const string PathSeparator = @"\";

        #endregion

        #region Private Variables

        private string _id = string.Empty;
        private EventHelper _eventHelper;
        private DataflowController _dataflowController;
        private readonly Dictionary<string, DataflowController> _controllerDictionary; 
        
        private EmbeddedFlowBuilder _embeddedFlowBuilder;
        private NamingManager _namingManager;

        #endregion

        #region Public Properties

        /// <summary>
        /// Data store to hold various states of the current dataflow. 
        /// </summary>
        public DataflowEditingContextState DataflowContextState { get; set; }
        
        /// <summary>
        /// Container for providing author controls. 
        /// </summary>
        public IFlowUIContainer UiContainer {
            get; set;
        }

        /// <summary>
        /// Author control hosted by the UI container.
        /// </summary>
        public IEditContextControl EditContextControl {
            get {
                return UiContainer.EditContextControl;
            }
        }

        /// <summary>
        /// Helper for retrieving canvas data from the canvas control and de-/serializing them.
        /// </summary>
        public ViewSerializer ViewSerializer { get; set; }

        /// <summary>
        /// Toolbox filter.
        /// </summary>
        public ToolboxFilterProvider ToolboxFilterProvider { get; set; }

        /// <summary>
        /// This Context's spring configuration file.
        /// </summary>
        public IApplicationContext ApplicationContext { get; set; }

        /// <summary>
        /// Manages the naming within the current dataflow. 
        /// </summary>
        public NamingManager NamingManager
        {
            // The setter reseeds the naming manager from the whole current flow tree.
            // DataflowController must therefore be usable before this property is assigned.
            get {
                return _namingManager;
            }
            set {
                // Assigning null is allowed. In that case InitializeExistingNames skips the
                // seeding.
                _namingManager = value;
                InitializeExistingNames();
            }
        }

        /// <summary>
        /// Identification of the dataflow.
        /// </summary>
        public string FlowID
        {
            // Setting a new non-empty ID that differs from the old one re-keys the cached
            // controller and rebuilds the breadcrumb. The first assignment, from an empty ID, only
            // records the value. Assigning the same ID again does nothing beyond pushing it to the
            // UI container.
            get
            {
                return _id;
            }
            set
            {
                var oldId = _id;
                _id = value;
                // UiContainer must already be set here. The constructor leaves it null when given
                // a null container, and this line would then throw.
                UiContainer.FlowID = value;
                if (!string.IsNullOrEmpty(oldId) && oldId != _id)
                {
                    ChangeControllerKey(oldId, _id);
                    RefreshNavigation();   // Update the navigation bar
                }
            }
        }

        public DataflowController DataflowController {
            // A cached controller keyed by the current FlowID takes precedence over the one
            // assigned through the setter. So reading this property right after setting it can
            // return a different instance.
            get {
                // If there is cached child controller for the selected flow, return it
                return GetCacheController(FlowID) ?? _dataflowController;
            }
            set {
                _dataflowController = value;
            }
        }

        /// <summary>
        /// Handle to the copy of the controller. Used for controller management.
        /// </summary>
        public DataflowController DataflowControllerWorkingCopy {
            get; set;
        }

        /// <summary>
        /// Event mediator.
        /// </summary>
        public IEventMediator EventMediator {
            get {
                return _eventHelper.EventMediator;
            }
            set {
                _eventHelper.EventMediator = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uiContainer">Editing host with the authoring controls.</param>
        public EmbeddedFlowEditingContext(IFlowUIContainer uiContainer) {
            // The dictionary is keyed by flow ID, which is also the stage name of the embedded
            // flow. Names are kept unique through the naming manager, so one stage name maps to at
            // most one controller.
            _controllerDictionary = new Dictionary<string, DataflowController>();
            if (uiContainer != null) {
                UiContainer = uiContainer;
                UiContainer.EditContextControl.NavigationBarSelectedLocationChanged += OnNavigationBarSelectedLocationChanged;
            }
            // Event subscriptions are made even without a UI container. EventMediator still has to
            // be assigned before any of these handlers can fire.
            InitializeEventSubscriptions();
        }

        /// <summary>
        /// Subscribe to all event.
        /// </summary>
        private void InitializeEventSubscriptions() {
            IEventSubscription[] subscriptions = {
                                             new EventSubscription(typeof(NewEmbeddedFlowEvent),
                                               OnNewEmbeddedFlowEvent),
                                             new EventSubscription(typeof(RemoveEmbeddedFlowEvent),
                                               OnRemoveEmbeddedFlowEvent),
                                             new EventSubscription(typeof(BuiltInRenamedEvent),
                                               OnBuiltInRenamedEvent),
                                             new EventSubscription(typeof(EmbeddedFlowRenameEvent),
                                               OnEmbeddedFlowRenameEvent),
                                             new EventSubscription(typeof(PasteEmbeddedFlowEvent),
                                               OnPasteEmbeddedFlowEvent),
                                             new EventSubscription(typeof(NewReusableStageEvent),
                                               OnNewReusableStageEvent),
                                             new EventSubscription(typeof(EmbeddedFlowBuiltInDropEvent),
                                               OnEmbeddedFlowBuiltInDropEvent),
                                             new EventSubscription(typeof(EmbeddedFlowBuiltInRemovedEvent),
                                               OnEmbeddedFlowBuiltInRemovedEvent)
                                         };
            _eventHelper = new EventHelper(subscriptions);
        }

        /// <summary>
        /// Initialize the navigation bar to root level.
        /// </summary>
        public void InitializeNavigationBar() {
            // Uses the controller cached for the current FlowID when one exists, so the breadcrumb
            // reflects the flow currently being edited rather than the root.
            var currentController = GetCacheController(FlowID) ?? DataflowController;
            EditContextControl.HasEmbeddedFlow = currentController.Dataflow.HasEmbeddedFlow();
            EditContextControl.DataflowNodes = currentController.Dataflow.Structure.Nodes;
        }

        /// <summary>
        /// Set the navigation bar selection.
        /// </summary>
        /// <param name="name">Selected node.</param>
        public void SetNavigationBarSelection(string name) {
            // Builds a backslash-separated breadcrumb path. For example, with "Outer" selected
            // under "Root" and name "Inner", the path is "Root\Outer\Inner". When nothing is
            // selected, the bare name is used.
            string path = name;
            if (!string.IsNullOrEmpty(EditContextControl.SelectedFlow)) {
                string selectedPath = EditContextControl.SelectedBreadCrumbNode != null
                                          ? GetSelectedBreadCrumbPath(EditContextControl.SelectedBreadCrumbNode)
                                          : EditContextControl.SelectedFlow;
                if (!string.IsNullOrEmpty(selectedPath)) {
                    path = selectedPath + PathSeparator + path;
                }
            }
            EditContextControl.SetNavigationBarSelection(path);
        }

        public void SetNavigationPath(string path) {
            EditContextControl.SetNavigationBarSelection(path);
        }

        /// <summary>
        /// Walks up to the root, joining node texts with the separator. A parent whose path is
        /// empty adds no leading separator.
        /// </summary>
        private string GetSelectedBreadCrumbPath(BreadCrumbNode node) {
            string path = node.Text;
            if (node.Parent != null) {
                string parentPath = GetSelectedBreadCrumbPath(node.Parent);
                if (!string.IsNullOrEmpty(parentPath)) {
                    path = parentPath + PathSeparator + path;
                }
            }
            return path;
        }

        /// <summary>
        /// Refresh the navigation bar.
        /// </summary>
        private void RefreshNavigation() {
            InitializeNavigationBar();
            EditContextControl.ResetLocations();
        }

        /// <summary>
        /// Enter the current controller into the controller dictionary.
        /// </summary>
        /// <param name="key">The controller's identification.</param>
        public void CacheController(string key) {
            CacheController(key, _dataflowController);
        }

        /// <summary>
        /// Enter the current controller into the controller dictionary.
        /// </summary>
        /// <param name="key">The controller's identification.</param>
        /// <param name="controller">The controller to cache.</param>
        public void CacheController(string key, DataflowController controller) {
            // The first controller registered for a key wins. Later calls with the same key are
            // ignored rather than replacing it, so any re-keying has to remove the old entry
            // first.
            if (!_controllerDictionary.ContainsKey(key)) {
                _controllerDictionary.Add(key, controller);
            }
        }

        public DataflowController GetCacheController(string key) {
            DataflowController controller = null;
            if (_controllerDictionary.ContainsKey(key)) {
                controller = _controllerDictionary[key];
            }
            return controller;
        }

        public DataflowController GetSelectedFlowController() {
            DataflowController controller = null;
            var selectedFlow = EditContextControl.SelectedFlow;
            if (selectedFlow != null ) {
                controller = GetCacheController(selectedFlow);
            }
            return controller;
        }

        /// <summary>
        /// Returns null when no ancestor flow holding a stage with this name is found or cached.
        /// Callers either null-check the result or fall back to DataflowController.
        /// </summary>
        private DataflowController GetParentFlowController(string name, Dataflow parentFlow) {
            DataflowController controller = null;
            string flowId = GetParentFlowId(name, parentFlow);
            if (!string.IsNullOrEmpty(flowId))
            {
                controller = GetCacheController(flowId);
            }
            return controller;
        }

        /// <summary>
        /// Depth-first search that returns the ID of the flow directly containing the named stage.
        /// A flow's own stages are checked before its children are descended into, and the first
        /// match ends the search.
        /// </summary>
        private string GetParentFlowId(string name, Dataflow dataflow) {
            var flowId = string.Empty;
            if (dataflow == null)
            {
                return flowId;
            }

            foreach (var node in dataflow.Structure.Nodes) {
                var stage = node as Stage;
                if (stage != null)
                {
                    if (stage.Name == name)
                    {
                        flowId = dataflow.Metadata.ID;
                        break;
                    }
                    if (stage.ChildDataflow != null)
                    {
                        flowId = GetParentFlowId(name, stage.ChildDataflow);
                        if (!string.IsNullOrEmpty(flowId))
                        {
                            break;
                        }
                    }
                }
            }
            return flowId;
        }

        /// <summary>
        /// Change the key of the cached controller.
        /// </summary>
        /// <param name="key">The cached controller key.</param>
        /// <param name="newKey">The new key.</param>
        private void ChangeControllerKey(string key, string newKey) {
            // Removing before re-adding matters, because CacheController never overwrites an
            // existing key. If newKey is already cached, the moved controller is dropped.
            var controller = GetCacheController(key);
            if (controller != null) {
                _controllerDictionary.Remove(key);
            }
            if (controller != null) {
                CacheController(newKey, controller);
            }
        }

        /// <summary>
        /// Switch the canvas/model to next location when the user clicks on a new location on the breadcrumb.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments, ignored.</param>
        public void OnNavigationBarSelectedLocationChanged(object sender, EventArgs e) {
            // A cached flow is switched to directly. An uncached one is looked up as a stage in
            // the parent flow and then in the current flow, and opened by firing
            // OpenEmbeddedFlowEvent.
            var selectedFlow = EditContextControl.SelectedFlow;
            var controller = GetCacheController(selectedFlow);
            if (controller != null) {
                DataflowController = controller;
                // The shared editing state has to point at the same controller as this context, or
                // commands would act on the previous level.
                DataflowContextState.DataflowController = controller;
                EditContextControl.CanvasControl = controller.Canvas;
                // Caches the controller that the setter just stored under the selected name as
                // well. This is a no-op when the key is already present.
                CacheController(selectedFlow);
                EventMediator.FireEvent(new UpdateEmbeddedTreeEvent {Controller = controller, Name = selectedFlow});
            }
            else {
                Stage stage = null;
                var parentFlow = DataflowController.Parentflow;
                var parentFlowId = string.Empty;
                if (parentFlow != null)
                {
                    parentFlowId = parentFlow.Metadata.ID;
                    stage = parentFlow.Structure.FindStageByName(selectedFlow);
                    if (stage == null)
                    {
                        // When the stage is not in the parent flow, it is looked for one level
                        // down, in the flow currently being edited.
                        parentFlow = DataflowController.Dataflow;
                        stage = parentFlow.Structure.FindStageByName(selectedFlow);
                    }
                }
                else
                {
                    parentFlow = DataflowController.Dataflow;
                    if (parentFlow != null)
                    {
                        parentFlowId = parentFlow.Metadata.ID;
                        // The root flow may carry no metadata ID, in which case the container's
                        // flow ID identifies it instead.
                        if (string.IsNullOrEmpty(parentFlowId))
                        {
                            parentFlowId = UiContainer.FlowID;
                        }
                        stage = parentFlow.Structure.FindStageByName(selectedFlow);
                    }
                }
                if (stage != null)
                {
                    EventMediator.FireEvent(new OpenEmbeddedFlowEvent(stage,
                        parentFlowId, DataflowController.Canvas.ID));
                }
            }
            // The toolbox is refreshed on every navigation, including when no stage was found,
            // because the allowed tools depend on the type of the flow now shown.
            UpdateToolbox();
        }

        /// <summary>
        /// Handle new embedded flow event.
        /// Create a new controller for a stage object when the user drops it onto breadcrumb.
        /// Update the navigation bar and fire a new tree node event.
        /// </summary>
        /// <param name="applicationEvent">Event containing the model and view.</param>
        private void OnNewEmbeddedFlowEvent(IApplicationEvent applicationEvent) {
            var embeddedFlowEvent = applicationEvent as NewEmbeddedFlowEvent;
            if (embeddedFlowEvent != null)
            {
                // The event is handled only by the context whose selected flow and canvas match
                // the event. This keeps other open editors from converting the same drop.
                var controller = GetSelectedFlowController() ?? DataflowController;
                var selectedFlow = controller.FlowID;
                if (EditContextControl.SelectedFlow != null)
                {
                    selectedFlow = EditContextControl.SelectedFlow;
                }
                if (embeddedFlowEvent.FlowId == selectedFlow
                    && embeddedFlowEvent.CanvasId == controller.Canvas.ID)
                {
                    // The converter is resolved from the Spring context on each event, and a
                    // missing or mistyped definition silently skips the conversion.
                    var createConverter = ApplicationContext.GetObject("EmbeddedFlowCreateConverter") as EmbeddedFlowCreateConverter;
                    if (createConverter != null)
                    {
                        var stage = createConverter.Convert(this, embeddedFlowEvent);
                        //Update the parent Stack
                        EventMediator.FireEvent(new EmbeddedFlowConvertedEvent(controller.Canvas.ID));
                        // The null-conditional operator allows the converter to return no stage.
                        // The event is then fired with a null name.
                        EventMediator.FireEvent(new EmbeddedFlowCreatedEvent{Name = stage?.Name});
                    }
                }
            }
        }

        /// <summary>
        /// User right clicked on breadcrumb node and deleted an embedded flow.
        /// Remove the embedded child flow if the breadcrumb node matches the removed flow.
        /// </summary>
        /// <param name="applicationevent">Event containing the node to be removed.</param>
        private void OnRemoveEmbeddedFlowEvent(IApplicationEvent applicationevent) {
            var removeEmbeddedFlowEvent = applicationevent as RemoveEmbeddedFlowEvent;
            if (removeEmbeddedFlowEvent != null)
            {
                var dataflowNode = removeEmbeddedFlowEvent.DataflowNode;
                if (dataflowNode != null)
                {
                    var stage = dataflowNode as Stage;
                    if (stage == null)
                    {
                        return;
                    }
                    // Compares against the root controller's canvas, not the selected one, so only
                    // the editor that owns this canvas removes the flow.
                    if (_dataflowController.Canvas.ID != removeEmbeddedFlowEvent.CanvasId)
                    {
                        return;
                    }
                    // The removal is skipped while the selected flow still holds a stage of this
                    // name. This covers, for example, the same delete event arriving before the
                    // stage has actually left the model.
                    if (ContainStage(stage))
                    {
                        return;
                    }
                    // The names are released before the controller is disposed, so the stage name
                    // and its children's names can be reused right away.
                    RemoveStageLabel(stage);
                    var name = stage.Name;
                    var controller = GetCacheController(name);
                    if (controller != null)
                    {
                        _controllerDictionary.Remove(name);
                        controller.Dispose();
                    }
                    RefreshNavigation();
                    EditContextControl.SelectedFlow = null;
                }
            }
        }

        private void RemoveStageLabel(Stage stage)
        {
            if (NamingManager != null)
            {
                NamingManager.RemoveExistingName(stage.Name);
            }
            // Only names one level down are released here. Deeper nested flows keep their names
            // registered, and ChildDataflow must not be null.
            foreach (var node in stage.ChildDataflow.Structure.Nodes)
            {
                var abstractDataflowNode = node as AbstractDataflowNode;
                if (abstractDataflowNode != null)
                {
                    if (NamingManager != null)
                    {
                        NamingManager.RemoveExistingName(abstractDataflowNode.Name);
                    }
                }
            }
        }

        private bool ContainStage(Stage stage)
        {
            var contain = false;
            var controller = GetSelectedFlowController();
            if (controller != null)
            {
                var dataflow = controller.Dataflow;
                if (dataflow != null && dataflow.Structure.FindStageByName(stage.Name) != null)
                {
                    contain = true;
                }
            }
            return contain;
        }

        /// <summary>
        /// Handler for built in renaming.
        /// </summary>
        private void OnBuiltInRenamedEvent(IApplicationEvent applicationevent) {
            var builtInRenamedEvent = applicationevent as BuiltInRenamedEvent;
            if (builtInRenamedEvent == null)
            {
                return;
            }
            var oldName = builtInRenamedEvent.OldName;
            var newName = builtInRenamedEvent.NewName;

            // The embedded flow's cached controller must exist and own the event's canvas.
            // Otherwise the rename belongs to another editor or to an unopened flow.
            var controller = GetCacheController(builtInRenamedEvent.EmbeddedFlowName);
            if (controller == null || controller.Canvas.ID != builtInRenamedEvent.CanvasId)
            {
                return;
            }

            // The root controller is used when the ancestor is not cached under an ID, as for a
            // new flow, whose ID is still empty.
            var parentFlowController = GetParentFlowController(builtInRenamedEvent.EmbeddedFlowName, controller.Parentflow)
                                       ?? DataflowController;
            // get the embedded flow stage in the parent flow
            var stage = parentFlowController.Dataflow.Structure.FindStageByName(controller.FlowID);
            if (stage == null)
            {
                return;
            }

            // A port is a built-in of the child flow, so it appears either as an input or as an
            // output of the parent stage. Outputs are searched only when no input matched.
            if (!RenamePort(stage.InputPorts, oldName, newName))
            {
                RenamePort(stage.OutputPorts, oldName, newName);
            }

            var canvasNode
                = parentFlowController.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
            if (canvasNode == null)
            {
                return;
            }
            if (!RenameCanvasPort(canvasNode.InputCanvasPorts, oldName, newName))
            {
                RenameCanvasPort(canvasNode.OutputCanvasPorts, oldName, newName);
            }
        }

        /// <summary>
        /// Matches on either name or label, and both are updated when both equal oldName. Only the
        /// first matching port changes.
        /// </summary>
        private bool RenamePort(IEnumerable<IDataflowPort> ports, string oldName, string newName)
        {
            bool found = false;
            foreach (var port in ports)
            {
                if (port.Name == oldName)
                {
                    port.Name = newName;
                    found = true;
                }
                if (port.Label == oldName)
                {
                    port.Label = newName;
                    found = true;
                }
                if (found)
                {
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Only concrete CanvasPort instances can be renamed. Other ICanvasPort implementations are
        /// skipped, and the first name match ends the search.
        /// </summary>
        private bool RenameCanvasPort(IEnumerable<ICanvasPort> canvasPorts, string oldName, String newName)
        {
            bool renamed = false;

            foreach (var canvasPort in canvasPorts)
            {
                var port = canvasPort as CanvasPort;
                if (port != null)
                {
                    if (port.Name == oldName)
                    {
                        port.Name = newName;
                        renamed = true;
                    }
                    if (renamed)
                    {
                        break;
                    }
                }
            }

            return renamed;
        }

        /// <summary>
        /// Rename a stage label they share to collection.
        /// </summary>
        /// <param name="oldName">Name to be removed.</param>
        /// <param name="newName">Name to be added.</param>
        private void RenameStagelabel(string oldName, string newName) {
            if (_namingManager != null) {
                _namingManager.RemoveExistingName(oldName);
                _namingManager.AddExistingName(newName);
            }
        }

        /// <summary>
        /// The name of embedded flow has changed, update the breadcrumb naigation name also.
        /// </summary>
        private void OnEmbeddedFlowRenameEvent(IApplicationEvent applicationevent) {
            var embeddedFlowRenameEvent = applicationevent as EmbeddedFlowRenameEvent;
            if (embeddedFlowRenameEvent == null)
            {
                return;
            }
            var controller = GetSelectedFlowController() ?? DataflowController;
            if (controller == null || controller.Canvas.ID != embeddedFlowRenameEvent.CanvasId)
            {
                return;
            }
            // Avoid name duplication.
            if (_namingManager.IsNameExisting(embeddedFlowRenameEvent.NewName))
            {
                embeddedFlowRenameEvent.Cancel = true;
                return;
            }
            // The controller's own naming and this context's naming manager both have to be
            // updated, or a later duplicate check would consult stale names.
            controller.RenameStagelabel(embeddedFlowRenameEvent.OldName, embeddedFlowRenameEvent.NewName);
            RenameStagelabel(embeddedFlowRenameEvent.OldName, embeddedFlowRenameEvent.NewName);
            embeddedFlowRenameEvent.Stage.Name = embeddedFlowRenameEvent.NewName;
            var dataflow = embeddedFlowRenameEvent.Stage.ChildDataflow;
            if (dataflow != null) {
                // The child flow's ID is kept equal to the stage name, because the cache and
                // breadcrumb look flows up by that name.
                dataflow.Metadata.ID = embeddedFlowRenameEvent.NewName;
            }
            // Re-keying has to follow the ID change so that GetCacheController(NewName) finds the
            // already-open controller.
            ChangeControllerKey(embeddedFlowRenameEvent.OldName, embeddedFlowRenameEvent.NewName);
            RefreshNavigation();
        }

        /// <summary>
        /// With a breadcrumb selection, navigation is replayed, which also refreshes the toolbox.
        /// Otherwise only the toolbox is refreshed.
        /// </summary>
        public void OnGainedFocus() {
            if (EditContextControl.HasEmbeddedFlow) {
                if (EditContextControl.SelectedFlow != null) {
                    // Update toolbox in the call.
                    OnNavigationBarSelectedLocationChanged(this, null);
                }
                else {
                    UpdateToolbox();
                }
            }
            else {
                UpdateToolbox();
            }
        }

        private void UpdateToolbox() {
            // The toolbox is filtered by the type of the flow being edited. Metadata that is not
            // DataflowMetadata leaves the toolbox unchanged.
            var metadata = (GetSelectedFlowController() ?? DataflowController).Dataflow.Metadata as DataflowMetadata;
            if (metadata != null) {
                var type = metadata.DataflowType;
                if (ToolboxFilterProvider != null) {
                    var filter = ToolboxFilterProvider.GetFilter(type);
                    // ToolboxFilterProvider is optional. The control-level filter event is fired
                    // even without it.
                    EventMediator.FireEvent(new ToolboxFilterEvent(filter));
                }
                EventMediator.FireEvent(new ToolboxControlFilterEvent(type));
            }
        }

        /// <summary>
        /// Handler for embedded flow paste events.
        /// Update embedded flow name in case the name already exist.
        /// </summary>
        /// <param name="applicationevent">Event with the pasted stages.</param>
        private void OnPasteEmbeddedFlowEvent(IApplicationEvent applicationevent) {
            var pasteEmbeddedFlowEvent = applicationevent as PasteEmbeddedFlowEvent;
            if (pasteEmbeddedFlowEvent == null)
            {
                return;
            }
            var controller = GetSelectedFlowController() ?? DataflowController;
            if (controller == null || controller.Canvas.ID != pasteEmbeddedFlowEvent.CanvasId)
            {
                return;
            }
            // Only pasted stages that are embedded flows get renamed. Plain stages keep the names
            // they were pasted with.
            foreach (var pastedStage in pasteEmbeddedFlowEvent.PastedStages) {
                if (pastedStage.IsEmbeddedFlow) {
                    RenameEmbedddedFlow(pastedStage, controller);
                }
            }
            RefreshNavigation();
        }

        /// <summary>
        /// In case paste a flow but with same name, do the renaming, specifically, caller is responsible for checking if
        /// there is conflict, this method is used to generate a new name if conflict.
        /// </summary>
        /// <param name="stage">Pasted stage.</param>
        /// <param name="controller">DataflowController.</param>
        private void RenameEmbedddedFlow(Stage stage, DataflowController controller) {
            // The naming manager returns the same name when it is free, so an unchanged name means
            // no rename is needed.
            var newName = GenerateStageLabel(stage.Name);
            if (!newName.Equals(stage.Name)) {
                // reset name for meta and in the stage
                stage.ChildDataflow.Metadata.ID = newName;
                stage.Name = newName;
                // update the display also if the controller is given
                if (controller != null) {
                    var node = controller.ModelViewAssociation.GetAssociatedCanvasObject(stage) as CanvasNode;
                    if (node != null) {
                        node.Text = newName;
                    }
                }
                // change any children flows also
                RenameEmbedddedFlow(stage.ChildDataflow);
            }
        }

        /// <summary>
        /// Rename nested embedded flows in the given flow.
        /// </summary>
        /// <param name="dataflow">Parent dataflow to check for nested embedded flow.</param>
        private void RenameEmbedddedFlow(Dataflow dataflow) {
            // Nested stages are renamed with no controller, because they have no canvas open. Only
            // their model names change.
            foreach (var node in dataflow.Structure.Nodes) {
                var stage = node as Stage;
                if (stage != null && stage.IsEmbeddedFlow) {
                    RenameEmbedddedFlow(stage, null);
                }
            }
        }

        /// <summary>
        /// Handler for a reusable embedded flow. In addition to handling nested embedded flows, need to add
        /// controllers so when user opens it, the tree does not cause other flows to open.
        /// </summary>
        /// <param name="applicationEvent">Event with the pasted stage.</param>
        private void OnNewReusableStageEvent(IApplicationEvent applicationEvent) {
            var reusableFlowEvent = applicationEvent as NewReusableStageEvent;
            if (reusableFlowEvent == null) {
                return;
            }
            var pastedStage = reusableFlowEvent.Stage;
            if (pastedStage == null || !pastedStage.IsEmbeddedFlow) {
                return;
            }
            var controller = GetSelectedFlowController() ?? DataflowController;
            if (controller == null || controller.Canvas.ID != reusableFlowEvent.CanvasId) {
                return;
            }
            // The reusable converter also caches controllers for nested flows, so opening one from
            // the tree does not open other flows.
            var converter = ApplicationContext.GetObject("EmbeddedFlowReusableConverter") as EmbeddedFlowReusableConverter;
            if (converter != null) {
                converter.Convert(controller, pastedStage);
            }
            RefreshNavigation();
        }

        /// <summary>
        /// If the flow is in embedded flow editing mode, the change in builtins also affect the stages
        /// in the parent flow. Socket or ustream.
        /// </summary>
        /// <param name="applicationEvent">Event containing the dataflow interface, which is used to get 
        /// the canvas control.</param>
        private void OnEmbeddedFlowBuiltInDropEvent(IApplicationEvent applicationEvent) {
            var builtInDropEvent = applicationEvent as EmbeddedFlowBuiltInDropEvent;

            if (builtInDropEvent == null)
            {
                return;
            }

            var controller = GetSelectedFlowController() ?? DataflowController;
            if (controller == null || controller.Canvas.ID != builtInDropEvent.CanvasId)
            {
                return;
            }

            var builder = ApplicationContext.GetObject("EmbeddedFlowStageBuilder") as EmbeddedFlowStageBuilder;
            if (builder != null)
            {
                // The controller of the flow containing the stage is preferred. The root
                // controller is used when that ancestor is not cached.
                var parentController =GetParentFlowController(builtInDropEvent.EmbeddedStageName, builtInDropEvent.Dataflow) 
                                    ?? DataflowController;
                if (parentController != null)
                {
                    builder.UpdateOnBuiltInDrop(builtInDropEvent.DataflowInterface, builtInDropEvent.EmbeddedStageName,
                        builtInDropEvent.Dataflow, parentController);
                }
            }
        }

        /// <summary>
        /// When the user deletes a BuiltIn on the canvas, they should be removed from this stage in
        /// the parent canvas as well.
        /// </summary>
        /// <param name="applicationEvent">Event with the dataflow interface containing the input nodes.</param>
        private void OnEmbeddedFlowBuiltInRemovedEvent(IApplicationEvent applicationEvent) {
            var builtInRemovedEvent = applicationEvent as EmbeddedFlowBuiltInRemovedEvent;
            if (builtInRemovedEvent == null) {
                return;
            }
            var controller = GetSelectedFlowController() ?? DataflowController;
            if (controller == null || controller.Canvas.ID != builtInRemovedEvent.CanvasId) {
                return;
            }
            var builder = ApplicationContext.GetObject("EmbeddedFlowStageBuilder") as EmbeddedFlowStageBuilder;
            if (builder != null) {
                var parentController = GetParentFlowController(builtInRemovedEvent.EmbeddedStageName, builtInRemovedEvent.Dataflow)
                                    ?? DataflowController;
                // A null Dataflow would make the parent lookup fail, so the update is skipped. The
                // drop handler has no such check.
                if (parentController != null && builtInRemovedEvent.Dataflow != null) {
                    builder.UpdateOnBuiltInRemoved(builtInRemovedEvent.DataflowInterface,
                        builtInRemovedEvent.EmbeddedStageName, builtInRemovedEvent.Dataflow, parentController);
                }
            }
        }

        /// <summary>
        /// Change to a builtIn should cause parent stage to update in case within embedded flow editing.
        /// </summary>
        /// <param name="dataflowInterface">Changed condition of builtin.</param>
        public void OnBuiltInChange(DataflowInterface dataflowInterface) {
            // update the parent flow if the flow is being edited in an embedded flow
            var controller = GetSelectedFlowController() ?? DataflowController;
            // Nothing is updated at the root level, because only a flow with a parent has a stage
            // to reflect its interface.
            if (controller == null || controller.Parentflow == null) {
                return;
            }

            var builder = ApplicationContext.GetObject("EmbeddedFlowStageBuilder") as EmbeddedFlowStageBuilder;
            if (builder != null) {
                // The child flow's ID doubles as the stage name in its parent, as set on rename
                // and paste.
                var parentController = GetParentFlowController(controller.Dataflow.Metadata.ID, controller.Parentflow)
                                    ?? DataflowController;
                if (parentController != null) {
                    builder.UpdateOnBuiltInChanged(dataflowInterface, controller.Dataflow.Metadata.ID,
                        controller.Parentflow, parentController);
                }
            }
        }

        /// <summary>
        /// Undo a grouped stage.
        /// </summary>
        /// <param name="stage">Stage with the embedded flow.</param>
        /// <param name="controller">Parent flow controller.</param>
        public void UngroupEmbeddedFlow(Stage stage, DataflowController controller) {
            if (stage == null) {
                return;
            }
            // Reuses the child's cached controller when it was opened before. Otherwise a
            // controller is built from the stage's saved view data and cached.
            var childController = GetCacheController(stage.Name) ?? CreateChildController(stage);
            var converter = ApplicationContext.GetObject("EmbeddedFlowUngroupConverter") as EmbeddedFlowUngroupConverter;
            if (converter != null) {
                converter.Convert(stage, controller, childController, ViewSerializer);
                // These events update the parent canvas and tree after ungrouping, mirroring
                // OnNewEmbeddedFlowEvent.
                EventMediator.FireEvent(new EmbeddedFlowConvertedEvent(controller.Canvas.ID));
                EventMediator.FireEvent(new EmbeddedFlowCreatedEvent { Name = stage.Name });
            }
        }

        /// <summary>
        /// Create controller for child flow from untie.
        /// </summary>
        /// <remarks>Create the controller and the canvas and model should
        /// automatically fill. Cache the controller, but don't open it. Assume that the stage has been added
        /// to the parent flow.</remarks>
        /// <param name="stage">The embedded flow stage whose child flow one is creating the controller.</param>
        /// <returns>The child flow's controller.</returns>
        private DataflowController CreateChildController(Stage stage) {
            DataflowController controller = null;
            if (_embeddedFlowBuilder == null) {
                _embeddedFlowBuilder = ApplicationContext.GetObject("EmbeddedFlowBuilder") as EmbeddedFlowBuilder;
            }
            if (_embeddedFlowBuilder != null) {
                // creates a controller without initializing it
                controller = _embeddedFlowBuilder.CreateNewDataflowController(stage.ChildDataflow);
            }

            if (controller != null) {
                // create the canvas and model
                ViewSerializer.Deserialize(stage.ChildViewData, controller);
                CacheController(stage.Name, controller);
            }
            return controller;
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public void Dispose() {
            // The subscriptions are released first, so no event handler runs against the
            // half-torn-down state that follows.
            _eventHelper.Dispose();
            EventMediator = null;
            _eventHelper = null;
            EditContextControl.DataflowNodes = null;
            EditContextControl.SelectedFlow = null;
            // The cached child controllers go with the editor, and then the root controller, kept
            // as the working copy.
            foreach (var controller in _controllerDictionary.Values) {
                if (controller != DataflowControllerWorkingCopy) {
                    controller.Dispose();
                }
            }
            ClearControllerDictionary();
            DataflowContextState = null;
            if (DataflowControllerWorkingCopy != null) {
                DataflowControllerWorkingCopy.Dispose();
            }
            DataflowController = null;
            DataflowControllerWorkingCopy = null;
            ViewSerializer = null;
            ToolboxFilterProvider = null;
        }

        public void ClearControllerDictionary() {
            _controllerDictionary.Clear();
        }

        /// <summary>
        /// Initialize the naming manager.
        /// </summary>
        private void InitializeExistingNames() {
            if (_namingManager != null) {
                InitializeExistingNames(DataflowController.Dataflow);
            }
        }

        /// <summary>
        /// Recursively look through all dataflow nodes and add names of those for which we require unique naming.
        /// </summary>
        /// <param name="dataflow">Dataflow to parse and add node names to naming collection</param>
        private void InitializeExistingNames(Dataflow dataflow) {
            // An empty root ID is skipped, so it is never reserved as a name.
            var name = dataflow.Metadata.ID;
            if (!string.IsNullOrEmpty(name)) {
                _namingManager.AddExistingName(name);
            }
            foreach (var node in dataflow.Structure.Nodes) {
                var abstractDataflowNode = node as AbstractDataflowNode;
                if (abstractDataflowNode != null) {
                    _namingManager.AddExistingName(abstractDataflowNode.Name);
                    // Port names are reserved as "nodeID.input.label" or "nodeID.output.label", so
                    // the same label on different nodes does not collide.
                    InitializeExistingPortNames(node, "input");
                    InitializeExistingPortNames(node, "output");
                    var stage = abstractDataflowNode as Stage;
                    if (stage != null) {
                        var childDataflow = stage.ChildDataflow;
                        if (childDataflow != null) {
                            InitializeExistingNames(childDataflow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add all the ports in the dataflow node to the existing naming collection.
        /// </summary>
        /// <param name="dataflowNode">Dataflow node to parse</param>
        /// <param name="portType">"input" or "output"</param>
        private void InitializeExistingPortNames(IDataflowNode dataflowNode, String portType) {
            // Any value other than "input" selects the output ports.
            var ports = string.Compare(portType, "input", StringComparison.Ordinal) == 0
                            ? dataflowNode.InputPorts
                            : dataflowNode.OutputPorts;
            foreach (var port in ports) {
                _namingManager.AddExistingName(dataflowNode.ID + "." + portType + "." + port.Label);
            }
        }

        /// <summary>
        /// Generate a stage label by increment the given base name.
        /// </summary>
        /// <param name="name">Old Name of the stage with the embedded flow.</param>
        /// <returns>New name for the stage.</returns>
        public string GenerateStageLabel(string name) {
            // "PlainFormat" selects the naming manager's format for generating an incremented free
            // name from the base name.
            return _namingManager.GetName("PlainFormat", name);
        }
    }
}
