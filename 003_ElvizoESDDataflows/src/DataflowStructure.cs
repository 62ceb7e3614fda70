using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;

namespace Elvizo.ESD.Dataflows
{
    /// <summary>
    /// The graph of one dataflow: its nodes (stages and built-ins) and the channels between their
    /// ports. Reports are kept apart in <see cref="DataflowReport"/>; the channels that feed them
    /// live here with the others. Nested flows hang off their stages (Stage.ChildDataflow) and
    /// have a structure of their own.
    /// </summary>
    public class DataflowStructure
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowStructure));

        /// <summary>
        /// Separates the stage names of a node path, e.g. "/Iterator/Filter".
        /// </summary>
        private const char PathSeparator = '/';

        /// <summary>
        /// Descriptor names of the stages that read or write data outside the flow.
        /// </summary>
        private static readonly string[] SourceSinkNames = new string[] { "source", "dbsource", "sink" };

        private readonly ArrayList nodes = new ArrayList();

        /// <summary>
        /// Held as an ArrayList because the channel sorter reorders it in place.
        /// </summary>
        private readonly ArrayList channels = new ArrayList();

        private IEventMediator eventMediator;

        public DataflowStructure()
        {
            log.Debug("Constructed");
        }

        /// <summary>
        /// Mediator the node and channel events go through; with none set, no event is raised.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        /// <summary>
        /// The nodes of this flow, in the order they were added. A new array on each read, so
        /// callers may add or remove nodes while walking it.
        /// </summary>
        public IDataflowNode[] Nodes
        {
            get
            {
                IDataflowNode[] result = new IDataflowNode[nodes.Count];
                nodes.CopyTo(result);
                return result;
            }
        }

        /// <summary>
        /// The channels of this flow, in their current (possibly sorted) order. A new array on each
        /// read.
        /// </summary>
        public IDataflowChannel[] Channels
        {
            get
            {
                IDataflowChannel[] result = new IDataflowChannel[channels.Count];
                channels.CopyTo(result);
                return result;
            }
        }

        #region Nodes

        /// <summary>
        /// Adds a node and raises DataflowNodeAddedEvent once it is in. A node already held is not
        /// added twice. A node without a mediator gets this structure's.
        /// </summary>
        public void Add(IDataflowNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (nodes.Contains(node))
            {
                return;
            }

            AbstractDataflowNode abstractNode = node as AbstractDataflowNode;
            if (abstractNode != null && abstractNode.EventMediator == null && eventMediator != null)
            {
                abstractNode.EventMediator = eventMediator;
            }

            nodes.Add(node);
            FireEvent(new DataflowNodeAddedEvent(node));
        }

        /// <summary>
        /// Removes a node; its channels are left as they are, so the caller removes them first when
        /// they go too. DataflowNodeRemovedEvent is raised while the node is still held, so
        /// listeners can tell which flow it belonged to.
        /// </summary>
        public void Remove(IDataflowNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (!nodes.Contains(node))
            {
                return;
            }

            FireEvent(new DataflowNodeRemovedEvent(node));
            nodes.Remove(node);
        }

        /// <summary>
        /// True when this flow itself (not a nested one) holds the node; false for null.
        /// </summary>
        public bool Contains(IDataflowNode node)
        {
            return node != null && nodes.Contains(node);
        }

        /// <summary>
        /// True when the node belongs to a flow nested, at any depth, in one of this flow's stages.
        /// </summary>
        public bool ChildDataflowContains(IDataflowNode node)
        {
            foreach (DataflowStructure child in ChildStructures())
            {
                if (child.Contains(node) || child.ChildDataflowContains(node))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Channels

        /// <summary>
        /// Adds a channel whose ports are already set (the channel links itself to them) and raises
        /// DataflowChannelAddedEvent. A channel without a mediator gets this structure's.
        /// </summary>
        public void Add(IDataflowChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (channels.Contains(channel))
            {
                return;
            }

            Channel flowChannel = channel as Channel;
            if (flowChannel != null && flowChannel.EventMediator == null && eventMediator != null)
            {
                flowChannel.EventMediator = eventMediator;
            }

            channels.Add(channel);
            FireEvent(new DataflowChannelAddedEvent(channel));
        }

        /// <summary>
        /// Removes a channel and frees both of its ports for new links; the channel keeps its own
        /// FromPort and ToPort. DataflowChannelRemovedEvent is raised while the channel is still
        /// held and linked.
        /// </summary>
        public void Remove(IDataflowChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (!channels.Contains(channel))
            {
                return;
            }

            FireEvent(new DataflowChannelRemovedEvent(channel));
            channels.Remove(channel);

            ReleasePort(channel.FromPort, channel);
            ReleasePort(channel.ToPort, channel);
        }

        /// <summary>
        /// Clears the slot of the port that still holds the channel (the internal slot of a
        /// sub-graph port, or its ordinary one); a port already holding another channel keeps it.
        /// </summary>
        private static void ReleasePort(IDataflowPort port, IDataflowChannel channel)
        {
            if (port == null)
            {
                return;
            }

            DataflowSubGraphPort subGraphPort = port as DataflowSubGraphPort;
            if (subGraphPort != null && subGraphPort.InternalChannel == channel)
            {
                subGraphPort.InternalChannel = null;
            }
            else if (port.Channel == channel)
            {
                port.Channel = null;
            }
        }

        /// <summary>
        /// True when this flow itself (not a nested one) holds the channel; false for null.
        /// </summary>
        public bool Contains(IDataflowChannel channel)
        {
            return channel != null && channels.Contains(channel);
        }

        /// <summary>
        /// True when the channel belongs to a flow nested, at any depth, in one of this flow's
        /// stages.
        /// </summary>
        public bool ChildDataflowContains(IDataflowChannel channel)
        {
            foreach (DataflowStructure child in ChildStructures())
            {
                if (child.Contains(channel) || child.ChildDataflowContains(channel))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Orders the channels from the sources downstream (see <see cref="ChannelSorter"/>).
        /// </summary>
        public void SortChannels()
        {
            new ChannelSorter(channels).Sort();
        }

        #endregion

        #region Look-ups

        /// <summary>
        /// The node of this flow (not of nested flows) with the given id, or null.
        /// </summary>
        public IDataflowNode FindNodeByID(string id)
        {
            foreach (IDataflowNode node in nodes)
            {
                if (node.ID == id)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// The channel of this flow (not of nested flows) with the given id, or null.
        /// </summary>
        public IDataflowChannel FindChannelByID(string id)
        {
            foreach (IDataflowChannel channel in channels)
            {
                if (channel.ID == id)
                {
                    return channel;
                }
            }
            return null;
        }

        /// <summary>
        /// The input port with the given id on any node of this flow, or null.
        /// </summary>
        public IDataflowPort FindInputPortByID(string id)
        {
            foreach (IDataflowNode node in nodes)
            {
                IDataflowPort port = node.GetInputPort(id);
                if (port != null)
                {
                    return port;
                }
            }
            return null;
        }

        /// <summary>
        /// The output port with the given id on any node of this flow, or null.
        /// </summary>
        public IDataflowPort FindOutputPortByID(string id)
        {
            foreach (IDataflowNode node in nodes)
            {
                IDataflowPort port = node.GetOutputPort(id);
                if (port != null)
                {
                    return port;
                }
            }
            return null;
        }

        /// <summary>
        /// The node, channel or port with the given id, looked for in this flow first and then in
        /// the flows nested in its stages (they are drawn on the same canvas); null when none has
        /// it.
        /// </summary>
        public object FindObjectByID(string id)
        {
            object found = FindNodeByID(id);
            if (found == null)
            {
                found = FindChannelByID(id);
            }
            if (found == null)
            {
                found = FindInputPortByID(id);
            }
            if (found == null)
            {
                found = FindOutputPortByID(id);
            }
            if (found == null)
            {
                foreach (DataflowStructure child in ChildStructures())
                {
                    found = child.FindObjectByID(id);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The first stage of this flow (not of nested flows) with the given name, or null.
        /// </summary>
        public Stage FindStageByName(string name)
        {
            foreach (IDataflowNode node in nodes)
            {
                Stage stage = node as Stage;
                if (stage != null && stage.Name == name)
                {
                    return stage;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a node by its label path: a plain name is a node of this flow; "/A/B" (the form the
        /// validation paths take) or "A/B" is node B in the flow nested in stage A. Null when a part
        /// of the path does not match.
        /// </summary>
        public IViewable FindNodeByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // A name that itself holds the separator still matches at this level.
            IViewable node = FindNodeByName(path);
            if (node != null)
            {
                return node;
            }

            string[] names = path.Split(new char[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
            {
                return null;
            }

            DataflowStructure structure = this;
            for (int i = 0; i < names.Length - 1; i++)
            {
                Stage stage = structure.FindStageByName(names[i]);
                if (stage == null || stage.ChildDataflow == null)
                {
                    return null;
                }
                structure = stage.ChildDataflow.Structure;
            }

            return structure.FindNodeByName(names[names.Length - 1]);
        }

        private IViewable FindNodeByName(string name)
        {
            foreach (IDataflowNode node in nodes)
            {
                if (node.Name == name)
                {
                    return node as IViewable;
                }
            }
            return null;
        }

        /// <summary>
        /// The Input and Output built-ins of this flow.
        /// </summary>
        public ArrayList GetInputsOutputs()
        {
            ArrayList list = new ArrayList();
            foreach (IDataflowNode node in nodes)
            {
                if (node is Input || node is Output)
                {
                    list.Add(node);
                }
            }
            return list;
        }

        /// <summary>
        /// The source and sink stages of this flow (those a service flow may not hold).
        /// </summary>
        public ArrayList GetSourcesSinks()
        {
            StringCollection typeNames = new StringCollection();
            typeNames.AddRange(SourceSinkNames);

            ArrayList list = new ArrayList();
            foreach (IDataflowNode node in nodes)
            {
                Stage stage = node as Stage;
                if (stage != null && stage.StageMetadata.IsType(typeNames))
                {
                    list.Add(stage);
                }
            }
            return list;
        }

        /// <summary>
        /// The terminator stages of this flow.
        /// </summary>
        public ArrayList GetTerminators()
        {
            ArrayList list = new ArrayList();
            foreach (IDataflowNode node in nodes)
            {
                Stage stage = node as Stage;
                if (stage != null && stage.StageMetadata.IsTerminator)
                {
                    list.Add(stage);
                }
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Gives every node (with its ports) and every channel of this flow a new id. Returns the
        /// old id to new id map, which the flow options use to follow their stage targets.
        /// </summary>
        public IDictionary<string, string> RegenerateAllIDs()
        {
            Dictionary<string, string> map = new Dictionary<string, string>();

            foreach (object node in nodes)
            {
                RegenerateID(node as IDataflowIDObject, map);
            }

            foreach (object channel in channels)
            {
                RegenerateID(channel as IDataflowIDObject, map);
            }

            return map;
        }

        private static void RegenerateID(IDataflowIDObject idObject, IDictionary<string, string> map)
        {
            if (idObject != null)
            {
                string oldID = idObject.ID;
                idObject.RegenerateID();
                if (!string.IsNullOrEmpty(oldID))
                {
                    map[oldID] = idObject.ID;
                }
            }
        }

        #region Report painters

        /// <summary>
        /// True when the channel feeds a report and the stage it starts at is shown marked as a
        /// report, i.e. the mark has to be cleared when the channel moves away.
        /// </summary>
        public bool StageReportPainterNeedChanged(IDataflowChannel channel)
        {
            StatusPainter painter = GetReportStagePainter(channel);
            return painter != null && painter.Report;
        }

        /// <summary>
        /// Sets the report mark of the stage a report channel starts at and raises
        /// StagePainterChangedEvent so its canvas image is redrawn. When the mark is cleared the
        /// stage's routing changed, so DataflowNodeRoutingEvent is raised as well. Channels that do
        /// not feed a report, and marks that already have the value, are left alone.
        /// </summary>
        public void FireStagePainterChangeEvent(IDataflowChannel channel, bool report)
        {
            StatusPainter painter = GetReportStagePainter(channel);
            if (painter != null && painter.Report != report)
            {
                painter.Report = report;

                IDataflowNode stage = channel.FromPort.DataflowNode;
                FireEvent(new StagePainterChangedEvent(stage));
                if (!report)
                {
                    FireEvent(new DataflowNodeRoutingEvent(stage));
                }
            }
        }

        /// <summary>
        /// The status painter of the node a report channel starts at; null when the channel is
        /// not a report channel or that node has no status painter.
        /// </summary>
        private static StatusPainter GetReportStagePainter(IDataflowChannel channel)
        {
            if (channel == null || channel.FromPort == null)
            {
                return null;
            }

            bool isReportChannel = channel.FromPort.IsReport || (channel.ToPort != null && channel.ToPort.IsReport);
            AbstractDataflowNode node = channel.FromPort.DataflowNode as AbstractDataflowNode;
            if (!isReportChannel || node == null)
            {
                return null;
            }

            return node.StagePainter as StatusPainter;
        }

        #endregion

        /// <summary>
        /// The structures of the flows nested directly in this flow's stages.
        /// </summary>
        private IEnumerable<DataflowStructure> ChildStructures()
        {
            foreach (IDataflowNode node in Nodes)
            {
                Stage stage = node as Stage;
                if (stage != null && stage.ChildDataflow != null && stage.ChildDataflow.Structure != null)
                {
                    yield return stage.ChildDataflow.Structure;
                }
            }
        }

        private void FireEvent(IApplicationEvent applicationEvent)
        {
            if (eventMediator != null)
            {
                eventMediator.FireEvent(applicationEvent);
            }
        }
    }
}
