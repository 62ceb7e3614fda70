/*
 * Drives whole user jobs through the running shell. Each test composes the application, opens a
 * new flow in an editor, drops nodes through the canvas's own drop strategies, then fires the
 * event that opens a dialog and answers each modal window from a scripted queue of moves. Answer
 * hooks modal windows, matches the topmost one against the next move, posts the move so that any
 * window it opens is answered in turn, and cancels unexpected windows so a test never blocks. It
 * returns the windows seen, which tests count. Options are checked after SaveAndReopen, so what is
 * asserted is what the saved flow keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTree;
using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.Common.Applications.Dataflows.DockPanes;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.NodeViews;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Forms;
using Elvizo.ESD.Dataflows.Options;
using Elvizo.ESD.Dataflows.Options.Notification;
using Elvizo.ESD.Dataflows.Options.TypeConversion;
using Elvizo.ESD.Dataflows.Options.WebServices;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Stages.Models;
using Elvizo.ESD.Dataflows.Stages.Views.Runtime;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

using DataflowType = Elvizo.ESD.SAL.DataTypes.DataflowType;
using DataflowMetadata = Elvizo.ESD.Dataflows.DataflowMetadata;

namespace Elvizo.Tests
{
    /// <summary>
    /// The options, stage view and inspection jobs (OP1-OP9, IN1, IN2), each run from the start on
    /// a flow built in an open editor, through the dialogs a user answers; what the options jobs
    /// set is read back from the flow after a save and a reopen (inspection points and test input
    /// are not part of a saved flow).
    /// </summary>
    public class OptionsJobTests
    {
        [Fact]
        public void OP1_DataflowOptionIsAddedCheckedAndKeptAcrossASaveAndReopen()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            // Two stages give the options editor stages to target.
            Drop(editor, new StageSpec("Read From File"));
            Drop(editor, new StageSpec("Write To File"));

            // Seven moves make seven windows seen: options list, refused editor, message, filled
            // editor, two on the legal-values editor and the final OK. A window still open after a
            // move is offered again, so consecutive moves can act on the same dialog, as the two
            // legal-values moves do.
            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new EditDataflowOptionsEvent()),
                Step<DataflowOptionsControl>(dialog => Click(dialog, "addButton")),
                // The first try has no name: the editor refuses it with a message.
                Step<DataflowOptionEditorControl>(dialog => Press(dialog, "OK")),
                Message(DialogResult.OK),
                Step<DataflowOptionEditorControl>(dialog =>
                {
                    Type(dialog, "optionNameTextEditor", "inputFile");
                    Type(dialog, "optionLabelTextEditor", "Input file");
                    // Under "Selected stages", Write To File's row is opened from its row selector
                    // and its File option ticked.
                    DataGridView stages = View(dialog, "stageOptionsListGrid");
                    // Column -1 is the row-header cell of row 1. The click lands 4 pixels inside
                    // it and goes through the grid's protected OnMouseDown, as a real click would.
                    System.Drawing.Rectangle selector = stages.GetCellDisplayRectangle(-1, 1, false);
                    Start.Protected(stages, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, selector.X + 4, selector.Y + 4, 0));
                    // Rows[2] is the File option row shown beneath the opened row; the saved
                    // target is later expected to have the option name "file".
                    stages.Rows[2].Cells[0].Value = true;
                    // The click blocks until the legal-values dialog closes, which the next two
                    // moves do, so the default typed afterwards is already one of the legal
                    // values.
                    Click(dialog, "legalValuesEditButton");
                    Type(dialog, "defaultValueComboBox", "orders.csv");
                    Press(dialog, "OK");
                }),
                // A legal value is typed into the add row, with no label.
                Step<LegalValuesEditorControl>(dialog => View(dialog, "legalValuesGrid").Rows[0].Cells[0].Value = "orders.csv"),
                Step<LegalValuesEditorControl>(dialog => Press(dialog, "OK")),
                Step<DataflowOptionsControl>(dialog => Press(dialog, "OK")));

            // The window list goes into the failure message, so a wrong count shows which window
            // was unexpected.
            Assert.True(seen.Count == 7, string.Join(" | ", seen));
            Assert.True(editor.Dirty);
            DataflowEditingContext reopened = SaveAndReopen(composition);
            // A fresh DataflowOptionsModel over the reopened flow reads the options as the saved
            // flow holds them.
            OptionItems options = new DataflowOptionsModel(reopened.DataflowController.Dataflow).Options;
            OptionItem option = Assert.Single(options.Cast<OptionItem>());
            Assert.Equal("inputFile", option.Option.name);
            Assert.Equal("orders.csv", Assert.Single(option.Option.legalValues).value);
            Assert.Equal(OptionItem.ApplysTo.SelectedStages, option.OptionTarget);
            StageTarget target = Assert.IsType<StageTarget>(Assert.Single(option.Targets));
            Assert.Equal("file", target.OptionName);
        }

        [Fact]
        public void OP1_OptionWithAMissingTargetIsFlaggedModifiedAndTheOtherRemoved()
        {
            Composition composition = Start.Compose();
            // The flow is stored straight into the service with two options. One targets the stage
            // ID "gone", which no stage in this stage-less flow has, so opening it meets a missing
            // target.
            ServiceFacade.Instance.DataFlowService.AddDataflow(new DataflowDefinition
            {
                ID = "Orders",
                type = DataflowType.JOB,
                options = new DataflowOptionCollection
                {
                    StoredOption("inputFile", new StageTarget { StageId = "gone", OptionName = "file" }),
                    StoredOption("delimiter", new GroupTarget("all"))
                }
            });
            composition.EventMediator.FireEvent(new OpenDataflowEvent("Orders"));
            DataflowEditingContext editor = (DataflowEditingContext)composition.Shell.ActiveEditingContext;
            bool flagged = false;

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new EditDataflowOptionsEvent()),
                Step<DataflowOptionsControl>(dialog =>
                {
                    // The warning label is read before anything is changed, so it reflects only
                    // what the stored flow held when the dialog opened.
                    flagged = Find<Control>(dialog, "warningLabel").Visible;
                    // Rows[0] is taken to be inputFile, the first option stored, which is the one
                    // with the missing target.
                    Grid(dialog).ActiveRow = Grid(dialog).Rows[0];
                    Click(dialog, "modifyButton");
                }),
                // Its target stage is gone: the user is warned before the editor opens.
                Message(DialogResult.OK),
                Step<DataflowOptionEditorControl>(dialog =>
                {
                    Type(dialog, "optionLabelTextEditor", "Orders file");
                    // Switching to all stages leaves the option with no stage target to miss.
                    Find<RadioButton>(dialog, "allStagesRadioButton").Checked = true;
                    Press(dialog, "OK");
                }),
                Step<DataflowOptionsControl>(dialog =>
                {
                    // Rows[1] is the delimiter option, removed after the Yes on the confirmation.
                    Grid(dialog).ActiveRow = Grid(dialog).Rows[1];
                    Click(dialog, "removeButton");
                }),
                Message(DialogResult.Yes),
                Step<DataflowOptionsControl>(dialog => Press(dialog, "OK")));

            // Six windows: options list, warning, editor, options list again, confirmation and the
            // final OK.
            Assert.Equal(6, seen.Count);
            Assert.True(flagged, "The missing target is flagged.");
            OptionItems options = new DataflowOptionsModel(SaveAndReopen(composition).DataflowController.Dataflow).Options;
            OptionItem option = Assert.Single(options.Cast<OptionItem>());
            Assert.Equal("Orders file", option.Option.label);
            Assert.Equal(OptionItem.ApplysTo.AllStages, option.OptionTarget);
        }

        private static DataflowOption StoredOption(string name, OptionTarget target)
        {
            // Each stored option is readable and writeable, with its name used as its label.
            return new DataflowOption
            {
                Option = new Option { name = name, label = name, readable = true, writeable = true },
                Targets = new DataflowOptionTargets { Items = new[] { target } }
            };
        }

        private static Infragistics.Win.UltraWinGrid.UltraGrid Grid(Form dialog)
        {
            return Find<Infragistics.Win.UltraWinGrid.UltraGrid>(dialog, "optionListGrid");
        }

        /// <summary>
        /// The rows of the named grid as they are shown.
        /// </summary>
        private static DataGridView View(Form dialog, string gridName)
        {
            // The named control wraps a DataGridView somewhere beneath it; Single fails if there
            // is none or more than one.
            return Start.Descendants(Find<Control>(dialog, gridName)).OfType<DataGridView>().Single();
        }

        [Fact]
        public void OP2_JobOptionsKeepTheMalformedRecordLimitAndOwnReportOptions()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            Drop(editor, new StageSpec("Read From File"));
            Drop(editor, new StageSpec("Write To File"));

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new EditJobOptionsEvent()),
                // Terminating after 0 malformed records is refused with a message.
                Step<JobOptionsControl>(dialog =>
                {
                    // Terminating with a limit of 0 is the case the dialog refuses.
                    Find<RadioButton>(dialog, "terminateYesButton").Checked = true;
                    Find<NumericUpDown>(dialog, "maxMalformedRecordsEditor").Value = 0;
                    Press(dialog, "OK");
                }),
                Message(DialogResult.OK),
                // So is an archive folder that does not exist; the dialog stays open for correction.
                Step<JobOptionsControl>(dialog =>
                {
                    Find<NumericUpDown>(dialog, "maxMalformedRecordsEditor").Value = 50;
                    // Unticking the global reporting options makes the job keep report options of
                    // its own, checked to be non-null after the reopen.
                    Find<CheckBox>(dialog, "reportingGlobalOptionsCheckBox").Checked = false;
                    Find<CheckBox>(dialog, "archiveReportsCheckBox").Checked = true;
                    // The relative folder name is not expected to exist, so archiving to it is
                    // refused.
                    Type(dialog, "locationTextEditor", "no-such-folder");
                    Press(dialog, "OK");
                }),
                Message(DialogResult.OK),
                Step<JobOptionsControl>(dialog =>
                {
                    // With archiving off, the folder no longer matters and OK closes the dialog.
                    Find<CheckBox>(dialog, "archiveReportsCheckBox").Checked = false;
                    Press(dialog, "OK");
                }));

            // Five windows: three passes over the job options dialog and the two refusals between
            // them.
            Assert.Equal(5, seen.Count);
            Assert.True(editor.Dirty);
            DataflowMetadata metadata = (DataflowMetadata)SaveAndReopen(composition).DataflowController.Dataflow.Metadata;
            Assert.Equal(50, metadata.MaximumMalformedRecords);
            Assert.NotNull(metadata.ReportOptions);
        }

        [Fact]
        public void OP6_DoubleClickedStageIsConfiguredInTheNodeDialogAndKeepsItsOptionValueAndRouting()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            CanvasNode reader = Drop(editor, new StageSpec("Read From File"));
            Drop(editor, new StageSpec("Write To File"));
            string tabs = null;
            bool remote = false;
            // A first opening is cancelled.
            Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, reader)),
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "Cancel")));

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, reader)),
                Step<DataflowNodeViewerControl>(dialog =>
                {
                    // The tab captions are kept only for the failure message of the Dirty
                    // assertion.
                    tabs = string.Join(",", Start.Descendants(dialog).OfType<TabControl>().SelectMany(t => t.TabPages.Cast<TabPage>()).Select(page => page.Text));
                    DataGridView grid = Start.Descendants(dialog).OfType<DataGridView>().First();
                    // The option row is found by its Tag rather than its position; Cells[1] holds
                    // its value.
                    DataGridViewRow file = grid.Rows.Cast<DataGridViewRow>().First(row => (string)row.Tag == "file");
                    file.Cells[1].Value = "orders.csv";
                    // The stage's routing: the server's remote server is offered and chosen.
                    Press(dialog, "Options");
                    Press(dialog, "OK");
                }),
                Step<RuntimeOptionsControl>(dialog =>
                {
                    RadioButton radio = Find<RadioButton>(dialog, "radioButtonRemote");
                    // Enabled is read before the radio button is checked, so the assertion shows
                    // the remote server was offered, not just chosen.
                    remote = radio.Enabled;
                    radio.Checked = true;
                    Press(dialog, "OK");
                }));

            // Two windows: the node dialog and the runtime options dialog it opened.
            Assert.Equal(2, seen.Count);
            Assert.True(remote);
            Assert.True(editor.Dirty, tabs);
            // The value went to the stage, not to its defaults.
            Assert.Equal("", ((IStageOptionsModel)((Stage)editor.DataflowController.ModelViewAssociation.GetAssociatedModelObject(reader)).Model).InitialOptionValues["file"]);
            Stage stage = SaveAndReopen(composition).DataflowController.Dataflow.Structure.Nodes.OfType<Stage>().First(node => node.Name == "Read From File");
            // After the reopen, the value is expected both among the stage's options and in its
            // settings as "file=orders.csv", with "remote" as its server.
            Assert.Contains(stage.Options.Cast<DefinitionProperty>(), option => option.Name == "file" && option.Value == "orders.csv");
            Assert.Contains("file=orders.csv", stage.Settings);
            Assert.Equal("remote", stage.ServerId);
        }

        [Fact]
        public void OP8_InputInterfaceFieldIsDefinedCheckedAndKept()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Customers", DataflowType.SUBFLOW);
            // BuiltInSpec(true) drops the Input node the assertion later finds; false drops the
            // Output.
            CanvasNode input = Drop(editor, new BuiltInSpec(true));
            Link(composition, editor, input, Drop(editor, new BuiltInSpec(false)));

            // The node dialog's Add... opens the field list editor, whose own Add... opens the
            // single-field dialog.
            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, input)),
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "Add...")),
                Step<FieldEditControl>(dialog => Press(dialog, "Add...")),
                // A field without a name is refused with a message.
                Step<FieldControl>(dialog => Press(dialog, "OK")),
                Message(DialogResult.OK),
                Step<FieldControl>(dialog =>
                {
                    // The first TextBox of the field dialog takes the field's name.
                    Start.Descendants(dialog).OfType<TextBox>().First().Text = "customerId";
                    Press(dialog, "OK");
                }),
                Step<FieldEditControl>(dialog => Press(dialog, "OK")),
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "OK")));

            // Seven windows: node dialog, field list, refused field dialog, its message, the named
            // field, then the field list's and node dialog's OKs.
            Assert.Equal(7, seen.Count);
            Assert.True(editor.Dirty);
            Input reopened = SaveAndReopen(composition).DataflowController.Dataflow.Structure.Nodes.OfType<Input>().Single();
            Assert.Equal(new[] { "customerId" }, reopened.Fields.Cast<IField>().Select(field => field.Name).ToArray());
        }

        [Fact]
        public void OP8_FieldOfAnEmbeddedFlowsInputReachesItsStagesPort()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            CanvasNode writer = Drop(editor, new StageSpec("Write To File"));
            Link(composition, editor, Drop(editor, new StageSpec("Read From File")), writer);
            DataflowController controller = editor.DataflowController;
            // The menu action runs inside Answer because it opens a naming window; the predicate
            // taking any form means its window type is not tied to an editor dialog.
            Answer(() => composition.Get<ContextMenuProvider>("ContextMenuProvider").GetActionable(new ICanvasObject[] { writer }, controller)
                    .Actions.First(action => action.Label == "Create Embedded Flow").ActionDelegate(),
                Step(form => true, form =>
                {
                    Start.Descendants(form).OfType<TextBox>().First().Text = "Writing";
                    Press(form, "OK");
                }));
            // Exactly one stage is an embedded flow, the one just created.
            Stage embedded = controller.Dataflow.Structure.Nodes.OfType<Stage>().Single(stage => stage.IsEmbeddedFlow);
            Menu(composition, controller, embedded, "EditEmbeddedFlow");

            // The embedded flow's controller is looked up by the name typed when it was created.
            DataflowController inside = editor.GetCacheController("Writing");
            DefineField(composition, inside, inside.Canvas.CanvasObjects.OfType<CanvasNode>().First(node => inside.ModelViewAssociation.GetAssociatedModelObject(node) is Input), "customerId");

            // The field defined inside the embedded flow is read from the embedded stage's first
            // input port, with no save in between.
            Assert.Equal(new[] { "customerId" }, ((Port)embedded.InputPorts[0]).PortSchema.fields.Cast<IField>().Select(field => field.Name));
        }

        [Fact]
        public void OP7_ChannelFieldIsMappedToARenamedDownstreamFieldAndKept()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Customers", DataflowType.SUBFLOW);
            CanvasNode input = Drop(editor, new BuiltInSpec(true));
            CanvasNode output = Drop(editor, new BuiltInSpec(false));
            // Both sides get "note", which pairs by name, while output "custId" has no upstream
            // field of the same name.
            DefineField(composition, editor.DataflowController, input, "customerId");
            DefineField(composition, editor.DataflowController, input, "note");
            DefineField(composition, editor.DataflowController, output, "custId");
            DefineField(composition, editor.DataflowController, output, "note");
            // The link is made after the fields exist, so the channel sees them all when created.
            ICanvasLink link = Link(composition, editor, input, output);

            // Double-clicking the link opens the channel's dialog.
            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, link)),
                Step<DataflowNodeViewerControl>(dialog =>
                {
                    // Row 0 of the first visible grid is expected to stand for "custId"; naming
                    // "customerId" in it maps the two, as the saved rename shows.
                    DataGridView grid = Start.Descendants(dialog).OfType<DataGridView>().First(view => view.Visible);
                    grid.Rows[0].Cells[0].Value = "customerId";
                    Press(dialog, "OK");
                }));

            // Only the channel dialog is shown; the mapping raises no other window.
            Assert.Single(seen);
            Channel channel = SaveAndReopen(composition).DataflowController.Dataflow.Structure.Channels.Cast<Channel>().Single();
            FieldRename rename = Assert.Single(channel.FieldRenames);
            Assert.Equal("customerId", rename.OriginalName);
            Assert.Equal("custId", rename.NewName);
        }

        [Fact]
        public void OP3_NotificationIsAddedCheckedPreviewedAndKept()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            Drop(editor, new StageSpec("Read From File"));
            Drop(editor, new StageSpec("Write To File"));

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new EditNotificationEvent()),
                Step<NotificationListControl>(dialog => Click(dialog, "addButton")),
                // An address that is no e-mail address is refused with a message.
                Step<NotificationControl>(dialog =>
                {
                    Type(dialog, "toTextBox", "operations");
                    Press(dialog, "OK");
                }),
                Message(DialogResult.OK),
                Step<NotificationControl>(dialog =>
                {
                    Type(dialog, "toTextBox", "ops@example.com");
                    Type(dialog, "subjectTextBox", "Orders finished");
                    // Ticking the tree's first node selects an event type, so the kept
                    // notification has at least one.
                    Start.Descendants(dialog).OfType<UltraTree>().First().Nodes[0].CheckedState = CheckState.Checked;
                    // Preview List opens a preview, which the next move cancels; the notification
                    // dialog stays open for its OK.
                    Press(dialog, "Preview List");
                }),
                Step<NotificationPreviewControl>(dialog => Press(dialog, "Cancel")),
                Step<NotificationControl>(dialog => Press(dialog, "OK")),
                Step<NotificationListControl>(dialog => Press(dialog, "OK")));

            // Seven windows: list, refused notification dialog, message, filled dialog, preview,
            // then the two OKs.
            Assert.Equal(7, seen.Count);
            Assert.True(editor.Dirty);
            NotificationDefinition kept = Assert.Single(SaveAndReopen(composition).DataflowController.Dataflow.Metadata.Notifications);
            Assert.Equal(new[] { "ops@example.com" }, kept.destinations);
            Assert.Equal("Orders finished", kept.subjectTemplate);
            Assert.NotEmpty(kept.eventTypes);
        }

        [Fact]
        public void OP3_ProcessFlowNotificationIsKept()
        {
            Composition composition = Start.Compose();
            // The process flow is stored with one activity, whose event types fill the tree the
            // dialog offers.
            ServiceFacade.Instance.ProcessflowService.AddDefinition(new ProcessFlowDefinition
            {
                ID = "Nightly",
                Activities = new[] { new ActivityDefinition { ID = "a0", ActivityName = "Orders", Label = "Orders" } }
            });
            // Notifications are edited in whichever editor is active, here the process-flow editor
            // opened by this event.
            composition.EventMediator.FireEvent(new OpenProcessFlowEvent("Nightly"));

            Answer(() => composition.EventMediator.FireEvent(new EditNotificationEvent()),
                Step<NotificationListControl>(dialog => Click(dialog, "addButton")),
                Step<NotificationControl>(dialog =>
                {
                    Type(dialog, "toTextBox", "ops@example.com");
                    Start.Descendants(dialog).OfType<UltraTree>().First().Nodes[0].CheckedState = CheckState.Checked;
                    Press(dialog, "OK");
                }),
                Step<NotificationListControl>(dialog => Press(dialog, "OK")));

            composition.Shell.SaveActiveEditor();
            // Read back from the server: closing this editor fails in the process-flow editor's
            // dispose.
            NotificationDefinition kept = Assert.Single(ServiceFacade.Instance.ProcessflowService.GetDefinition("Nightly").Notifications);
            Assert.Equal(new[] { "ops@example.com" }, kept.destinations);
        }

        [Fact]
        public void OP4_OwnTypeConversionPatternIsCheckedAndKept()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            Drop(editor, new StageSpec("Read From File"));
            Drop(editor, new StageSpec("Write To File"));

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new EditTypeConversionOptionsEvent()),
                // An empty date pattern is refused with a message.
                Step<DataflowTypeConversionOptionsControl>(dialog =>
                {
                    // Overriding the system defaults makes the pattern boxes visible; the first
                    // visible TextBox is the date pattern.
                    Find<CheckBox>(dialog, "checkBoxOverrideSysDefaults").Checked = true;
                    Start.Descendants(dialog).OfType<TextBox>().First(box => box.Visible).Text = "";
                    Press(dialog, "OK");
                }),
                Message(DialogResult.OK),
                Step<DataflowTypeConversionOptionsControl>(dialog =>
                {
                    Start.Descendants(dialog).OfType<TextBox>().First(box => box.Visible).Text = "yyyy-MM-dd";
                    // Applied, then OK with no further edit.
                    Press(dialog, "Apply");
                    // OK after Apply is expected to close without another window, as the count of
                    // three shows.
                    Press(dialog, "OK");
                }));

            Assert.Equal(3, seen.Count);
            Assert.True(editor.Dirty);
            DataflowMetadata metadata = (DataflowMetadata)SaveAndReopen(composition).DataflowController.Dataflow.Metadata;
            Assert.Equal("yyyy-MM-dd", metadata.ConversionMetadata.DatePattern);
        }

        [Fact]
        public void OP5_ServiceDropsItsRestExposureAfterConfirmingAndKeepsSoap()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Lookup", DataflowType.SERVICE);
            Drop(editor, new BuiltInSpec(true));
            Drop(editor, new BuiltInSpec(false));
            bool soapShown = false, restShown = false;

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new EditWebServiceOptionsEvent()),
                Step<WebServiceOptionsControl>(dialog =>
                {
                    // The first check box is taken as SOAP and the second as REST, which the
                    // assertion message confirms as the defaults.
                    CheckBox[] boxes = Start.Descendants(dialog).OfType<CheckBox>().ToArray();
                    soapShown = boxes[0].Checked;
                    restShown = boxes[1].Checked;
                    // Unticking REST is what triggers the confirmation answered next.
                    boxes[1].Checked = false;
                    Press(dialog, "OK");
                }),
                // Removing the REST exposure asks first; saying no keeps the dialog open.
                Message(DialogResult.Cancel),
                Step<WebServiceOptionsControl>(dialog => Press(dialog, "OK")),
                Message(DialogResult.OK));

            // Four windows: the dialog, the cancelled question, the dialog again and the confirmed
            // question.
            Assert.Equal(4, seen.Count);
            Assert.True(soapShown && restShown, "The defaults of a service are SOAP and REST.");
            Assert.True(editor.Dirty);
            DataflowMetadata metadata = (DataflowMetadata)SaveAndReopen(composition).DataflowController.Dataflow.Metadata;
            Assert.IsType<SOAPServiceExposure>(Assert.Single(metadata.ServiceExposures.Items));
        }

        [Fact]
        public void OP9_ReportIsBoundToAReportableStageAndKept()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            Drop(editor, new StageSpec("Read From File"));
            // A dbsink stage is the one the report can be bound to; Read From File is expected to
            // stay unbound.
            Drop(editor, new StageSpec("dbsink"));
            CanvasNode report = Drop(editor, new ReportSpec("Record Listing"));
            bool editable = false;

            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, report)),
                // A report bound to no stage is refused with a message.
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "OK")),
                Message(DialogResult.OK),
                Step<DataflowNodeViewerControl>(dialog =>
                {
                    // Index 0 of the stage list is expected to be the dbsink, the stage that
                    // carries the binding after the reopen.
                    Find<CheckedListBox>(dialog, "stageCheckedListBox").SetItemChecked(0, true);
                    // The title is given a value of its own once "use default" is unticked in its
                    // cell, which unlocks the value at once.
                    Infragistics.Win.UltraWinTabControl.UltraTabControl tabs = Find<Infragistics.Win.UltraWinTabControl.UltraTabControl>(dialog, "tabControl1");
                    // Tabs[2] is the parameters tab, which shows the parameter grid.
                    tabs.SelectedTab = tabs.Tabs[2];
                    DataGridView grid = View(dialog, "parameterGrid");
                    grid.Focus();
                    grid.CurrentCell = grid.Rows[0].Cells[2];
                    // Focusing the grid, setting the current cell and beginning an edit makes the
                    // change go through editing, as a user's click in the cell would.
                    grid.BeginEdit(false);
                    grid.CurrentCell.Value = false;
                    // ReadOnly is read right after the untick, so the assertion shows the value
                    // cell unlocked at once.
                    editable = !grid.Rows[0].Cells[1].ReadOnly;
                    grid.Rows[0].Cells[1].Value = "Orders";
                    Press(dialog, "OK");
                }));

            Assert.True(editable);
            Assert.Equal(3, seen.Count);
            Assert.True(editor.Dirty);
            Dataflow reopened = SaveAndReopen(composition).DataflowController.Dataflow;
            // The report has a single parameter, the title set in the grid.
            DefinitionProperty title = Assert.Single(((ReportModel)reopened.Reports.Nodes.Single().Model).Parameters);
            Assert.Equal("Orders", title.value);
            Stage sink = reopened.Structure.Nodes.OfType<Stage>().Single(stage => stage.Name == "dbsink");
            // The binding is saved as a TablespaceId on the bound stage only.
            Assert.False(string.IsNullOrEmpty(sink.TablespaceId));
            Assert.Null(reopened.Structure.Nodes.OfType<Stage>().Single(stage => stage.Name == "Read From File").TablespaceId);
        }

        [Fact]
        public void OP9_TickingAnotherStageLeavesOnlyItTickedAndCancelPutsBackTheTickTheDialogOpenedWith()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            Drop(editor, new StageSpec("dbsink"));
            Drop(editor, new StageSpec("dbsink"));
            CanvasNode report = Drop(editor, new ReportSpec("Record Listing"));
            // The same opening action is used for both dialogs, so each starts from what the
            // report then holds.
            Action open = () => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, report));
            int[] ticked = null, reverted = null;

            Answer(open, Step<DataflowNodeViewerControl>(dialog =>
            {
                Find<CheckedListBox>(dialog, "stageCheckedListBox").SetItemChecked(0, true);
                Press(dialog, "OK");
            }));
            Answer(open, Step<DataflowNodeViewerControl>(dialog =>
            {
                CheckedListBox stages = Find<CheckedListBox>(dialog, "stageCheckedListBox");
                stages.SetItemChecked(1, true);
                // The indices are read before Cancel; only index 1 is ticked, so ticking one stage
                // unticks the other.
                ticked = stages.CheckedIndices.Cast<int>().ToArray();
                Press(dialog, "Cancel");
                // Read after Press returns, while the list still exists, so it shows the ticks
                // Cancel put back.
                reverted = stages.CheckedIndices.Cast<int>().ToArray();
            }));

            Assert.Equal(new[] { 1 }, ticked);
            Assert.Equal(new[] { 0 }, reverted);
        }

        [Fact]
        public void IN1_InspectionPointIsAddedRenamedAndRemovedFromTheChannelMenu()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Orders", DataflowType.JOB);
            CanvasNode reader = Drop(editor, new StageSpec("Read From File"));
            CanvasNode writer = Drop(editor, new StageSpec("Write To File"));
            Link(composition, editor, reader, writer);
            DataflowController controller = editor.DataflowController;
            Channel channel = controller.Dataflow.Structure.Channels.Cast<Channel>().Single();

            // Adding the point opens no window, so any window would be recorded as unexpected.
            List<string> seen = Answer(() => Menu(composition, controller, channel, "AddInspectionPoint"));
            Assert.Empty(seen);
            CanvasInspectionPoint point = Assert.Single(controller.DataflowInspectionController.InspectionPoints);
            // The default name is kept to show that a blank rename leaves it unchanged.
            string firstName = point.Text;
            // A blank name is refused; a new one is kept.
            Rename(controller, point, "  ");
            Assert.Equal(firstName, point.Text);
            Rename(controller, point, "Orders watch");
            Assert.Equal("Orders watch", point.Text);
            // Removing asks first.
            Answer(() => Menu(composition, controller, channel, "DeleteInspection"), Message(DialogResult.Yes));

            Assert.Empty(controller.DataflowInspectionController.InspectionPoints);
            // The point is expected gone from the controller's list and from the canvas.
            Assert.False(controller.Canvas.Contains(point));
        }

        [Fact]
        public void IN2_InspectionRunsOnTestInputImportedFromACsvFileAndShowsInThePane()
        {
            Composition composition = Start.Compose();
            DataflowEditingContext editor = OpenNew(composition, "Customers", DataflowType.SUBFLOW);
            CanvasNode input = Drop(editor, new BuiltInSpec(true));
            CanvasNode output = Drop(editor, new BuiltInSpec(false));
            DefineField(composition, editor.DataflowController, input, "customerId");
            Link(composition, editor, input, output);
            // A GUID in the file name keeps runs from colliding in the temp folder.
            string csv = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "elvizo-in2-" + Guid.NewGuid().ToString("N") + ".csv");
            System.IO.File.WriteAllLines(csv, new[] { "customerId,note", "17,first", "42,second" });

            // With no inspection point the run is refused with a message.
            List<string> refused = Answer(() => composition.Shell.InspectActiveDataflow(), Message(DialogResult.OK));
            Assert.Single(refused);
            // With a point on the only channel, the inspection can run.
            Menu(composition, editor.DataflowController, editor.DataflowController.Dataflow.Structure.Channels.Cast<Channel>().Single(), "AddInspectionPoint");
            List<string> seen = Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, input)),
                Step<DataflowNodeViewerControl>(dialog =>
                {
                    TabControl tabs = Find<TabControl>(dialog, "tabControl1");
                    tabs.SelectedTab = tabs.TabPages["tabPageInspectionInput"];
                    // The import button opens a file dialog, which is no editor dialog and is
                    // matched by the predicate step that follows.
                    Click(dialog, "importButton");
                }),
                Step(form => !(form is CommonEditorDialog), form => ChooseFile(form, csv)),
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "OK")));
            // Three windows: the node dialog, the file dialog and the node dialog again for its
            // OK.
            Assert.True(seen.Count == 3, string.Join(" | ", seen));
            composition.Shell.InspectActiveDataflow();

            Control pane = composition.MainWindow.GetDockPane(InspectionPane.InspectionPaneKey).Control;
            // The results grid is taken to be the only grid in the pane holding rows.
            DataGridView results = Start.Descendants(pane).OfType<DataGridView>().Single(grid => grid.Rows.Count > 0);
            string[] shown = results.Rows.Cast<DataGridViewRow>()
                .Select(row => string.Join(",", row.Cells.Cast<DataGridViewCell>().Select(cell => Convert.ToString(cell.Value)))).ToArray();
            // Both file rows are expected in file order, the first holding 17 and the second 42.
            Assert.True(shown.Length == 2 && shown[0].Contains("17") && shown[1].Contains("42"), string.Join(" | ", shown));
            // A stage added after the run leaves the results stale.
            Drop(editor, new StageSpec("Write To File"));
            Assert.Contains(Start.Descendants(pane).OfType<TabPage>(), page => page.Text.EndsWith(" (stale)"));

            // Reopened, the Input shows the imported rows; an edit begun there is left open by the
            // close box, and the Input's dialog opens again after it.
            string[] reshown = null;
            Action doubleClick = () => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(editor.DataflowController.Canvas.ID, input));
            Answer(doubleClick,
                Step<DataflowNodeViewerControl>(dialog =>
                {
                    TabControl tabs = Find<TabControl>(dialog, "tabControl1");
                    tabs.SelectedTab = tabs.TabPages["tabPageInspectionInput"];
                    DataGridView testInput = Start.Descendants(tabs.SelectedTab).OfType<DataGridView>().Single(grid => grid.Visible);
                    reshown = testInput.Rows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells[0].Value)).ToArray();
                    testInput.Focus();
                    testInput.CurrentCell = testInput.Rows[0].Cells[0];
                    testInput.BeginEdit(false);
                    dialog.Close();
                }));
            // A window recorded as unexpected starts with "unexpected", so a clean reopening shows
            // the dialog still opens after the earlier close.
            List<string> again = Answer(doubleClick, Step<DataflowNodeViewerControl>(dialog => Press(dialog, "Cancel")));
            Assert.True(reshown != null && reshown.Contains("17") && reshown.Contains("42"), string.Join(" | ", reshown ?? new string[0]));
            Assert.True(again.Count == 1 && !again[0].StartsWith("unexpected"), string.Join(" | ", again));
        }

        #region The user's moves

        /// <summary>
        /// Types the file's path into the file dialog and presses its Open button.
        /// </summary>
        private static void ChooseFile(Form dialog, string file)
        {
            // The editable combo box of the file dialog takes the path.
            Start.Descendants(dialog).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            // The caption is compared with "&" removed, as a mnemonic marker would otherwise hide
            // "Open".
            Start.Descendants(dialog).OfType<Button>().First(button => button.Text.Replace("&", "") == "Open").PerformClick();
        }

        /// <summary>
        /// Picks the item with the key from the object's context menu; returns its caption.
        /// </summary>
        private static string Menu(Composition composition, DataflowController controller, object modelObject, string key)
        {
            // The first action with the key is taken; First throws if the object's menu has none.
            ActionItem item = composition.Get<ContextMenuProvider>("ContextMenuProvider").GetActionable(modelObject, controller)
                .Actions.First(candidate => candidate.Key == key);
            item.ActionDelegate();
            return item.Label;
        }

        /// <summary>
        /// Ends a label edit on the inspection point, as the canvas does.
        /// </summary>
        private static void Rename(DataflowController controller, CanvasInspectionPoint point, string name)
        {
            // The non-public Rename takes the canvas ID, the new name and a third argument, passed
            // here as null.
            typeof(CanvasInspectionPoint).GetMethod("Rename", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(point, new object[] { controller.Canvas.ID, name, null });
        }

        /// <summary>
        /// Adds a field to an Input or Output node through its dialog, as OP8 does.
        /// </summary>
        private static void DefineField(Composition composition, DataflowController controller, CanvasNode node, string name)
        {
            // The same five moves as the OP8 job, without the refused first try.
            Answer(() => composition.EventMediator.FireEvent(new ObjectDoubleClickedEvent(controller.Canvas.ID, node)),
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "Add...")),
                Step<FieldEditControl>(dialog => Press(dialog, "Add...")),
                Step<FieldControl>(dialog =>
                {
                    Start.Descendants(dialog).OfType<TextBox>().First().Text = name;
                    Press(dialog, "OK");
                }),
                Step<FieldEditControl>(dialog => Press(dialog, "OK")),
                Step<DataflowNodeViewerControl>(dialog => Press(dialog, "OK")));
        }

        private static DataflowEditingContext OpenNew(Composition composition, string id, DataflowType type)
        {
            // The empty flow is stored first, so the open event finds it; the cast fails if any
            // other kind of editor becomes active.
            Start.AddDataflow(id, type);
            composition.EventMediator.FireEvent(new OpenDataflowEvent(id));
            return (DataflowEditingContext)composition.Shell.ActiveEditingContext;
        }

        private static DataflowEditingContext SaveAndReopen(Composition composition)
        {
            // The flow ID is read before the editor is closed, since the active editing context
            // changes with the close.
            string id = composition.Shell.ActiveEditingContext.FlowID;
            composition.Shell.SaveActiveEditor();
            composition.Shell.CloseActiveEditor();
            composition.EventMediator.FireEvent(new OpenDataflowEvent(id));
            return (DataflowEditingContext)composition.Shell.ActiveEditingContext;
        }

        private static ICanvasLink Link(Composition composition, DataflowEditingContext editor, CanvasNode from, CanvasNode to)
        {
            // CreateLink adds the link to the canvas; the event fired next passes it on to the
            // rest of the editor, and tests find the model's channel after it.
            ICanvasLink link = editor.DataflowController.Canvas.CreateLink(from.OutputCanvasPorts[0], to.InputCanvasPorts[0]);
            composition.EventMediator.FireEvent(new LinkCreatedEvent(editor.DataflowController.Canvas.ID, link));
            return link;
        }

        /// <summary>
        /// Drops a toolbox item onto the editor's canvas the way the canvas hands a drop to the
        /// first of its strategies that takes it.
        /// </summary>
        private static CanvasNode Drop(DataflowEditingContext editor, object spec)
        {
            CanvasControl canvas = editor.DataflowController.Canvas;
            DiagramView view = canvas.Controls.OfType<DiagramView>().Single();
            // The spec travels in a DataObject, dropped at 10,10 with Copy allowed and chosen.
            DragEventArgs drag = new DragEventArgs(new DataObject(spec), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
            IDropStrategy strategy = canvas.DropStrategies.First(s => s.CanDrop(view, drag));
            // Single requires the drop to create exactly one object.
            return (CanvasNode)strategy.Drop(view, drag).Single();
        }

        /// <summary>
        /// One move on a modal window: taken when the topmost modal window matches.
        /// </summary>
        private sealed class Move
        {
            /// <summary>
            /// Matches tests a window; Act makes the user's move on it.
            /// </summary>
            public Func<Form, bool> Matches;
            public Action<Form> Act;
        }

        private static Move Step<TControl>(Action<Form> act) where TControl : Control
        {
            // Matches only editor dialogs whose primary control is of the given type.
            return new Move { Matches = form => form is CommonEditorDialog && ((CommonEditorDialog)form).PrimaryControl is TControl, Act = act };
        }

        private static Move Step(Func<Form, bool> matches, Action<Form> act)
        {
            return new Move { Matches = matches, Act = act };
        }

        /// <summary>
        /// A message box (any modal window that is no editor dialog), closed with the result.
        /// </summary>
        private static Move Message(DialogResult result)
        {
            // Setting DialogResult closes a modal form with that result.
            return new Move { Matches = form => !(form is CommonEditorDialog), Act = form => form.DialogResult = result };
        }

        /// <summary>
        /// Runs the moves, in order, on the modal windows that open; returns the windows answered.
        /// A window that no move is waiting for is cancelled, so the test never hangs.
        /// </summary>
        private static List<string> Answer(Action action, params Move[] moves)
        {
            // The queue holds the moves not yet made; its count is checked once the action
            // returns.
            Queue<Move> queue = new Queue<Move>(moves);
            List<string> seen = new List<string>();
            using (new ModalAnswer(form =>
            {
                // Only the topmost visible modal form is answered; for any other, the hook returns
                // false and makes no move.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(open => open.Modal && open.Visible);
                if (form != top)
                {
                    return false;
                }
                if (queue.Count == 0 || !queue.Peek().Matches(form))
                {
                    // The window's type, caption, primary control and labels are recorded for the
                    // failure message before it is cancelled.
                    seen.Add("unexpected " + form.GetType().Name + ": " + form.Text + " " + (form as CommonEditorDialog)?.PrimaryControl?.GetType().Name + " " + Describe(form));
                    form.DialogResult = DialogResult.Cancel;
                    return true;
                }
                seen.Add(form.GetType().Name + ": " + form.Text);
                // Posted, so that a window the move opens is answered by later ticks.
                Move move = queue.Dequeue();
                form.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        move.Act(form);
                    }
                    catch (Exception exception)
                    {
                        // Left for the assertion below: the queue still holds the moves not made.
                        seen.Add("failed: " + exception);
                        // The failed move goes back into the queue, so the count assertion below
                        // fails with the exception in the window list.
                        queue.Enqueue(move);
                        form.DialogResult = DialogResult.Cancel;
                    }
                }));
                return true;
            }))
            {
                // The action runs inside the using, so the hook is active for every modal loop it
                // starts and removed once it returns.
                action();
            }
            // A move never made leaves the queue non-empty, and the message lists every window
            // seen.
            Assert.True(queue.Count == 0, "Windows answered: " + string.Join(" | ", seen));
            return seen;
        }

        private static string Describe(Form form)
        {
            // A window's label texts, used to describe an unexpected window.
            return string.Join(",", Start.Descendants(form).OfType<Label>().Select(label => label.Text));
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // First throws when no control of that type has the name.
            return Start.Descendants(form).OfType<T>().First(control => control.Name == name);
        }

        private static void Click(Form form, string buttonName)
        {
            Find<Button>(form, buttonName).PerformClick();
        }

        /// <summary>
        /// Presses one of an editor dialog's own buttons (OK, Cancel...).
        /// </summary>
        private static void Press(Form form, string caption)
        {
            // Only visible, enabled buttons are pressed, compared by caption with "&" removed.
            Start.Descendants(form).OfType<Button>().First(button => button.Visible && button.Enabled && button.Text.Replace("&", "") == caption).PerformClick();
        }

        private static void Type(Form form, string name, string text)
        {
            // Sets Text directly, with no keystrokes.
            Find<Control>(form, name).Text = text;
        }

        #endregion
    }
}
