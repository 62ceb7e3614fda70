using System.Collections.Specialized;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The toolbox: the stages of the stage catalog that belong on the palette, the Input and
    /// Output of a flow's interface, and the report templates, each dragged onto a canvas as the
    /// node spec its drop strategy takes; and the activities of the activity catalog, dropped onto a
    /// process-flow canvas. On a refresh the stage catalog is loaded from the server again, so
    /// newly exposed subflows join it, and the toolbox is rebuilt. The items and groups a toolbox
    /// filter names (the Input and Output group is named InputsOutputs there) are left out.
    /// </summary>
    public class ToolboxControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ToolboxControl));

        public const string StagesGroup = "Stages";
        public const string InterfaceGroup = "Interface";
        public const string ReportsGroup = "Reports";
        public const string ActivitiesGroup = "Activities";

        private readonly TreeView tree = new TreeView();
        private readonly StageInfoMap stageInfoMap;
        private readonly ReportInfoMap reportInfoMap;
        private readonly ActivityInfoMap activityInfoMap;
        private readonly EventHelper eventHelper;
        private StringCollection hiddenNames = new StringCollection();

        /// <summary>
        /// A toolbox that lists the activities too; the activity catalog reloads itself on a
        /// refresh, so it is made (and listening) before the toolbox.
        /// </summary>
        public ToolboxControl(StageInfoMap stageInfoMap, ReportInfoMap reportInfoMap, ActivityInfoMap activityInfoMap, IEventMediator eventMediator)
        {
            this.stageInfoMap = stageInfoMap;
            this.reportInfoMap = reportInfoMap;
            this.activityInfoMap = activityInfoMap;

            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.ItemDrag += OnItemDrag;
            Controls.Add(tree);

            eventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(RefreshEvent), e => { stageInfoMap.Load(); Reload(); })
            });
            eventHelper.EventMediator = eventMediator;
            Reload();
        }

        /// <summary>
        /// The tree of groups and their items; each item's Tag is its node spec.
        /// </summary>
        public TreeView Tree
        {
            get { return tree; }
        }

        /// <summary>
        /// Lists the catalogs' items again, and from now on leaves out the items and groups with
        /// these names.
        /// </summary>
        public void Filter(StringCollection names)
        {
            hiddenNames = names;
            Reload();
        }

        /// <summary>
        /// Lists the catalogs' items again.
        /// </summary>
        public void Reload()
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();

            TreeNode stages = tree.Nodes.Add(StagesGroup, StagesGroup);
            foreach (StageInfo stageInfo in stageInfoMap.Values)
            {
                if (stageInfo.PaletteItem)
                {
                    stages.Nodes.Add(stageInfo.Name, stageInfo.Name).Tag = new StageSpec(stageInfo.Name);
                }
            }

            TreeNode flowInterface = tree.Nodes.Add("InputsOutputs", InterfaceGroup);
            flowInterface.Nodes.Add("Input", "Input").Tag = new BuiltInSpec(true);
            flowInterface.Nodes.Add("Output", "Output").Tag = new BuiltInSpec(false);

            TreeNode reports = tree.Nodes.Add(ReportsGroup, ReportsGroup);
            foreach (ReportInfo reportInfo in reportInfoMap.Values)
            {
                reports.Nodes.Add(reportInfo.Name, reportInfo.Name).Tag = new ReportSpec(reportInfo.Name);
            }

            if (activityInfoMap != null)
            {
                TreeNode activities = tree.Nodes.Add(ActivitiesGroup, ActivitiesGroup);
                foreach (ActivityInfo activityInfo in activityInfoMap.Values)
                {
                    activities.Nodes.Add(activityInfo.Name, activityInfo.Name).Tag = new ActivitySpec(activityInfo.Name);
                }
            }

            foreach (string name in hiddenNames)
            {
                foreach (TreeNode hidden in tree.Nodes.Find(name, true))
                {
                    hidden.Remove();
                }
            }

            tree.Sort();
            tree.ExpandAll();
            tree.EndUpdate();
            log.DebugFormat("Toolbox lists {0} stages and {1} reports", stages.Nodes.Count, reports.Nodes.Count);
        }

        private void OnItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (node != null && node.Tag != null)
            {
                DataObject data = new DataObject();
                data.SetData(node.Tag.GetType(), node.Tag);
                DoDragDrop(data, DragDropEffects.Copy);
            }
        }
    }
}
