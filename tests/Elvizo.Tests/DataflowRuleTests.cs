/*
 * Checks rules of the dataflow library with xUnit tests: how the import helper turns a delimited
 * text file into a DataSet table, how the inspection model carries nested records and lists
 * through its input grid, how field types are compared, and how a channel reports renames, type
 * mismatches and link status. Import tests write a temporary file, import it and delete it.
 * Channel tests wire a fresh Input to an Output through a ChannelFactory with its own
 * EventMediator, so status events can be collected. The small builders at the end make every
 * schema and list type these tests compare. The class is in the "Rules" xUnit collection, so it
 * never runs in parallel with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using Xunit;

using Elvizo.ESD.ApplicationShell;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.BuiltIns.Inspection;
using Elvizo.ESD.Dataflows.BuiltIns.Models;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.WebServiceProxies.Dataflow;

namespace Elvizo.Tests
{
    /// <summary>
    /// Rules of part 003 the jobs rest on: the sample-data import (IN2), field type matching and
    /// the channel's link status (DE3, OP7, DE13). Field types are schemas and lists, whose
    /// matching needs no type service.
    /// </summary>
    [Collection("Rules")]
    public class DataflowRuleTests
    {
        #region ImportDataHelper (IN2: test input from a CSV / TXT file)

        /// <summary>
        /// Each case pairs a header line with its expected column names joined by '/', a character
        /// no header here contains, so names holding commas, pipes or tabs can be written
        /// literally.
        /// </summary>
        [Theory]
        [InlineData("a;b;c,d", "a/b/c,d")]                  // more semicolons than commas
        [InlineData("a\tb\tc|d", "a/b/c|d")]                // tab with a strict majority
        [InlineData("a\tb|c", "a\tb/c")]                    // tab tied with pipe: pipe
        [InlineData("a,b;c", "a/b;c")]                      // semicolon tied with comma: comma
        [InlineData("\"x,y\",z", "x,y/z")]                  // a quoted delimiter stays in its field
        [InlineData("a,b,c,", "a/b/c")]                     // a trailing delimiter adds no column
        public void HeaderIsSplitIntoColumnsByTheGuessedDelimiter(string header, string columns)
        {
            // With no data lines, Import takes its header-only branch, which answers the "no
            // usable data" message itself, so this test never sees a dialog.
            DataSet dataSet = Import(header);

            // Columns are compared in order, so the split must also keep the file's column order.
            Assert.Equal(columns.Split('/'), dataSet.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public void LinesWithAnotherFieldCountThanTheHeaderAreSkippedAndReported()
        {
            // The DataSet is assigned inside the lambda because Answer returns the list of dialogs
            // shown, not the action's result.
            DataSet dataSet = null;
            // Neither data line has the header's two fields: "1" has one and "1,2,3" has three.
            // Both are expected to be skipped, which leaves the table empty.
            List<string> shown = RuleTestDialogs.Answer(() => dataSet = Import("a,b", "1", "1,2,3"));

            Assert.Empty(dataSet.Tables[0].Rows);
            // "no usable data" and "malformed records"
            Assert.Equal(2, shown.Count);
        }

        [Fact]
        public void WellFormedLineBecomesARow()
        {
            // Values are converted through the server's conversion service: the program's start
            // puts the server behind the facade.
            new Composition(Path.Combine(Path.GetTempPath(), "elvizo-rules"));
            DataSet dataSet = null;
            List<string> shown = RuleTestDialogs.Answer(() => dataSet = Import("name,city", "Ann,Oslo"));

            // No dialog here means nothing was reported as empty or malformed.
            Assert.Empty(shown);
            Assert.Single(dataSet.Tables[0].Rows);
            // The cell is read by column name, so the header's second field must have become a
            // column named "city".
            Assert.Equal("Oslo", dataSet.Tables[0].Rows[0]["city"]);
        }

        [Fact]
        public void KeptColumnTakesItsOwnValueWhereverItStandsInTheFile()
        {
            new Composition(Path.Combine(Path.GetTempPath(), "elvizo-rules"));
            // The table arrives with a single int column, customerId, while the file puts that
            // column second, after "note".
            DataTable table = new DataTable();
            table.Columns.Add("customerId", typeof(int));
            List<string> shown = RuleTestDialogs.Answer(() => Import(table, "note,customerId", "first,17"));

            Assert.Empty(shown);
            Assert.Equal("first", table.Rows[0]["note"]);
            // The value 17 is compared as an int, so the text in the file must have been converted
            // to the kept column's type. The "note" cell is read from a column the table did not
            // have before the import.
            Assert.Equal(17, table.Rows[0]["customerId"]);
        }

        /// <summary>
        /// Imports into a fresh, empty table, so the columns come only from the header.
        /// </summary>
        private static DataSet Import(string header, params string[] lines)
        {
            return Import(new DataTable(), header, lines);
        }

        /// <summary>
        /// The caller's table is added to the DataSet that CreateInputDataTable fills, so a caller
        /// holding that table (as the kept-column test does) reads the imported rows straight from
        /// it.
        /// </summary>
        private static DataSet Import(DataTable table, string header, params string[] lines)
        {
            // GetTempFileName creates an empty file with a unique name; WriteAllLines then
            // overwrites it with the header followed by the lines. The finally block deletes it
            // even when the import throws.
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { header }.Concat(lines));
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(table);
                // MaxRows is set to 100, above the line count of every test here.
                ImportDataHelper helper = new ImportDataHelper { MaxRows = 100 };
                if (lines.Length == 0)
                {
                    // A header alone leaves no usable data, which is reported.
                    RuleTestDialogs.Answer(() => helper.CreateInputDataTable(dataSet, null, file));
                }
                else
                {
                    // With data lines, any dialog is left to the caller's own Answer, which counts
                    // it. A nested Answer here would swallow those dialogs.
                    helper.CreateInputDataTable(dataSet, null, file);
                }
                return dataSet;
            }
            finally
            {
                File.Delete(file);
            }
        }

        #endregion

        #region Inspection input grid (IN2: test input entered or imported in the grid)

        [Fact]
        public void NestedRecordsAndListsKeepTheirValuesThroughTheInputGrid()
        {
            // The model is round-tripped: the test input goes in with SetInputData and comes back
            // with GetInputData, and only the shape and values are compared.
            DataflowInterfaceInspectionModel model = new DataflowInterfaceInspectionModel();
            // One record with one entry "rec", whose item is itself a record holding the single
            // text entry "x" = "v".
            model.SetInputData(new[] { Record("rec", Record("x", Text("v"))) });

            // The single returned record must still hold a DataMap as its only entry, so a record
            // nested in a record survives the grid.
            DataMap rec = Assert.IsType<DataMap>(Only(Assert.Single(model.GetInputData())));
            Assert.Equal("v", Assert.IsType<StringValue>(Only(rec)).value);

            // A list in a list item has its own table, named after the outer list's.
            model = new DataflowInterfaceInspectionModel();
            // The input has this shape: orders is a list holding one record, whose lines entry is
            // a list of two records, one with sku "s1" and one with sku "s2".
            model.SetInputData(new[] { Record("orders", Items(Record("lines", Items(Record("sku", Text("s1")), Record("sku", Text("s2")))))) });

            List orders = Assert.IsType<List>(Only(Assert.Single(model.GetInputData())));
            List lines = Assert.IsType<List>(Only((DataMap)Assert.Single(orders.Items)));
            // The skus are compared in order, so the inner list's items must come back in the
            // order they went in.
            Assert.Equal(new[] { "s1", "s2" }, lines.Items.Select(line => ((StringValue)Only((DataMap)line)).value));
        }

        [Fact]
        public void BlankDateCellIsSentAsNoValue()
        {
            DataTable table = new DataTable();
            table.Columns.Add("due", typeof(DateTime));
            // A row added with no values holds DBNull in the DateTime column, which is the blank
            // cell under test.
            DataRow row = table.Rows.Add();

            // The test expects a DateTimeValue whose valueSpecified is false, not a default date.
            Assert.False(Assert.IsType<DateTimeValue>(FieldValueHelper.GetDataEntryItem(table.Columns[0], row)).valueSpecified);
        }

        /// <summary>
        /// Builds a record with exactly one entry; Only reads that entry back and fails the test if
        /// the record holds any other count of entries.
        /// </summary>
        private static DataMap Record(string name, object item)
        {
            return new DataMap { data_entries = new[] { new DataEntry { name = name, Item = item } } };
        }

        private static List Items(params object[] items)
        {
            return new List { Items = items };
        }

        private static StringValue Text(string value)
        {
            return new StringValue { value = value };
        }

        private static object Only(DataMap record)
        {
            return Assert.Single(record.data_entries).Item;
        }

        #endregion

        #region FieldHelper type matching (OP7, DE13)

        [Fact]
        public void SchemasMatchWhenTheFieldsNamedOnBothSidesAreOfTheSameKind()
        {
            // Both sides hold a schema named "a"; "extra" and "other" each appear on one side
            // only, and the test expects them to be ignored.
            Assert.True(FieldHelper.IsTypeMatched(
                Schema(new Field("a", Schema()), new Field("extra", ListOf(Schema()))),
                Schema(new Field("a", Schema()), new Field("other", Schema())), null));
            // The only shared name, "a", is a schema on one side and a list on the other, so the
            // schemas do not match.
            Assert.False(FieldHelper.IsTypeMatched(
                Schema(new Field("a", Schema())),
                Schema(new Field("a", ListOf(Schema()))), null));
        }

        [Fact]
        public void SchemaAndListNeverMatch()
        {
            Assert.False(FieldHelper.IsTypeMatched(Schema(), ListOf(Schema()), null));
        }

        [Fact]
        public void NestedListsMatchOnlyAtTheSameDepth()
        {
            // Two list levels against two match; two against three do not, even though the
            // innermost item is a schema on both sides.
            Assert.True(FieldHelper.IsListFieldTypeMatched(ListOf(ListOf(Schema())), ListOf(ListOf(Schema()))));
            Assert.False(FieldHelper.IsListFieldTypeMatched(ListOf(ListOf(Schema())), ListOf(ListOf(ListOf(Schema())))));
        }

        [Fact]
        public void ListWithoutItemTypeMatchesNothing()
        {
            // The left list's Item is left null.
            Assert.False(FieldHelper.IsListFieldTypeMatched(new ListFieldType(), ListOf(Schema())));
        }

        [Fact]
        public void OutputFieldsOfANodeKeepTheFirstFieldOfEachName()
        {
            // Two fields share the name "a" with different kinds; the first is kept, and
            // Assert.Same checks that it is this very instance.
            IField first = new Field("a", Schema());
            Input input = NewInput(first, new Field("a", ListOf(Schema())), new Field("b", Schema()));

            var fields = FieldHelper.FindOutputFields(input.OutputPorts[0]).Cast<IField>().ToList();

            Assert.Equal(new[] { "a", "b" }, fields.Select(f => f.Name));
            Assert.Same(first, fields[0]);
        }

        #endregion

        #region Channel link status (DE3, OP7)

        [Fact]
        public void RenamedFieldIsFoundByItsOriginalAndItsNewName()
        {
            // The rename maps upstream "a" to downstream "b"; the lookups below test it from both
            // ends.
            Channel channel = Connect(new[] { new Field("a", Schema()) }, new[] { new Field("b", Schema()) });
            channel.FieldRenames.Add(new FieldRename("a", "b"));

            Assert.True(channel.IsFieldRenamed("a"));
            Assert.Equal("b", channel.NewFieldName("a"));
            Assert.Equal("a", channel.FindFieldRename("b").OriginalName);
            // NewField resolves the original name to the downstream field, here the one named "b".
            Assert.Equal("b", channel.NewField("a").Name);
        }

        [Fact]
        public void FieldsSeenThroughARenamingChannelLeaveTheUpstreamFieldItsName()
        {
            IField upstream = new Field("a", Schema());
            // Downstream has no fields of its own, so any "b" on the ToPort can only come from the
            // rename applied to upstream "a".
            Channel channel = Connect(new[] { upstream }, new IField[0]);
            channel.FieldRenames.Add(new FieldRename("a", "b"));

            Assert.Contains("b", ((Port)channel.ToPort).GetAllFields().Cast<IField>().Select(f => f.Name));
            // The upstream field object still reads "a" after the channel shows it as "b".
            Assert.Equal("a", upstream.Name);
        }

        [Fact]
        public void SwappedNamesCountAsNoRename()
        {
            Channel channel = Connect(new IField[0], new IField[0]);
            channel.FieldRenames.Add(new FieldRename("a", "b"));
            // "a" to "b" and "b" to "a" cancel each other out, so neither name counts as renamed.
            channel.FieldRenames.Add(new FieldRename("b", "a"));

            Assert.False(channel.IsFieldRenamed("a"));
            Assert.False(channel.IsFieldRenamed("b"));
        }

        [Fact]
        public void FieldOfAnotherKindDownstreamIsATypeMismatch()
        {
            // The same name "x" is a schema upstream and a list downstream.
            Channel channel = Connect(new[] { new Field("x", Schema()) }, new[] { new Field("x", ListOf(Schema())) });

            // HasTypeMismatched returns a list of messages rather than a bool; the test expects
            // one message for "x" and HasErrors set as well.
            List<string> errors = channel.HasTypeMismatched();

            Assert.Single(errors);
            Assert.True(channel.HasErrors);
        }

        [Fact]
        public void RenamedFieldIsComparedWithItsUpstreamOriginal()
        {
            // Upstream "a" is a list and upstream "b" a schema; downstream "b" is a list. With "a"
            // renamed to "b", downstream "b" is compared with upstream "a" (list with list), so
            // there is no mismatch, though upstream "b" alone would mismatch.
            Channel channel = Connect(
                new[] { new Field("a", ListOf(Schema())), new Field("b", Schema()) },
                new[] { new Field("b", ListOf(Schema())) });
            channel.FieldRenames.Add(new FieldRename("a", "b"));

            Assert.Empty(channel.HasTypeMismatched());
            Assert.False(channel.HasErrors);
        }

        [Fact]
        public void RenameOfAFieldGoneUpstreamIsReportedButIsNoError()
        {
            // The rename names "a", which upstream does not have; the test expects one message but
            // no error.
            Channel channel = Connect(new[] { new Field("c", Schema()) }, new[] { new Field("b", Schema()) });
            channel.FieldRenames.Add(new FieldRename("a", "b"));

            Assert.Single(channel.HasTypeMismatched());
            Assert.False(channel.HasErrors);
        }

        [Fact]
        public void DownstreamFieldRemovalSetsTheLinkStatusFromTheRenames()
        {
            // The field "c" removed downstream is not part of any rename.
            Channel channel = Connect(new[] { new Field("a", Schema()) }, new[] { new Field("b", Schema()) });
            channel.FieldRenames.Add(new FieldRename("a", "b"));
            List<UpdateLinkStatusEvent> statuses = ListenForStatus(channel);

            // Only one status event is expected. HasMapping is true because of the rename, while
            // HasWarning stays null, meaning it was not set at all.
            channel.OnFieldChanged(Change(channel.ToPort, FieldChangeType.Removed, new Field("c", Schema()), null));

            UpdateLinkStatusEvent status = Assert.Single(statuses);
            Assert.Same(channel, status.DataflowChannel);
            Assert.Equal(true, status.HasMapping);
            Assert.Equal(false, status.HasError);
            Assert.Equal(false, status.HasConversion);
            Assert.Null(status.HasWarning);
        }

        [Fact]
        public void UpstreamRemovalOfAFieldUsedDownstreamIsAWarningAndIsPassedOn()
        {
            // Upstream has no fields while downstream uses "a", so the removal on the FromPort
            // hits a field in use.
            Field used = new Field("a", Schema());
            Channel channel = Connect(new IField[0], new[] { used });
            List<UpdateLinkStatusEvent> statuses = ListenForStatus(channel);
            FieldChangedEventArgs change = Change(channel.FromPort, FieldChangeType.Removed, used, null);

            channel.OnFieldChanged(change);

            Assert.Equal(true, Assert.Single(statuses).HasWarning);
            // After the call, the same event arguments carry the ToPort's ID, so the change was
            // passed on downstream in place.
            Assert.Equal(channel.ToPort.ID, change.PortId);
        }

        [Fact]
        public void UpstreamTypeChangeToAnotherKindIsAnError()
        {
            // Upstream "x" is a list and downstream "x" a schema; the change below reports
            // upstream "x" going from schema (original) to list (updated).
            Channel channel = Connect(new[] { new Field("x", ListOf(Schema())) }, new[] { new Field("x", Schema()) });
            List<UpdateLinkStatusEvent> statuses = ListenForStatus(channel);

            channel.OnFieldChanged(Change(channel.FromPort, FieldChangeType.Type,
                new Field("x", Schema()), new Field("x", ListOf(Schema()))));

            Assert.NotEmpty(statuses);
            // Earlier status events may come first, so only the last one is checked for the error.
            Assert.Equal(true, statuses.Last().HasError);
        }

        private static Channel Connect(IField[] upstream, IField[] downstream)
        {
            // Upstream fields sit on the Input and downstream fields on the Output, each node with
            // a new GUID as its ID so no two nodes share one.
            Input input = NewInput(upstream);
            Output output = new Output(new BuiltInMetadata { ID = Guid.NewGuid().ToString(), BuiltInModel = new DataflowInterfaceModel() });
            output.Fields.AddRange(downstream);
            // The channel runs from the Input's first output port to the Output's first input
            // port.
            Channel channel = new ChannelFactory().CreateChannel(input.OutputPorts[0], output.InputPorts[0]);
            // The mediator is set after the channel is created; ListenForStatus subscribes on this
            // same instance.
            channel.EventMediator = new EventMediator();
            return channel;
        }

        private static Input NewInput(params IField[] fields)
        {
            Input input = new Input(new BuiltInMetadata { ID = Guid.NewGuid().ToString(), BuiltInModel = new DataflowInterfaceModel() });
            input.Fields.AddRange(fields);
            return input;
        }

        private static List<UpdateLinkStatusEvent> ListenForStatus(Channel channel)
        {
            // Tests read this list right after OnFieldChanged returns, so they rely on the status
            // events being delivered during that call.
            List<UpdateLinkStatusEvent> statuses = new List<UpdateLinkStatusEvent>();
            channel.EventMediator.Subscribe(new EventSubscription(typeof(UpdateLinkStatusEvent),
                e => statuses.Add((UpdateLinkStatusEvent)e)));
            return statuses;
        }

        private static FieldChangedEventArgs Change(IDataflowPort port, FieldChangeType type, IField original, IField updated)
        {
            // The port's ID and name are copied into the arguments, and the channel tells an
            // upstream change from a downstream one by this ID. The single ChangeInfo holds the
            // field before and after the change.
            return new FieldChangedEventArgs
            {
                PortId = port.ID,
                PortName = port.Name,
                ChangeType = type,
                Fields = new List<ChangeInfo<IField>> { new ChangeInfo<IField> { Original = original, Updated = updated } }
            };
        }

        #endregion

        private static SchemaFieldType Schema(params IField[] fields)
        {
            // Every schema is named "row" and every list "list", so the types in a test differ
            // only in their structure.
            return new SchemaFieldType { Name = "row", Fields = fields };
        }

        private static ListFieldType ListOf(IFieldType item)
        {
            return new ListFieldType { Name = "list", Item = item };
        }
    }
}
