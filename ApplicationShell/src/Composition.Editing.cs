/*
 * Registers, by name, the objects the application's editors share. These include the dialog
 * factory and the model, view, painter and help managers, the stage and report catalogs and
 * factories, and the converters, builders, operators and controllers of dataflow editing. Each
 * entry is a factory lambda given to the context as a singleton or a prototype. Its dependencies
 * are fetched by Get inside the lambda, so they are resolved only when the context runs the
 * factory, not when the entry is registered. Classes whose type or constructor is not public are
 * built by reflection, and their dependencies are set through reflection or a public base
 * property.
 */
using System;
using System.Reflection;

using Elvizo.ESD.Common.Applications.Dataflows.Canvas.DragDrop;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.NoCanvas;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Clipboard;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Consistency;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Inspection;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.NodeViews;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Common.Applications.Dataflows.Toolbox;
using Elvizo.ESD.Common.Applications.Dataflows.Validation;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.BuiltIns.Models;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Conversion;
using Elvizo.ESD.Dataflows.Conversion.Converters;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views.Options;
using Elvizo.ESD.Managers.Help;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.SAL;
using Elvizo.ESDCommonUI;

using DataflowViewSerializer = Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.ViewSerializer;
using V30 = Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.Version30;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The named objects shared by every editor, the stage and report catalogs, and the objects
    /// of dataflow editing.
    /// </summary>
    public partial class Composition
    {
        /// <summary>
        /// Singleton and Prototype are thin wrappers over the context's registration calls and pass
        /// the optional configurer along unchanged.
        /// </summary>
        private void Singleton(string name, Func<object> factory, Action<object> configurer = null)
        {
            context.RegisterSingleton(name, factory, configurer);
        }

        private void Prototype(string name, Func<object> factory, Action<object> configurer = null)
        {
            context.RegisterPrototype(name, factory, configurer);
        }

        /// <summary>
        /// Makes an object of a class the parts keep internal, or whose constructor is private,
        /// the way a container makes it: by reflection, with the given constructor arguments.
        /// </summary>
        private static T Reflect<T>(string typeName, params object[] arguments) where T : class
        {
            // Looks the type up by its full name in the assembly that holds ContextMenuProvider.
            // Passing true makes GetType throw, rather than return null, when the name is not
            // found.
            return Reflect<T>(typeof(ContextMenuProvider).Assembly.GetType(typeName, true), arguments);
        }

        private static T Reflect<T>(Type type, params object[] arguments) where T : class
        {
            // These binding flags let Activator pick a non-public constructor, chosen by matching
            // the runtime types of the arguments, so an empty array selects a parameterless one.
            // The cast to T throws if the new object is not a T.
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, arguments, null);
        }

        /// <summary>
        /// Sets the StageClipboardHelper property of a context-menu item the parts keep internal.
        /// </summary>
        private static IDataflowContextItemProvider WithClipboard(IDataflowContextItemProvider item, StageClipboardHelper clipboard)
        {
            // Finds the public property by name at run time. If the type has no such property,
            // GetProperty returns null and SetValue throws. Returning the item lets the call sit
            // inside an array initializer.
            item.GetType().GetProperty("StageClipboardHelper").SetValue(item, clipboard, null);
            return item;
        }

        private static AbstractObjectDeletingOperator WithDeleteHelper(AbstractObjectDeletingOperator op, DataflowObjectDeleteHelper deleteHelper)
        {
            // DeleteHelper is set through the public base class, so an internal subclass needs
            // reflection only for its construction.
            op.DeleteHelper = deleteHelper;
            return op;
        }

        private void RegisterCommon()
        {
            // One dialog factory serves every object that fetches it, including the dataflow
            // validator and each dataflow editing context.
            Singleton("CommonEditorDialogFactory", () => new CommonEditorDialogFactory());
            Singleton("ModelManager", () => new ModelManager());
            Singleton("ViewManager", () => new ViewManager());
            Singleton("PainterManager", () => new PainterManager());
            Singleton("HelpManager", () => new HelpManager());
            // Each flow gets its own naming manager; the editing-context factory keeps one for the
            // editor titles.
            Prototype("NamingManager", () => new NamingManager());
            Singleton("EditorNamingManager", () => new NamingManager());
            Prototype("NewModelViewAssociation", () => new ModelViewAssociation());

            // Model and view definitions the managers make by name.
            Prototype("DefaultStageModel", () => new DefaultStageModel());
            Prototype("DefaultSettingsStageModel", () => new DefaultSettingsStageModel());
            Prototype("GenericOptionsView", () => new GenericOptionsView());
            Prototype("DataflowInterfaceModel", () => new DataflowInterfaceModel());
            Prototype("DataflowInterfaceView", () => new DataflowInterfaceView());
        }

        private void RegisterCatalogs()
        {
            Singleton("StageInfoHelper", () => new StageInfoHelper());
            Singleton("StageDescriptorRetriever", () => new DefaultStageDescriptorRetriever());
            // The same StageDescriptorRetriever and StageInfoHelper instances also go into
            // StageInfoMap below.
            Singleton("StageItemRetriever",
                () => new DefaultStageItemRetriever(Get<DefaultStageDescriptorRetriever>("StageDescriptorRetriever"))
                {
                    StageInfoHelper = Get<StageInfoHelper>("StageInfoHelper")
                });
            Singleton("RemoteServersInfoMap", () => new RemoteServersInfoMap());
            // StageInfoMap combines the item and descriptor retrievers, a view archive retriever
            // made only for it, and the remote servers map. CanvasObjectBuilder,
            // StageMetadataFactory and ConsistencyChecker all draw on this one instance.
            Singleton("StageInfoMap",
                () => new StageInfoMap(Get<IStageItemRetriever>("StageItemRetriever"),
                    Get<DefaultStageDescriptorRetriever>("StageDescriptorRetriever"),
                    new DefaultViewArchiveRetriever(),
                    Get<RemoteServersInfoMap>("RemoteServersInfoMap"))
                {
                    EventMediator = EventMediator,
                    StageInfoHelper = Get<StageInfoHelper>("StageInfoHelper")
                });
            Singleton("ReportInfoMap",
                () => new ReportInfoMap(new DefaultReportDescriptorRetriever()) { EventMediator = EventMediator });

            // StageMetadataFactory, BuiltInMetadataFactory, ReportFactory and ChannelFactory all
            // receive the same four managers registered in RegisterCommon.
            Singleton("StageMetadataFactory",
                () => new StageMetadataFactory(Get<StageInfoMap>("StageInfoMap"))
                {
                    StageInfoHelper = Get<StageInfoHelper>("StageInfoHelper"),
                    EventMediator = EventMediator,
                    ModelManager = Get<ModelManager>("ModelManager"),
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager"),
                    HelpManager = Get<HelpManager>("HelpManager")
                });
            // StageFactory wraps the stage metadata factory, and BuiltInNodeFactory below wraps
            // BuiltInMetadataFactory in the same way.
            Singleton("StageFactory",
                () => new StageFactory(Get<StageMetadataFactory>("StageMetadataFactory")) { EventMediator = EventMediator });
            Singleton("BuiltInMetadataFactory",
                () => new BuiltInMetadataFactory
                {
                    EventMediator = EventMediator,
                    ModelManager = Get<ModelManager>("ModelManager"),
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager"),
                    HelpManager = Get<HelpManager>("HelpManager")
                });
            // This one BuiltInNodeFactory is shared by StageCopier, ReusableStageConverter,
            // BuiltInBuilder and the dataflow converter.
            Singleton("BuiltInNodeFactory", () => new BuiltInNodeFactory(Get<BuiltInMetadataFactory>("BuiltInMetadataFactory")));
            Singleton("ReportFactory",
                () => new ReportFactory(Get<ReportInfoMap>("ReportInfoMap"))
                {
                    EventMediator = EventMediator,
                    ModelManager = Get<ModelManager>("ModelManager"),
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager"),
                    HelpManager = Get<HelpManager>("HelpManager")
                });
            Singleton("ChannelFactory",
                () => new ChannelFactory
                {
                    EventMediator = EventMediator,
                    ModelManager = Get<ModelManager>("ModelManager"),
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager"),
                    HelpManager = Get<HelpManager>("HelpManager")
                });
            // Uses EditorNamingManager, the same singleton that EditingContextFactory holds, not
            // the per-flow NamingManager prototype.
            Singleton("CanvasObjectBuilder",
                () => new CanvasObjectBuilder(Get<StageInfoMap>("StageInfoMap"))
                {
                    ReportInfoMap = Get<ReportInfoMap>("ReportInfoMap"),
                    NamingManager = Get<NamingManager>("EditorNamingManager"),
                    EventMediator = EventMediator,
                    PainterManager = Get<PainterManager>("PainterManager")
                });
        }

        private void RegisterDataflowEditing()
        {
            // Method groups serve as the factories here, so CreateDataflowConverter and
            // CreateDataflowViewSerializer run only when the context builds these entries.
            Singleton("DataflowConverter", CreateDataflowConverter);
            Singleton("DataflowViewSerializer", CreateDataflowViewSerializer);
            // The drop operators in CreateDataflowOperators build through these three builders:
            // stage, built-in and report.
            Singleton("StageBuilder", () => new StageBuilder(Get<StageFactory>("StageFactory")));
            Singleton("BuiltInBuilder",
                () => new BuiltInBuilder(Get<BuiltInNodeFactory>("BuiltInNodeFactory")) { EventMediator = EventMediator });
            Singleton("ReportBuilder", () => new ReportBuilder(Get<ReportFactory>("ReportFactory")));
            Singleton("StageAnalyzer", () => new StageAnalyzer());
            // This StageCopier is shared by StageConnector, StageClipboardHelper,
            // ReusableStageConverter and the embedded-flow stage converter.
            Singleton("StageCopier",
                () => new StageCopier
                {
                    StageBuilder = Get<StageBuilder>("StageBuilder"),
                    CanvasObjectBuilder = Get<CanvasObjectBuilder>("CanvasObjectBuilder"),
                    BuiltInNodeFactory = Get<BuiltInNodeFactory>("BuiltInNodeFactory"),
                    ChannelFactory = Get<ChannelFactory>("ChannelFactory")
                });
            Singleton("StageConnector",
                () => new StageConnector
                {
                    StageBuilder = Get<StageBuilder>("StageBuilder"),
                    EventMediator = EventMediator,
                    StageCopier = Get<StageCopier>("StageCopier")
                });
            Singleton("StageClipboardHelper",
                () => new StageClipboardHelper
                {
                    StageBuilder = Get<StageBuilder>("StageBuilder"),
                    CanvasObjectBuilder = Get<CanvasObjectBuilder>("CanvasObjectBuilder"),
                    StageCopier = Get<StageCopier>("StageCopier"),
                    EventMediator = EventMediator,
                    StageAnalyzer = Get<StageAnalyzer>("StageAnalyzer")
                });
            // EditingContextFactory is registered further down in this method. The lookup still
            // works because Get runs only when this factory does.
            Singleton("ReusableStageConverter",
                () => new ReusableStageConverter(Get<StageFactory>("StageFactory"), Get<BuiltInNodeFactory>("BuiltInNodeFactory"),
                    Get<CanvasObjectBuilder>("CanvasObjectBuilder"), Get<DataflowIDHelper>("DataflowIDHelper"))
                {
                    EditingContextFactory = Get<EditingContextFactory>("EditingContextFactory"),
                    StageConnector = Get<StageConnector>("StageConnector"),
                    DataflowSaveHelper = Get<DataflowSaveHelper>("DataflowSaveHelper"),
                    StageCopier = Get<StageCopier>("StageCopier")
                });

            // Registered as a prototype, so each request gets a new Dataflow built by
            // CreateDataflow.
            Prototype("NewDataflow", CreateDataflow);
            // Each new canvas gets three new drop strategies, for stages, built-ins and reports,
            // which all build through the shared CanvasObjectBuilder.
            Prototype("NewCanvas",
                () => new CanvasControl
                {
                    EventMediator = EventMediator,
                    DropStrategies = new IDropStrategy[]
                    {
                        new StageDropStrategy(Get<CanvasObjectBuilder>("CanvasObjectBuilder")) { EventMediator = EventMediator },
                        new BuiltInDropStrategy(Get<CanvasObjectBuilder>("CanvasObjectBuilder")) { EventMediator = EventMediator },
                        new ReportDropStrategy(Get<CanvasObjectBuilder>("CanvasObjectBuilder")) { EventMediator = EventMediator }
                    }
                });
            // This delete helper is shared by the ungroup converter, every editing context and the
            // deleting operators made in CreateDataflowOperators.
            Singleton("DataflowObjectDeleteHelper",
                () => new DataflowObjectDeleteHelper
                {
                    EventMediator = EventMediator,
                    ModelManager = Get<ModelManager>("ModelManager"),
                    ViewManager = Get<ViewManager>("ViewManager"),
                    PainterManager = Get<PainterManager>("PainterManager")
                });
            Prototype("NewInspectionManager", () => new InspectionManager { EventMediator = EventMediator });
            // inspectionPane.Control is read each time this factory runs, so the pane must exist
            // before the first InspectionViewController is requested.
            Prototype("InspectionViewController", () => new InspectionViewController { ResultsPanel = inspectionPane.Control });
            Prototype("DataflowInspectionController",
                () => new DataflowInspectionController(EventMediator)
                {
                    InspectionViewController = Get<InspectionViewController>("InspectionViewController")
                });
            Prototype("NewDataflowNodeViewer", () => new DataflowNodeViewer());
            Prototype("NewDataflowNodeViewerControl",
                () => new DataflowNodeViewerControl(new ShowViewControl(Get<ViewManager>("ViewManager"))) { EventMediator = EventMediator });

            Singleton("ContextMenuProvider", CreateContextMenuProvider);
            // CreateDataflowOperators runs when this singleton is built, so the operator array is
            // created together with this factory.
            Singleton("DataflowControllerFactory",
                () => new DataflowControllerFactory
                {
                    EventMediator = EventMediator,
                    DataflowOperators = CreateDataflowOperators(),
                    ProcessFlowOperators = CreateProcessFlowOperators()
                });
            Singleton("ContainerControlFactory",
                () => new ContainerControlFactory { ContainerControlBuilder = new CanvasViewerBuilder() });
            // Holds the EditorNamingManager singleton, the dataflow and process-flow converters
            // and the shared ContainerControlFactory.
            Singleton("EditingContextFactory",
                () => new EditingContextFactory
                {
                    EventMediator = EventMediator,
                    NamingManager = Get<NamingManager>("EditorNamingManager"),
                    DataflowConverter = Get<DataflowConverter>("DataflowConverter"),
                    ProcessFlowConverter = Get<Elvizo.ESD.ProcessFlows.Conversion.ProcessFlowConverter>("ProcessFlowConverter"),
                    ContainerControlFactory = Get<ContainerControlFactory>("ContainerControlFactory")
                });

            Singleton("ToolboxFilterProvider", () => new ToolboxFilterProvider());
            // Checks against the shared StageInfoMap.
            Singleton("ConsistencyChecker", () => new ConsistencyChecker(Get<StageInfoMap>("StageInfoMap")));
            // ServiceFacade.Instance and validationResultsViewer are read when this factory runs,
            // not at registration.
            Singleton("DataflowValidator",
                () => new DataflowValidator(Get<DataflowConverter>("DataflowConverter"))
                {
                    DataflowService = ServiceFacade.Instance.DataFlowService,
                    CommonEditorDialogFactory = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory"),
                    ValidationResultsViewer = validationResultsViewer,
                    HelpManager = Get<HelpManager>("HelpManager")
                });
            // Each new editing context gets a new controller from CreateDataflowController, while
            // the converter and container factory are shared. ConfigureDataflowEditingContext is
            // passed as the configurer that sets its remaining properties.
            Prototype("NewDataflowEditingContext",
                () => new DataflowEditingContext(Get<DataflowControllerFactory>("DataflowControllerFactory").CreateDataflowController(),
                    Get<DataflowConverter>("DataflowConverter"), Get<ContainerControlFactory>("ContainerControlFactory")),
                ConfigureDataflowEditingContext);

            Singleton("EmbeddedFlowStageBuilder", () => new EmbeddedFlowStageBuilder { StageFactory = Get<StageFactory>("StageFactory") });
            Singleton("EmbeddedFlowBuilder",
                () =>
                {
                    // Its constructor is private: it is made the way a container makes it.
                    EmbeddedFlowBuilder builder = Reflect<EmbeddedFlowBuilder>(typeof(EmbeddedFlowBuilder),
                        Get<DataflowControllerFactory>("DataflowControllerFactory"));
                    // Set after construction, because the reflected constructor takes only the
                    // controller factory.
                    builder.StageClipboardHelper = Get<StageClipboardHelper>("StageClipboardHelper");
                    builder.ReusableStageConverter = Get<ReusableStageConverter>("ReusableStageConverter");
                    return builder;
                });
            Singleton("EmbeddedFlowStageConverter",
                () => new EmbeddedFlowStageConverter
                {
                    EmbeddedFlowStageBuilder = Get<EmbeddedFlowStageBuilder>("EmbeddedFlowStageBuilder"),
                    StageConnector = Get<StageConnector>("StageConnector"),
                    StageCopier = Get<StageCopier>("StageCopier")
                });
            Singleton("EmbeddedFlowCreateConverter",
                () => new EmbeddedFlowCreateConverter
                {
                    DataflowIdHelper = Get<DataflowIDHelper>("DataflowIDHelper"),
                    EmbeddedFlowBuilder = Get<EmbeddedFlowBuilder>("EmbeddedFlowBuilder"),
                    EmbeddedFlowStageConverter = Get<EmbeddedFlowStageConverter>("EmbeddedFlowStageConverter")
                });
            // Ungrouping uses the same clipboard helper as the copy and paste menu items and the
            // same delete helper as the deleting operators.
            Singleton("EmbeddedFlowUngroupConverter",
                () => new EmbeddedFlowUngroupConverter
                {
                    EmbeddedFlowBuilder = Get<EmbeddedFlowBuilder>("EmbeddedFlowBuilder"),
                    StageClipboardHelper = Get<StageClipboardHelper>("StageClipboardHelper"),
                    DeleteHelper = Get<DataflowObjectDeleteHelper>("DataflowObjectDeleteHelper")
                });
            // Combines the shared editing-context factory, controller factory, reusable-stage
            // converter, stage connector, save helper, view serializer and ID helper.
            Singleton("EmbeddedFlowReusableConverter",
                () => new EmbeddedFlowReusableConverter
                {
                    EditingContextFactory = Get<EditingContextFactory>("EditingContextFactory"),
                    DataflowControllerFactory = Get<DataflowControllerFactory>("DataflowControllerFactory"),
                    ReusableStageConverter = Get<ReusableStageConverter>("ReusableStageConverter"),
                    StageConnector = Get<StageConnector>("StageConnector"),
                    DataflowSaveHelper = Get<DataflowSaveHelper>("DataflowSaveHelper"),
                    ViewSerializer = Get<DataflowViewSerializer>("DataflowViewSerializer"),
                    DataflowIdHelper = Get<DataflowIDHelper>("DataflowIDHelper")
                });
        }

        private void ConfigureDataflowEditingContext(object target)
        {
            // The configurer receives a plain object, and this cast throws if it is given anything
            // other than a DataflowEditingContext.
            DataflowEditingContext editingContext = (DataflowEditingContext)target;
            editingContext.CommonEditorDialogFactory = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory");
            editingContext.EventMediator = EventMediator;
            editingContext.DataflowValidationHelper = Get<DataflowValidator>("DataflowValidator");
            editingContext.ViewSerializer = Get<DataflowViewSerializer>("DataflowViewSerializer");
            editingContext.DataflowObjectDeleteHelper = Get<DataflowObjectDeleteHelper>("DataflowObjectDeleteHelper");
            editingContext.ToolboxFilterProvider = Get<ToolboxFilterProvider>("ToolboxFilterProvider");
            editingContext.ConsistencyChecker = Get<ConsistencyChecker>("ConsistencyChecker");
            // DataflowExporter is fetched by name like the others, so it must be registered before
            // any editing context is configured.
            editingContext.DataflowExporter = Get<DataflowExporter>("DataflowExporter");
        }

        private object CreateDataflow()
        {
            // Every call makes a new structure, empty metadata and a new report, each wired to the
            // shared EventMediator, while the ChannelFactory is shared.
            DataflowStructure structure = new DataflowStructure { EventMediator = EventMediator };
            DataflowReport report = new DataflowReport { EventMediator = EventMediator };
            return new Dataflow(structure, new DataflowMetadata(), report, Get<ChannelFactory>("ChannelFactory"));
        }

        private object CreateDataflowConverter()
        {
            StageFactory stageFactory = Get<StageFactory>("StageFactory");
            ChannelFactory channelFactory = Get<ChannelFactory>("ChannelFactory");
            BuiltInNodeFactory builtInNodeFactory = Get<BuiltInNodeFactory>("BuiltInNodeFactory");
            StageMetadataFactory stageMetadataFactory = Get<StageMetadataFactory>("StageMetadataFactory");

            // An iterator's inner flow is converted with the same converters as the flow around it.
            SubgraphConverter subgraphConverter = new SubgraphConverter { ChannelFactory = channelFactory, EventMediator = EventMediator };
            // The inner-flow list leaves out the subgraph converter itself, so it holds only the
            // stage, built-in and channel converters.
            subgraphConverter.DataflowConverters = new IDataflowConverter[]
            {
                new StageConverter(stageFactory, stageMetadataFactory),
                new BuiltInConverter(builtInNodeFactory),
                new ChannelConverter(channelFactory)
            };
            // The outer list places the subgraph converter between built-ins and channels. Each
            // list gets its own StageConverter, BuiltInConverter and ChannelConverter instances
            // built over the same factories.
            StructureConverter structureConverter = new StructureConverter
            {
                DataflowConverters = new IDataflowConverter[]
                {
                    new StageConverter(stageFactory, stageMetadataFactory),
                    new BuiltInConverter(builtInNodeFactory),
                    subgraphConverter,
                    new ChannelConverter(channelFactory)
                }
            };
            // MetadataConverter takes the data flow service from ServiceFacade at the moment the
            // converter is built.
            return new DataflowConverter(structureConverter, new MetadataConverter(ServiceFacade.Instance.DataFlowService),
                new ReportConverter(Get<ReportFactory>("ReportFactory"), channelFactory), channelFactory)
            {
                EventMediator = EventMediator
            };
        }

        private object CreateDataflowViewSerializer()
        {
            CanvasObjectBuilder builder = Get<CanvasObjectBuilder>("CanvasObjectBuilder");
            // The version 3.0 format handles subgraphs, nodes, reports and links through four
            // strategies. The first three share the CanvasObjectBuilder.
            V30.ViewDataVersion30 version30 = new V30.ViewDataVersion30
            {
                ViewObjectStrategies = new V30.IVersion30ViewObjectStrategy[]
                {
                    new V30.CanvasSubGraphStrategyV30(builder),
                    new V30.CanvasNodeStrategyV30(builder),
                    new V30.ReportNodeStrategyV30(builder),
                    new V30.CanvasLinkStrategyV30()
                }
            };
            // The same version30 object is both listed and set as the default. ViewDataNoCanvas is
            // the second format, built over a CanvasGenerator on the same builder.
            return new DataflowViewSerializer
            {
                ViewDataFormats = new Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization.Formats.IViewDataFormat[]
                {
                    version30,
                    new ViewDataNoCanvas(new CanvasGenerator(builder))
                },
                DefaultViewDataFormat = version30
            };
        }

        private object CreateContextMenuProvider()
        {
            // One clipboard helper is shared by CreateEmbeddedFlow, which gets it in its
            // initializer, and by the four copy and paste items. Those items are internal, so they
            // are made by name and given the helper through WithClipboard.
            StageClipboardHelper clipboard = Get<StageClipboardHelper>("StageClipboardHelper");
            // The four reflected items are found by full name: ContextMenuProvider's namespace
            // followed by .Items and the class name.
            return new ContextMenuProvider
            {
                ContextItemProviders = new IDataflowContextItemProvider[]
                {
                    new ShowNodeOptionsItem { EventMediator = EventMediator },
                    new OpenSubflowItem { EventMediator = EventMediator },
                    new RefreshSubflowItem { EventMediator = EventMediator },
                    new InspectSubflowItem { EventMediator = EventMediator },
                    new OpenEmbeddedFlow { EventMediator = EventMediator },
                    new CreateEmbeddedFlow { EventMediator = EventMediator, StageClipboardHelper = clipboard },
                    new UpgroupEmbeddedFlow { EventMediator = EventMediator },
                    new CreateIteratorItem { EventMediator = EventMediator },
                    new ReusableStageItem { EventMediator = EventMediator },
                    WithClipboard(Reflect<IDataflowContextItemProvider>(typeof(ContextMenuProvider).Namespace + ".Items.CopyContextItem"), clipboard),
                    WithClipboard(Reflect<IDataflowContextItemProvider>(typeof(ContextMenuProvider).Namespace + ".Items.PasteContextItem"), clipboard),
                    WithClipboard(Reflect<IDataflowContextItemProvider>(typeof(ContextMenuProvider).Namespace + ".Items.PasteAsSourceContextItem"), clipboard),
                    WithClipboard(Reflect<IDataflowContextItemProvider>(typeof(ContextMenuProvider).Namespace + ".Items.PasteAsSinkContextItem"), clipboard),
                    new AddInspectionContextItem { EventMediator = EventMediator },
                    new DeleteInspectionContextItem { EventMediator = EventMediator },
                    new DeleteContextItem { EventMediator = EventMediator }
                }
            };
        }

        private IDataflowOperator[] CreateDataflowOperators()
        {
            // Fetched by name, so the menu operators use the same ContextMenuProvider singleton
            // that the context registers.
            ContextMenuProvider menuProvider = Get<ContextMenuProvider>("ContextMenuProvider");
            DataflowObjectDeleteHelper deleteHelper = Get<DataflowObjectDeleteHelper>("DataflowObjectDeleteHelper");
            // One RenameValidator serves both rename operators, the one for objects and the one
            // for inspection points.
            RenameValidator renameValidator = new RenameValidator();
            // DataflowEditMenuOperator and RemoveInspectionPointOperator are made by reflection.
            // The first takes the menu provider as its constructor argument. The second takes no
            // arguments and gets its DeleteHelper afterwards through the base class. Both names
            // are looked up in the assembly of ContextMenuProvider.
            return new IDataflowOperator[]
            {
                new DataflowContextMenuOperator(menuProvider),
                Reflect<IDataflowOperator>(typeof(IDataflowOperator).Namespace + ".DataflowEditMenuOperator", menuProvider),
                new DataflowNodeDoubleClickOperator(),
                new ChannelDoubleClickOperator(Get<StageFactory>("StageFactory")),
                new StageDropOperator(Get<StageBuilder>("StageBuilder")) { StageAnalyzer = Get<StageAnalyzer>("StageAnalyzer") },
                new BuiltInDropOperator(Get<BuiltInBuilder>("BuiltInBuilder")),
                new ReportDropOperator(Get<ReportBuilder>("ReportBuilder")),
                new NodeAddedOperator(),
                new LinkCreatedOperator(),
                new PortCreatedOperator(),
                new DynamicPortTrackingOperator(),
                new LinkStatusUpdatedOperator(),
                new ObjectRenamedOperator(renameValidator),
                new InspectionPointRenamedOperator(renameValidator),
                new ObjectDeletingOperator { DeleteHelper = deleteHelper },
                new ObjectDeletedOperator(deleteHelper),
                new RemoveNodeOperator { DeleteHelper = deleteHelper },
                new RemoveChannelOperator { DeleteHelper = deleteHelper },
                new RemoveReportOperator { DeleteHelper = deleteHelper },
                WithDeleteHelper(Reflect<AbstractObjectDeletingOperator>(typeof(IDataflowOperator).Namespace + ".RemoveInspectionPointOperator"), deleteHelper),
                new InspectionPointAddOperator(EventMediator),
                new ObjectMovingOperator(),
                new ObjectReparentOperator(),
                new IteratorCreateOperator(Get<StageConnector>("StageConnector"), Get<ChannelFactory>("ChannelFactory")),
                new ReusableStageOperator(Get<ReusableStageConverter>("ReusableStageConverter")),
                new FindObjectOnCanvasOperator(),
                new StagePainterChangedOperator(),
                new ReportPainterChangedOperator()
            };
        }
    }
}
