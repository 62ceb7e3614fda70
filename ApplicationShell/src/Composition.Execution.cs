using System.Drawing;
using System.Windows.Forms;

using Common.Applications.Analysis;
using Infragistics.Win.UltraWinDock;

using Elvizo.ESD.ApplicationShell.Docking;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Opening;
using Elvizo.ESD.Common.Applications.Execution.Details;
using Elvizo.ESD.Common.Applications.Execution.History;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Opening;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Running and the execution history: the analysis tool that follows the jobs an editor submits
    /// (in a bottom pane of its own), the history dialog and the execution details.
    /// </summary>
    public partial class Composition
    {
        private readonly AnalysisPane analysisPane = new AnalysisPane();

        /// <summary>
        /// The job list of the analysis pane.
        /// </summary>
        public ListView AnalysisJobList
        {
            get { return (ListView)analysisPane.Control; }
        }

        private void RegisterExecution()
        {
            CommonEditorDialogFactory dialogs = Get<CommonEditorDialogFactory>("CommonEditorDialogFactory");

            // Each dataflow controller gets a tool of its own; they share the pane and its list.
            Prototype("NewAnalysisToolController",
                () => new AnalysisToolController
                {
                    JobList = AnalysisJobList,
                    AnalysisPane = new MainWindowPane(this, AnalysisPane.AnalysisPaneKey)
                });

            Singleton("ExecutionHistoryModel", () => new ExecutionHistoryModel());
            Singleton("ExecutionDetailsControl",
                () => new ExecutionDetailsControl
                {
                    DataflowOpenHelper = Get<DataflowOpenHelper>("DataflowOpenHelper"),
                    ProcessFlowOpenHelper = Get<ProcessFlowOpenHelper>("ProcessFlowOpenHelper"),
                    EventMediator = EventMediator
                });
            Singleton("ExecutionDetails",
                () => new ExecutionDetails(dialogs, Get<ExecutionDetailsControl>("ExecutionDetailsControl"))
                {
                    Model = Get<ExecutionHistoryModel>("ExecutionHistoryModel")
                });
            Singleton("JobHistoryControl",
                () => new JobHistoryControl(new DefaultJobHistoryStrategy()) { ExecutionDetails = Get<ExecutionDetails>("ExecutionDetails") });
            Singleton("ProcessFlowHistoryControl",
                () => new ProcessFlowHistoryControl { ExecutionDetails = Get<ExecutionDetails>("ExecutionDetails") });
            Singleton("ExecutionHistoryControl",
                () => new ExecutionHistoryControl(Get<JobHistoryControl>("JobHistoryControl"), Get<ProcessFlowHistoryControl>("ProcessFlowHistoryControl"))
                {
                    Model = Get<ExecutionHistoryModel>("ExecutionHistoryModel")
                });
            Singleton("ExecutionHistory",
                () => new ExecutionHistory(dialogs)
                {
                    ExecutionHistoryModel = Get<ExecutionHistoryModel>("ExecutionHistoryModel"),
                    EventMediator = EventMediator
                });
        }

        /// <summary>
        /// The bottom pane of the analysis tool: the jobs the editors submitted. It starts hidden
        /// and shows when a job is submitted.
        /// </summary>
        private sealed class AnalysisPane : DockPane
        {
            public const string AnalysisPaneKey = "AnalysisDockPane";

            public AnalysisPane()
                : base(AnalysisPaneKey, "Submitted Jobs", DockStyle.Bottom)
            {
                control = new ListView { FullRowSelect = true };
                MinimumSize = new Size(200, 100);
                Visible = false;
                IsTabGroup = true;
            }

            public override void Initialize()
            {
            }
        }

        /// <summary>
        /// A docked pane of the main window as the editors see it: showing it brings its tab to the
        /// front, activating it focuses its control.
        /// </summary>
        private sealed class MainWindowPane : DockablePaneBase
        {
            private readonly Composition composition;
            private readonly string key;

            public MainWindowPane(Composition composition, string key)
            {
                this.composition = composition;
                this.key = key;
            }

            public override void Show()
            {
                composition.MainWindow.ShowDockPane(key);
            }

            public override void Activate()
            {
                DockPane pane = composition.MainWindow.GetDockPane(key);
                if (pane != null && pane.Control.CanFocus)
                {
                    pane.Control.Focus();
                }
            }
        }
    }
}
