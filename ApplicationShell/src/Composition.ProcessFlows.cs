/*
 * Registers the process-flow editing objects under names in the composition, with Singleton for
 * long-lived ones and Prototype for per-use ones. Every dependency is fetched by Get inside a
 * factory lambda, so it is looked up when the composition runs that factory rather than when
 * RegisterProcessFlowEditing runs. The converter, view serializer and validator feed the
 * editing-context prototype, whose extra callback sets the properties its constructor does not
 * take. Helper methods assemble the context menu provider and the operator list; two operator
 * types are loaded by name through Reflect, and the deletion operators share one delete helper.
 */
using System.Reflection;

using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Validation;
using Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.DragDrop;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu.Items;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Managers.Help;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Conversion;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESD.SAL;
using Elvizo.ESD.Utilities.I18N;
using Elvizo.ESDCommonUI;

using ProcessFlowViewSerializer = Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.ViewSerializer;
using PV30 = Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats.Version30;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The objects of process-flow editing.
    /// </summary>
    public partial class Composition
    {
        /// <summary>
        /// The strings of the process-flow menu items live in the dataflows application's string
        /// resources.
        /// </summary>
        private const string MenuStringsBaseName = "Elvizo.ESD.Common.Applications.Dataflows.CommonApplicationsDataflows";

        private void RegisterProcessFlowEditing()
        {
            // The same activity info map is handed to the activity factory here and to the toolbox
            // control in DockPanes.
            Singleton("ActivityInfoMap", () => new ActivityInfoMap { EventMediator = EventMediator });
            Singleton("ActivityFactory",
                () => new ActivityFactory(Get<ActivityInfoMap>("ActivityInfoMap"))
                {
                    EventMediator = EventMediator,
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager"),
                    ModelManager = Get<ModelManager>("ModelManager")
                });
            Singleton("TransitionMetadataFactory",
                () => new TransitionMetadataFactory
                {
                    EventMediator = EventMediator,
                    ViewManager = Get<ViewManager>("ViewManager"),
                    ModelManager = Get<ModelManager>("ModelManager")
                });
            // The transition factory is registered under its concrete type but fetched as
            // ITransitionMetadataFactory, so that object must implement the interface.
            Singleton("ProcessFlowConverter",
                () => new ProcessFlowConverter(Get<ActivityFactory>("ActivityFactory"), Get<ITransitionMetadataFactory>("TransitionMetadataFactory"))
                {
                    EventMediator = EventMediator
                });
            Singleton("ProcessFlowViewSerializer",
                () =>
                {
                    // A single Version30 format object is both the only entry in ViewDataFormats
                    // and the default, so views are read and written in that one format; only the
                    // node strategy needs the canvas object builder.
                    PV30.ViewDataVersion30 version30 = new PV30.ViewDataVersion30
                    {
                        ViewObjectStrategies = new PV30.IVersion30ViewObjectStrategy[]
                        {
                            new PV30.CanvasNodeStrategyV30(Get<CanvasObjectBuilder>("CanvasObjectBuilder")),
                            new PV30.CanvasLinkStrategyV30()
                        }
                    };
                    return new ProcessFlowViewSerializer
                    {
                        ViewDataFormats = new Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization.Formats.IViewDataFormat[] { version30 },
                        DefaultViewDataFormat = version30
                    };
                });

            // Prototypes give a new flow and a new canvas on each request, and each canvas gets
            // its own activity drop strategy.
            Prototype("NewProcessFlow", () => new ProcessFlow());
            Prototype("NewProcessCanvas",
                () => new CanvasControl
                {
                    EventMediator = EventMediator,
                    DropStrategies = new IDropStrategy[]
                    {
                        new ActivityDropStrategy(Get<CanvasObjectBuilder>("CanvasObjectBuilder")) { EventMediator = EventMediator }
                    }
                });
            // The delete helper is a singleton, so every operator and context that fetches it by
            // name shares one instance.
            Singleton("ProcessFlowObjectDeleteHelper",
                () => new ProcessFlowObjectDeleteHelper
                {
                    EventMediator = EventMediator,
                    ModelManager = Get<ModelManager>("ModelManager"),
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager"),
                    CommonEditorDialogFactory = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory")
                });
            Singleton("ProcessFlowContextMenuProvider", CreateProcessFlowContextMenuProvider);
            // The validator writes into validationResultsViewer, the object DockPanes shows in the
            // validation pane, and talks to the service facade's process-flow service.
            Singleton("ProcessFlowValidator",
                () => new ProcessFlowValidator(Get<ProcessFlowConverter>("ProcessFlowConverter"))
                {
                    ProcessFlowService = ServiceFacade.Instance.ProcessflowService,
                    CommonEditorDialogFactory = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory"),
                    ValidationResultsViewer = validationResultsViewer,
                    HelpManager = Get<HelpManager>("HelpManager")
                });
            // Each editing context gets a fresh controller from the controller factory plus the
            // shared converter and container factory; ConfigureProcessFlowEditingContext then sets
            // the remaining properties.
            Prototype("NewProcessFlowEditingContext",
                () => new ProcessFlowEditingContext(Get<DataflowControllerFactory>("DataflowControllerFactory").CreateProcessFlowController(),
                    Get<ProcessFlowConverter>("ProcessFlowConverter"), Get<ContainerControlFactory>("ContainerControlFactory")),
                ConfigureProcessFlowEditingContext);
        }

        /// <summary>
        /// Lets an operator returned by Reflect, typed as the base class, receive its delete helper
        /// inside an array initializer, where an object initializer cannot follow a method call; it
        /// returns the same instance.
        /// </summary>
        private static AbstractObjectDeletingOperator WithDeleteHelper(AbstractObjectDeletingOperator op, ProcessFlowObjectDeleteHelper deleteHelper)
        {
            op.DeleteHelper = deleteHelper;
            return op;
        }

        private void ConfigureProcessFlowEditingContext(object target)
        {
            // Throws InvalidCastException for anything but a ProcessFlowEditingContext; it is only
            // registered as the configure step of that prototype.
            ProcessFlowEditingContext editingContext = (ProcessFlowEditingContext)target;
            editingContext.CommonEditorDialogFactory = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory");
            editingContext.EventMediator = EventMediator;
            editingContext.ViewSerializer = Get<ProcessFlowViewSerializer>("ProcessFlowViewSerializer");
            editingContext.ProcessFlowValidationHelper = Get<ProcessFlowValidator>("ProcessFlowValidator");
        }

        private object CreateProcessFlowContextMenuProvider()
        {
            // The strings are looked up by MenuStringsBaseName in the assembly that defines
            // ProcessFlowContextMenuProvider, identified by its full assembly name, and all four
            // menu items share this one resource manager.
            LocalResourceManager strings = new LocalResourceManager(MenuStringsBaseName,
                typeof(ProcessFlowContextMenuProvider).Assembly.GetName().FullName);
            return new ProcessFlowContextMenuProvider
            {
                ContextItemProviders = new IProcessFlowContextItemProvider[]
                {
                    new ShowActivityOptionsItem(strings) { EventMediator = EventMediator },
                    new InputBranchTypeItem(strings) { EventMediator = EventMediator },
                    new OutputBranchTypeItem(strings) { EventMediator = EventMediator },
                    new DeleteContextItem(strings) { EventMediator = EventMediator }
                }
            };
        }

        private IProcessFlowOperator[] CreateProcessFlowOperators()
        {
            // Fetched once so that the deleting, deleted, remove-activity and transition-deleted
            // operators all share the same helper.
            ProcessFlowObjectDeleteHelper deleteHelper = Get<ProcessFlowObjectDeleteHelper>("ProcessFlowObjectDeleteHelper");
            return new IProcessFlowOperator[]
            {
                new ProcessFlowContextMenuOperator(Get<ProcessFlowContextMenuProvider>("ProcessFlowContextMenuProvider")),
                Reflect<IProcessFlowOperator>(typeof(IProcessFlowOperator).Namespace + ".ActivityNodeDoubleClickOperator"),
                new ActivityDropOperator(Get<ActivityFactory>("ActivityFactory")),
                new TransitionCreatedOperator(Get<ITransitionMetadataFactory>("TransitionMetadataFactory")) { EventMediator = EventMediator },
                new TransitionRelinkOperator(),
                new TransitionDoubleClickedOperator(),
                new BranchTypeOperator(),
                new ObjectRenamedOperator(),
                new ObjectDeletingOperator { DeleteHelper = deleteHelper },
                new ObjectDeletedOperator(deleteHelper),
                WithDeleteHelper(Reflect<AbstractObjectDeletingOperator>(typeof(IProcessFlowOperator).Namespace + ".RemoveActivityOperator"), deleteHelper),
                new TransitionDeletedOperator { DeleteHelper = deleteHelper },
                new ActivityPainterChangedOperator()
            };
        }
    }
}
