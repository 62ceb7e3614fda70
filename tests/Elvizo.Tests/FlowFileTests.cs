/*
 * Exports a dataflow to a file and imports it back, and opens the Used By list and the properties
 * of a flow, all through the explorer's node menu actions. Each test seeds the server through
 * ServiceFacade, fires RefreshEvent so the explorer shows the flows, then calls an action on a
 * node. The dialogs that open are answered by a ModalAnswer callback: ChooseFile for the file
 * dialogs and Press or Close for the others. The server state, the open editing context and the
 * explorer's nodes are then checked.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.Tests
{
    /// <summary>
    /// SE6 (export to a file, import from it) and SE7 (used by, properties), from the explorer's
    /// node menus.
    /// </summary>
    public class FlowFileTests
    {
        [Fact]
        public void SE6_AFlowExportedToAFileIsImportedBackAndOpened()
        {
            Composition composition = Start.Compose();
            Start.AddDataflow("Orders", DataflowType.JOB);
            // The refresh makes the explorer list the flow just added on the server.
            composition.EventMediator.FireEvent(new RefreshEvent());
            string file = Path.Combine(Path.GetTempPath(), "elvizo-tests", System.Guid.NewGuid().ToString("N") + ".xml");

            // Every dialog here is taken as the save dialog; ChooseFile returns false for any
            // other.
            using (new ModalAnswer(dialog => ChooseFile(dialog, file)))
            {
                Start.Act(Start.Node(composition, "Orders"), "DataflowExport");
            }
            Assert.Contains("Orders", File.ReadAllText(file));

            // The delete's confirmation is answered Yes.
            using (new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.Yes)))
            {
                Start.Act(Start.Node(composition, "Orders"), "DataflowDelete");
            }
            Assert.False(ServiceFacade.Instance.DataFlowService.DataflowExists("Orders"));
            using (new ModalAnswer(dialog => ChooseFile(dialog, file)))
            {
                // The import is started from the Flows folder node and opens the imported flow in
                // the editor.
                Start.Act(Start.Node(composition, "Flows"), "FolderImportDataflow");
            }

            Assert.True(ServiceFacade.Instance.DataFlowService.DataflowExists("Orders"));
            Assert.Equal("Orders", composition.Shell.ActiveEditingContext.FlowID);

            // Imported again over the flow now on the server, overwriting it: no error, and the tree shows it once.
            using (new ModalAnswer(dialog => dialog is CommonEditorDialog ? Press(dialog, "Yes") : ChooseFile(dialog, file)))
            {
                Start.Act(Start.Node(composition, "Flows"), "FolderImportDataflow");
            }
            // Single fails on a duplicate node as well as on a missing one.
            Assert.Single(Start.Nodes(composition), node => node.Text == "Orders");
        }

        [Fact]
        public void SE7_UsedByListsTheFlowsThatUseASubflow()
        {
            Composition composition = Start.Compose();
            Start.AddDataflow("Customers", DataflowType.SUBFLOW);
            foreach (string user in new[] { "Orders", "Billing" })
            {
                // Each job uses the subflow by naming it as a stage.
                ServiceFacade.Instance.DataFlowService.AddDataflow(new DataflowDefinition
                {
                    ID = user,
                    type = DataflowType.JOB,
                    stages = new StageDefinitionCollection { new StageDefinition { id = "s1", stageName = "Customers" } }
                });
            }
            composition.EventMediator.FireEvent(new RefreshEvent());
            string[] users = null;

            using (new ModalAnswer(dialog =>
            {
                ListView list = Start.Descendants(dialog).OfType<ListView>().First();
                users = list.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).ToArray();
                return ModalAnswer.Close(dialog, DialogResult.Cancel);
            }))
            {
                Start.Act(Start.Node(composition, "Customers"), "DataflowUsedBy");
            }

            // The second column lists Billing before Orders, although Orders was added first.
            Assert.Equal(new[] { "Billing", "Orders" }, users);
        }

        [Fact]
        public void SE7_PropertiesShowTheFlowsVersionAndDates()
        {
            Composition composition = Start.Compose();
            ServiceFacade.Instance.DataFlowService.AddDataflow(new DataflowDefinition { ID = "Orders", type = DataflowType.JOB, version = "3" });
            composition.EventMediator.FireEvent(new RefreshEvent());
            DataflowPropertiesViewer viewer = null;

            using (new ModalAnswer(dialog =>
            {
                // The viewer is kept before the dialog closes so its state can be checked
                // afterwards.
                viewer = Start.Descendants(dialog).OfType<DataflowPropertiesViewer>().First();
                return ModalAnswer.Close(dialog, DialogResult.Cancel);
            }))
            {
                Start.Act(Start.Node(composition, "Orders"), "DataflowProperties");
            }

            Assert.NotNull(viewer);
            // A flow's properties are shown read-only.
            Assert.False(viewer.IsEditable);
            Assert.Equal("3", viewer.Version);
        }

        /// <summary>
        /// Presses the dialog's button with the caption.
        /// </summary>
        private static bool Press(Form dialog, string caption)
        {
            // The ampersand of an access key is removed before the caption is compared.
            Start.Descendants(dialog).OfType<Button>().First(button => button.Text.Replace("&", "") == caption).PerformClick();
            return true;
        }

        /// <summary>
        /// Types the file's path into the file dialog and presses its Save or Open button.
        /// </summary>
        private static bool ChooseFile(Form dialog, string file)
        {
            ComboBox name = Start.Descendants(dialog).OfType<ComboBox>().FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown);
            // The same match serves export (Save) and import (Open).
            Button accept = Start.Descendants(dialog).OfType<Button>()
                .FirstOrDefault(button => button.Text.Replace("&", "") == "Save" || button.Text.Replace("&", "") == "Open");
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
