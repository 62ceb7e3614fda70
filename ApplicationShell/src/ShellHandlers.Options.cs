using System.Linq;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.DockPanes;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.Events;
using Elvizo.ESD.WebServiceProxies.Dataflow;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Inspection, left to the shell by the parts: Flow, Inspect runs the active dataflow with its
    /// inspection points as watches, and a subflow stage's Inspect Subflow (ShowInspectionResultsEvent)
    /// opens the subflow and inspects it with the data its stage receives in the flow it is used in.
    /// The results show in the inspection pane.
    /// </summary>
    public partial class ShellHandlers
    {
        private static readonly ILog optionsLog = LogManager.GetLogger(typeof(ShellHandlers).FullName + ".Options");

        private void SubscribeInspection()
        {
            ToolStripMenuItem flow = composition.MainWindow.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .FirstOrDefault(item => item.Text == "F&low");
            if (flow != null)
            {
                ToolStripMenuItem inspect = new ToolStripMenuItem("&Inspect");
                inspect.ShortcutKeys = Keys.Control | Keys.F5;
                inspect.Click += delegate { InspectActiveDataflow(); };
                flow.DropDownItems.Add(inspect);
            }
        }

        /// <summary>
        /// Runs the active dataflow's inspection and shows the inspection pane.
        /// </summary>
        public void InspectActiveDataflow()
        {
            ActiveDataflowEditor(context =>
            {
                context.RunInpsection();
                composition.MainWindow.ShowDockPane(InspectionPane.InspectionPaneKey);
            });
        }

        private void OnShowInspectionResults(IApplicationEvent applicationEvent)
        {
            string subflowId = ((ShowInspectionResultsEvent)applicationEvent).DataflowID;
            DataflowEditingContext user = ActiveEditingContext as DataflowEditingContext;
            // What the subflow's stage receives in this flow; null when nothing was inspected there.
            InspectionInputData[] input = user == null ? null : user.GetSubflowInspectInputData(subflowId);

            composition.EventMediator.FireEvent(new OpenDataflowEvent(subflowId));
            DataflowEditingContext subflow = ActiveEditingContext as DataflowEditingContext;
            if (subflow != null && subflow.FlowID == subflowId)
            {
                optionsLog.InfoFormat("Inspecting subflow {0} with {1} inputs", subflowId, input == null ? 0 : input.Length);
                subflow.RunSubflowInpsection(input);
            }
            composition.MainWindow.ShowDockPane(InspectionPane.InspectionPaneKey);
        }
    }
}
