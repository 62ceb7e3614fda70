/*
 * Drives the composed desktop program through its dataflow editor the way a user would, with one
 * xUnit test per editing job. Each test builds a flow by firing mediator events, dropping toolbox
 * items on the canvas view, linking ports and running context menu actions, then checks the flow
 * model, the canvas, the outline tree, the validation pane and what the dataflow service holds.
 * The private helpers at the end carry the shared steps: Drop and Link build the canvas, Menu,
 * CanvasMenu and Run pick menu actions by label or key, and Name and Press answer the dialogs
 * handed to ModalAnswer. Model maps a canvas object back to its model object through the
 * controller's model-view association, and most assertions go through it. Every step acts on
 * composition.Shell.ActiveEditingContext, so the order in which tabs are opened and selected
 * decides which flow a step changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events.Versioning;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.SAL;
using Elvizo.ESDCommonUI;
using Infragistics.Win.UltraWinGrid;

using DataflowType = Elvizo.ESD.Dataflows.DataflowType;

namespace Elvizo.Tests
{
    /// <summary>
    /// The dataflow editing jobs (DE1-DE13), each run in an editor tab of the composed program
    /// the way a user runs it: toolbox drops on the canvas, links, renames, keys and context menus.
    /// </summary>
    public class DataflowJobTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test composes its own
        /// program, shell, main window and mediator through Start.Compose and starts with no editor
        /// tabs.
        /// </summary>
        private readonly Composition composition = Start.Compose();

        /// <summary>
        /// Opens a new job and then a stored subflow. Each gets its own tab, the new one is marked
        /// new and typed Job, and the stored one becomes the active editor with its server type
        /// SUBFLOW read as Subflow.
        /// </summary>
        [Fact]
        public void DE1_NewJobAndAnExistingFlowOpenInEditorTabs()
        {
            // A flow with no view data: the canvas generator lays its two sources out in rows.
            ServiceFacade.Instance.DataFlowService.AddDataflow(new Elvizo.ESD.SAL.DataTypes.DataflowDefinition
            {
                ID = "Customers",
                type = Elvizo.ESD.SAL.DataTypes.DataflowType.SUBFLOW,
                stages = new Elvizo.ESD.SAL.DataTypes.StageDefinitionCollection
                {
                    new Elvizo.ESD.SAL.DataTypes.StageDefinition { id = "a", label = "Orders", stageName = "Read From File" },
                    new Elvizo.ESD.SAL.DataTypes.StageDefinition { id = "b", label = "Lines", stageName = "Read From File" }
                }
            });

            // NewJob runs first, so the opened flow takes the second tab and is the active editing
            // context read just below.
            DataflowEditingContext created = NewJob();
            composition.EventMediator.FireEvent(new OpenDataflowEvent("Customers"));

            Assert.True(created.NewFlow);
            Assert.Equal(DataflowType.Job, created.DataflowType);
            DataflowEditingContext opened = Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext);
            Assert.Equal("Customers", opened.FlowID);
            Assert.Equal(DataflowType.Subflow, opened.DataflowType);
            // One tab for the new job plus one for the opened flow gives the count of 2.
            Assert.Equal(2, composition.MainWindow.Editors.TabCount);
            // The upper node's label ends above the node of the next row.
            CanvasNode[] rows = opened.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().OrderBy(n => n.Location.Y).ToArray();
            // The stored flow carries no positions, so the node rows come from the canvas
            // generator; the nodes sorted by Y give the upper and lower row.
            Assert.Equal(2, rows.Length);
            // Internal reads the non-public LabelBounds and Body rectangles. For example, a label
            // bottom of 90 against a lower body top of 100 passes, and a label bottom of 110 fails
            // because the label would overlap the next row.
            Assert.True(Internal(rows[0], "LabelBounds").Bottom <= Internal(rows[1], "Body").Top);
        }

        /// <summary>
        /// Joined builds a flow whose second stage names the kind Writer2, which the server does
        /// not know. The flow still opens with both nodes and its channel, and validation names the
        /// unknown stage.
        /// </summary>
        [Fact]
        public void DE1_AFlowUsingAStageTheServerNoLongerKnowsOpensWholeAndValidationNamesIt()
        {
            // Writer2 was a subflow whose exposure was taken back.
            ServiceFacade.Instance.DataFlowService.AddDataflow(Joined("Orders", "Read From File", "Read", "Writer2", "Write"));

            // The open makes Orders the active editor, and the controller taken from it is the one
            // the validation below works on.
            composition.EventMediator.FireEvent(new OpenDataflowEvent("Orders"));
            DataflowController controller = Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext).DataflowController;
            composition.EventMediator.FireEvent(new ValidateEvent());

            // Both stages appear on the canvas, the one of unknown kind included, and their names
            // come back sorted for an order-free compare.
            Assert.Equal(new[] { "Read", "Write" }, controller.Canvas.CanvasObjects.OfType<CanvasNode>().Select(n => n.Text).OrderBy(n => n));
            Assert.Single(controller.Dataflow.Structure.Channels);
            // The validation list view is found among the descendants of the dock pane's control;
            // Single throws if the pane holds more or fewer than one list view.
            ListView results = Start.Descendants(composition.MainWindow.GetDockPane("ValidationDockPane").Control).OfType<ListView>().Single();
            // The third column (SubItems index 2) holds the message text of each result row.
            Assert.Contains(results.Items.Cast<ListViewItem>(), row => row.SubItems[2].Text == "The server knows no stage 'Writer2'.");

            // A flow whose report reads from a stage that is gone opens and, once changed, saves;
            // the report input then reads from no stage.
            ServiceFacade.Instance.DataFlowService.AddDataflow(new Elvizo.ESD.SAL.DataTypes.DataflowDefinition
            {
                ID = "Listing",
                reports = new[] { new Elvizo.ESD.SAL.DataTypes.ReportDefinition { id = "r", label = "Listing", reportTemplateName = "Old Listing",
                    reportInputs = new[] { new Elvizo.ESD.SAL.DataTypes.ReportInput { name = "rc", stageDefinition = "gone", field_transformers = new Elvizo.ESD.SAL.DataTypes.FieldTransformerDefinition[0] } } } }
            });
            // The Listing flow has only a report, whose single input names the stage gone that the
            // flow does not hold.
            composition.EventMediator.FireEvent(new OpenDataflowEvent("Listing"));
            // Dropping a stage changes the flow, so the save that follows has something to write.
            Drop((DataflowEditingContext)composition.Shell.ActiveEditingContext, "Read From File", 40, 40);
            composition.Shell.SaveActiveEditor();
            // The saved report input no longer names any stage, so the missing stage reference
            // does not survive a save.
            Assert.Null(ServiceFacade.Instance.DataFlowService.GetDataflow("Listing").reports[0].reportInputs[0].stageDefinition);
        }

        /// <summary>
        /// Checks the toolbox offered to a job and to a subflow, then drops one stage, one
        /// interface Input and one report into the subflow and expects each to get its own model
        /// type and its own outline entry.
        /// </summary>
        [Fact]
        public void DE2_StageInputAndReportDroppedFromTheToolboxJoinTheFlow()
        {
            // A job has no interface: its toolbox leaves out the Input and Output.
            NewJob();
            // TreeNodeCollection.Find matches node keys (their Name) and, with true, searches
            // every child level, so an empty result means the job's toolbox has no Input item
            // anywhere.
            Assert.Empty(composition.Toolbox.Tree.Nodes.Find("Input", true));
            // A new subflow, unlike the job, has an interface, so its toolbox offers the Input
            // dropped below.
            composition.EventMediator.FireEvent(new NewSubflowEvent());
            // DoEvents processes the window messages waiting in the queue before the active
            // context is read, the same step NewJob takes.
            Application.DoEvents();
            DataflowEditingContext context = Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext);

            // Each drop point is given in the canvas view's client coordinates; Drop converts it
            // to screen coordinates itself.
            CanvasNode stage = Drop(context, "Read From File", 40, 40);
            CanvasNode input = Drop(context, "Input", 40, 200);
            CanvasNode report = Drop(context, "Record Listing", 300, 200);

            // The model behind each dropped node tells the three kinds apart: a plain stage, the
            // built-in Input and a report.
            Assert.IsType<Stage>(Model(context, stage));
            Assert.IsType<Elvizo.ESD.Dataflows.BuiltIns.Input>(Model(context, input));
            Assert.IsType<Elvizo.ESD.Dataflows.Reports.Report>(Model(context, report));
            // Both sides are sorted, so the check needs only the same three texts in the document
            // tree, one entry per dropped node.
            Assert.Equal(new[] { input.Text, report.Text, stage.Text }.OrderBy(t => t),
                composition.DocumentTree.Controls.OfType<TreeView>().Single().Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        }

        /// <summary>
        /// Links a source to two chained dbsink stages, then tries a link back from the last to the
        /// middle one; that link would close a loop and is refused with one dialog. A report
        /// dropped last offers no input port at all.
        /// </summary>
        [Fact]
        public void DE3_ChannelsJoinStagesAndALinkClosingALoopIsRefused()
        {
            DataflowEditingContext context = NewJob();
            // The two dbsink stages give the chain source, first, second, which a link from second
            // to first would close into a loop.
            CanvasNode source = Drop(context, "source", 40, 40);
            CanvasNode first = Drop(context, "dbsink", 200, 40);
            CanvasNode second = Drop(context, "dbsink", 360, 40);

            ICanvasLink link = Link(context, source, first);
            Link(context, first, second);
            ICanvasLink back = null;
            // Only the looping link runs inside RuleTestDialogs.Answer, so the single entry of the
            // list it returns belongs to that refusal; back is assigned inside the lambda so it
            // can be checked afterwards.
            List<string> shown = RuleTestDialogs.Answer(() => back = Link(context, second, first));

            // The first link's model is a channel whose from-port is the very model object behind
            // the source's first output port, so canvas and model agree on where the channel
            // starts.
            IDataflowChannel channel = Assert.IsAssignableFrom<IDataflowChannel>(Model(context, link));
            Assert.Same(Model(context, source.OutputCanvasPorts[0]), channel.FromPort);
            Assert.Single(shown);
            // The refused link is absent from the canvas, and the model holds only the two
            // accepted channels.
            Assert.False(context.DataflowController.Canvas.Contains(back));
            Assert.Equal(2, context.DataflowController.Dataflow.Structure.Channels.Length);
            // A deployed report takes its stage from its options: no link can end on it.
            Assert.Empty(Drop(context, "Record Listing", 200, 200).InputCanvasPorts);
        }

        /// <summary>
        /// Renames through ObjectRenamedEvent: a blank name and a name another node already has are
        /// cancelled, a fresh name is taken, and the model and the outline follow only the accepted
        /// rename.
        /// </summary>
        [Fact]
        public void DE4_RenameTakesANewNameAndRefusesABlankOrTakenOne()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            CanvasNode writer = Drop(context, "Write To File", 300, 40);

            // A name of one space counts as blank; this call is not wrapped in
            // RuleTestDialogs.Answer.
            ObjectRenamedEvent blank = Rename(context, reader, " ");
            ObjectRenamedEvent taken = null;
            // Giving the writer the reader's current text is the taken-name case, and the single
            // dialog expected below comes from it.
            List<string> shown = RuleTestDialogs.Answer(() => taken = Rename(context, writer, reader.Text));
            ObjectRenamedEvent renamed = Rename(context, reader, "Orders");

            // Cancel is read from the event objects Rename returns, after every handler has seen
            // them.
            Assert.True(blank.Cancel);
            Assert.True(taken.Cancel);
            Assert.Single(shown);
            Assert.False(renamed.Cancel);
            // Only the accepted rename reaches the model; the writer keeps the name its drop gave
            // it.
            Assert.Equal("Orders", ((IViewable)Model(context, reader)).Name);
            Assert.Equal("Write To File", ((IViewable)Model(context, writer)).Name);
            // The outline entries, sorted, show the new name beside the untouched writer.
            Assert.Equal(new[] { "Orders", "Write To File" },
                composition.DocumentTree.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        }

        /// <summary>
        /// Removes a linked reader, a report and a writer, partly by the Delete key on the
        /// selection and partly by the writer's own Delete menu item, and expects model, canvas,
        /// report list and outline all to end empty.
        /// </summary>
        [Fact]
        public void DE5_DeleteKeyAndDeleteMenuRemoveStagesFromTheFlow()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            CanvasNode writer = Drop(context, "Write To File", 300, 40);
            Link(context, reader, writer);
            CanvasNode report = Drop(context, "Record Listing", 300, 200);

            // Two SetSelection calls, the second passing true; the assertions below need the one
            // Delete key press to remove both the reader and the report.
            context.DataflowController.Canvas.SetSelection(reader, false);
            context.DataflowController.Canvas.SetSelection(report, true);
            // The key and the menu deletion each run inside RuleTestDialogs.Answer, like every
            // other deletion in this class.
            RuleTestDialogs.Answer(() => Key(context, Keys.Delete));
            RuleTestDialogs.Answer(() => Menu(context, writer, "Delete"));

            // Deleting the linked stages also takes the channel between them, so no channel is
            // left.
            Assert.Empty(context.DataflowController.Dataflow.Structure.Nodes);
            Assert.Empty(context.DataflowController.Dataflow.Structure.Channels);
            Assert.Empty(context.DataflowController.Canvas.CanvasObjects);
            Assert.Empty(context.DataflowController.Dataflow.Reports.Nodes);
            Assert.Empty(composition.DocumentTree.Controls.OfType<TreeView>().Single().Nodes);
        }

        /// <summary>
        /// Copies a writer from its menu and pastes it from the canvas menu, then copies a sink and
        /// pastes it as a source, checking the stage counts and names each time.
        /// </summary>
        [Fact]
        public void DE6_CopyAndPasteAddAStageWithACopyName()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode writer = Drop(context, "Write To File", 40, 40);

            // Copy comes from the writer's own menu, while Paste comes from the canvas menu, which
            // has no node to place the copy by; PointClicked is set before the canvas menu runs.
            Menu(context, writer, "Copy");
            context.DataflowController.Canvas.PointClicked = new Point(200, 200);
            CanvasMenu(context, "Paste");

            Stage[] stages = context.DataflowController.Dataflow.Structure.Nodes.OfType<Stage>().ToArray();
            Assert.Equal(2, stages.Length);
            // Two stages with two distinct names means the pasted copy did not take the writer's
            // name.
            Assert.Equal(2, stages.Select(s => s.Name).Distinct().Count());
            Assert.Equal(2, context.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().Count());

            // A copied sink can be pasted as the source that reads what it wrote.
            Menu(context, Drop(context, "sink", 40, 300), "Copy");
            // A new point keeps this paste apart from the first one.
            context.DataflowController.Canvas.PointClicked = new Point(300, 300);
            CanvasMenu(context, "PasteAsSource");
            // Writer, its copy, the sink and the new source give the 4 stages expected.
            Assert.Equal(4, context.DataflowController.Dataflow.Structure.Nodes.OfType<Stage>().Count());
            // The stage PasteAsSource adds shows in the outline as a Read From File.
            Assert.Contains("Read From File", composition.DocumentTree.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        /// <summary>
        /// Groups a linked reader and writer into an embedded flow and follows it through opening,
        /// the breadcrumb back, copy and paste with a field rename, and ungrouping, checking that
        /// options, routing and the channel move inside and come back out.
        /// </summary>
        [Fact]
        public void DE7_SelectedStagesBecomeAnEmbeddedFlowThatOpensAndUngroups()
        {
            // Another new flow, with no ID yet either, is open beside it.
            NewJob();
            // The context under test is the second new job; the first stays open in another tab,
            // so two flows without an ID exist while the embedded flow is made.
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            CanvasNode writer = Drop(context, "Write To File", 300, 40);
            Link(context, reader, writer);
            DataflowController controller = context.DataflowController;
            ((IStageOptionsModel)((Stage)Model(context, writer)).Model).OptionValues["file"] = "orders.csv";
            ((Stage)Model(context, reader)).ServerId = "remote";

            // Both nodes end up selected; the menu below is asked for both objects explicitly as
            // well.
            controller.Canvas.SetSelection(reader, false);
            controller.Canvas.SetSelection(writer, true);
            // ModalAnswer is handed Name, which types Lookup into the first text box of the dialog
            // and presses OK, to name the embedded flow.
            using (new ModalAnswer(dialog => Name(dialog, "Lookup")))
            {
                // GetActionable takes both canvas objects at once here, and the item is picked by
                // its display label rather than by its key.
                Run(composition.Get<ContextMenuProvider>("ContextMenuProvider").GetActionable(new ICanvasObject[] { reader, writer }, controller),
                    "Create Embedded Flow");
            }
            // Assert.Single returns the lone stage left in the outer flow, the embedded one.
            Stage embedded = Assert.Single(controller.Dataflow.Structure.Nodes.OfType<Stage>());
            // The channel joining the two stages goes inside with them, its link unselected.
            Assert.Empty(controller.Dataflow.Structure.Channels);
            Assert.Single(embedded.ChildDataflow.Structure.Channels);
            // The outline lists only the embedded stage, by the name typed into the dialog.
            Assert.Equal(new[] { "Lookup" }, composition.DocumentTree.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The stages keep their option values and routing inside.
            Assert.Equal("orders.csv", ((IStageOptionsModel)embedded.ChildDataflow.Structure.FindStageByName("Write To File").Model).OptionValues["file"]);
            Assert.Equal("remote", embedded.ChildDataflow.Structure.FindStageByName("Read From File").ServerId);
            // The association maps the model stage back to its canvas node for the menu calls that
            // follow.
            ICanvasObject embeddedNode = controller.ModelViewAssociation.GetAssociatedCanvasObject(embedded);
            // EditEmbeddedFlow puts the embedded flow's canvas in the selected tab; its node names
            // are kept to compare after the ungroup.
            Menu(context, embeddedNode, "EditEmbeddedFlow");
            CanvasControl shown = Start.Descendants(composition.MainWindow.Editors.SelectedTab).OfType<CanvasControl>().Single();
            string[] inside = shown.CanvasObjects.OfType<CanvasNode>().Select(n => n.Text).OrderBy(n => n).ToArray();
            // The breadcrumb's root goes back to the flow itself.
            var breadcrumb = Start.Descendants(composition.MainWindow.Editors.SelectedTab).OfType<Infragistics.Win.Misc.UltraNavigationBar>().Single();
            // Setting the navigation bar's selected location to its root brings the outer flow's
            // canvas back into the tab.
            breadcrumb.SelectedLocation = breadcrumb.RootLocation;
            Assert.Same(controller.Canvas, Start.Descendants(composition.MainWindow.Editors.SelectedTab).OfType<CanvasControl>().Single());
            // A pasted copy keeps the field rename on its channel inside.
            ((Channel)embedded.ChildDataflow.Structure.Channels.Single()).FieldRenames.Add(new Elvizo.ESD.Dataflows.Channels.FieldRename("a", "b"));
            Menu(context, embeddedNode, "Copy");
            controller.Canvas.PointClicked = new Point(300, 300);
            CanvasMenu(context, "Paste");
            // The pasted stage is the only one that is not the embedded stage.
            Stage pasted = controller.Dataflow.Structure.Nodes.OfType<Stage>().Single(s => s != embedded);
            Assert.Equal("b", ((Channel)pasted.ChildDataflow.Structure.Channels.Single()).FieldRenames.Single().NewName);
            // Ungrouping the embedded stage happens after the paste, so the pasted copy stays in
            // the outer flow.
            Menu(context, embeddedNode, "UnGroupEmbeddedFlow");

            // The inner canvas seen earlier is a different control from the outer canvas.
            Assert.NotSame(controller.Canvas, shown);
            Assert.Equal(new[] { "Read From File", "Write To File" }, inside);
            // After the ungroup the reader to writer channel is outside again; the pasted copy
            // brings no outer channel, so one is expected.
            Assert.Single(controller.Dataflow.Structure.Channels);
            string[] after = controller.Dataflow.Structure.Nodes.OfType<Stage>().Select(s => s.Name).ToArray();
            Assert.Contains("Read From File", after);
            Assert.Contains("Write To File", after);
            // The embedded stage's own name is gone from the outer flow's stages.
            Assert.DoesNotContain(embedded.Name, after);
        }

        /// <summary>
        /// Renames the built-in Input inside the embedded flow of an unsaved job and expects the
        /// outer stage's input port to take the same name.
        /// </summary>
        [Fact]
        public void DE7_InputRenamedInTheEmbeddedFlowOfANewFlowRenamesThePortOfItsStage()
        {
            DataflowEditingContext context = NewJobWritingInAnEmbeddedFlow();
            Stage embedded = context.DataflowController.Dataflow.Structure.FindStageByName("Writing");
            // The menu needs the canvas node, so the model stage found by name is mapped back
            // through the association.
            Menu(context, context.DataflowController.ModelViewAssociation.GetAssociatedCanvasObject(embedded), "EditEmbeddedFlow");
            CanvasControl inside = Start.Descendants(composition.MainWindow.Editors.SelectedTab).OfType<CanvasControl>().Single();
            // Inside the embedded flow, the built-in Input is the only node not named Write To
            // File.
            CanvasNode input = inside.CanvasObjects.OfType<CanvasNode>().Single(node => node.Text != "Write To File");

            // The event carries the inner canvas's ID, so the rename is handled as one inside the
            // embedded flow, not on the outer canvas.
            composition.EventMediator.FireEvent(new ObjectRenamedEvent(inside.ID, input, input.Text, "Orders"));

            // The outer stage keeps a single input port, and that port now carries the new name.
            Assert.Equal("Orders", Assert.Single(embedded.InputPorts).Name);
        }

        /// <summary>
        /// Loads a flow whose dbsink stage Load feeds a writer and also feeds a report through its
        /// report port, turns Load alone into an embedded flow, and expects the writer still to be
        /// fed by the new stage.
        /// </summary>
        [Fact]
        public void DE7_AStageWhoseReportPortFeedsAReportBecomesAnEmbeddedFlowThatKeepsItsOutputChannel()
        {
            // The loader stage's output goes to a writer and its report port to a report.
            Elvizo.ESD.SAL.DataTypes.DataflowDefinition loads = Joined("Loads", "dbsink", "Load", "Write To File", "Write");
            // The report input's stageDefinition, a, is the id Joined gives the first stage, the
            // Load stage, so the report reads from it.
            loads.reports = new[] { new Elvizo.ESD.SAL.DataTypes.ReportDefinition { id = "r", label = "Listing", reportTemplateName = "Old Listing",
                reportInputs = new[] { new Elvizo.ESD.SAL.DataTypes.ReportInput { name = "rc", stageDefinition = "a", field_transformers = new Elvizo.ESD.SAL.DataTypes.FieldTransformerDefinition[0] } } } };
            ServiceFacade.Instance.DataFlowService.AddDataflow(loads);
            composition.EventMediator.FireEvent(new OpenDataflowEvent("Loads"));
            DataflowEditingContext context = (DataflowEditingContext)composition.Shell.ActiveEditingContext;
            DataflowController controller = context.DataflowController;

            using (new ModalAnswer(dialog => Name(dialog, "Loading")))
            {
                // Only the Load stage is turned into the embedded flow Loading, through the menu
                // item's key.
                Menu(context, controller.ModelViewAssociation.GetAssociatedCanvasObject(controller.Dataflow.Structure.FindStageByName("Load")), "CreateEmbeddedFlow");
            }

            Stage embedded = controller.Dataflow.Structure.FindStageByName("Loading");
            // The writer's input channel now starts at the embedded stage, so the output channel
            // moved with the stage instead of being dropped.
            Assert.Same(embedded, controller.Dataflow.Structure.FindStageByName("Write").InputPorts[0].Channel.FromPort.DataflowNode);
        }

        /// <summary>
        /// Groups two unlinked stages together with one stage at the receiving end of a channel and
        /// one at the sending end, and checks that each crossing channel gets a port on the
        /// embedded stage joined inside to the right built-in, by name.
        /// </summary>
        [Fact]
        public void DE7_ChannelsAtTheEdgeOfTheSelectionKeepThePortsMadeForTheirStagesBesideFreeOnes()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode freeReader = Drop(context, "Read From File", 40, 40);
            CanvasNode freeWriter = Drop(context, "Write To File", 300, 40);
            CanvasNode source = Drop(context, "Read From File", 40, 200);
            CanvasNode writer = Drop(context, "Write To File", 300, 200);
            CanvasNode reader = Drop(context, "Read From File", 40, 360);
            CanvasNode target = Drop(context, "Write To File", 300, 360);
            // The channel from source to writer enters the selection and the one from reader to
            // target leaves it; freeReader and freeWriter have no channels.
            Link(context, source, writer);
            Link(context, reader, target);
            DataflowController controller = context.DataflowController;

            CanvasNode[] selected = { freeReader, freeWriter, writer, reader };
            using (new ModalAnswer(dialog => Name(dialog, "Middle")))
            {
                // The menu is asked for all four selected nodes at once and run by its display
                // label.
                Run(composition.Get<ContextMenuProvider>("ContextMenuProvider").GetActionable(selected, controller), "Create Embedded Flow");
            }

            // Inside, the built-in behind each moved channel's new port joins that channel's stage.
            IDataflowPort fromPort = ((Stage)Model(context, target)).InputPorts[0].Channel.FromPort;
            // Following target's input channel back and source's output channel forward gives the
            // two ports the embedded stage got for the crossing channels.
            IDataflowPort toPort = ((Stage)Model(context, source)).OutputPorts[0].Channel.ToPort;
            // Both ports belong to the same embedded stage, so its child flow is read from either
            // one.
            IDataflowNode[] inside = ((Stage)fromPort.DataflowNode).ChildDataflow.Structure.Nodes;
            // The Output named like the new out-port is fed by the reader, so the name pairs the
            // port with the built-in that carries the reader's data out.
            Assert.Equal(reader.Text, inside.OfType<Elvizo.ESD.Dataflows.BuiltIns.Output>().Single(o => o.Name == fromPort.Name).InputPorts[0].Channel.FromPort.DataflowNode.Name);
            // The Input named like the new in-port feeds the writer, pairing the second crossing
            // channel the same way.
            Assert.Equal(writer.Text, inside.OfType<Elvizo.ESD.Dataflows.BuiltIns.Input>().Single(i => i.Name == toPort.Name).OutputPorts[0].Channel.ToPort.DataflowNode.Name);
            // The links on the canvas start and end at those ports too.
            Assert.Same(controller.ModelViewAssociation.GetAssociatedCanvasObject(fromPort), ((ICanvasLink)controller.ModelViewAssociation.GetAssociatedCanvasObject(fromPort.Channel)).FromCanvasPort);
            // On the canvas too, the crossing links start and end at the canvas ports associated
            // with those model ports.
            Assert.Same(controller.ModelViewAssociation.GetAssociatedCanvasObject(toPort), ((ICanvasLink)controller.ModelViewAssociation.GetAssociatedCanvasObject(toPort.Channel)).ToCanvasPort);
        }

        /// <summary>
        /// Turns a linked writer into the reusable subflow Writer, which the server then holds as
        /// an exposed flow with the writer stage and one input, while the job keeps its channel to
        /// the new subflow stage.
        /// </summary>
        [Fact]
        public void DE8_StageBecomesAnExposedReusableSubflow()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            Link(context, reader, Drop(context, "Write To File", 300, 40));

            using (new ModalAnswer(dialog => Name(dialog, "Writer")))
            {
                // The writer node is found by its text and the menu item by its key; Name answers
                // the ID dialog with Writer.
                Menu(context, context.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().Single(n => n.Text == "Write To File"), "ReusableStage");
            }

            Assert.True(ServiceFacade.Instance.DataFlowService.IsExposed("Writer"));
            // The stage that is not the reader is the one now standing for the subflow.
            Stage subflowStage = context.DataflowController.Dataflow.Structure.Nodes.OfType<Stage>().Single(s => s.Name != "Read From File");
            Assert.True(subflowStage.StageMetadata.IsSubflow);
            Assert.Single(context.DataflowController.Dataflow.Structure.Channels);
            Elvizo.ESD.SAL.DataTypes.DataflowDefinition subflow = ServiceFacade.Instance.DataFlowService.GetDataflow("Writer");
            Assert.Equal("Write To File", Assert.Single(subflow.stages).label);
            // The subflow gets one interface input, the one the job's channel reaches.
            Assert.Single(subflow.inputs);
        }

        /// <summary>
        /// Opens the subflow a job uses, adds an Output there and saves, then goes back to the job;
        /// one dialog is answered OK and the job's subflow stage gains a port and becomes dirty.
        /// </summary>
        [Fact]
        public void DE9_SubflowOpensAndAChangeSavedThereIsRefreshedIntoTheFlowUsingIt()
        {
            DataflowEditingContext job = NewJobUsingTheSubflowWriter();
            Stage stage = job.DataflowController.Dataflow.Structure.Nodes.OfType<Stage>().Single(s => s.StageMetadata.IsSubflow);
            // Counted before the subflow is edited, to compare with the count after the refresh.
            int outputs = stage.OutputPorts.Count();

            // EditSubflow opens the subflow's own editor and makes it the active editing context
            // read next.
            Menu(job, job.DataflowController.ModelViewAssociation.GetAssociatedCanvasObject(stage), "EditSubflow");
            DataflowEditingContext subflow = Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext);
            Drop(subflow, "Output", 300, 200);
            composition.Shell.SaveActiveEditor();
            List<string> shown;
            // Selecting tab 0 brings the job back to the front; Press answers any dialog with OK,
            // and Seen is read before the using block ends.
            using (ModalAnswer answer = new ModalAnswer(dialog => Press(dialog, "OK")))
            {
                composition.MainWindow.Editors.SelectedIndex = 0;
                shown = answer.Seen;
            }

            Assert.Equal("Writer", subflow.FlowID);
            Assert.Single(shown);
            // The stage has exactly one more output port than before, for the Output dropped in
            // the subflow.
            Assert.Equal(outputs + 1, stage.OutputPorts.Count());
            Assert.True(job.Dirty);
        }

        /// <summary>
        /// Turns the middle stage of a three-stage chain into an iterator and expects a subgraph on
        /// the canvas whose model stage holds the wrapped stage and channels inside, while both
        /// outer channels stay.
        /// </summary>
        [Fact]
        public void DE10_NewIteratorWrapsTheStageAndKeepsItsChannels()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            CanvasNode table = Drop(context, "dbsink", 200, 40);
            Link(context, reader, table);
            Link(context, table, Drop(context, "Write To File", 360, 40));

            // CreateProcessList is run by its key from the wrapped stage's menu.
            Menu(context, table, "CreateProcessList");

            CanvasControl canvas = context.DataflowController.Canvas;
            // The iterator shows on the canvas as the only CanvasSubGraph.
            CanvasSubGraph iterator = Assert.Single(canvas.CanvasObjects.OfType<CanvasSubGraph>());
            Stage iteratorStage = Assert.IsType<Stage>(Model(context, iterator));
            Assert.Contains(table.Text, iteratorStage.ChildDataflow.Structure.Nodes.Cast<IDataflowNode>().Select(n => n.Name));
            // The chain had two channels before, and the same count remains outside, now joined to
            // the iterator.
            Assert.Equal(2, context.DataflowController.Dataflow.Structure.Channels.Length);
            // Inside the iterator, its input feeds the stage and the stage feeds its output.
            Assert.Equal(2, iteratorStage.ChildDataflow.Structure.Channels.Length);
        }

        /// <summary>
        /// Changes a job holding a linked reader and writer and a report into a Service after one
        /// confirmation, and expects the new type, a toolbox with Input, the report gone everywhere
        /// and the editor dirty.
        /// </summary>
        [Fact]
        public void DE11_ChangeToServiceChangesTheFlowTypeAfterTheUserConfirms()
        {
            DataflowEditingContext context = NewJob();
            Link(context, Drop(context, "Read From File", 40, 40), Drop(context, "Write To File", 300, 40));
            CanvasNode report = Drop(context, "Record Listing", 300, 200);

            // ModalAnswer.Close with OK answers the confirmation box; Seen is checked inside the
            // using block.
            using (ModalAnswer answer = new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.OK)))
            {
                composition.EventMediator.FireEvent(new ChangeToServiceEvent());
                Assert.Single(answer.Seen);
            }

            Assert.Equal(DataflowType.Service, context.DataflowType);
            // The toolbox offers what a Service takes at once.
            Assert.Contains("Input", composition.Toolbox.Tree.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).Select(n => n.Text));
            // The report's canvas text uses an underscore, Record_Listing, not the toolbox label
            // with a space.
            Assert.Empty(context.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().Where(n => n.Text == "Record_Listing"));
            Assert.Empty(context.DataflowController.Dataflow.Reports.Nodes);
            Assert.DoesNotContain(report.Text, composition.DocumentTree.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.True(context.Dirty);
        }

        /// <summary>
        /// Saves a new linked flow as Orders and reopens it with the same texts, locations and
        /// link, then saves it as a copy, changes it and closes it, expecting the change to go only
        /// to the copy.
        /// </summary>
        [Fact]
        public void DE12_SavedFlowReopensWithTheSameCanvas()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            // Distinct points for the two drops let the reopened locations be matched node by
            // node.
            CanvasNode writer = Drop(context, "Write To File", 300, 120);
            Link(context, reader, writer);

            DataflowEditingContext reopened = SaveAsOrdersAndReopen();

            Assert.True(ServiceFacade.Instance.DataFlowService.DataflowExists("Orders"));
            Assert.Equal("Orders", reopened.FlowID);
            // Sorted by text, Read From File comes before Write To File, the same order as the
            // expected arrays built from reader and writer.
            CanvasNode[] nodes = reopened.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().OrderBy(n => n.Text).ToArray();
            Assert.Equal(new[] { reader.Text, writer.Text }, nodes.Select(n => n.Text));
            Assert.Equal(new[] { reader.Location, writer.Location }, nodes.Select(n => n.Location));
            Assert.Single(reopened.DataflowController.Canvas.CanvasObjects.OfType<ICanvasLink>());

            // Save As gives the flow a new ID; a change left unsaved is saved when the editor closes.
            using (new ModalAnswer(dialog => Name(dialog, "Orders Copy")))
            {
                // SaveActiveEditorAs asks for a new ID, which Name answers with Orders Copy.
                composition.Shell.SaveActiveEditorAs();
            }
            // The drop after Save As adds a third stage to the open editor, which now stands for
            // the copy.
            Drop(reopened, "sink", 40, 300);
            using (new ModalAnswer(dialog => ModalAnswer.Close(dialog, DialogResult.Yes)))
            {
                // Closing the changed editor asks about saving; answering Yes saves before the tab
                // goes.
                composition.Shell.CloseActiveEditor();
            }
            // The reopened editor was the only tab left, so closing it leaves none.
            Assert.Equal(0, composition.MainWindow.Editors.TabCount);
            // Orders keeps its 2 stages; Orders Copy has 3, the reader, the writer and the dropped
            // sink.
            Assert.Equal(2, ServiceFacade.Instance.DataFlowService.GetDataflow("Orders").stages.Count);
            Assert.Equal(3, ServiceFacade.Instance.DataFlowService.GetDataflow("Orders Copy").stages.Count);
        }

        /// <summary>
        /// Saves and reopens a job holding an embedded flow whose Input has no fields, expecting
        /// the embedded stage and its channel back and, inside, the nodes placed in view.
        /// </summary>
        [Fact]
        public void DE12_AnEmbeddedFlowWhoseInputHasNoFieldsIsKeptAcrossASaveAndReopen()
        {
            NewJobWritingInAnEmbeddedFlow();

            DataflowEditingContext reopenedContext = SaveAsOrdersAndReopen();
            DataflowController reopened = reopenedContext.DataflowController;
            // The reopened outer flow holds the reader and the embedded stage Writing, compared
            // sorted by name.
            Assert.Equal(new[] { "Read From File", "Writing" }, reopened.Dataflow.Structure.Nodes.Select(n => n.Name).OrderBy(n => n));
            Assert.Single(reopened.Dataflow.Structure.Channels);
            // Opened, scrolled to its top left, it shows where each node begins, the Input put
            // left of the stage too.
            Menu(reopenedContext, reopened.ModelViewAssociation.GetAssociatedCanvasObject(reopened.Dataflow.Structure.FindStageByName("Writing")), "EditEmbeddedFlow");
            // The embedded flow's canvas is the only CanvasControl in the selected tab after
            // EditEmbeddedFlow.
            CanvasControl inside = Start.Descendants(composition.MainWindow.Editors.SelectedTab).OfType<CanvasControl>().Single();
            DiagramView view = inside.Controls.OfType<DiagramView>().Single();
            // With the view scrolled to its top left, ConvertDocToView gives where each node
            // starts in the visible area.
            view.AutoScrollPosition = Point.Empty;
            // A node whose converted X is 0 or more starts at or right of the view's left edge;
            // both the Input and the writer are expected to.
            Assert.Equal(2, inside.CanvasObjects.OfType<CanvasNode>().Count(node => view.ConvertDocToView(node.Location).X >= 0));
        }

        /// <summary>
        /// Validates a linked reader and writer, then adds a writer with nothing linked and
        /// validates again, reading the pane rows before and after.
        /// </summary>
        [Fact]
        public void DE13_ValidationResultsShowInTheValidationPane()
        {
            DataflowEditingContext context = NewJob();
            Link(context, Drop(context, "Read From File", 40, 40), Drop(context, "Write To File", 300, 40));
            ListView results = Start.Descendants(composition.MainWindow.GetDockPane("ValidationDockPane").Control).OfType<ListView>().Single();
            // Each row reads as the first column, a space, then the third column's message, so a
            // row with an empty first column starts with a space.
            Func<string[]> rows = () => results.Items.Cast<ListViewItem>().Select(row => row.SubItems[0].Text + " " + row.SubItems[2].Text).ToArray();

            composition.EventMediator.FireEvent(new ValidateEvent());
            // The rows are read right after the first validation, since the second one replaces
            // them.
            string[] good = rows();
            CanvasNode loose = Drop(context, "Write To File", 300, 200);
            composition.EventMediator.FireEvent(new ValidateEvent());

            Assert.Equal(new[] { " No errors found." }, good);
            // The unlinked writer's Input port is the only error, marked ERROR in the first
            // column.
            Assert.Equal(new[] { "ERROR Input port 'Input' of stage '" + loose.Text + "' is not connected." }, rows());
            Assert.True(results.Visible);
        }

        /// <summary>
        /// Adds a commented version to a subflow, exposes it and toggles the exposure again,
        /// expecting the comment kept, exposure after the first toggle and none after the second.
        /// </summary>
        [Fact]
        public void OT1_AVersionKeepsItsCommentAndASecondToggleTakesTheExposureBack()
        {
            Start.AddDataflow("Customers", Elvizo.ESD.SAL.DataTypes.DataflowType.SUBFLOW);
            // The version is made from the flow as the service returns it, with the comment to
            // keep.
            AddVersionEvent add = new AddVersionEvent(ServiceFacade.Instance.DataFlowService.GetDataflow("Customers"), "Before the split");

            // The toggles are built from add.Version, which is read only after the add event has
            // been fired.
            composition.EventMediator.FireEvent(add);
            composition.EventMediator.FireEvent(new VersionExposeToggleEvent(add.Version, true));
            // Read between the toggles, since the second one takes the exposure back.
            bool exposed = ServiceFacade.Instance.DataFlowService.IsExposed("Customers");
            composition.EventMediator.FireEvent(new VersionExposeToggleEvent(add.Version, true));

            Assert.Equal("Before the split", add.Version.Comment);
            Assert.True(exposed);
            Assert.False(ServiceFacade.Instance.DataFlowService.IsExposed("Customers"));
        }

        /// <summary>
        /// Exposes a subflow's version, lets another flow use it, then cancels the one dialog of
        /// the next toggle and expects the subflow still exposed.
        /// </summary>
        [Fact]
        public void OT1_AVersionsToggleKeepsAFlowOthersUseExposedWhenTheUserCancels()
        {
            Start.AddDataflow("Customers", Elvizo.ESD.SAL.DataTypes.DataflowType.SUBFLOW);
            AddVersionEvent add = new AddVersionEvent(ServiceFacade.Instance.DataFlowService.GetDataflow("Customers"), "Shared");
            composition.EventMediator.FireEvent(add);
            composition.EventMediator.FireEvent(new VersionExposeToggleEvent(add.Version, true));
            // Orders has a stage whose stageName is Customers, which makes Orders a user of that
            // subflow.
            ServiceFacade.Instance.DataFlowService.AddDataflow(new Elvizo.ESD.SAL.DataTypes.DataflowDefinition
            {
                ID = "Orders",
                stages = new Elvizo.ESD.SAL.DataTypes.StageDefinitionCollection { new Elvizo.ESD.SAL.DataTypes.StageDefinition { stageName = "Customers" } }
            });

            // Press with Cancel answers the single dialog the toggle shows, so the exposure stays
            // as it was.
            using (ModalAnswer answer = new ModalAnswer(dialog => Press(dialog, "Cancel")))
            {
                composition.EventMediator.FireEvent(new VersionExposeToggleEvent(add.Version, true));
                Assert.Single(answer.Seen);
            }

            Assert.True(ServiceFacade.Instance.DataFlowService.IsExposed("Customers"));
        }

        /// <summary>
        /// Exposes a new subflow after naming it, lets another flow use it, saves an added Output
        /// through a dialog listing the change and a warning, then takes the exposure back once the
        /// dependents are accepted.
        /// </summary>
        [Fact]
        public void OT2_ExposeThenUnexposeOnceTheUserAcceptsTheDependents()
        {
            composition.EventMediator.FireEvent(new NewSubflowEvent());
            // A new flow is named first; the box to expose it starts ticked.
            using (new ModalAnswer(dialog => Name(dialog, "Lookup")))
            {
                // The toggle on an unnamed flow shows the ID dialog first; naming it Lookup lets
                // the exposure go ahead.
                composition.EventMediator.FireEvent(new ExposeToggleEvent());
            }
            bool exposed = ServiceFacade.Instance.DataFlowService.IsExposed("Lookup");
            // Orders uses Lookup through a stage whose stageName is Lookup, so Lookup now has a
            // dependent.
            ServiceFacade.Instance.DataFlowService.AddDataflow(new Elvizo.ESD.SAL.DataTypes.DataflowDefinition
            {
                ID = "Orders",
                stages = new Elvizo.ESD.SAL.DataTypes.StageDefinitionCollection { new Elvizo.ESD.SAL.DataTypes.StageDefinition { stageName = "Lookup" } }
            });
            // Saving an added Output lists it, with the warning, before the flows using it are told.
            Drop(Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext), "Output", 300, 200);
            // Filled by the dialog handler below, to be asserted after the using block.
            string[] changes = null;
            // The handler gathers the grid rows' Item cells and then the label texts into changes;
            // the assignment yields an array, never null, so && always goes on to press OK,
            // letting both steps share one bool lambda.
            using (new ModalAnswer(dialog => (changes = Start.Descendants(dialog).OfType<Elvizo.ESD.Controls.ListBox>().Single().Rows.Cast<UltraGridRow>()
                .Select(row => (string)row.Cells["Item"].Value).Concat(Start.Descendants(dialog).OfType<Label>().Select(label => label.Text)).ToArray()) != null && Press(dialog, "OK")))
            {
                composition.Shell.SaveActiveEditor();
            }

            // The second toggle takes the exposure back and asks once about the dependents,
            // answered with OK.
            using (ModalAnswer answer = new ModalAnswer(dialog => Press(dialog, "OK")))
            {
                composition.EventMediator.FireEvent(new ExposeToggleEvent());
                Assert.Single(answer.Seen);
            }

            Assert.True(exposed);
            // The row text is matched exactly as the grid holds it, braces included.
            Assert.Contains("({0}) Label Added/Removed", changes);
            Assert.Contains("The change will result in the following incompatible break(s) or isolation(s):", changes);
            Assert.False(ServiceFacade.Instance.DataFlowService.IsExposed("Lookup"));
        }

        /// <summary>
        /// Makes a job using the subflow Writer and exposes the job, then takes Writer back; the
        /// job warns once on focus, keeps its stage with an empty descriptor, and its own later
        /// exposure is refused by the server.
        /// </summary>
        [Fact]
        public void OT2_AJobUsingASubflowTakenBackWarnsOnceOnFocusKeepsItsStageAndAsksTheServerOnExpose()
        {
            DataflowEditingContext job = NewJobUsingTheSubflowWriter();
            // Exposed, the job is one of the subflow's dependents.
            using (new ModalAnswer(dialog => Name(dialog, "Orders")))
            {
                // With the job in front, the toggle names it Orders and exposes it.
                composition.EventMediator.FireEvent(new ExposeToggleEvent());
            }
            bool exposed = ServiceFacade.Instance.DataFlowService.IsExposed("Orders");
            Stage stage = job.DataflowController.Dataflow.Structure.Nodes.OfType<Stage>().Single(s => s.StageMetadata.IsSubflow);
            // EditSubflow opens Writer's editor as the second tab, so the toggle that follows acts
            // on Writer.
            Menu(job, job.DataflowController.ModelViewAssociation.GetAssociatedCanvasObject(stage), "EditSubflow");

            using (ModalAnswer answer = new ModalAnswer(dialog => Press(dialog, "OK")))
            {
                // Taking back Writer shows one dialog; moving to the job, away and back again
                // shows only one more, two in all, so the warning on focus comes once.
                composition.EventMediator.FireEvent(new ExposeToggleEvent());
                composition.MainWindow.Editors.SelectedIndex = 0;
                composition.MainWindow.Editors.SelectedIndex = 1;
                composition.MainWindow.Editors.SelectedIndex = 0;
                Assert.Equal(2, answer.Seen.Count);
            }

            // The subflow stage stays in the job, now with an empty descriptor and still one input
            // port.
            Assert.True(stage.IsEmptyDescriptor);
            Assert.Single(stage.InputPorts);
            // Orders was exposed before Writer was taken back and is not exposed afterwards.
            Assert.True(exposed);
            Assert.False(ServiceFacade.Instance.DataFlowService.IsExposed("Orders"));
            // The job's own Flow > Expose asks the server, whose validation refuses the stage.
            using (ModalAnswer answer = new ModalAnswer(box => ModalAnswer.Close(box, DialogResult.OK)))
            {
                // Tab 0, the job, is in front again, so this toggle acts on the job; the one box
                // seen is an error box.
                composition.EventMediator.FireEvent(new ExposeToggleEvent());
                Assert.Equal(new[] { "MessageBoxForm: Error" }, answer.Seen);
            }
        }

        /// <summary>
        /// Picks a node in the outline and expects the Delete key to remove that node rather than
        /// the one selected on the canvas; the outline then follows the editor in front.
        /// </summary>
        [Fact]
        public void OT3_PickingANodeInTheOutlineSelectsItOnTheCanvas()
        {
            DataflowEditingContext context = NewJob();
            CanvasNode reader = Drop(context, "Read From File", 40, 40);
            CanvasNode writer = Drop(context, "Write To File", 300, 40);
            // The reader is selected on the canvas first, so the deletion below shows the outline
            // pick took over.
            context.DataflowController.Canvas.SetSelection(reader, false);

            TreeView outline = composition.DocumentTree.Tree;
            // Outline nodes are looked up by key; the test relies on the key being the node's
            // text.
            outline.SelectedNode = outline.Nodes[writer.Text];

            // The node picked is the one the Delete key takes.
            RuleTestDialogs.Answer(() => Key(context, Keys.Delete));
            // Only the reader is left, so the Delete key took the writer picked in the outline.
            Assert.Equal(new ICanvasObject[] { reader }, context.DataflowController.Canvas.CanvasObjects.ToArray());

            // The outline follows the editor in front.
            NewJob();
            // The new job in front has no nodes, so the outline empties.
            Assert.Empty(outline.Nodes);
            composition.MainWindow.Editors.SelectedIndex = 0;
            // Selecting tab 0 brings back the first job and its one remaining node.
            Assert.Single(outline.Nodes);
        }

        [Fact]
        public void OT3_TheOutlineListsAReopenedFlowsReportsAndTheEmbeddedFlowOnScreen()
        {
            // The helper's job gets a report dropped next to its embedded flow before it is saved
            // and reopened.
            Drop(NewJobWritingInAnEmbeddedFlow(), "Record Listing", 300, 200);
            DataflowEditingContext reopened = SaveAsOrdersAndReopen();
            TreeView outline = composition.DocumentTree.Tree;
            Func<string[]> listed = () => outline.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            // The expected order is exact: reader, report and embedded stage.
            Assert.Equal(new[] { "Read From File", "Record_Listing", "Writing" }, listed());
            // The report picked is the one the Delete key takes.
            outline.SelectedNode = outline.Nodes["Record_Listing"];
            // Picking Record_Listing in the outline makes the report the object the Delete key
            // removes.
            RuleTestDialogs.Answer(() => Key(reopened, Keys.Delete));
            Assert.Empty(reopened.DataflowController.Dataflow.Reports.Nodes);

            // Inside the embedded flow the outline lists its nodes, and picking finds them there.
            Menu(reopened, reopened.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().Single(n => n.Text == "Writing"), "EditEmbeddedFlow");
            CanvasControl inside = Start.Descendants(composition.MainWindow.Editors.SelectedTab).OfType<CanvasControl>().Single();
            // Inside the embedded flow the outline lists the inner nodes, in the order of their
            // sorted texts.
            Assert.Equal(inside.CanvasObjects.OfType<CanvasNode>().Select(n => n.Text).OrderBy(n => n), listed());
            outline.SelectedNode = outline.Nodes["Write To File"];
            // The Delete key goes to the inner canvas's own view, found among that canvas's
            // controls.
            RuleTestDialogs.Answer(() => Start.Protected(inside.Controls.OfType<DiagramView>().Single(), "OnKeyDown", new KeyEventArgs(Keys.Delete)));
            Assert.DoesNotContain("Write To File", inside.CanvasObjects.OfType<CanvasNode>().Select(n => n.Text));
        }

        /// <summary>
        /// A flow whose first stage feeds the second through the channel "c".
        /// </summary>
        private static Elvizo.ESD.SAL.DataTypes.DataflowDefinition Joined(string id, string fromKind, string from, string toKind, string to)
        {
            // Both port definitions name channel c, which joins output p1 of stage a to input p2
            // of stage b in the loaded flow; labels and kinds come from the arguments.
            return new Elvizo.ESD.SAL.DataTypes.DataflowDefinition
            {
                ID = id,
                stages = new Elvizo.ESD.SAL.DataTypes.StageDefinitionCollection
                {
                    new Elvizo.ESD.SAL.DataTypes.StageDefinition { id = "a", label = from, stageName = fromKind,
                        outputPorts = new Elvizo.ESD.SAL.DataTypes.PortDefinitionCollection { new Elvizo.ESD.SAL.DataTypes.PortDefinition { id = "p1", portName = "output", label = "Output", channel = "c" } } },
                    new Elvizo.ESD.SAL.DataTypes.StageDefinition { id = "b", label = to, stageName = toKind,
                        inputPorts = new Elvizo.ESD.SAL.DataTypes.PortDefinitionCollection { new Elvizo.ESD.SAL.DataTypes.PortDefinition { id = "p2", portName = "input", label = "Input", channel = "c" } } }
                },
                channels = new Elvizo.ESD.SAL.DataTypes.ChannelDefinitionCollection { new Elvizo.ESD.SAL.DataTypes.ChannelDefinition { id = "c" } }
            };
        }

        private DataflowEditingContext NewJob()
        {
            // Firing NewJobEvent opens a new job tab, and DoEvents processes the messages waiting
            // in the queue before the active context is read.
            composition.EventMediator.FireEvent(new NewJobEvent());
            Application.DoEvents();
            // IsType both checks the active context and returns it typed.
            return Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext);
        }

        /// <summary>
        /// A new job whose reader feeds a writer made into the embedded flow "Writing".
        /// </summary>
        private DataflowEditingContext NewJobWritingInAnEmbeddedFlow()
        {
            // The writer is dropped first and then linked from a reader dropped after it, so the
            // later menu call has the writer's node at hand.
            DataflowEditingContext context = NewJob();
            CanvasNode writer = Drop(context, "Write To File", 300, 40);
            Link(context, Drop(context, "Read From File", 40, 40), writer);
            using (new ModalAnswer(dialog => Name(dialog, "Writing")))
            {
                // The writer alone becomes the embedded flow Writing, by menu key, with its reader
                // left outside.
                Menu(context, writer, "CreateEmbeddedFlow");
            }
            return context;
        }

        /// <summary>
        /// A new job whose reader feeds a writer made into the reusable subflow "Writer".
        /// </summary>
        private DataflowEditingContext NewJobUsingTheSubflowWriter()
        {
            DataflowEditingContext job = NewJob();
            // The writer is later found by its text, since the drop's return value is passed
            // straight into Link.
            Link(job, Drop(job, "Read From File", 40, 40), Drop(job, "Write To File", 300, 40));
            using (new ModalAnswer(dialog => Name(dialog, "Writer")))
            {
                // ReusableStage turns the writer into the subflow that Name calls Writer in the ID
                // dialog.
                Menu(job, job.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().Single(n => n.Text == "Write To File"), "ReusableStage");
            }
            return job;
        }

        /// <summary>
        /// Saves the active editor's flow as "Orders", closes it and opens it again from the server.
        /// </summary>
        private DataflowEditingContext SaveAsOrdersAndReopen()
        {
            // Saving a flow without an ID asks for one, which Name answers with Orders.
            using (new ModalAnswer(dialog => Name(dialog, "Orders")))
            {
                composition.Shell.SaveActiveEditor();
            }
            // Closing and opening by ID means the returned editor holds the flow as loaded from
            // the service, not the editor that was saved.
            composition.Shell.CloseActiveEditor();
            composition.EventMediator.FireEvent(new OpenDataflowEvent("Orders"));
            return Assert.IsType<DataflowEditingContext>(composition.Shell.ActiveEditingContext);
        }

        private static DiagramView View(DataflowEditingContext context)
        {
            // Each canvas holds exactly one DiagramView among its controls; Single throws
            // otherwise.
            return context.DataflowController.Canvas.Controls.OfType<DiagramView>().Single();
        }

        /// <summary>
        /// Drags the toolbox item with the label onto the canvas at a point of its view.
        /// </summary>
        private CanvasNode Drop(DataflowEditingContext context, string label, int x, int y)
        {
            // Items are looked up one level down, under the toolbox's group nodes, by text; First
            // throws InvalidOperationException when no item has the label.
            TreeNode item = composition.Toolbox.Tree.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).First(n => n.Text == label);
            DataObject data = new DataObject();
            // The item's tag is stored under its own runtime type as the data format, so the drop
            // handler can read it by that type.
            data.SetData(item.Tag.GetType(), item.Tag);
            DiagramView view = View(context);
            // DragEventArgs carries screen coordinates, so the view point is converted: for
            // example (40, 40) on a view whose client top left is at screen (500, 300) becomes
            // (540, 340).
            Point screen = view.PointToScreen(new Point(x, y));
            // The nodes before the drop are kept to find the new one afterwards.
            List<CanvasNode> before = context.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().ToList();
            // OnDragDrop is protected, so Start.Protected is given the view, the method name and
            // the event args; Copy is both the allowed and the chosen effect.
            Start.Protected(view, "OnDragDrop", new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            // The new node is found by difference with the earlier list; SingleOrDefault gives
            // null when none was added and throws when the drop added more than one.
            CanvasNode dropped = context.DataflowController.Canvas.CanvasObjects.OfType<CanvasNode>().Except(before).SingleOrDefault();
            // The label in the message tells which drop added no node.
            Assert.True(dropped != null, label + " was not dropped");
            return dropped;
        }

        private ICanvasLink Link(DataflowEditingContext context, CanvasNode from, CanvasNode to)
        {
            CanvasControl canvas = context.DataflowController.Canvas;
            // Links always run from the source's first output port to the target's first input
            // port.
            ICanvasLink link = canvas.CreateLink(from.OutputCanvasPorts[0], to.InputCanvasPorts[0]);
            // CreateLink only makes the canvas link; the LinkCreatedEvent, tagged with the canvas
            // ID, is what the flow model answers, and a refused link is later found off the
            // canvas.
            composition.EventMediator.FireEvent(new LinkCreatedEvent(canvas.ID, link));
            return link;
        }

        private ObjectRenamedEvent Rename(DataflowEditingContext context, CanvasNode node, string newName)
        {
            // The old name is the node's current text; the event is returned so callers can read
            // Cancel after the handlers ran.
            ObjectRenamedEvent rename = new ObjectRenamedEvent(context.DataflowController.Canvas.ID, node, node.Text, newName);
            composition.EventMediator.FireEvent(rename);
            return rename;
        }

        private static void Key(DataflowEditingContext context, Keys key)
        {
            // OnKeyDown is protected, so the key press goes through Start.Protected on the active
            // canvas's view.
            Start.Protected(View(context), "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>
        /// Runs the item with the label of the context menu the canvas shows for the object.
        /// </summary>
        private void Menu(DataflowEditingContext context, ICanvasObject canvasObject, string label)
        {
            DataflowController controller = context.DataflowController;
            // The menu is asked for the model object behind the canvas object, not the canvas
            // object itself; the provider is taken from the composition by name.
            Run(composition.Get<ContextMenuProvider>("ContextMenuProvider").GetActionable(Model(context, canvasObject), controller), label);
        }

        /// <summary>
        /// Runs the menu item with the label or key.
        /// </summary>
        private static void Run(IActionable actionable, string label)
        {
            // Matching Label or Key lets callers pass a display label such as Create Embedded Flow
            // or a key such as CreateEmbeddedFlow; the first match wins and no match throws
            // InvalidOperationException.
            actionable.Actions.First(a => a.Label == label || a.Key == label).ActionDelegate();
        }

        private void CanvasMenu(DataflowEditingContext context, string label)
        {
            DataflowController controller = context.DataflowController;
            // Asking for the canvas itself yields the canvas-wide menu, which holds Paste and
            // PasteAsSource.
            Run(composition.Get<ContextMenuProvider>("ContextMenuProvider").GetActionable(controller.Canvas, controller), label);
        }

        private static object Model(DataflowEditingContext context, ICanvasObject canvasObject)
        {
            // The controller's model-view association turns a canvas node, port or link into the
            // model object behind it.
            return context.DataflowController.ModelViewAssociation.GetAssociatedModelObject(canvasObject);
        }

        private static RectangleF Internal(CanvasNode node, string property)
        {
            // GetProperty looks up the non-public instance property by name; a wrong name yields
            // null and the call then throws NullReferenceException, and the value is unboxed as
            // RectangleF.
            return (RectangleF)typeof(CanvasNode).GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(node, null);
        }

        /// <summary>
        /// Types the name into the ID dialog and presses OK.
        /// </summary>
        private static bool Name(Form dialog, string name)
        {
            // TextBox here is the Windows Forms one; the first in the dialog's descendants takes
            // the name.
            Start.Descendants(dialog).OfType<TextBox>().First().Text = name;
            // The result of Press is passed on, so Name also serves as a bool-returning handler.
            return Press(dialog, "OK");
        }

        private static bool Press(Form dialog, string button)
        {
            // PerformClick raises the button's Click as a user click would; First throws when no
            // button has that text, and returning true lets Press serve as a handler for
            // ModalAnswer.
            Start.Descendants(dialog).OfType<Button>().First(candidate => candidate.Text == button).PerformClick();
            return true;
        }
    }
}
