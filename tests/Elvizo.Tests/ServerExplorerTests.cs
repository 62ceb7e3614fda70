using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.Tests
{
    /// <summary>
    /// The server explorer jobs (SE1-SE3, SE5), run from the explorer pane of the composed program.
    /// </summary>
    public class ServerExplorerTests
    {
        [Fact]
        public void SE1_RefreshShowsTheServersFlowsAndTheSearchFiltersThem()
        {
            Composition composition = Start.Compose();
            Start.AddDataflow("Orders", DataflowType.JOB);
            Start.AddDataflow("Customers", DataflowType.SUBFLOW);

            composition.EventMediator.FireEvent(new RefreshEvent());

            // Flows in no folder are listed under the server, after its folders, by name.
            AbstractExplorerItem server = (AbstractExplorerItem)Start.Tree(composition.ServerExplorer).Nodes[0];
            Assert.Equal(new[] { "Flows", "Customers", "Orders" }, server.Nodes.Cast<AbstractExplorerItem>().Select(node => node.Text).ToArray());

            // Typing in the search box hides the flows that don't match.
            TextBox search = Start.Descendants(composition.ServerExplorer).OfType<ElementHost>().Single().Controls.OfType<TextBox>().Single();
            search.Text = "Ord";
            Assert.True(Start.Node(composition, "Orders").Visible);
            Assert.False(Start.Node(composition, "Customers").Visible);
        }

        [Fact]
        public void SE2_NewFolderIsNamedStoredRenamedMovedAndDeleted()
        {
            Composition composition = Start.Compose();
            AbstractExplorerItem root = Start.Nodes(composition).First(node => node.ServerObject is Folder);

            Start.Act(root, "FolderNewFolder");
            Start.Act(root, "FolderNewFolder");
            AbstractExplorerItem second = Start.Node(composition, "New Folder1");

            // A name already taken is refused and the edit goes on; Escape ends it, and another node
            // can be selected again.
            using (new ModalAnswer(form => ModalAnswer.Close(form, DialogResult.OK)))
            {
                LabelEditor(composition).Text = "New Folder";
                Press(LabelEditor(composition), Keys.Enter);
            }
            Application.DoEvents();
            Press(LabelEditor(composition), Keys.Escape);
            Start.Node(composition, "New Folder").Selected = true;
            Assert.True(Start.Node(composition, "New Folder").Selected);

            // A refresh ends such an edit as well; the tree takes selections again.
            Start.Act(second, "FolderRename");
            using (new ModalAnswer(form => ModalAnswer.Close(form, DialogResult.OK)))
            {
                LabelEditor(composition).Text = "New Folder";
                Press(LabelEditor(composition), Keys.Enter);
            }
            composition.EventMediator.FireEvent(new RefreshEvent());
            Start.Node(composition, "New Folder").Selected = true;
            Assert.True(Start.Node(composition, "New Folder").Selected);
            second = Start.Node(composition, "New Folder1");

            second.Label = "Archive";

            Folder stored = ServiceFacade.Instance.FolderServices.GetRootFolders()[0];
            Assert.Equal(new[] { "New Folder", "Archive" }, stored.items.Select(folder => folder.label).ToArray());

            // Dropping one folder on the other moves it there, on the server too.
            AbstractExplorerItem first = Start.Node(composition, "New Folder");
            first.ObjectDropped(second);
            Folder moved = ServiceFacade.Instance.FolderServices.GetRootFolders()[0].items.Single();
            Assert.Equal("New Folder", moved.label);
            Assert.Equal(new[] { "Archive" }, moved.items.Select(folder => folder.label).ToArray());

            using (new ModalAnswer(form => ModalAnswer.Close(form, DialogResult.Yes)))
            {
                Start.Act(second, "FolderDelete");
            }
            Assert.Empty(ServiceFacade.Instance.FolderServices.GetRootFolders()[0].items.Single().items);
        }

        [Fact]
        public void SE3_NewJobInAFolderIsNamedSavedAndListed()
        {
            Composition composition = Start.Compose();
            AbstractExplorerItem root = Start.Node(composition, "Flows");

            using (new ModalAnswer(form => form is ServiceIDDialog && Name(form, "NightlyLoad")))
            {
                Start.Act(root, "FolderNewJobName");
            }

            Assert.True(ServiceFacade.Instance.DataFlowService.DataflowExists("NightlyLoad"));
            Assert.Equal(DataflowType.JOB, ServiceFacade.Instance.DataFlowService.GetDataflow("NightlyLoad").type);
            Assert.Contains(Start.Nodes(composition), node => node.Text == "NightlyLoad");
            // The folder's New Job opens the new flow in an editor.
            Assert.Single(composition.MainWindow.Editors.TabPages);
            Assert.Equal("NightlyLoad", composition.Shell.ActiveEditingContext.FlowID);
        }

        [Fact]
        public void SE5_DeletingAFlowAsksRemovesItOnTheServerAndFromTheTree()
        {
            Composition composition = Start.Compose();
            Start.AddDataflow("Orders", DataflowType.JOB);
            ServiceFacade.Instance.DataFlowService.AddDataflow(new DataflowDefinition
            {
                ID = "Customers",
                type = DataflowType.JOB,
                stages = new StageDefinitionCollection { new StageDefinition { id = "a", label = "Lines", stageName = "Read From File" } }
            });
            composition.EventMediator.FireEvent(new RefreshEvent());
            Start.Act(Start.Node(composition, "Orders"), "DataflowOpen");
            Start.Act(Start.Node(composition, "Customers"), "DataflowOpen");
            composition.MainWindow.Editors.SelectedIndex = 0;

            using (ModalAnswer answer = new ModalAnswer(form => ModalAnswer.Close(form, DialogResult.Yes)))
            {
                Start.Act(Start.Node(composition, "Orders"), "DataflowDelete");
                Assert.NotEmpty(answer.Seen);
            }
            // The deleted flow's editor is closed; the other one is shown, and the outline lists its nodes.
            TabPage left = composition.MainWindow.Editors.TabPages.Cast<TabPage>().Single();
            Assert.True(left.Visible);
            Assert.Equal("Customers", composition.Shell.ActiveEditingContext.FlowID);
            Assert.Equal(new[] { "Lines" }, composition.DocumentTree.Tree.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray());

            Assert.False(ServiceFacade.Instance.DataFlowService.DataflowExists("Orders"));
            Assert.True(ServiceFacade.Instance.DataFlowService.DataflowExists("Customers"));
            Assert.DoesNotContain(Start.Nodes(composition), node => node.Text == "Orders");
        }

        /// <summary>
        /// The text box of the explorer tree's open label edit.
        /// </summary>
        private static TextBox LabelEditor(Composition composition)
        {
            return Start.Descendants(Start.Tree(composition.ServerExplorer)).OfType<TextBox>().First(box => box.Visible);
        }

        /// <summary>
        /// Presses the key in the control, as the keyboard does (WM_KEYDOWN).
        /// </summary>
        private static void Press(Control control, Keys key)
        {
            Message keyDown = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            control.WindowTarget.OnMessage(ref keyDown);
        }

        /// <summary>
        /// Types the name into the ID dialog and presses OK.
        /// </summary>
        private static bool Name(Form dialog, string id)
        {
            Start.Descendants(dialog).OfType<TextBox>().First().Text = id;
            Start.Descendants(dialog).OfType<Button>().First(button => button.Name == "okButton").PerformClick();
            return true;
        }
    }
}
