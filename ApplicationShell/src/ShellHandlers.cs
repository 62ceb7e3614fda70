/*
 * Routes application events and main-window commands to the flow editors shown as tabs of the main
 * window. The constructor connects the window's Save, Close and Export commands, and one
 * EventHelper subscription per event type, to private handlers. Opening or creating a flow goes
 * through AddEditor, which records the page-to-context entry before it selects the tab; closing
 * goes through CloseEditor, which removes that entry first. Commands meant for the current editor
 * find it through ActiveEditingContext and do nothing when there is none. Focus changes fire
 * document-tree events on the composition's mediator, which also brings back the open events that
 * OnOpen fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.DockPanes;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.Events;
using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Execution.History;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Opening;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ProcessFlowService;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.CM;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Flows;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

using DataflowType = Elvizo.ESD.Dataflows.DataflowType;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Handles the events the parts raise and leave to the program's shell, each by calling the
    /// helper the event names, and keeps the editor tabs of the main window: one tab per editing
    /// context, the selected tab being the active editor.
    /// </summary>
    public partial class ShellHandlers
    {
        /// <summary>
        /// One logger for the class; it records opened editors and initialised dock panes.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ShellHandlers));

        private readonly Composition composition;
        /// <summary>
        /// The main window's tab control; its selected tab decides which editor every command and
        /// event acts on.
        /// </summary>
        private readonly TabControl editors;
        private readonly EventHelper eventHelper;
        /// <summary>
        /// Maps each editor tab to the context shown in it. AddEditor is the only place that adds
        /// an entry and CloseEditor the only place that removes one, so a page missing from the map
        /// has no live editor.
        /// </summary>
        private readonly Dictionary<TabPage, EditingContext> contexts = new Dictionary<TabPage, EditingContext>();
        private readonly ServerExplorerOpener opener;

        public ShellHandlers(Composition composition)
        {
            this.composition = composition;
            editors = composition.MainWindow.Editors;
            // Switching tabs gives the newly selected editor the focus and updates the document
            // tree to match.
            editors.SelectedIndexChanged += OnEditorSelected;
            // With no editor tab selected, Save, Close and Export do nothing, because each of them
            // resolves ActiveEditingContext to null.
            composition.MainWindow.SaveRequested += delegate { SaveActiveEditor(); };
            composition.MainWindow.CloseRequested += delegate { CloseActiveEditor(); };
            composition.MainWindow.ExportRequested += delegate { ActiveEditor(context => context.Export()); };

            // The opener listens for the explorer's open requests from the start.
            opener = composition.Get<ServerExplorerOpener>("ServerExplorerOpener");

            // Each subscription ties one event type to its handler. The lambdas cast the event to
            // that type to read its fields, so each one relies on being called only for its own
            // event type.
            eventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(OpenDataflowEvent), OnOpenDataflow),
                new EventSubscription(typeof(OpenProcessFlowEvent), OnOpenProcessFlow),
                new EventSubscription(typeof(OpenEvent), OnOpen),
                new EventSubscription(typeof(NewJobEvent), e => NewDataflow(DataflowType.Job)),
                new EventSubscription(typeof(NewServiceEvent), e => NewDataflow(DataflowType.Service)),
                new EventSubscription(typeof(NewSubflowEvent), e => NewDataflow(DataflowType.Subflow)),
                new EventSubscription(typeof(NewProcessFlowEvent), OnNewProcessFlow),
                new EventSubscription(typeof(NewFolderEvent), OnNewFolder),
                new EventSubscription(typeof(ExportEvent), OnExport),
                new EventSubscription(typeof(CloseFlowsEvent), OnCloseFlows),
                new EventSubscription(typeof(DeleteDataflowEvent), e => CloseDeletedFlow(((DeleteDataflowEvent)e).DataflowID)),
                new EventSubscription(typeof(DeleteProcessFlowEvent), e => CloseDeletedFlow(((DeleteProcessFlowEvent)e).ProcessFlowID)),
                new EventSubscription(typeof(ValidateEvent), OnValidate),
                new EventSubscription(typeof(RunCurrentJobEvent), OnRun),
                new EventSubscription(typeof(EditDataflowOptionsEvent), e => ActiveDataflowEditor(c => c.EditOptions())),
                new EventSubscription(typeof(EditJobOptionsEvent), e => ActiveDataflowEditor(c => c.EditJobOptions())),
                new EventSubscription(typeof(EditTypeConversionOptionsEvent), e => ActiveDataflowEditor(c => c.EditTypeConversionOptions())),
                new EventSubscription(typeof(EditWebServiceOptionsEvent), e => ActiveEditor(c => c.EditWebServiceOptions())),
                new EventSubscription(typeof(EditNotificationEvent), e => ActiveEditor(c => c.EditNotifications())),
                new EventSubscription(typeof(ShowJobManagerEvent), OnShowJobManager),
                new EventSubscription(typeof(GetEmbeddedFlowEvent), OnGetEmbeddedFlow),
                new EventSubscription(typeof(OpenEmbeddedFlowEvent), OnOpenEmbeddedFlow),
                new EventSubscription(typeof(UngroupEmbeddedFlowEvent), OnUngroupEmbeddedFlow),
                new EventSubscription(typeof(DockPaneInitializedEvent), OnDockPaneInitialized),
                new EventSubscription(typeof(ShowInspectionResultsEvent), OnShowInspectionResults)
            });
            // These are the same mediator the handlers fire their own events on, so the open
            // events that OnOpen fires come back to OnOpenDataflow and OnOpenProcessFlow.
            eventHelper.EventMediator = composition.EventMediator;
            SubscribeDataflowEditing();
            SubscribeInspection();
            SubscribeProcessFlowEditing();
            SubscribeVersions();
        }

        /// <summary>
        /// The editing context of the selected editor tab, or null.
        /// </summary>
        public EditingContext ActiveEditingContext
        {
            get
            {
                // Null when no tab is selected, and also when the selected page has no entry in
                // contexts, as happens during CloseEditor after the entry has been removed.
                EditingContext context = null;
                if (editors.SelectedTab != null)
                {
                    contexts.TryGetValue(editors.SelectedTab, out context);
                }
                return context;
            }
        }

        /// <summary>
        /// Shows the editing context in a new editor tab and gives it the focus.
        /// </summary>
        public void AddEditor(EditingContext context)
        {
            if (context == null)
            {
                // A null context from an open helper or factory adds no tab and no map entry.
                return;
            }
            TabPage page = new TabPage(context.FlowID);
            // A UIContainer that is not a Control leaves the tab empty, but the context is still
            // recorded and can still take commands.
            Control container = context.UIContainer as Control;
            if (container != null)
            {
                container.Dock = DockStyle.Fill;
                page.Controls.Add(container);
            }
            // The entry must exist before the tab is selected, because selecting it raises
            // SelectedIndexChanged and OnEditorSelected looks the context up by page.
            contexts[page] = context;
            editors.TabPages.Add(page);
            editors.SelectedTab = page;
            // Selecting the first tab raises no selection change, so the focus is given here.
            Focus(context);
            log.InfoFormat("Editor opened: {0}", context.FlowID);
        }

        /// <summary>
        /// Saves the active editor's flow through its save helper.
        /// </summary>
        public void SaveActiveEditor()
        {
            // Only dataflow and process-flow contexts are saved. For any other context type, and
            // for none, nothing is saved here.
            EditingContext context = ActiveEditingContext;
            DataflowEditingContext dataflowContext = context as DataflowEditingContext;
            ProcessFlowEditingContext processFlowContext = context as ProcessFlowEditingContext;
            if (dataflowContext != null)
            {
                DataflowSaveHelper saveHelper = composition.Get<DataflowSaveHelper>("DataflowSaveHelper");
                // Changes to an exposed flow reach the flows using it: they are told, and where
                // there are any the user confirms first.
                if (!dataflowContext.NewFlow && dataflowContext.Dirty
                    && ServiceFacade.Instance.DataFlowService.IsExposed(dataflowContext.FlowID)
                    && !saveHelper.CanExpose(dataflowContext, (DataflowDefinition)dataflowContext.ToFlowDefinition(), dataflowContext.DirtyType))
                {
                    return;
                }
                saveHelper.SaveAndCheckout(dataflowContext);
            }
            else if (processFlowContext != null)
            {
                // Process flows are saved without an exposure check.
                composition.Get<ProcessFlowSaveHelper>("ProcessFlowSaveHelper").SaveAndCheckout(processFlowContext);
            }
            if (context != null)
            {
                // The tab title is read again from FlowID, so it follows any ID the flow has after
                // the save (a new flow may have had none).
                editors.SelectedTab.Text = context.FlowID;
            }
        }

        /// <summary>
        /// Closes the active editor, offering to save unsaved changes first.
        /// </summary>
        public void CloseActiveEditor()
        {
            EditingContext context = ActiveEditingContext;
            if (context == null)
            {
                return;
            }
            // Yes is the default, so a context of neither flow type closes without being asked
            // about.
            MessageResult answer = MessageResult.Yes;
            if (context is DataflowEditingContext)
            {
                answer = composition.Get<DataflowSaveHelper>("DataflowSaveHelper").SaveEditingContext((DataflowEditingContext)context);
            }
            else if (context is ProcessFlowEditingContext)
            {
                answer = composition.Get<ProcessFlowSaveHelper>("ProcessFlowSaveHelper").SaveEditingContext((ProcessFlowEditingContext)context);
            }
            // Only Cancel keeps the editor open. Any other answer from the save helper closes the
            // tab, whether or not the flow was saved.
            if (answer != MessageResult.Cancel)
            {
                CloseEditor(editors.SelectedTab);
            }
        }

        private void CloseEditor(TabPage page)
        {
            // Throws if the page is not in contexts; every caller passes a page taken from the map
            // or from the selected editor tab.
            EditingContext context = contexts[page];
            // The entry is removed before any selection change below, so OnEditorSelected, if it
            // runs while this tab goes, finds no context for it and never focuses an editor that
            // is about to be disposed.
            contexts.Remove(page);
            // Mono's tab control fails when the focus leaves a removed last tab for it: the
            // focus is moved to the tabs first.
            Control active = composition.MainWindow.ActiveControl;
            if (active != null && page.Contains(active))
            {
                composition.MainWindow.ActiveControl = editors;
            }
            // Mono's tab control neither shows nor announces the tab that takes the place of a removed
            // selected one: that tab is selected first, as a click on it does.
            if (editors.SelectedTab == page && editors.SelectedIndex < editors.TabCount - 1)
            {
                editors.SelectedIndex++;
            }
            // The context is disposed only after its page has left the tab control, and the page
            // is disposed last because it held the context's UI container.
            editors.TabPages.Remove(page);
            context.Dispose();
            page.Dispose();
            if (editors.TabCount == 0)
            {
                // Once the last tab is gone, no selection change will give another editor the
                // focus, so the outline is cleared here.
                composition.EventMediator.FireEvent(new DocumentTreeClearEvent());
            }
        }

        private TabPage FindEditor(string flowId)
        {
            // Returns the first page whose context has exactly this FlowID (ordinal comparison),
            // in the dictionary's enumeration order, or null when no editor shows that flow.
            return contexts.Where(entry => entry.Value.FlowID == flowId).Select(entry => entry.Key).FirstOrDefault();
        }

        private void OnEditorSelected(object sender, EventArgs e)
        {
            EditingContext context = ActiveEditingContext;
            if (context != null)
            {
                // A selection change that leaves no context, for example the last tab closing,
                // does not fire tree events here; CloseEditor clears the tree in that case.
                Focus(context);
            }
        }

        /// <summary>
        /// The editor gains the focus, and the outline shows its flow.
        /// </summary>
        private void Focus(EditingContext context)
        {
            context.OnGainedFocus();
            DataflowEditingContext dataflowContext = context as DataflowEditingContext;
            // A dataflow editor fills the document tree and any other editor clears it. The cast
            // gives both branches of the conditional one common type.
            composition.EventMediator.FireEvent(dataflowContext != null ? new UpdateDocumentTreeEvent(dataflowContext) : (IApplicationEvent)new DocumentTreeClearEvent());
        }

        private void OnOpenDataflow(IApplicationEvent applicationEvent)
        {
            string id = ((OpenDataflowEvent)applicationEvent).DataflowID;
            TabPage open = FindEditor(id);
            // A flow that is already open gets no second editor: its tab is selected instead, and
            // the selection change gives it the focus.
            if (open != null)
            {
                editors.SelectedTab = open;
                return;
            }
            DataflowOpenHelper openHelper = composition.Get<DataflowOpenHelper>("DataflowOpenHelper");
            // Each opening gets a new DataflowServiceHelper, and a null result from the helper
            // adds no tab (see AddEditor).
            AddEditor(openHelper.OpenDataflow(id, new DataflowServiceHelper()));
        }

        private void OnOpenProcessFlow(IApplicationEvent applicationEvent)
        {
            string id = ((OpenProcessFlowEvent)applicationEvent).FlowID;
            TabPage open = FindEditor(id);
            if (open != null)
            {
                editors.SelectedTab = open;
                return;
            }
            ProcessFlowOpenHelper openHelper = composition.Get<ProcessFlowOpenHelper>("ProcessFlowOpenHelper");
            AddEditor(openHelper.OpenProcessFlow(id, new ProcessFlowServiceHelper()));
        }

        private void OnOpen(IApplicationEvent applicationEvent)
        {
            string id = opener.Open();
            // A null or empty ID means the opener returned no flow, so nothing is opened.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            // The choice is fired again as a typed open event rather than opened here, so the
            // check for an already-open tab in OnOpenDataflow or OnOpenProcessFlow applies to it
            // too.
            if (opener.IsProcessFlow)
            {
                composition.EventMediator.FireEvent(new OpenProcessFlowEvent(id));
            }
            else
            {
                composition.EventMediator.FireEvent(new OpenDataflowEvent(id));
            }
        }

        private void NewDataflow(DataflowType dataflowType)
        {
            // The New Job, New Service and New Subflow events all end here, each with its own
            // DataflowType, and open an unsaved flow in a new tab.
            AddEditor(composition.Get<EditingContextFactory>("EditingContextFactory").CreateEditingContext(dataflowType));
        }

        private void OnNewProcessFlow(IApplicationEvent applicationEvent)
        {
            AddEditor(composition.Get<EditingContextFactory>("EditingContextFactory").CreateProcessFlowEditingContext());
        }

        /// <summary>
        /// A new folder goes under the folder (or server) selected in the explorer, through that
        /// node's own New Folder action.
        /// </summary>
        private void OnNewFolder(IApplicationEvent applicationEvent)
        {
            AbstractExplorerItem selected = composition.ServerExplorer.SelectedNode;
            // With no node selected, or no action on the node whose key ends in NewFolder, the
            // event does nothing.
            ActionItem newFolder = selected == null ? null : FindAction(selected.ActionItems, "NewFolder");
            if (newFolder != null && newFolder.ActionDelegate != null)
            {
                newFolder.ActionDelegate();
            }
        }

        /// <summary>
        /// Searches depth-first in list order: each item is tested before its children, and the
        /// first item whose key ends with keyEnding (case-sensitive) is returned. For example, an
        /// item keyed "X.NewFolder" that is nested under an earlier sibling is found before a
        /// matching item that comes later at the top level.
        /// </summary>
        private static ActionItem FindAction(IEnumerable<ActionItem> items, string keyEnding)
        {
            if (items == null)
            {
                return null;
            }
            foreach (ActionItem item in items)
            {
                if (item.Key != null && item.Key.EndsWith(keyEnding, StringComparison.Ordinal))
                {
                    return item;
                }
                ActionItem child = FindAction(item.ActionItems, keyEnding);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        private void OnExport(IApplicationEvent applicationEvent)
        {
            foreach (FlowInfo flow in ((ExportEvent)applicationEvent).Flows)
            {
                // Only flows typed PROCESSFLOW take this branch. Every other type goes to the
                // dataflow exporter.
                if (flow.FlowType == FlowTypes.Flow.PROCESSFLOW)
                {
                    // Each process flow gets a new exporter set up with the mediator and the
                    // dialog factory, whereas dataflows share the exporter that the composition
                    // provides.
                    new ProcessFlowExporter
                    {
                        EventMediator = composition.EventMediator,
                        CommonEditorDialog = composition.Get<CommonEditorDialogFactory>("CommonEditorDialogFactory")
                    }.Export(flow.FlowId);
                }
                else
                {
                    composition.Get<DataflowExporter>("DataflowExporter").Export(flow.FlowId);
                }
            }
        }

        private void OnCloseFlows(IApplicationEvent applicationEvent)
        {
            // Closes the editors of the listed flows directly, without offering to save them;
            // flows that have no open editor are skipped.
            foreach (IFlowDefinition definition in ((CloseFlowsEvent)applicationEvent).FlowDefinitions)
            {
                TabPage page = FindEditor(definition.ID);
                if (page != null)
                {
                    CloseEditor(page);
                }
            }
        }

        /// <summary>
        /// The editor of a flow being deleted is closed, with no offer to save it.
        /// </summary>
        private void CloseDeletedFlow(string flowId)
        {
            TabPage page = FindEditor(flowId);
            if (page != null)
            {
                CloseEditor(page);
            }
        }

        private void OnValidate(IApplicationEvent applicationEvent)
        {
            string path = ((ValidateEvent)applicationEvent).Path;
            ActiveEditor(context =>
            {
                // A null or empty path validates without naming a path; otherwise the path is
                // passed on to Validate.
                if (string.IsNullOrEmpty(path))
                {
                    context.Validate(true);
                }
                else
                {
                    context.Validate(true, path);
                }
            });
        }

        private void OnRun(IApplicationEvent applicationEvent)
        {
            ActiveEditor(context => context.Run());
        }

        private void OnShowJobManager(IApplicationEvent applicationEvent)
        {
            // The execution history and its control both come from the composition, and the
            // control is passed to Show.
            composition.Get<ExecutionHistory>("ExecutionHistory").Show(composition.Get<ExecutionHistoryControl>("ExecutionHistoryControl"));
        }

        private void OnGetEmbeddedFlow(IApplicationEvent applicationEvent)
        {
            GetEmbeddedFlowEvent embedded = (GetEmbeddedFlowEvent)applicationEvent;
            // The active dataflow editor is used first; the parent flow ID is only consulted when
            // the active editor is not a dataflow editor.
            DataflowEditingContext context = FindDataflowEditor(embedded.ParentFlowId);
            if (context != null)
            {
                OpenEmbeddedFlow(context, embedded.ParentFlowId, embedded.DataflowNode);
                // The breadcrumb shows the path to the flow now on the canvas.
                context.SetNavigationBarSelection(embedded.DataflowNode.Name);
            }
        }

        /// <summary>
        /// A flow picked in an editor's breadcrumb that is not open yet is opened in that editor.
        /// </summary>
        private void OnOpenEmbeddedFlow(IApplicationEvent applicationEvent)
        {
            OpenEmbeddedFlowEvent embedded = (OpenEmbeddedFlowEvent)applicationEvent;
            // The editor is found by its controller's canvas ID, not by flow ID, so that an editor
            // whose flow has no ID yet can still be found; with no match, nothing is opened.
            DataflowEditingContext context = contexts.Values.OfType<DataflowEditingContext>()
                .FirstOrDefault(candidate => candidate.DataflowController.Canvas.ID == embedded.CanvasId);
            if (context != null)
            {
                // No breadcrumb update follows here, because the choice was made in the breadcrumb
                // itself.
                OpenEmbeddedFlow(context, embedded.ParentFlowId, embedded.DataflowNode);
            }
        }

        /// <summary>
        /// Opens the stage's embedded flow in the editor; the flow left and the one opened are kept
        /// by name, for the breadcrumb to go back to. A flow the editor keeps already is not opened
        /// again: the breadcrumb goes to it.
        /// </summary>
        private void OpenEmbeddedFlow(DataflowEditingContext context, string parentFlowId, Stage stage)
        {
            // The parent is cached before anything is opened, so the breadcrumb can return to the
            // flow that was just left.
            context.CacheController(parentFlowId);
            // Cache entries are looked up by stage name. For example, going back and picking stage
            // "A" again finds the cached controller and loads nothing.
            if (context.GetCacheController(stage.Name) == null)
            {
                composition.Get<DataflowOpenHelper>("DataflowOpenHelper").OpenEmbeddedFlow(context, stage);
                context.CacheController(stage.Name);
            }
        }

        private void OnUngroupEmbeddedFlow(IApplicationEvent applicationEvent)
        {
            UngroupEmbeddedFlowEvent ungroup = (UngroupEmbeddedFlowEvent)applicationEvent;
            // Uses the same lookup as OnGetEmbeddedFlow, so ungrouping takes place in the active
            // dataflow editor whenever there is one.
            DataflowEditingContext context = FindDataflowEditor(ungroup.ParentFlowId);
            if (context != null)
            {
                context.UngroupEmbeddedFlow(ungroup.DataflowNode, ungroup.DataflowController);
            }
        }

        /// <summary>
        /// The active dataflow editor, whose menu gave the command, else the dataflow editor whose
        /// top flow has the given ID (new flows have no ID yet, so an ID may name several editors).
        /// </summary>
        private DataflowEditingContext FindDataflowEditor(string flowId)
        {
            // When the active editor is a process flow editor, or there is none, the search falls
            // through to the open dataflow editors and skips those with no controller; it returns
            // null if none matches.
            return ActiveEditingContext as DataflowEditingContext
                   ?? contexts.Values.OfType<DataflowEditingContext>()
                       .FirstOrDefault(context => context.DataflowController != null
                                                  && context.DataflowController.Dataflow.Metadata.ID == flowId);
        }

        private void OnDockPaneInitialized(IApplicationEvent applicationEvent)
        {
            DockPane pane = ((DockPaneInitializedEvent)applicationEvent).DockPane;
            // Initialising a pane only writes a debug log entry here.
            log.DebugFormat("Pane {0} initialized", pane.Key);
        }

        /// <summary>
        /// Runs the action on the selected editor, of either flow type, and does nothing when no
        /// editor is selected.
        /// </summary>
        private void ActiveEditor(Action<EditingContext> action)
        {
            EditingContext context = ActiveEditingContext;
            if (context != null)
            {
                action(context);
            }
        }

        private void ActiveDataflowEditor(Action<DataflowEditingContext> action)
        {
            // With a process-flow tab selected, the cast gives null, so the dataflow, job and
            // type-conversion option events do nothing there, while web-service options and
            // notifications still reach it through ActiveEditor.
            DataflowEditingContext context = ActiveEditingContext as DataflowEditingContext;
            if (context != null)
            {
                action(context);
            }
        }
    }
}
