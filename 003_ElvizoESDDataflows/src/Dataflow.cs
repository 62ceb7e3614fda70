using System;
using System.Collections.Specialized;
using System.Collections;
using System.Linq;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Dataflows.Reports;

namespace Elvizo.ESD.Dataflows
{
    /// <summary>
    /// Container for one flow. Nodes and channels live in the structure and report nodes in the
    /// report collection. Metadata holds the flow type and options.
    /// </summary>
    public class Dataflow : IFlow, IDisposable
    {
        #region state variables

        protected DataflowMetadata metadata;
        protected DataflowStructure structure;
        private DataflowReport reports;
        private DataflowInfo info;

        #endregion

        #region actual variables

        /// <summary>
        /// Created empty and exposed for callers to fill. Dispose sets it to null.
        /// </summary>
        private HybridDictionary reportTableSpaceDictionary = new HybridDictionary();
        private Channels.ChannelFactory channelFactory;

        #endregion
        
        public IFlowMetadata Metadata
        {
            get { return metadata; }
        }

        public DataflowStructure Structure
        {
            get { return structure; }
        }

        public DataflowReport Reports
        {
            get { return reports; }
        }

        public HybridDictionary ReportTableSpaceDictionary
        {
            get { return reportTableSpaceDictionary; }
        }

		//This property stores string that captures the layout of the taskflow
		//currently being edited.
    	public string ViewData { get; set; }

        public Dataflow(DataflowStructure dataflowStructure,
            DataflowMetadata dataflowMetadata,
            DataflowReport dataflowReport, Elvizo.ESD.Dataflows.Channels.ChannelFactory channelFactory)
        {
            // All four dependencies are required. DataflowInfo is built last because it takes this
            // instance.
            if (dataflowStructure == null)
            {
                throw new ArgumentNullException("dataflowStructure");
            }
            if (dataflowMetadata == null)
            {
                throw new ArgumentNullException("dataflowMetadata");
            }
            if (dataflowReport == null)
            {
                throw new ArgumentNullException("dataflowReport");
            }
            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }
            structure = dataflowStructure;
            metadata = dataflowMetadata;
            reports = dataflowReport;
            this.channelFactory = channelFactory;
            info = new DataflowInfo(this);
        }

        //This constructor is used for the Save As dialog.
        public Dataflow(Dataflow fromDataflow)
        {
            // Copies only the metadata. Structure and reports start empty but share the source
            // flow's mediator and channel factory. The source is not null-checked.
            IEventMediator eventMediator = fromDataflow.structure.EventMediator;
            structure = new DataflowStructure() { EventMediator = eventMediator };
            metadata = new DataflowMetadata(fromDataflow.metadata);
            reports = new DataflowReport() { EventMediator = eventMediator };
            channelFactory = fromDataflow.channelFactory;
            info = new DataflowInfo(this);
        }

        public void AddNode(IDataflowNode dataflowNode)
        {
            // Gives the node this flow's shared info object before it joins the structure.
            if (dataflowNode is AbstractDataflowNode)
            {
                (dataflowNode as AbstractDataflowNode).DataflowInfo = info;
            }
            structure.Add(dataflowNode);
        }

        /// <summary>
        /// RemoveNode checks to make sure node is part of dataflow
        /// then removes it from the structure object.
        /// </summary>
        /// <param name="dataflowNode"></param>
        public void RemoveNode(IDataflowNode dataflowNode)
        {
            if (Contains(dataflowNode))
            {
                structure.Remove(dataflowNode);
            }
        }

        /// <summary>
        /// Contains returns true if node is a member of this dataflow.
        /// This will be the case if the node is contained in one of
        /// the dictionaries maintained by this class.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool Contains(IDataflowNode node)
        {
            // A node that is also a Report is looked up among the reports, not in the structure.
            if (node is Report)
            {
                return Contains(node as Report);
            }
            else
            {
                return structure.Contains(node);
            }
        }

        /// <summary>
        /// Determines whether any nested dataflows contain the node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>
        ///   <c>true</c> if [contains] [the specified node]; otherwise, <c>false</c>.
        /// </returns>
        public bool ChildDataflowContains(IDataflowNode node)
        {
            return structure.ChildDataflowContains(node);
        }

