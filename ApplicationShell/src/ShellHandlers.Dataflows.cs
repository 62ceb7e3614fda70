using System.Windows.Forms;

using Infragistics.Win.UltraWinDock;
using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.DockPanes;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving;
using Elvizo.ESD.Managers.Views;

using DataflowType = Elvizo.ESD.Dataflows.DataflowType;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The dataflow editing commands the parts leave to the shell: Save As, the change of a
    /// dataflow's type (job, service, subflow), the validation pane of each editor and the
    /// outline's find-on-canvas, each through the helper or event that exists for it.
    /// </summary>
    public partial class ShellHandlers
    {
        private static readonly ILog dataflowLog = LogManager.GetLogger(typeof(ShellHandlers).FullName + ".Dataflows");

        private EventHelper dataflowEventHelper;
        private bool outlineHooked;

        private void SubscribeDataflowEditing()
        {
            composition.MainWindow.SaveAsRequested += delegate { SaveActiveEditorAs(); };
            editors.ControlAdded += OnEditorAdded;

            dataflowEventHelper = new EventHelper(new IEventSubscription[]
            {
                new EventSubscription(typeof(ChangeToJobEvent), e => ChangeActiveDataflowType(DataflowType.Job)),
                new EventSubscription(typeof(ChangeToServiceEvent), e => ChangeActiveDataflowType(DataflowType.Service)),
                new EventSubscription(typeof(ChangeToSubflowEvent), e => ChangeActiveDataflowType(DataflowType.Subflow))
            });
            dataflowEventHelper.EventMediator = composition.EventMediator;
        }

        /// <summary>
        /// A new editor shows its validation results in the main window's validation pane.
        /// </summary>
        private void OnEditorAdded(object sender, ControlEventArgs e)
        {
            EditingContext context;
            TabPage page = e.Control as TabPage;
            if (page != null && contexts.TryGetValue(page, out context))
            {
                context.ValidateControlPane = new MainWindowPane(composition.MainWindow, ValidationPane.ValidationPaneKey);
            }
            // The outline is docked after the shell starts; it is listened to from the first editor on.
            if (!outlineHooked && composition.DocumentTree != null)
            {
                composition.DocumentTree.Tree.AfterSelect += OnOutlineSelected;
                outlineHooked = true;
            }
        }

        /// <summary>
        /// A node picked in the document outline is found on the active dataflow editor's canvas.
        /// </summary>
        private void OnOutlineSelected(object sender, TreeViewEventArgs e)
        {
            DataflowEditingContext context = ActiveEditingContext as DataflowEditingContext;
            if (context == null || e.Node == null)
            {
                return;
            }
            DataflowController controller = context.GetSelectedFlowController();
            IViewable node = controller.FindNodeByPath(e.Node.Name);
            if (node != null)
            {
                composition.EventMediator.FireEvent(new FindDataflowObjectOnCanvasEvent(controller.Dataflow.Metadata.ID, node.ID));
            }
        }

        /// <summary>
        /// Saves the active editor's flow under a new ID, which its save helper asks for; the editor
        /// then holds the new flow.
        /// </summary>
        public void SaveActiveEditorAs()
        {
            EditingContext context = ActiveEditingContext;
            DataflowEditingContext dataflowContext = context as DataflowEditingContext;
            ProcessFlowEditingContext processFlowContext = context as ProcessFlowEditingContext;
            if (dataflowContext != null)
            {
                composition.Get<DataflowSaveHelper>("DataflowSaveHelper").SaveAsAndCheckout(dataflowContext);
            }
            else if (processFlowContext != null)
            {
                composition.Get<ProcessFlowSaveHelper>("ProcessFlowSaveHelper").SaveAsAndCheckout(processFlowContext);
            }
            if (context != null)
            {
                editors.SelectedTab.Text = context.FlowID;
                dataflowLog.InfoFormat("Saved as {0}", context.FlowID);
            }
        }

        /// <summary>
        /// Changes the type of the active dataflow editor's flow; the editing context asks the user
        /// first and removes what the new type does not allow.
        /// </summary>
        private void ChangeActiveDataflowType(DataflowType newType)
        {
            DataflowEditingContext context = ActiveEditingContext as DataflowEditingContext;
            if (context != null && context.DataflowType != newType)
            {
                context.ChangeDataflowType(newType);
                editors.SelectedTab.Text = context.FlowID;
            }
        }

        /// <summary>
        /// A pane of the main window's dock areas, as the editors ask for it: showing or activating
        /// it brings its tab to the front.
        /// </summary>
        private class MainWindowPane : DockablePaneBase
        {
            private readonly MainWindow mainWindow;
            private readonly string key;

            public MainWindowPane(MainWindow mainWindow, string key)
            {
                this.mainWindow = mainWindow;
                this.key = key;
            }

            public override void Show()
            {
                mainWindow.ShowDockPane(key);
            }

            public override void Activate()
            {
                mainWindow.ShowDockPane(key);
            }
        }
    }
}
