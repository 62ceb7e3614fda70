/*
 * Runs dataflow jobs and process flows from the main window and works the execution history and
 * details dialogs, then checks what reached the server through ServiceFacade. Each test builds a
 * fresh composition and seeds definitions with AddJob or AddProcessFlow. It then fires an open
 * event followed by RunCurrentJobEvent, and answers each modal dialog with a ModalAnswer callback.
 * Flags and lists captured from the test (exported, done, shown, detailsSeen) carry state between
 * callback calls so that each dialog's steps are taken once. Clicks that open a further modal are
 * posted with BeginInvoke so the callback can return first. Grid rows and headers are clicked
 * through DataGridView's non-public mouse handlers, reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Xunit;

using Infragistics.Win.UltraWinGrid;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Execution.Details;
using Elvizo.ESD.Common.Applications.Execution.History;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Core;
using Elvizo.ESD.EnterpriseServer;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.Tests
{
    /// <summary>
    /// RU1 (run the open flow), EX1 (execution history), EX2 (control a run) and EX3 (execution
    /// details), from the main window's commands.
    /// </summary>
    public class ExecutionJobTests
    {
        [Fact]
        public void RU1_RunningOpenJobsSubmitsThemAndAnUnconfiguredSourceIsRefused()
        {
            Composition composition = Start.Compose();
            AddJob("Orders", "Read From File", "Write To File");
            AddJob("Billing", "Read From File", "Write To File");
            // The third job's stages name "source" and "sink", which the run is expected to refuse
            // with an error box.
            AddJob("Unset", "source", "sink");

            List<string> seen;
            // Every box is closed with OK, and Seen keeps each answered dialog as "type: text".
            using (ModalAnswer answer = new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.OK)))
            {
                Run(composition, "Orders");
                Run(composition, "Billing");
                Run(composition, "Unset");
                seen = answer.Seen;
            }

            // Distinct folds repeats of the same box together, so the assertion only requires that
            // the run error is the one kind of box shown.
            Assert.Equal(new[] { "MessageBoxForm: Could not run job.  Aborting.." }, seen.Distinct());
            // Only the two runnable jobs reach the job service, listed in the order they were
            // submitted.
            Assert.Equal(new[] { "Orders", "Billing" }, Jobs().Select(job => job.name));
            // The analysis tool follows the submitted jobs in its pane, newest first.
            Assert.Equal(new[] { "Billing", "Orders" }, composition.AnalysisJobList.Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text));

            // Its source and sink configured in their dialogs, the open job runs.
            CanvasControl canvas = ((DataflowEditingContext)composition.Shell.ActiveEditingContext).DataflowController.Canvas;
            // A stage dialog that holds an options grid gets "orders.csv" on the row tagged "file"
            // and is accepted with its own OK button; any other dialog is closed with OK.
            using (new ModalAnswer(dialog =>
            {
                DataGridView options = Start.Descendants(dialog).OfType<DataGridView>().FirstOrDefault();
                if (options == null)
                {
                    return ModalAnswer.Close(dialog, DialogResult.OK);
                }
                options.Rows.Cast<DataGridViewRow>().First(row => (string)row.Tag == "file").Cells[1].Value = "orders.csv";
                Start.Descendants(dialog).OfType<Button>().First(button => button.Text == "OK").PerformClick();
                return true;
            }))
            {
                // The nodes are copied to a list before any event fires, so the loop does not walk
                // the canvas's live collection while the opened dialogs act on it.
                foreach (Elvizo.ESD.Controls.Canvas.Objects.CanvasNode stage in canvas.CanvasObjects.OfType<Elvizo.ESD.Controls.Canvas.Objects.CanvasNode>().ToList())
                {
                    composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(canvas.ID, stage));
                }
                // With both stages configured, the still open Unset job is run again and becomes
                // the third submitted job.
                composition.EventMediator.FireEvent(new RunCurrentJobEvent());
            }
            // Unset now follows Orders and Billing in the job list.
            Assert.Equal(new[] { "Orders", "Billing", "Unset" }, Jobs().Select(job => job.name));
        }

        [Fact]
        public void RU1_RunningTheOpenProcessFlowSubmitsItAndOneWithoutSuccessIsRefused()
        {
            Composition composition = Start.Compose();
            AddJob("Orders", "Read From File", "Write To File");
            AddProcessFlow("Nightly", "Orders", "success");
            // Unfinished has no "success" activity and is expected to be refused; Nightly ends
            // with one.
            AddProcessFlow("Unfinished", "Orders");

            List<string> seen;
            using (ModalAnswer answer = new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.OK)))
            {
                RunProcessFlow(composition, "Nightly");
                RunProcessFlow(composition, "Unfinished");
                seen = answer.Seen;
            }

            // Only one box is shown in all, the refusal of Unfinished.
            Assert.Equal(new[] { "MessageBoxForm: Could Not Run Process Flow" }, seen);
            // Single also proves the refused flow left no status on the server.
            ProcessFlowStatus run = Assert.Single(ServiceFacade.Instance.ProcessflowService.ListProcessFlowStatus(new WebServiceQuery()));
            Assert.Equal("Nightly", run.ProcessFlowId);
            // The status keeps the activities in definition order, labelled by their names.
            Assert.Equal(new[] { "Orders", "success" }, run.ActivitiesStatus.Select(activity => activity.Label));
        }

        [Fact]
        public void EX1_HistoryListsTheRunsFiltersSortsPagesAndExportsThem()
        {
            Composition composition = Start.Compose();
            AddJob("Orders", "Read From File", "Write To File");
            AddJob("Billing", "Read From File", "Write To File");
            AddProcessFlow("Nightly", "Orders", "success");
            // Six job runs alternating Orders, Billing, plus one process flow run, give the
            // history rows to page, sort and filter.
            for (int i = 0; i < 3; i++)
            {
                Run(composition, "Orders");
                Run(composition, "Billing");
            }
            RunProcessFlow(composition, "Nightly");
            // A fresh name under a temporary folder keeps one run's export apart from another's.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elvizo-tests", Guid.NewGuid().ToString("N") + ".xls");
            List<string> shown = new List<string>();
            bool exported = false;
            List<string> seen;

            using (ModalAnswer answer = new ModalAnswer(dialog =>
            {
                // Anything but the history dialog is either the export's save dialog or a message
                // box; both are answered at once.
                if (!(dialog is Elvizo.ESDCommonUI.CommonEditorDialog))
                {
                    // An error box is closed; its steps below are not taken again meanwhile.
                    return ChooseFile(dialog, file) || dialog.GetType().Name == "MessageBoxForm" && ModalAnswer.Close(dialog, DialogResult.OK);
                }
                if (exported)
                {
                    // Once the export was started, the history stays open (false) until the file
                    // exists, and only then is closed with Cancel.
                    return System.IO.File.Exists(file) && ModalAnswer.Close(dialog, DialogResult.Cancel);
                }
                // Steps already taken but export not yet started means the callback was called
                // again during the steps; the dialog is left alone.
                if (shown.Count > 0)
                {
                    return false;
                }
                UltraGrid jobs = Grid(dialog, "jobGrid");
                // Newest first on opening: runs submitted Orders, Billing three times read back as
                // Billing Orders Billing Orders Billing Orders.
                shown.Add("jobs " + Names(jobs, "Name"));
                shown.Add("runs " + Names(Grid(dialog, "processFlowGrid"), "ProcessFlowID"));
                // Sorted by name (a click on its header), five rows a page, the second page.
                ClickHeader(jobs, "Name");
                PageNavigator pages = Start.Descendants(dialog).OfType<PageNavigator>().First();
                // Five rows a page over six sorted rows gives page 1 as three Billing and two
                // Orders, and page 2 the one Orders left.
                Start.Descendants(pages).OfType<ToolStrip>().SelectMany(strip => strip.Items.OfType<ToolStripComboBox>()).First().SelectedItem = 5;
                shown.Add("page 1 " + Names(jobs, "Name"));
                // The next-page button is found by the part of its name containing MoveNext.
                Start.Descendants(pages).OfType<ToolStrip>().SelectMany(strip => strip.Items.OfType<ToolStripButton>()).First(button => button.Name.Contains("MoveNext")).PerformClick();
                shown.Add("page 2 " + Names(jobs, "Name"));
                // Filtered on Name = Billing, then Refresh.
                FilterControl filter = Start.Descendants(dialog).OfType<FilterControl>().First();
                filter.ColumnComboSelectedItem = "Name";
                filter.FilterLogicComboEditorValue = FilterControl.EqualOp;
                filter.FilterControlText = "Billing";
                Start.Descendants(dialog).OfType<Button>().First(button => button.Text == "Refresh").PerformClick();
                // The three Billing rows fit on one page, so the filter shows them all.
                shown.Add("filtered " + Names(jobs, "Name"));
                // An ID filter left empty refreshes with no error box (asserted below).
                filter.ColumnComboSelectedItem = "ID";
                filter.FilterControlText = "";
                Start.Descendants(dialog).OfType<Button>().First(button => button.Text == "Refresh").PerformClick();
                // Between two dates on the Started column (picked again after Name).
                filter.ColumnComboSelectedItem = "Started";
                filter.FilterLogicComboEditorValue = FilterControl.IsBetweenOp;
                // An hour either side of now covers every run, so the five-row first page of the
                // name sort comes back.
                filter.FilterValue = DateTime.Now.AddHours(-1);
                filter.FilterValue2 = DateTime.Now.AddHours(1);
                Start.Descendants(dialog).OfType<Button>().First(button => button.Text == "Refresh").PerformClick();
                shown.Add("between " + Names(jobs, "Name"));
                exported = true;
                Button export = Start.Descendants(dialog).OfType<Button>().First(button => button.Name == "exportButton");
                // The click is posted so this callback returns before the export's save dialog
                // opens and comes back to the callback's first branch.
                dialog.BeginInvoke(new Action(export.PerformClick));
                return false;
            }))
            {
                composition.EventMediator.FireEvent(new ShowJobManagerEvent());
                seen = answer.Seen;
            }

            // No error box at all, including for the empty ID filter.
            Assert.DoesNotContain(seen, box => box.StartsWith("MessageBoxForm"));
            Assert.Equal(new[]
            {
                "jobs Billing Orders Billing Orders Billing Orders",
                "runs Nightly",
                "page 1 Billing Billing Billing Orders Orders",
                "page 2 Orders",
                "filtered Billing Billing Billing",
                "between Billing Billing Billing Orders Orders"
            }, shown);
            // The exported sheet is checked only for holding a Billing row.
            Assert.Contains("Billing", System.IO.File.ReadAllText(file));
        }

        [Fact]
        public void EX2_ARunIsPausedResumedCancelledAndDeletedWithTheButtonsItsStateAllows()
        {
            // The server's runs last a minute here, so they are still running when acted on.
            Composition composition = Start.ComposeWith(ServerState.RunSecondsSetting, "60");
            // Two jobs and a process flow give rows on both of the history's tabs.
            AddJob("Orders", "Read From File", "Write To File");
            AddJob("Billing", "Read From File", "Write To File");
            AddProcessFlow("Nightly", "Orders", "success");
            Run(composition, "Orders");
            Run(composition, "Billing");
            RunProcessFlow(composition, "Nightly");
            List<string> steps = new List<string>();
            bool done = false;
            // A HashSet compares the forms by reference, so a history that calls back more than
            // once counts once.
            HashSet<Form> histories = new HashSet<Form>();

            using (new ModalAnswer(dialog =>
            {
                // The only other dialog here is the delete confirmation.
                if (!(dialog is Elvizo.ESDCommonUI.CommonEditorDialog))
                {
                    // The delete is confirmed.
                    return ModalAnswer.Close(dialog, DialogResult.Yes);
                }
                histories.Add(dialog);
                // After the delete is posted, every later call to a history closes it, including
                // the second opening.
                if (done)
                {
                    return ModalAnswer.Close(dialog, DialogResult.Cancel);
                }
                JobHistoryControl jobs = Start.Descendants(dialog).OfType<JobHistoryControl>().First();
                // With no button, Act only reads the row: a running job allows detail, cancel and
                // pause.
                steps.Add(Act(jobs, "Orders", null));
                steps.Add(Act(jobs, "Orders", "pauseButton"));
                steps.Add(Act(jobs, "Orders", "resumeButton"));
                steps.Add(Act(jobs, "Orders", "cancelButton"));
                // The process flows' tab, then its run cancelled.
                Infragistics.Win.UltraWinTabControl.UltraTabControl tabs = Start.Descendants(dialog).OfType<Infragistics.Win.UltraWinTabControl.UltraTabControl>().First();
                // The second tab holds the process flow runs.
                tabs.SelectedTab = tabs.Tabs[1];
                ProcessFlowHistoryControl runs = Start.Descendants(dialog).OfType<ProcessFlowHistoryControl>().First();
                steps.Add(Act(runs, "Nightly", "cancelButton"));
                // An activity row under it, opened from its selector, is left active when the
                // history closes.
                Select(Grid(runs, "processFlowGrid"), "Nightly");
                steps.Add(Act(runs, "Orders", null));
                // Back on the jobs tab, where the cancelled Orders job is still the selected row.
                tabs.SelectedTab = tabs.Tabs[0];
                done = true;
                Button delete = Start.Descendants(jobs).OfType<Button>().First(button => button.Name == "deleteButton");
                // The delete is posted so this callback returns before the confirmation box opens.
                dialog.BeginInvoke(new Action(delete.PerformClick));
                return false;
            }))
            {
                // The second event opens the history again with done set, so it is closed at once.
                composition.EventMediator.FireEvent(new ShowJobManagerEvent());
                composition.EventMediator.FireEvent(new ShowJobManagerEvent());
            }

            // The history opens again.
            Assert.Equal(2, histories.Count);
            Assert.Equal(new[]
            {
                "Orders running: detail cancel pause",
                "Orders paused: detail resume",
                "Orders running: detail cancel pause",
                "Orders cancelled: detail delete",
                "Nightly cancelled: detail delete",
                "Orders cancelled: "
            }, steps);
            // The cancelled and deleted Orders job is gone; Billing is untouched.
            Assert.Equal(new[] { "Billing" }, Jobs().Select(job => job.name));
        }

        [Fact]
        public void EX3_DetailsShowTheStatusTreeTheReadOnlySnapshotAndTheReport()
        {
            Composition composition = Start.Compose();
            AddJob("Orders", "Read From File", "Write To File");
            DataflowDefinition orders = ServiceFacade.Instance.DataFlowService.GetDataflow("Orders");
            // The report definition makes a Report node with a Listing child in the details tree.
            orders.reports = new[] { new ReportDefinition { id = "r1", label = "Listing", reportTemplateName = "Record Listing" } };
            // The writer stands in an embedded flow, which the snapshot's breadcrumb opens.
            orders.stages[1] = new StageDefinition
            {
                id = "s2", label = "Writing", stageName = "Embedded Flow",
                childDataflowDefinition = new DataflowDefinition
                {
                    ID = "Writing",
                    stages = new StageDefinitionCollection { new StageDefinition { id = "s3", label = "Write", stageName = "Write To File" } }
                }
            };
            // The edited definition must be saved before the run so that the job's snapshot holds
            // the report and the embedded flow.
            ServiceFacade.Instance.DataFlowService.Update(orders);
            AddJob("Billing", "Read From File", "Write To File");
            Run(composition, "Orders");
            Run(composition, "Billing");
            // The server's runs take two seconds; the report is written when the job ends.
            Thread.Sleep(2500);
            List<string> shown = new List<string>();
            // The details of Orders, then of Billing, each answered once.
            List<string> detailsSeen = new List<string>();

            using (new ModalAnswer(dialog =>
            {
                if (dialog.Text == "Execution History")
                {
                    // Two detail dialogs seen means both jobs are done; the history is then
                    // closed.
                    if (detailsSeen.Count == 2)
                    {
                        return ModalAnswer.Close(dialog, DialogResult.Cancel);
                    }
                    JobHistoryControl jobs = Start.Descendants(dialog).OfType<JobHistoryControl>().First();
                    // The first call picks Orders, the next picks Billing.
                    Select(Start.Descendants(jobs).OfType<UltraGrid>().First(), detailsSeen.Count == 0 ? "Orders" : "Billing");
                    Button details = Start.Descendants(jobs).OfType<Button>().First(button => button.Name == "detailButton");
                    // The details click is posted so the callback returns before the details
                    // dialog opens.
                    dialog.BeginInvoke(new Action(details.PerformClick));
                    return false;
                }
                // All walks the tree in pre-order, so nodes[0] is the root named after the job and
                // the last node is the last leaf.
                List<Infragistics.Win.UltraWinTree.UltraTreeNode> nodes = All(Start.Tree(dialog).Nodes).ToList();
                // A details dialog whose job was already recorded is still closing; answering it
                // again would add duplicate entries.
                if (detailsSeen.Contains(nodes[0].Text))
                {
                    // The details dialog is answered once: a later tick can come before it has closed.
                    return false;
                }
                detailsSeen.Add(nodes[0].Text);
                // Selecting the definition, leaving it, and selecting it again checks that the
                // snapshot is rebuilt: Billing's two stages show 2 objects.
                if (nodes[0].Text == "Billing")
                {
                    // A plain flow's snapshot is shown again when Job Definition is selected a second time.
                    nodes.First(node => node.Key == "JobDefinition").Selected = true;
                    nodes.First(node => node.Text == "Execution information").Selected = true;
                    nodes.First(node => node.Key == "JobDefinition").Selected = true;
                    shown.Add("Billing again " + Start.Descendants(dialog).OfType<CanvasControl>().Sum(again => again.CanvasObjects.Length) + " objects");
                    return ModalAnswer.Close(dialog, DialogResult.Cancel);
                }
                shown.Add(string.Join(" / ", nodes.Select(node => node.Text)));
                shown.Add("status " + Start.Descendants(dialog).OfType<JobStatusControl>().First().Status);
                // Selecting the Job Definition node shows the run's snapshot as a canvas.
                nodes.First(node => node.Key == "JobDefinition").Selected = true;
                CanvasControl canvas = Start.Descendants(dialog).OfType<CanvasControl>().First();
                shown.Add("snapshot " + canvas.CanvasObjects.Length + " objects" + (canvas.IsReadOnly ? " read-only" : " editable"));
                var breadcrumb = Start.Descendants(dialog).OfType<Infragistics.Win.Misc.UltraNavigationBar>().Single();
                // Opening the embedded flow from the breadcrumb replaces the canvas, so exactly
                // one is found and it holds only the Write stage.
                breadcrumb.NavigateTo("Writing", true);
                shown.Add("inside " + string.Join(", ", Start.Descendants(dialog).OfType<CanvasControl>().Single().CanvasObjects.OfType<Elvizo.ESD.Controls.Canvas.Objects.CanvasNode>().Select(node => node.Text)));
                nodes.First(node => node.Text == "Listing").Selected = true;
                // The report file is named by the key of the last tree node, which is Listing in
                // the expected order.
                string report = System.IO.Path.Combine(ApplicationPaths.Reports.FullName, nodes.Last().Key + ".html");
                // One report control is shown, and the file names job 1, the first run, which was
                // Orders.
                shown.Add("report " + Start.Descendants(dialog).OfType<ReportControl>().Count() + " " + System.IO.File.ReadAllText(report).Contains("Job: 1 (Orders)"));
                return ModalAnswer.Close(dialog, DialogResult.Cancel);
            }))
            {
                composition.EventMediator.FireEvent(new ShowJobManagerEvent());
            }

            Assert.Equal(new[]
            {
                "Orders / Execution information / Job Definition / Report / Listing",
                "status succeeded",
                "snapshot 3 objects read-only",
                "inside Write",
                "report 1 True",
                "Billing again 2 objects"
            }, shown);
        }

        /// <summary>
        /// Yields every node in pre-order, each parent before its children, by recursing into each
        /// node's Nodes.
        /// </summary>
        private static IEnumerable<Infragistics.Win.UltraWinTree.UltraTreeNode> All(Infragistics.Win.UltraWinTree.TreeNodesCollection nodes)
        {
            foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in nodes)
            {
                yield return node;
                foreach (var child in All(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Selects the row of the flow in the history control, presses the button (if any), and
        /// tells the row's status and the buttons then enabled.
        /// </summary>
        private static string Act(UserControl history, string flowId, string button)
        {
            // The history control's first grid is the one acted on.
            UltraGrid grid = Start.Descendants(history).OfType<UltraGrid>().First();
            Select(grid, flowId);
            if (button != null)
            {
                Start.Descendants(history).OfType<Button>().First(candidate => candidate.Name == button).PerformClick();
                // The row is selected again after the press, so ActiveRow is the flow's row with
                // its new status.
                Select(grid, flowId);
            }
            UltraGridRow row = grid.ActiveRow;
            // The status comes from whichever of the two column keys, Status or State, the grid
            // has.
            string status = Convert.ToString(row.Cells.Cast<UltraGridCell>().First(cell => cell.Column.Key == "Status" || cell.Column.Key == "State").Value);
            // Export is left out; the rest are named without "Button", so "cancelButton" reads
            // "cancel". When none is enabled the line ends in ": ".
            IEnumerable<string> enabled = Start.Descendants(history).OfType<Button>()
                .Where(candidate => candidate.Enabled && candidate.Name != "exportButton")
                .Select(candidate => candidate.Name.Replace("Button", ""));
            return flowId + " " + status + ": " + string.Join(" ", enabled);
        }

        /// <summary>
        /// Clicks the row selector of the flow's row, as a user selecting it does.
        /// </summary>
        private static void Select(UltraGrid grid, string flowId)
        {
            // The grid's rows are found through a DataGridView whose rows carry the grid rows in
            // their Tag.
            DataGridView view = Start.Descendants(grid).OfType<DataGridView>().First();
            // The first row with any cell whose text equals flowId is taken, so a flow and an
            // activity with the same name match the first shown.
            DataGridViewRow row = view.Rows.Cast<DataGridViewRow>()
                .First(candidate => candidate.Tag is UltraGridRow shown && shown.Cells.Cast<UltraGridCell>().Any(cell => Convert.ToString(cell.Value) == flowId));
            // Column -1 is the row header, the row's selector; the click lands two pixels inside
            // it.
            System.Drawing.Rectangle selector = view.GetCellDisplayRectangle(-1, row.Index, false);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, selector.X + 2, selector.Y + 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
            {
                // Both handlers are protected, so reflection calls them in the order a real click
                // raises them.
                typeof(DataGridView).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(view, new object[] { click });
            }
        }

        /// <summary>
        /// Types the file's path into the file dialog and presses its Save button.
        /// </summary>
        private static bool ChooseFile(Form dialog, string file)
        {
            // The file dialog is recognized by its editable name box and its Save button, the
            // ampersand of the access key removed. For any other dialog it returns false, so the
            // caller can try its next answer.
            ComboBox name = Start.Descendants(dialog).OfType<ComboBox>().FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown);
            Button save = Start.Descendants(dialog).OfType<Button>().FirstOrDefault(button => button.Text.Replace("&", "") == "Save");
            if (name == null || save == null)
            {
                return false;
            }
            name.Text = file;
            save.PerformClick();
            return true;
        }

        private static UltraGrid Grid(Control dialog, string name)
        {
            return Start.Descendants(dialog).OfType<UltraGrid>().First(grid => grid.Name == name);
        }

        private static string Names(UltraGrid grid, string column)
        {
            // Values are joined in the grid's current row order, so sorting and paging show in the
            // result.
            return string.Join(" ", grid.Rows.Cast<UltraGridRow>().Select(row => row.Cells[column].Value));
        }

        /// <summary>
        /// Clicks the header of the column, as a user sorting by it does.
        /// </summary>
        private static void ClickHeader(UltraGrid grid, string column)
        {
            DataGridView view = Start.Descendants(grid).OfType<DataGridView>().First();
            // The header's column is matched through the grid column kept in its Tag; row index -1
            // marks the header.
            int index = view.Columns.Cast<DataGridViewColumn>().First(candidate => ((UltraGridColumn)candidate.Tag).Key == column).Index;
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(view, new object[] { new DataGridViewCellMouseEventArgs(index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
        }

        private static void RunProcessFlow(Composition composition, string flowId)
        {
            // Opening the flow makes it the current one, which RunCurrentJobEvent then runs.
            composition.EventMediator.FireEvent(new OpenProcessFlowEvent(flowId));
            composition.EventMediator.FireEvent(new RunCurrentJobEvent());
        }

        private static void AddProcessFlow(string id, params string[] activities)
        {
            ServiceFacade.Instance.ProcessflowService.AddDefinition(new ProcessFlowDefinition
            {
                ID = id,
                Activities = activities.Select((name, i) => new ActivityDefinition { ID = "a" + i, ActivityName = name, Label = name }).ToArray()
            });
        }

        private static void Run(Composition composition, string flowId)
        {
            composition.EventMediator.FireEvent(new OpenDataflowEvent(flowId));
            composition.EventMediator.FireEvent(new RunCurrentJobEvent());
        }

        private static List<JobResult> Jobs()
        {
            // An empty query lists every job, in the order the service returns them.
            return ServiceFacade.Instance.JobService.listJobs(new WebServiceQuery()).Cast<JobResult>().ToList();
        }

        private static void AddJob(string id, string source, string sink)
        {
            // Two stages, s1 reading and s2 writing; the runs above look the stage names up to
            // decide whether the job can run.
            ServiceFacade.Instance.DataFlowService.AddDataflow(new DataflowDefinition
            {
                ID = id,
                type = DataflowType.JOB,
                stages = new StageDefinitionCollection
                {
                    // One runtime instance and batches of 10000, as the program makes a stage.
                    new StageDefinition { id = "s1", label = "Read", stageName = source, numInstances = 1, batchSize = 10000 },
                    new StageDefinition { id = "s2", label = "Write", stageName = sink, numInstances = 1, batchSize = 10000 }
                }
            });
        }
    }
}