        /// <summary>
        /// Determines whether any nested dataflows contain the channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>
        ///   <c>true</c> if [contains] [the specified channel]; otherwise, <c>false</c>.
        /// </returns>
        public bool ChildDataflowContains(IDataflowChannel channel)
        {
            return structure.ChildDataflowContains(channel);
        }
        
        /// <summary>
        /// AddChannel creates a new channel between the fromPort and toPort supplied
        /// through the ChannelFactory and adds the channel to the structure.
        /// </summary>
        /// <param name="fromPort"></param>
        /// <param name="toPort"></param>
        /// <returns></returns>
        public IDataflowChannel AddChannel(IDataflowPort fromPort, IDataflowPort toPort)
        {
            if (fromPort == null)
                throw new ArgumentNullException("fromPort");
            if (toPort == null)
                throw new ArgumentNullException("toPort");

            // The channel factory builds the channel, which links itself to both ports through its
            // port setters, and the new channel is added to the structure.
            Channel channel = channelFactory.CreateChannel(fromPort, toPort);
            structure.Add(channel);
            return channel;
        }

        /// <summary>
        /// AddChannel creates a new channel between the fromPort and toPort supplied
        /// through the ChannelFactory and adds the channel to the structure.
        /// </summary>
        /// <param name="fromPort"></param>
        /// <param name="toPort"></param>
        /// <param name="isInternalChannel"></param>
        /// <returns></returns>
        public IDataflowChannel AddChannel(IDataflowPort fromPort, IDataflowPort toPort, bool isInternalChannel)
        {
            if (fromPort == null)
                throw new ArgumentNullException("fromPort");
            if (toPort == null)
                throw new ArgumentNullException("toPort");

            Channel channel = channelFactory.CreateChannel(fromPort, toPort, isInternalChannel);
            structure.Add(channel);
            return channel;
        }

        /// <summary>
        /// Contains determines whether or not the supplied
        /// channel is a member of this dataflow. The checking
        /// is done by goig into the structure object and its
        /// Link dictionary.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool Contains(IDataflowChannel channel)
        {
            return structure.Contains(channel);
        }

        /// <summary>
        /// RemoveChannel checks to make sure channel is part of dataflow
        /// then removes it from each object that is managing it.
        /// </summary>
        /// <param name="channel"></param>
        public void RemoveChannel(IDataflowChannel channel)
        {
            if (Contains(channel))
            {
                structure.Remove(channel);
            }
        }

        /// <summary>
        /// Changes the type of the dataflow and returns the nodes that are affected by the change.
        /// </summary>
        /// <param name="newType"></param>
        public ArrayList ChangeDataflowType(DataflowType newType)
        {
            // The metadata type is set before the affected nodes are collected. A type outside the
            // three cases still gets stored, and the method then returns null.
            metadata.DataflowType = newType;
            ArrayList list = null;
            switch (newType)
            {
                case DataflowType.Job:
                    list = ChangeDataflowTypeToJob();
                    break;
                case DataflowType.Service:
                    list = ChangeDataflowTypeToService();
                    break;
                case DataflowType.Subflow:
                    list = ChangeDataflowTypeToSubflow();
                    break;
            }

            return list;
        }

        /// <summary>
        /// Determines whether any nodes in this flow have had an embedded flow added to it
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [has embedded flow]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasEmbeddedFlow()
        {
            return Structure.Nodes.OfType<Stage>().Any(stage => stage.IsEmbeddedFlow);
        }

        private ArrayList ChangeDataflowTypeToJob()
        {
            ArrayList list = new ArrayList();

            // For Job, the affected nodes are the structure's inputs and outputs. The empty list
            // created above is discarded.
            list = structure.GetInputsOutputs();

            return list;
        }

        private ArrayList ChangeDataflowTypeToService()
        {
            ArrayList list = new ArrayList();
            // For Service, the affected nodes are sources and sinks plus terminators and reports.
            // This list object is extended in place.
            list = structure.GetSourcesSinks();
            ArrayList sinks = GetTerminatorAndReport();

            if (sinks.Count > 0)
            {
                list.AddRange(sinks);
            }

            return list;
        }

        private ArrayList ChangeDataflowTypeToSubflow()
        {
            // For Subflow, only terminators and report nodes are affected.
            return GetTerminatorAndReport();
        }

