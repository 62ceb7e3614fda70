/*
 * Fills the dataflows application's dock panes with their controls and hands them to the main
 * window in a fixed order. Some controls come from the composition's named registrations through
 * Get, and others are built here around the shared EventMediator. The typed properties cast a
 * pane's Control back to the type DockPanes gave it, so they are meant for use after DockPanes has
 * run. DockPanes in turn needs MainWindow to exist already.
 */
using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.Common.Applications.Dataflows.DockPanes;
using Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer;
using Elvizo.ESD.Common.Applications.Dataflows.Tasks;
using Elvizo.ESD.Common.Applications.Dataflows.Versions;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The seven panes of the dataflows application, with their controls.
    /// </summary>
    public partial class Composition
    {
        private readonly ServerExplorerPane serverExplorerPane = new ServerExplorerPane();
        private readonly TaskPane taskPane = new TaskPane();
        private readonly ToolboxDockPane toolboxPane = new ToolboxDockPane();
        private readonly DocumentPane documentPane = new DocumentPane();
        private readonly VersionsPane versionsPane = new VersionsPane();
        private readonly ValidationPane validationPane = new ValidationPane();
        private readonly InspectionPane inspectionPane = new InspectionPane();
        /// <summary>
        /// One viewer instance serves two roles: DockPanes makes it the validation pane's control,
        /// and the ProcessFlowValidator registration receives the same object, so process-flow
        /// validation results appear in that pane.
        /// </summary>
        private readonly ValidationResultsViewer validationResultsViewer = new ValidationResultsViewer();

        /// <summary>
        /// The server tree of the explorer pane.
        /// </summary>
        public ServerExplorerTreeControl ServerExplorer
        {
            get { return (ServerExplorerTreeControl)serverExplorerPane.Control; }
        }

        /// <summary>
        /// The toolbox of the toolbox pane.
        /// </summary>
        public ToolboxControl Toolbox
        {
            get { return (ToolboxControl)toolboxPane.Control; }
        }

        /// <summary>
        /// The outline of the document pane.
        /// </summary>
        public DocumentTreeControl DocumentTree
        {
            get { return (DocumentTreeControl)documentPane.Control; }
        }

        private void DockPanes()
        {
            serverExplorerPane.Control = Get<ServerExplorerTreeControl>("ServerExplorerTreeControl");
            taskPane.Control = Get<TaskListControl>("TaskListControl");
            // The toolbox reads the stage, report and activity info maps, so those names must
            // resolve when DockPanes runs.
            toolboxPane.Control = new ToolboxControl(Get<StageInfoMap>("StageInfoMap"), Get<ReportInfoMap>("ReportInfoMap"),
                Get<Elvizo.ESD.ProcessFlows.Activities.ActivityInfoMap>("ActivityInfoMap"), EventMediator);
            documentPane.Control = new DocumentTreeControl(EventMediator);
            documentPane.EventMediator = EventMediator;
            versionsPane.Control = new VersionsControlHost();
            versionsPane.EventMediator = EventMediator;
            validationPane.Control = validationResultsViewer;

            // The versions pane reports its start to the shell, which must be listening by then.
            Dock(serverExplorerPane);
            Dock(taskPane);
            Dock(toolboxPane);
            Dock(documentPane);
            Dock(versionsPane);
            Dock(validationPane);
            Dock(inspectionPane);
            Dock(analysisPane);
        }

        /// <summary>
        /// Initialize runs before AddDockPane, which reads the pane's key, caption, side,
        /// visibility and control; panes docked to the same side get their tabs in the order of
        /// these calls.
        /// </summary>
        private void Dock(DockPane pane)
        {
            pane.Initialize();
            MainWindow.AddDockPane(pane);
        }
    }
}
