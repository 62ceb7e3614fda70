using System;
using System.IO;

using log4net;
using Spring.Context;
using Spring.Context.Support;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.StartupTasks;
using Elvizo.ESD.EnterpriseServer;
using Elvizo.ESD.Managers.MRU;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The composition root: hands the server to the service facade, creates the event mediator and
    /// the application context with the named objects the parts ask for, runs the startup tasks,
    /// and opens the main window with its panes and the shell's event handlers.
    /// </summary>
    public partial class Composition
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Composition));

        private const string RecentFlowsFile = "RecentFlows.txt";

        private readonly StaticApplicationContext context = new StaticApplicationContext();
        private readonly string settingsFolder;

        /// <summary>
        /// Composes the program with its settings (the recent-flows list) in the user's folder.
        /// </summary>
        public Composition()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("Elvizo", "ESD")))
        {
        }

        /// <summary>
        /// Composes the program with its settings in the given folder.
        /// </summary>
        public Composition(string settingsFolder)
        {
            this.settingsFolder = settingsFolder;

            ServiceFacade.Instance = new InProcessServer();
            EventMediator = new EventMediator();

            RegisterCommon();
            RegisterCatalogs();
            RegisterDataflowEditing();
            RegisterProcessFlowEditing();
            RegisterSavingAndOpening();
            RegisterServerExplorer();
            RegisterExecution();
            ContextRegistry.RegisterContext(context);

            RunStartupTasks();

            MainWindow = new MainWindow(EventMediator);
            Shell = new ShellHandlers(this);
            DockPanes();
            log.Info("Composed");
        }

        public EventMediator EventMediator { get; private set; }

        public MainWindow MainWindow { get; private set; }

        /// <summary>
        /// The handlers of the events the parts raise and leave to the shell.
        /// </summary>
        public ShellHandlers Shell { get; private set; }

        /// <summary>
        /// The named object of the given type.
        /// </summary>
        public T Get<T>(string name) where T : class
        {
            return context.GetObject(name) as T;
        }

        private void RunStartupTasks()
        {
            new PrePopulateStageInfoMap(Get<IStageItemRetriever>("StageItemRetriever")).Execute();
            new PopulateStageInfoMap(Get<StageInfoMap>("StageInfoMap")).Execute();
            new PopulateReportInfoMap(Get<ReportInfoMap>("ReportInfoMap")).Execute();
            log.InfoFormat("Catalogs loaded: {0} stages, {1} reports",
                Get<StageInfoMap>("StageInfoMap").Count, Get<ReportInfoMap>("ReportInfoMap").Count);
        }

        private MRUFileManager CreateMRUFileManager()
        {
            return new MRUFileManager(Path.Combine(settingsFolder, RecentFlowsFile));
        }
    }
}
