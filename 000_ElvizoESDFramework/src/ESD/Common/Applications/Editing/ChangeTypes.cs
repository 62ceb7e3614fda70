using System;

namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// The kinds of change made to an open flow since it was last saved. The values are flags: an
    /// editing context ORs every change into its DirtyType until the flow is saved, when the state is
    /// reset to <see cref="None"/>. Names that stand for one change share its value: the editing
    /// states record a change under one name and the dependents' change list tests it under another.
    /// </summary>
    [Flags]
    public enum ChangeTypes : long
    {
        None = 0,
        NoChange = None,
        Objects = 1L << 0,
        Links = 1L << 1,
        JoinType = 1L << 2,
        Label = 1L << 3,
        Dataflow = Properties,
        DataflowConfiguration = 1L << 5,
        DataflowType = 1L << 6,
        DataflowChannel = 1L << 7,
        DataflowMetadataChange = ArrowLabels,
        InputReportPorts = ReportLines,
        Notifications = 1L << 10,
        Exposed = Exposure,
        Exposure = 1L << 12,
        AddingNode = ElementChange,
        DeletingNode = ElementChange,
        NodeChange = Renaming,
        ObjectItem = 1L << 16,
        ReportItem = 1L << 17,
        ReportLines = 1L << 18,
        ReportsChange = ReportItem,
        LocationsList = 1L << 20,
        Renaming = 1L << 21,
        Properties = 1L << 22,
        Arrows = 1L << 23,
        ArrowLabels = 1L << 24,
        ChannelChange = DataflowChannel,
        LinkChange = Links,
        ElementChange = ObjectItem,
        MetadataChange = Arrows,
        ConditionChange = 1L << 29,
        EquationChange = 1L << 30,
        BreakpointChange = 1L << 31,
        DataPortPastingChange = 1L << 32,
        InputData = 1L << 33
    }
}
