/*
 * Converts the reports attached to a dataflow to and from ReportDefinition entries of a
 * DataflowDefinition. On save, each report builds its own definition, and this class adds one
 * ReportInput per channel feeding it, holding the source stage id and field transformers
 * serialized by ChannelConverter. On load, each definition becomes a report node that receives the
 * dataflow, a default output format and a tablespace group; the node is added to the dataflow and
 * then its input channels are recreated. Channel sources are searched among stages already in the
 * dataflow structure, so those stages must be loaded before the reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Reports.Models;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using log4net;

namespace Elvizo.ESD.Dataflows.Conversion.Converters
{
    public class ReportConverter : IDataflowConverter
    {
        private ReportFactory reportFactory;
        private ChannelFactory ChannelFactory;

        #region members

        private static readonly ILog log = LogManager.GetLogger(typeof (ReportConverter));

        #endregion

        #region constructors

        public ReportConverter(ReportFactory reportFactory, ChannelFactory channelFactory)
        {
            if (reportFactory == null)
            {
                throw new ArgumentNullException("reportFactory");
            }

            this.reportFactory = reportFactory;

            if (channelFactory == null)
            {
                throw new ArgumentNullException("channelFactory");
            }

            this.ChannelFactory = channelFactory;
        }

        #endregion

        #region IDataflowConverter Members

        public void ConvertToDataflowDefinition(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            // The array has exactly one slot per report and replaces any reports array already on
            // the definition.
            Report[] reports = dataflow.Reports.Nodes;
            var reportDefs = new ReportDefinition[reports.Length];
            int i = 0;
            foreach (Report report in reports)
            {
                ReportDefinition reportDef = report.CreateReportDefinitionFromReport();
                reportDef.reportInputs = ConvertToReportInput(report);
                reportDefs[i++] = reportDef;
            }
            dataflowDefinition.reports = reportDefs;
        }

        public void ConvertToDataflow(Dataflow dataflow, DataflowDefinition dataflowDefinition)
        {
            if (dataflowDefinition.reports != null)
            {
                foreach (ReportDefinition reportDef in dataflowDefinition.reports)
                {
                    // Order matters: the report is added before its channels are created, and the
                    // channels use its InputPorts by position.
                    Report report = reportFactory.CreateReportFromDefinition(reportDef);
                    report.Dataflow = dataflow;
                    report.DataflowReportFormat = GetDefaultReportFormat(dataflow);
                    InitTablespaceDictionary(dataflow, report, reportDef.tablespaceId);
                    dataflow.AddNode(report);
                    CreateChannelFromReportDefinition(reportDef, report, dataflow);
                }
            }
        }

        private string GetDefaultReportFormat(Dataflow dataflow)
        {
            string type = null;

            // Metadata is cast to DataflowMetadata; the dataflow's own ReportOptions take
            // precedence, and the system-wide configuration from the report service is used only
            // when they are null.
            ReportConfiguration cfg = (dataflow.Metadata as DataflowMetadata).ReportOptions;
            if (cfg != null)
            {
                type = cfg.defaultOutputFormat;
            }
            else
            {
                type = ServiceFacade.Instance.ReportService.getSystemReportConfiguration().defaultOutputFormat;
            }

            return type;
        }

        /// <summary>
        /// Groups reports that share a tablespace id into one TableSpace kept in the dataflow
        /// dictionary. For example, two reports with id ts1: the first creates the TableSpace and
        /// the second is added to it. A null id leaves the report ungrouped.
        /// </summary>
        private void InitTablespaceDictionary(Dataflow dataflow, Report report, String tablespaceId)
        {
            if (tablespaceId != null)
            {
                TableSpace tablespace = null;
                if (dataflow.ReportTableSpaceDictionary.Contains(tablespaceId))
                {
                    tablespace = dataflow.ReportTableSpaceDictionary[tablespaceId] as TableSpace;
                    if (tablespace != null)
                    {
                        tablespace.AddReport(report.Model as ReportModel);
                    }
                }
                else
                {
                    tablespace = new TableSpace();
                    tablespace.TablespaceId = tablespaceId;
                    
                    var reportModel = report.Model as ReportModel;
                    if (reportModel != null)
                    {
                        tablespace.AddReport(reportModel);
                    }
                    
                    dataflow.ReportTableSpaceDictionary.Add(tablespaceId, tablespace);
                }
            }
        }

        #endregion

        /// <summary>
        /// Ports without a channel produce no entry, so the array can be shorter than the report's
        /// port list. Each entry is named after the channel id and records the id of the stage on
        /// the channel's from side, or null when there is none.
        /// </summary>
        private ReportInput[] ConvertToReportInput(Report aReport)
        {
            IDataflowPort[] inputPorts = aReport.InputPorts;
            var reportInputs = new List<ReportInput>();
            foreach (IDataflowPort inputPort in inputPorts)
            {
                var channel = inputPort.Channel as Channel;

                if (channel != null)
                {
                    IDataflowNode node = channel.FromPort != null ? channel.FromPort.DataflowNode : null;

                    var reportInput = new ReportInput {name = channel.ID};
                    reportInputs.Add(reportInput);

                    reportInput.stageDefinition = node != null ? node.ID : null;
                    reportInput.field_transformers = ChannelConverter.ConvertFieldTransformers(channel);
                }

            }
            return reportInputs.ToArray();
        }

        private void CreateChannelFromReportDefinition(ReportDefinition reportDef, Report report, Dataflow dataflow)
        {
            ReportInput[] inputs = reportDef.reportInputs;
            if (inputs == null)
            {
                // no channels to add
                return;
            }

            // The report inputs are taken to be in the order of the ports on the report

            int index = 0;
            foreach (ReportInput reportInput in inputs)
            {
                Channel channel = ChannelFactory.CreateChannel(reportInput.name);
                ChannelConverter.AddFieldTransformers(channel, reportInput.field_transformers);
                // The source port is resolved by stage id among nodes already in the structure,
                // and it is null when no node matches.
                channel.FromPort = FindReportOutputPort(dataflow, reportInput.stageDefinition);
                // The n-th input is bound to the n-th input port of the report just created.
                channel.ToPort = report.InputPorts[index];
                dataflow.Structure.Add(channel);
                index++;
            }
        }

        /// <summary>
        /// Find a port that's a report on a dataflow given a node
        /// </summary>
        private IDataflowPort FindReportOutputPort(Dataflow dataflow, string stageId)
        {
            // Only the first node with a matching id is examined: its first output port flagged
            // IsReport is returned, and if it has none the result is null even when a later node
            // matches.
            IDataflowPort port = null;
            foreach (IDataflowNode node in dataflow.Structure.Nodes)
            {
                if (node.ID == stageId)
                {
                    foreach (IDataflowPort reportPort in node.OutputPorts.Where(p => p.IsReport))
                    {
                        port = reportPort;
                        break;
                    }
                    break;
                }
            }
            return port;
        }
    }
}
