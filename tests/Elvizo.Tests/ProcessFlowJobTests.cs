/*
 * Drives the process-flow editor through the events, drop strategies, context-menu actions and
 * dialogs a user would trigger, then checks the flow's structure, its canvas and what the
 * process-flow service stored. The constructor sets up a composition with two registered jobs
 * before every test. NewProcessFlow then opens an editor tab, and the other helpers act on the
 * controller it returns. Drop and Link build nodes and links the way the canvas does, and Menu
 * finds an action item through the context-menu provider. Modal dialogs are answered by
 * ModalAnswer callbacks such as Name, Condition and ChooseFile, which fill in the dialog's
 * controls and click a button, returning false for a dialog they do not fill.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.Tests
{
    /// <summary>
    /// The process-flow editing jobs PF1-PF5 and a process flow's save, reopen, export and
    /// validation, in an editor tab opened from the main window, over the server's jobs as the
    /// activity catalog.
    /// </summary>
    public class ProcessFlowJobTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so the constructor's setup runs
        /// before every test.
        /// </summary>
        private readonly Composition composition;

        public ProcessFlowJobTests()
        {
            composition = Start.Compose();
            // These two jobs become the toolbox's activity entries that Drop looks up by name. The
            // RefreshEvent fired after adding them is what PF2 relies on to see them listed.
            Start.AddDataflow("LoadOrders", DataflowType.JOB);
            Start.AddDataflow("SendReport", DataflowType.JOB);
            composition.EventMediator.FireEvent(new RefreshEvent());
        }

        [Fact]
        public void PF1_ANewProcessFlowOpensInAnEditorTabAndASavedOneReopensWithItsLayout()
        {
            ProcessFlowController controller = NewProcessFlow();
            CanvasNode load = Drop(controller, "LoadOrders", 40, 40);
            CanvasNode report = Drop(controller, "SendReport", 300, 120);
            Link(controller, load, report);
            // The transition's ShowActivityOption action opens a modal options dialog; Condition
            // types the expression and presses OK. The last assertion reads the condition back
            // from the stored definition, not from the editor.
            using (new ModalAnswer(dialog => Condition(dialog, "status == \"failed\"")))
            {
                Menu(controller, controller.ProcessFlow.Structure.Transitions.Single(), "ShowActivityOption").ActionDelegate();
            }

            Save("NightlyLoad");
            // Closing the editor before opening the flow by its id means the assertions below run
            // against the reloaded flow, not the objects built above.
            composition.Shell.CloseActiveEditor();
            composition.EventMediator.FireEvent(new OpenProcessFlowEvent("NightlyLoad"));

            ProcessFlowController reopened = ((ProcessFlowEditingContext)composition.Shell.ActiveEditingContext).ProcessFlowController;
            Assert.Equal("NightlyLoad", composition.MainWindow.Editors.SelectedTab.Text);
            // Names are sorted so the check does not depend on the order in which the reloaded
            // activities come back.
            Assert.Equal(new[] { "LoadOrders", "SendReport" }, reopened.ProcessFlow.Structure.Activities.Select(a => a.Name).OrderBy(n => n).ToArray());
            Transition transition = reopened.ProcessFlow.Structure.Transitions.Single();
            Assert.Equal("LoadOrders", transition.FromActivity.Name);
            // The reopened SendReport node is reached through the model-view association of the
            // loaded transition's target, and it must sit where the original node sat, so the
            // layout is part of what was saved.
            CanvasNode reopenedReport = (CanvasNode)reopened.ModelViewAssociation.GetAssociatedCanvasObject(transition.ToActivity);
            Assert.Equal(report.Location, reopenedReport.Location);
            Assert.Single(reopened.Canvas.CanvasObjects.OfType<CanvasLink>());
            Assert.Equal("status == \"failed\"", ServiceFacade.Instance.ProcessflowService.GetDefinition("NightlyLoad").Transitions.Single().Condition);
        }

        [Fact]
        public void PF2_ActivitiesFromTheToolboxJoinTheFlowUnderUniqueLabelsAndAStageIsRefused()
        {
            TreeNode activities = composition.Toolbox.Tree.Nodes[ToolboxControl.ActivitiesGroup];
            // The third entry, success, is dropped like any job in PF3 and in the export test.
            Assert.Equal(new[] { "LoadOrders", "SendReport", "success" }, activities.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            ProcessFlowController controller = NewProcessFlow();
            // Opening a process-flow editor leaves the activities group expanded and the stages
            // group collapsed.
            Assert.True(activities.IsExpanded);
            Assert.False(composition.Toolbox.Tree.Nodes[ToolboxControl.StagesGroup].IsExpanded);

            CanvasNode first = Drop(controller, "LoadOrders", 40, 40);
            // Dropping the same job twice gives the second activity and its node the label
            // "LoadOrders 2", keeping names unique within the flow.
            CanvasNode second = Drop(controller, "LoadOrders", 200, 40);
            DiagramView view = controller.Canvas.Controls.OfType<DiagramView>().Single();
            // A stage spec is offered to every drop strategy, and none may accept it.
            bool stageTaken = controller.Canvas.DropStrategies.Any(s => s.CanDrop(view, DragArgs(new StageSpec("Read From File"), 10, 10)));

            Assert.False(stageTaken);
            Assert.Equal(new[] { "LoadOrders", "LoadOrders 2" }, controller.ProcessFlow.Structure.Activities.Select(a => a.Name).ToArray());
            Assert.Equal(new[] { "LoadOrders", "LoadOrders 2" }, new[] { first.Text, second.Text });
            // The drops alone must mark the editor as having unsaved changes.
            Assert.True(composition.Shell.ActiveEditingContext.Dirty);
        }

        [Fact]
        public void PF3_ALinkBecomesATransitionACycleRefusedIsRemovedAndADeleteIsConfirmed()
        {
            ProcessFlowController controller = NewProcessFlow();
            CanvasNode load = Drop(controller, "LoadOrders", 40, 40);
            CanvasNode report = Drop(controller, "SendReport", 300, 40);
            CanvasNode end = Drop(controller, "success", 500, 40);
            Link(controller, load, report);
            Link(controller, report, end);

            // Linking SendReport back to LoadOrders would close a cycle. Exactly one message box
            // appears and is answered No. The refused transition and its canvas link are then
            // removed, leaving only the two earlier ones.
            using (ModalAnswer answer = new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.No)))
            {
                Link(controller, report, load);
                Assert.Single(answer.Seen);
            }
            Assert.Equal(2, controller.ProcessFlow.Structure.Transitions.Length);
            Assert.Equal(2, controller.Canvas.CanvasObjects.OfType<CanvasLink>().Count());

            Transition last = controller.ProcessFlow.Structure.Transitions.Single(t => t.ToActivity.Name == "success");
            // Deleting the transition into success asks for confirmation. Answering Yes removes
            // the transition, its link and the input port it used on the success node.
            using (new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.Yes)))
            {
                Menu(controller, last, "DeleteTransition").ActionDelegate();
            }
            Assert.Equal("SendReport", controller.ProcessFlow.Structure.Transitions.Single().ToActivity.Name);
            Assert.Single(controller.Canvas.CanvasObjects.OfType<CanvasLink>());
            Assert.Empty(end.InputCanvasPorts);

            // Links whose start is moved to another activity take their old start port along only
            // once no other link starts there.
            CanvasNode other = Drop(controller, "LoadOrders", 40, 200);
            // A second link from LoadOrders' one output port to success means two links now start
            // at the same port. It needs a new input port on success, because the earlier one went
            // away with the deleted transition.
            CanvasPort shared = (CanvasPort)load.OutputCanvasPorts.Single(), toEnd = (CanvasPort)end.MakePort(true);
            end.AddLeftPort(toEnd);
            composition.EventMediator.FireEvent(new LinkCreatedEvent(controller.Canvas.ID, controller.Canvas.CreateLink(shared, toEnd)));
            // The links are copied into a list first, so the loop walks a fixed set while each
            // relink event is handled.
            foreach (CanvasLink moved in controller.Canvas.CanvasObjects.OfType<CanvasLink>().ToList())
            {
                // Checked before each move: after the first relink, shared must stay on LoadOrders
                // because the other link still starts there.
                Assert.Equal(new[] { shared }, load.OutputCanvasPorts);
                CanvasPort start = (CanvasPort)other.MakePort(false);
                other.AddRightPort(start);
                moved.FromCanvasPort = start;
                // The event carries shared as the previous start port and the unchanged end port
                // of the link just moved.
                composition.EventMediator.FireEvent(new LinkRelinkedEvent(controller.Canvas.ID, moved, shared, moved.ToCanvasPort, false));
            }
            // After the second move no link starts at shared, so it has been removed from
            // LoadOrders; both links remain.
            Assert.Empty(load.OutputCanvasPorts);
            Assert.Equal(2, controller.Canvas.CanvasObjects.OfType<CanvasLink>().Count());
        }

        [Fact]
        public void PF4_TheJoinAndSplitModesSwitchFromTheMenuWithACheckMark()
        {
            ProcessFlowController controller = NewProcessFlow();
            CanvasActivityNode node = (CanvasActivityNode)Drop(controller, "LoadOrders", 40, 40);
            Activity activity = controller.ProcessFlow.Structure.Activities.Single();
            // Clearing the flag here proves it is the menu actions themselves that set it again.
            composition.Shell.ActiveEditingContext.Dirty = false;

            // AllInput sets the join type and AllOutput the split type to AND. The node's All and
            // SplitAll flags must follow them.
            Menu(controller, activity, "AllInput").ActionDelegate();
            Menu(controller, activity, "AllOutput").ActionDelegate();

            Assert.Equal(BranchType.AND, activity.JoinType);
            Assert.Equal(BranchType.AND, activity.SplitType);
            Assert.True(node.All);
            Assert.True(node.SplitAll);
            // The chosen entry is painted with DefaultPainter and the unchosen FirstInput with
            // NullPainter; this is the check mark the test name refers to.
            Assert.IsType<DefaultPainter>(Menu(controller, activity, "AllInput").Painter);
            Assert.IsType<NullPainter>(Menu(controller, activity, "FirstInput").Painter);
            Assert.True(composition.Shell.ActiveEditingContext.Dirty);
        }

        [Fact]
        public void PF5_AnActivityShowsItsOptionsIsRenamedAndIsDeletedWithItsTransitions()
        {
            ProcessFlowController controller = NewProcessFlow();
            CanvasNode load = Drop(controller, "LoadOrders", 40, 40);
            CanvasNode report = Drop(controller, "SendReport", 300, 40);
            Link(controller, load, report);
            // The activity behind the canvas node, used both for the menu lookups and for the name
            // checks below.
            Activity loadActivity = (Activity)controller.ModelViewAssociation.GetAssociatedModelObject(load);

            // Cancelling the options dialog: exactly one dialog must appear.
            using (ModalAnswer answer = new ModalAnswer(dialog => ModalAnswer.Close(dialog, DialogResult.Cancel)))
            {
                Menu(controller, loadActivity, "ShowActivityOption").ActionDelegate();
                Assert.Single(answer.Seen);
            }

            // Renaming to another activity's name shows one message box and is cancelled. The
            // blank name is fired outside any ModalAnswer and is also cancelled. Only "Load" is
            // accepted and applied to the activity.
            ObjectRenamedEvent taken = new ObjectRenamedEvent(controller.Canvas.ID, load, load.Text, "SendReport");
            using (ModalAnswer answer = new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.OK)))
            {
                composition.EventMediator.FireEvent(taken);
                Assert.Single(answer.Seen);
            }
            ObjectRenamedEvent blank = new ObjectRenamedEvent(controller.Canvas.ID, load, load.Text, string.Empty);
            composition.EventMediator.FireEvent(blank);
            ObjectRenamedEvent renamed = new ObjectRenamedEvent(controller.Canvas.ID, load, load.Text, "Load");
            composition.EventMediator.FireEvent(renamed);
            Assert.True(taken.Cancel);
            Assert.True(blank.Cancel);
            Assert.False(renamed.Cancel);
            Assert.Equal("Load", loadActivity.Name);

            // The other activity uses its variable: the warning about that is answered with its OK
            // button.
            Activity reportActivity = (Activity)controller.ModelViewAssociation.GetAssociatedModelObject(report);
            // Gives SendReport a "when" property that refers, in ${...} form, to LoadOrders' first
            // activity variable, so that deleting LoadOrders raises the variable-in-use warning.
            reportActivity.Metadata.ActivityWrapperModel.Properties["when"] = "${" + loadActivity.Metadata.ActivityWrapperModel.ActivityVariables[0].Name + "}";
            // Plain message boxes are answered Yes, while the CommonEditorDialog warning is closed
            // with its OK button; its entry in Seen starts with the type name.
            using (ModalAnswer answer = new ModalAnswer(box =>
            {
                if (!(box is CommonEditorDialog))
                {
                    return ModalAnswer.Close(box, DialogResult.Yes);
                }
                Start.Descendants(box).OfType<Button>().First(button => button.Text == "OK").PerformClick();
                return true;
            }))
            {
                Menu(controller, loadActivity, "DeleteActivity").ActionDelegate();
                Assert.Contains(answer.Seen, seen => seen.StartsWith(nameof(CommonEditorDialog)));
            }
            // Deleting the activity also removes its transition and the canvas link.
            Assert.Equal("SendReport", controller.ProcessFlow.Structure.Activities.Single().Name);
            Assert.Empty(controller.ProcessFlow.Structure.Transitions);
            Assert.Empty(controller.Canvas.CanvasObjects.OfType<CanvasLink>());
        }

        [Fact]
        public void ExportAndValidate_TheFlowGoesToAFileAndAnActivityJoinedToNothingIsReported()
        {
            ProcessFlowController controller = NewProcessFlow();
            CanvasNode load = Drop(controller, "LoadOrders", 40, 40);
            CanvasNode report = Drop(controller, "SendReport", 300, 40);
            Link(controller, load, report);
            Drop(controller, "success", 500, 200);
            Save("NightlyLoad");
            // A fresh file name under the temp folder for each run.
            string file = Path.Combine(Path.GetTempPath(), "elvizo-tests", System.Guid.NewGuid().ToString("N") + ".xml");

            // ChooseFile returns false for a dialog without an editable combo box and a Save
            // button, leaving that dialog alone.
            using (new ModalAnswer(dialog => ChooseFile(dialog, file)))
            {
                composition.Shell.ActiveEditingContext.Export();
            }
            // The exported file is read back through the service's import: three activities,
            // counting the unlinked success, and the one transition.
            ProcessFlowDefinition exported = ServiceFacade.Instance.ProcessflowService.ImportProcessFlow(File.ReadAllText(file), true);
            Assert.Equal(3, exported.Activities.Length);
            Assert.Single(exported.Transitions);

            using (new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.OK)))
            {
                // The validation result box is answered OK. Success, dropped but never linked,
                // must be reported by its label and flagged with the error cue.
                composition.EventMediator.FireEvent(new ValidateEvent());
            }
            Activity end = controller.ProcessFlow.Structure.Activities.Single(a => a.Name == "success");
            Assert.False(controller.ValidateResults.Success);
            Assert.Contains(controller.ValidateResults.ValidationErrors, error => error.Label == "success");
            Assert.True(end.VisualCue.ActivityError);
        }

        [Fact]
        public void Expose_ANewProcessFlowIsNamedSavedAndExposed()
        {
            ProcessFlowController controller = NewProcessFlow();
            Link(controller, Drop(controller, "LoadOrders", 40, 40), Drop(controller, "SendReport", 300, 40));

            // Exposing an unsaved flow asks for its id in a ServiceIDDialog; the callback fills
            // only that dialog type.
            using (new ModalAnswer(dialog => dialog is ServiceIDDialog && Name(dialog, "NightlyLoad")))
            {
                composition.EventMediator.FireEvent(new ExposeToggleEvent());
            }

            Assert.True(ServiceFacade.Instance.ProcessflowService.GetDefinition("NightlyLoad").Exposed);
        }

        private ProcessFlowController NewProcessFlow()
        {
            // The new-flow event opens a tab and makes it active, so its controller is read from
            // the active editing context.
            composition.EventMediator.FireEvent(new NewProcessFlowEvent());
            return ((ProcessFlowEditingContext)composition.Shell.ActiveEditingContext).ProcessFlowController;
        }

        /// <summary>
        /// Drops the toolbox's activity onto the canvas, as a drag from the toolbox does.
        /// </summary>
        private CanvasNode Drop(ProcessFlowController controller, string activity, int x, int y)
        {
            // The toolbox entry is keyed by the job name; its Tag holds the spec placed in the
            // drag data.
            TreeNode item = composition.Toolbox.Tree.Nodes[ToolboxControl.ActivitiesGroup].Nodes[activity];
            DiagramView view = controller.Canvas.Controls.OfType<DiagramView>().Single();
            // DragEventArgs carries screen coordinates, so the view-relative point is converted
            // first, as in a real drag.
            Point screen = view.PointToScreen(new Point(x, y));
            DragEventArgs drag = DragArgs(item.Tag, screen.X, screen.Y);
            // First throws if no strategy accepts the drag; Single requires the drop to yield
            // exactly one object.
            IDropStrategy strategy = controller.Canvas.DropStrategies.First(s => s.CanDrop(view, drag));
            return (CanvasNode)strategy.Drop(view, drag).Single();
        }

        private static DragEventArgs DragArgs(object spec, int x, int y)
        {
            DataObject data = new DataObject();
            // The spec is stored under its own runtime type as the data format.
            data.SetData(spec.GetType(), spec);
            // No key state is set, and both the allowed effect and the effect are Copy.
            return new DragEventArgs(data, 0, x, y, DragDropEffects.Copy, DragDropEffects.Copy);
        }

        /// <summary>
        /// Draws a link from the one activity's right edge to the other, as the canvas does: a new
        /// port on each side, the link, and its LinkCreatedEvent.
        /// </summary>
        private void Link(ProcessFlowController controller, CanvasNode from, CanvasNode to)
        {
            // MakePort(false) makes an output port for the right edge and MakePort(true) an input
            // port for the left edge. Firing LinkCreatedEvent is what turns the link into a
            // transition, as PF3 checks.
            CanvasPort fromPort = (CanvasPort)from.MakePort(false);
            from.AddRightPort(fromPort);
            CanvasPort toPort = (CanvasPort)to.MakePort(true);
            to.AddLeftPort(toPort);
            ICanvasLink link = controller.Canvas.CreateLink(fromPort, toPort);
            composition.EventMediator.FireEvent(new LinkCreatedEvent(controller.Canvas.ID, link));
        }

        /// <summary>
        /// The entry with the key in the object's context menu, as a right-click shows it.
        /// </summary>
        private ActionItem Menu(ProcessFlowController controller, object modelObject, string key)
        {
            // The provider is taken from the composition by name. Its top-level actions are
            // searched first, then one level of sub-items, with a null ActionItems treated as
            // empty; First throws if the key is absent.
            ActionItem[] items = composition.Get<ProcessFlowContextMenuProvider>("ProcessFlowContextMenuProvider")
                .GetActionable(modelObject, controller).Actions;
            return items.Concat(items.SelectMany(item => item.ActionItems ?? new ActionItem[0])).First(item => item.Key == key);
        }

        private void Save(string id)
        {
            // Saving an unnamed flow asks for its id in a ServiceIDDialog. The assertion below
            // confirms the service now has a flow under that id.
            using (new ModalAnswer(dialog => dialog is ServiceIDDialog && Name(dialog, id)))
            {
                composition.Shell.SaveActiveEditor();
            }
            Assert.True(ServiceFacade.Instance.ProcessflowService.ProcessFlowExists(id));
        }

        /// <summary>
        /// Types the condition into the transition's options dialog and presses OK.
        /// </summary>
        private static bool Condition(Form dialog, string condition)
        {
            Start.Descendants(dialog).OfType<TextBox>().First().Text = condition;
            // The button text is compared with its & mnemonic markers removed.
            Start.Descendants(dialog).OfType<Button>().First(button => button.Text.Replace("&", "") == "OK").PerformClick();
            return true;
        }

        private static bool Name(Form dialog, string id)
        {
            Start.Descendants(dialog).OfType<TextBox>().First().Text = id;
            // The OK button is found by its control name rather than its text.
            Start.Descendants(dialog).OfType<Button>().First(button => button.Name == "okButton").PerformClick();
            return true;
        }

        /// <summary>
        /// Types the file's path into the file dialog and presses its Save button.
        /// </summary>
        private static bool ChooseFile(Form dialog, string file)
        {
            // The editable (DropDown style) combo box takes the file name; the Save button is
            // matched with & markers removed.
            ComboBox name = Start.Descendants(dialog).OfType<ComboBox>().FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown);
            Button accept = Start.Descendants(dialog).OfType<Button>().FirstOrDefault(button => button.Text.Replace("&", "") == "Save");
            if (name == null || accept == null)
            {
                return false;
            }
            name.Text = file;
            accept.PerformClick();
            return true;
        }
    }
}
