/*
 * Event payload classes that carry dataflow editing changes, such as nodes, channels, reports,
 * embedded flows and validation results, through the application's AbstractEvent base. Each class
 * only keeps what its constructor receives and exposes it through properties; none has behaviour
 * of its own. Most constructors that take a node, channel or report throw ArgumentNullException on
 * null, so subscribers can read those properties without checking. The rest, and every string id
 * or name, accept null or empty values as given.
 */
using System;
using System.Collections;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;

namespace Elvizo.ESD.Dataflows.Events
{
    /// <summary>
    /// Event to capture the result of a flow validation and be able to render 
    /// "visual cues" about the current revision of the flow
    /// </summary>
    public class DataflowNodeVisualCueChangedEvent : AbstractEvent
    {
        /// <summary>
        /// Set only by the constructor, which accepts null, so subscribers must allow for a missing
        /// result.
        /// </summary>
        public FlowValidationResults ValidationResults { get; private set; }

        public DataflowNodeVisualCueChangedEvent(FlowValidationResults validationResults)
        {
            ValidationResults = validationResults;
        }
    }

    public class DataflowUpdatedEvent : AbstractEvent
    {
        protected IDataflowStage dataflowNode;
        public IDataflowStage DataflowNode { get { return dataflowNode; } }
        /// <summary>
        /// Unlike most event properties here, the id has a public setter, so any code holding the
        /// event can replace it after construction.
        /// </summary>
        public string DataflowId { get; set; }

        /// <summary>
        /// The id is stored as given, with no null or empty check.
        /// </summary>
        public DataflowUpdatedEvent(string dataflowId)
        {
            DataflowId = dataflowId;
        }
    }

    public class NewEmbeddedFlowEvent : AbstractEvent
    {
        /// <summary>
        /// Every property of this event has a public setter, so the payload can be changed after
        /// the event is created.
        /// </summary>
        public string FlowId { get; set; }
        public string CanvasId { get; set; }
        public ICanvasObject[] CanvasObjects { get; set; }
        /// <summary>
        /// The Hashtables are stored by reference, so changes the sender makes to them later are
        /// visible to anyone holding the event.
        /// </summary>
        public Hashtable NodesToStages { get; set; }
        public Hashtable NodesToChannels { get; set; }

        /// <summary>
        /// No argument is checked; the array and both tables may be null.
        /// </summary>
        public NewEmbeddedFlowEvent(string flowId, string canvasId, ICanvasObject[] canvasObjects,
                                    Hashtable nodesToStages, Hashtable nodesToChannels)
        {
            FlowId = flowId;
            CanvasId = canvasId;
            CanvasObjects = canvasObjects;
            NodesToStages = nodesToStages;
            NodesToChannels = nodesToChannels;
        }
    }

    public class IteratorCreateEvent : AbstractEvent
    {
        public Stage Stage { get; private set; }

        /// <summary>
        /// The stage is not null-checked.
        /// </summary>
        public IteratorCreateEvent(Stage stage)
        {
            Stage = stage;
        }
    }

    public class DataflowChannelAddedEvent : AbstractEvent
    {
        private IDataflowChannel dataflowChannel;

        public IDataflowChannel DataflowChannel
        {
            get { return dataflowChannel; }
        }

        public DataflowChannelAddedEvent(IDataflowChannel channel)
        {
            // This check guarantees DataflowChannel is never null on a constructed event, and the
            // field is only written here.
            if (channel == null)
                throw new ArgumentNullException("channel");
            dataflowChannel = channel;
        }
    }

    public class DataflowChannelRemovedEvent : AbstractEvent
    {
        private IDataflowChannel dataflowChannel;

        public IDataflowChannel DataflowChannel
        {
            get { return dataflowChannel; }
        }

        public DataflowChannelRemovedEvent(IDataflowChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");
            dataflowChannel = channel;
        }
    }

    public class DataflowNodeAddedEvent : AbstractEvent
    {
        protected IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }

        /// <summary>
        /// The null check means DataflowNode is never null for a constructed event.
        /// </summary>
        public DataflowNodeAddedEvent(IDataflowNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            dataflowNode = node;
        }
    }

    public class DataflowNodeRemovedEvent : AbstractEvent
    {
        protected IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }
    
        public DataflowNodeRemovedEvent(IDataflowNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            dataflowNode = node;
        }
    }

    public class DataflowNodeRenamedEvent : AbstractEvent
    {
        /// <summary>
        /// Both names are stored without checks, so equal, null or empty names are not rejected.
        /// </summary>
        private string oldName;

        public string OldName
        {
            get { return oldName; }
        }

        private string newName;

        public string NewName
        {
            get { return newName; }
        }

        public DataflowNodeRenamedEvent(string oldNm, string newNm)
        {
            oldName = oldNm;
            newName = newNm;
        }
    }

    public class DataflowNodeRoutingEvent : AbstractEvent
    {
        protected IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }

        public DataflowNodeRoutingEvent(IDataflowNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            dataflowNode = node;
        }
    }

    public class InspectionInputChangedEvent : AbstractEvent
    {
        private IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }

        /// <summary>
        /// Unlike the other node events in this group, there is no null check, so DataflowNode may
        /// be null.
        /// </summary>
        public InspectionInputChangedEvent(IDataflowNode node)
        {
            dataflowNode = node;
        }
    }

    public class InspectionPointAddEvent : AbstractEvent
    {
        private IDataflowChannel dataflowChannel;
        /// <summary>
        /// Exposed as Channel, not DataflowChannel as in the channel added and removed events.
        /// </summary>
        public IDataflowChannel Channel { get { return dataflowChannel; } }

        public InspectionPointAddEvent(IDataflowChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");
            dataflowChannel = channel;
        }
    }

    public class NewReusableStageEvent : AbstractEvent
    {
        public string CanvasId { get; private set; }

        public Stage Stage { get; private set; }

        /// <summary>
        /// The stage comes first and the canvas id second; neither is checked.
        /// </summary>
        public NewReusableStageEvent(Stage stage, string id)
        {
            Stage = stage;
            CanvasId = id;
        }
    }

    public class NodePainterChangedEvent : AbstractEvent
    {
        protected IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }

        public NodePainterChangedEvent(IDataflowNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            dataflowNode = node;
        }
    }

    public class NodeViewChangedEvent : AbstractEvent
    {
        protected IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }

        public NodeViewChangedEvent(IDataflowNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            dataflowNode = node;
        }
    }

    public class RemoveChannelEvent : AbstractEvent
    {
        /// <summary>
        /// Holds the concrete Channel type, whereas the channel added and removed events hold
        /// IDataflowChannel.
        /// </summary>
        private Channel channel;

        public Channel Channel
        {
            get { return channel; }
        }

        public RemoveChannelEvent(Channel channelToRemove)
        {
            if (channelToRemove == null)
                throw new ArgumentNullException("channel");
            channel = channelToRemove;
        }
    }

    public class RemoveEmbeddedFlowEvent : AbstractEvent
    {
        public string CanvasId { get; private set; }

        public IDataflowNode DataflowNode { get; private set; }

        public RemoveEmbeddedFlowEvent(IDataflowNode dataflowNode, string canvasId)
        {
            // Only the node is checked; canvasId may be null or empty.
            if (dataflowNode == null)
                throw new ArgumentNullException("dataflowNode");
            DataflowNode = dataflowNode;
            CanvasId = canvasId;
        }
    }

    public class RemoveNodeEvent : AbstractEvent
    {
        private IDataflowNode node;

        public IDataflowNode DataflowNode
        {
            get { return node; }
        }

        public RemoveNodeEvent(IDataflowNode dataflowNode)
        {
            if (dataflowNode == null)
                throw new ArgumentNullException("dataflowNode");
            node = dataflowNode;
        }
    }

    public class ReportNodeAddedEvent : AbstractEvent
    {
        private Report reportNode;
        public Report ReportNode { get { return reportNode; } }

        public ReportNodeAddedEvent(Report node)
        {
            // The null check means ReportNode is never null for an added report.
            if (node == null)
                throw new ArgumentNullException("node");
            reportNode = node;
        }
    }

    public class ReportNodeRemovedEvent : AbstractEvent
    {
        private Report reportNode;
        public Report ReportNode { get { return reportNode; } }
    
        public ReportNodeRemovedEvent(Report node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            reportNode = node;
        }
    }

    public class ReportPainterChangedEvent : AbstractEvent
    {
        public Report ReportNode { get; private set; }

        /// <summary>
        /// Unlike the report added and removed events, the report here is not null-checked.
        /// </summary>
        public ReportPainterChangedEvent(Report report)
        {
            ReportNode = report;
        }
    }

    public class StagePainterChangedEvent : AbstractEvent
    {
        protected IDataflowNode dataflowNode;
        public IDataflowNode DataflowNode { get { return dataflowNode; } }

        public StagePainterChangedEvent(IDataflowNode node)
        {
            // Same guarantee as the node events: DataflowNode is never null once constructed.
            if (node == null)
                throw new ArgumentNullException("node");
            dataflowNode = node;
        }
    }
}