        private ArrayList GetTerminatorAndReport()
        {
            ArrayList list = new ArrayList();
            ArrayList terminators = structure.GetTerminators();
            if (terminators.Count > 0)
            {
                list.AddRange(terminators);
            }

            ArrayList reportNodes = GetReportNodes();
            if (reportNodes.Count > 0)
            {
                list.AddRange(reportNodes);
            }

            return list;
        }

        private ArrayList GetReportNodes()
        {
            ArrayList list = new ArrayList();

            Report[] nodes = reports.Nodes;
            if (nodes.Length != 0)
            {
                foreach (Report node in nodes)
                {
                    list.Add(node);
                }
            }

            return list;
        }

        #region Reports

        public void AddNode(Report reportNode)
        {
            reports.Add(reportNode);
        }

        public void RemoveNode(Report reportNode)
        {
            if (Contains(reportNode))
            {
                reports.Remove(reportNode);
            }
        }

        public bool Contains(Report reportNode)
        {
            return reports.Contains(reportNode);
        }

        #endregion

        public void Refresh(DictionaryBase infoMap)
        {
            foreach (var node in Structure.Nodes)
            {
                var stage = node as Stage;
                if (stage != null)
                {
                    stage.Refresh(infoMap as StageInfoMap);
                }
            }
        }

        /// <summary>
        /// Determines whether any nodes in this flow have the corresponding Stage Name
        /// </summary>
        /// <param name="descriptorName">Name of stage </param>
        /// <returns><c>true</c> if [contains] [the specified ID]; otherwise, <c>false</c>.</returns>
        public bool ContainsDescriptorName(string descriptorName)
        {
            bool contains = false;

            // Scans every node even after a match, and non-Stage nodes are ignored.
            foreach (var node in Structure.Nodes)
            {
                var stage = node as Stage;
                if (stage != null && stage.DescriptorName == descriptorName)
                {
                    contains = true;
                }
            }
            return contains;
        }

        public bool ContainsNode(IViewable node)
        {
            var contains = false;
            // Nodes and channels also count when a nested flow holds them. Reports are checked
            // only at this level, and any other viewable returns false.
            var dataflowNode = node as IDataflowNode;
            if (dataflowNode != null)
            {
                contains = Contains(dataflowNode);
                if (!contains)
                {
                    contains = ChildDataflowContains(dataflowNode);
                }
            }
            else
            {
                var report = node as Report;
                if (report != null)
                {
                    contains = Contains(report);
                }
                else
                {
                    var channel = node as Channel;
                    if (channel != null)
                    {
                        contains = structure.Contains(channel);
                        if (!contains)
                        {
                            contains = ChildDataflowContains(channel);
                        }
                    }
                }
            }
            return contains;
        }

        /// <summary>
        /// Finds the report.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public Report FindReport(string name)
        {
            Report reportNode = null;
            Report[] reports = this.reports.Nodes;
            if (reports.Length != 0)
            {
                foreach (Report report in reports)
                {
                    // An exact, case-sensitive match on name. The first match wins. A report with
                    // a null Name throws here.
                    if (report.Name.Equals(name))
                    {
                        reportNode = report;
                        break;
                    }
                }
            }
            return reportNode;
        }

        /// <summary>
        /// Regenerate all of the IDs in the dataflow (nodes, reports, channels, ports) and dataflow options
        /// </summary>
        public void RegenerateAllIDs()
        {
            //Regenerate all of the IDs for the nodes, channels and ports
            var map = Structure.RegenerateAllIDs();

            //Make sure the dataflow options properly map onto to the updated IDs
            if (metadata.DataflowOptions != null)
            {
                // The options are remapped with the old-to-new ID map from the structure pass, so
                // this must run after the structure IDs are regenerated.
                metadata.DataflowOptions.RemapTargets(map);
            }

            //Regenerate all of the IDs in the flow metadata
            metadata.RegenerateAllIDs();

            //Regenerate all of the IDs in the reports
            this.Reports.RegenerateAllIDs();
        }

        public void Dispose()
        {
            // Drops references only and disposes no member. Any use of the instance after this
            // throws on the null fields.
            metadata = null;
            structure = null;
            reports = null;
            info = null;
            channelFactory = null;
            reportTableSpaceDictionary = null;
        }
    }
}
