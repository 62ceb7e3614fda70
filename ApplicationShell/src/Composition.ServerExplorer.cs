/*
 * Registers the save, ID, export and open helpers for both flow kinds, then the server explorer
 * objects and the task list. Dataflows and process flows follow the same chain. An ID helper with
 * its own service ID dialog feeds a save helper, which also takes that kind's converter and view
 * serializer. An open helper uses the same converter and serializer together with the shared
 * editing context and controller factories. The explorer item helper gathers the save, ID and
 * export helpers, and the builder hands it to one node factory per node kind.
 */
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Import;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer;
using Elvizo.ESD.Common.Applications.Dataflows.Tasks;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Opening;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ProcessFlowService;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving;
using Elvizo.ESD.Dataflows.Conversion;
using Elvizo.ESD.Managers.MRU;
using Elvizo.ESD.ProcessFlows.Conversion;
using Elvizo.ESD.SAL;
using Elvizo.ESDCommonUI;

using ProcessFlowViewSerializer = Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.ViewSerializer;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Saving, export, opening, the server explorer and the task list.
    /// </summary>
    public partial class Composition
    {
        private void RegisterSavingAndOpening()
        {
            // Unlike the dependencies fetched inside the lambdas, the dialog factory is fetched
            // when RegisterSavingAndOpening runs, so its name must already resolve then;
            // RegisterServerExplorer does the same.
            CommonEditorDialogFactory dialogs = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory");

            // Each ID helper owns a separate ServiceIDDialog instance.
            Singleton("DataflowIDHelper", () => new DataflowIDHelper(new ServiceIDDialog()));
            Singleton("ProcessFlowIDHelper", () => new ProcessFlowIDHelper(new ServiceIDDialog()));
            // Each save helper gets a service helper object of its own rather than a registered
            // one.
            Singleton("DataflowSaveHelper",
                () => new DataflowSaveHelper(Get<DataflowIDHelper>("DataflowIDHelper"), Get<DataflowConverter>("DataflowConverter"),
                    Get<ViewSerializer>("DataflowViewSerializer"))
                {
                    CommonEditorDialogFactory = dialogs,
                    EventMediator = EventMediator,
                    DataflowServiceHelper = new DataflowServiceHelper()
                });
            // ProcessFlowConverter and ProcessFlowViewSerializer are the names that
            // RegisterProcessFlowEditing registers.
            Singleton("ProcessFlowSaveHelper",
                () => new ProcessFlowSaveHelper(Get<ProcessFlowIDHelper>("ProcessFlowIDHelper"), Get<ProcessFlowConverter>("ProcessFlowConverter"),
                    Get<ProcessFlowViewSerializer>("ProcessFlowViewSerializer"))
                {
                    CommonEditorDialogFactory = dialogs,
                    EventMediator = EventMediator,
                    ProcessFlowServiceHelper = new ProcessFlowServiceHelper()
                });
            // The exporter gets a new default import policy rather than a registered one.
            Singleton("DataflowExporter", () => new DataflowExporter(EventMediator, new DefaultDataflowImportPolicy(), dialogs));

            // Both open helpers share the registered editing context factory and controller
            // factory, and reuse the converters and view serializers that the save helpers use.
            Singleton("DataflowOpenHelper",
                () => new DataflowOpenHelper(Get<DataflowConverter>("DataflowConverter"), Get<ViewSerializer>("DataflowViewSerializer"),
                    Get<EditingContextFactory>("EditingContextFactory"), Get<DataflowControllerFactory>("DataflowControllerFactory")));
            Singleton("ProcessFlowOpenHelper",
                () => new ProcessFlowOpenHelper(Get<ProcessFlowConverter>("ProcessFlowConverter"), Get<ProcessFlowViewSerializer>("ProcessFlowViewSerializer"),
                    Get<EditingContextFactory>("EditingContextFactory"), Get<DataflowControllerFactory>("DataflowControllerFactory")));
        }

        private void RegisterServerExplorer()
        {
            CommonEditorDialogFactory dialogs = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory");

            // Registered under the concrete class but fetched as IServerExplorerManager by the
            // item helper and the builder.
            Singleton("ServerExplorerManager", () => new ServerExplorerManager(ServiceFacade.Instance));
            // The item helper finds the builder by name when it needs it, which breaks the cycle
            // between the builder's node factories and the helper.
            Singleton("ServerExplorerItemHelper",
                () => new ServerExplorerItemHelper(Get<IServerExplorerManager>("ServerExplorerManager"),
                    Get<DataflowSaveHelper>("DataflowSaveHelper"), Get<ProcessFlowSaveHelper>("ProcessFlowSaveHelper"))
                {
                    DataflowIDHelper = Get<DataflowIDHelper>("DataflowIDHelper"),
                    ProcessFlowIDHelper = Get<ProcessFlowIDHelper>("ProcessFlowIDHelper"),
                    DataflowExporter = Get<DataflowExporter>("DataflowExporter"),
                    CommonEditorDialogFactory = dialogs,
                    EventMediator = EventMediator
                });
            Singleton("ServerExplorerBuilder",
                () =>
                {
                    // One helper instance is passed to all four node factories; only the dataflow
                    // and process-flow factories also get the dialog factory.
                    ServerExplorerItemHelper helper = Get<ServerExplorerItemHelper>("ServerExplorerItemHelper");
                    return new ServerExplorerBuilder(
                        new IServerExplorerNodeFactory[]
                        {
                            new ServerNodeFactory(EventMediator, helper),
                            new FolderNodeFactory(EventMediator, helper),
                            new DataflowNodeFactory(EventMediator, helper) { CommonEditorDialogFactory = dialogs },
                            new ProcessFlowNodeFactory(EventMediator, helper) { CommonEditorDialogFactory = dialogs }
                        },
                        Get<IServerExplorerManager>("ServerExplorerManager"))
                    {
                        EventMediator = EventMediator
                    };
                });
            // The explorer pane and the open dialog each show a tree of their own.
            Prototype("ServerExplorerTreeControl",
                () => new ServerExplorerTreeControl
                {
                    Builder = Get<ServerExplorerBuilder>("ServerExplorerBuilder"),
                    ServerExplorerItemHelper = Get<ServerExplorerItemHelper>("ServerExplorerItemHelper"),
                    EventMediator = EventMediator
                });
            // The opener takes only the mediator and the dialog factory.
            Singleton("ServerExplorerOpener",
                () => new ServerExplorerOpener { EventMediator = EventMediator, CommonEditorDialogFactory = dialogs });

            Singleton("MRUFileManager", CreateMRUFileManager);
            // The task list is a singleton with one group, the open tasks, which draws on the MRU
            // file manager.
            Singleton("TaskListControl",
                () => new TaskListControl
                {
                    TaskGroupProviders = new ITaskGroupProvider[]
                    {
                        new OpenTaskGroup(Get<MRUFileManager>("MRUFileManager")) { EventMediator = EventMediator }
                    }
                });
        }
    }
}
