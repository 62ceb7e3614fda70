// Stands in for the enterprise server's dataflow service: the dataflow store (add, update, check-out, export, import, versions, validation, exposure) and inspection runs, over the in-process server's state.
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.DataTypes.Versioning;
using Elvizo.ESD.SAL.Services;
using WS = Elvizo.ESD.WebServiceProxies.Dataflow;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The dataflow store of the in-process server. Stored flows are the server's own copies;
    /// every save records a version.
    /// </summary>
    public class InProcessDataflowService : IDataflowService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessDataflowService));

        private const string Error = "ERROR";
        private const string Warning = "WARNING";

        private readonly ServerState state;
        private readonly InProcessServer server;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessDataflowService(ServerState state, InProcessServer server)
        {
            this.state = state;
            this.server = server;
        }

        public void AddDataflow(DataflowDefinition dataflow)
        {
            CheckDefinition(dataflow);
            lock (state.SyncRoot)
            {
                if (state.Dataflows.ContainsKey(dataflow.ID))
                {
                    throw new DataflowServiceException(string.Format("A dataflow with the ID '{0}' already exists.", dataflow.ID));
                }
                Store(new FlowRecord<DataflowDefinition>(null), dataflow);
            }
        }

        public void Update(DataflowDefinition dataflow)
        {
            CheckDefinition(dataflow);
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record = Find(dataflow.ID);
                if (record.CheckedOutBy != null && record.CheckedOutBy != state.UserName)
                {
                    throw new DataflowServiceException(string.Format("The dataflow '{0}' is checked out by {1}.", dataflow.ID, record.CheckedOutBy));
                }
                Store(record, dataflow);
            }
        }

        public DataflowDefinition GetDataflow(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record;
                return dataflowId != null && state.Dataflows.TryGetValue(dataflowId, out record) ? Copy(record) : null;
            }
        }

        public DataflowDefinition CheckOut(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record = Find(dataflowId);
                if (record.CheckedOutBy != null && record.CheckedOutBy != state.UserName)
                {
                    throw new DataflowServiceException(string.Format("The dataflow '{0}' is checked out by {1}.", dataflowId, record.CheckedOutBy));
                }
                record.CheckedOutBy = state.UserName;
                return Copy(record);
            }
        }

        public void CheckIn(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record;
                if (dataflowId != null && state.Dataflows.TryGetValue(dataflowId, out record) && record.CheckedOutBy == state.UserName)
                {
                    record.CheckedOutBy = null;
                }
            }
        }

        public bool DataflowExists(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                return dataflowId != null && state.Dataflows.ContainsKey(dataflowId);
            }
        }

        public void DeleteDataflow(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record = Find(dataflowId);
                if (record.CheckedOutBy != null && record.CheckedOutBy != state.UserName)
                {
                    throw new DataflowServiceException(string.Format("The dataflow '{0}' is checked out by {1}.", dataflowId, record.CheckedOutBy));
                }
                state.Dataflows.Remove(dataflowId);
                log.InfoFormat("Deleted dataflow {0}", dataflowId);
            }
        }

        public DataflowDescriptorCollection GetDataflowDescriptors()
        {
            lock (state.SyncRoot)
            {
                DataflowDescriptorCollection descriptors = new DataflowDescriptorCollection();
                descriptors.AddRange(state.Dataflows.Values
                    .OrderBy(record => record.Definition.ID, StringComparer.OrdinalIgnoreCase)
                    .Select(Describe));
                return descriptors;
            }
        }

        public DataflowDescriptor GetDataflowDescriptor(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record;
                return dataflowId != null && state.Dataflows.TryGetValue(dataflowId, out record) ? Describe(record) : null;
            }
        }

        public bool IsExposed(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record;
                return dataflowId != null && state.Dataflows.TryGetValue(dataflowId, out record) && record.Exposed;
            }
        }

        public bool IsConnectedToFlow(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                return state.FlowsUsing(dataflowId).Count > 0;
            }
        }

        public FlowDescriptor[] ListConnectedFlows(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                return state.FlowsUsing(dataflowId).Select(id => (FlowDescriptor)Describe(state.Dataflows[id])).ToArray();
            }
        }

        public FlowDescriptor[] UnpublishConnectedFlows(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                List<FlowDescriptor> locked = new List<FlowDescriptor>();
                foreach (string id in state.FlowsUsing(dataflowId))
                {
                    FlowRecord<DataflowDefinition> record = state.Dataflows[id];
                    if (record.CheckedOutBy != null && record.CheckedOutBy != state.UserName)
                    {
                        locked.Add(Describe(record));
                    }
                    else
                    {
                        record.Exposed = false;
                    }
                }
                return locked.ToArray();
            }
        }

        /// <summary>
        /// Reports what the definition itself shows: stage kinds the server does not know, ports
        /// and interface fields not connected, channels that do not join two ports.
        /// </summary>
        public ValidationResults ValidateDataflowDefinition(DataflowDefinition dataflow)
        {
            if (dataflow == null)
            {
                throw new ArgumentNullException("dataflow");
            }
            List<ValidationError> errors = new List<ValidationError>();
            lock (state.SyncRoot)
            {
                Validate(dataflow, "/", errors);
            }
            return new ValidationResults
            {
                Success = !errors.Any(error => error.Level == Error),
                Errors = errors.Select(error => error.Error).ToArray(),
                ValidationErrors = errors.ToArray()
            };
        }

        private void Validate(DataflowDefinition dataflow, string path, List<ValidationError> errors)
        {
            StageDefinitionCollection stages = dataflow.stages ?? new StageDefinitionCollection();
            if (stages.Count == 0)
            {
                errors.Add(NewError(Warning, "The dataflow has no stages.", path, dataflow.ID ?? string.Empty));
            }

            HashSet<string> channels = new HashSet<string>((dataflow.channels ?? new ChannelDefinitionCollection())
                .Where(channel => channel != null && channel.id != null).Select(channel => channel.id));
            Dictionary<string, int> fromEnds = channels.ToDictionary(id => id, id => 0);
            Dictionary<string, int> toEnds = channels.ToDictionary(id => id, id => 0);
            StageDescriptorCollection descriptors = InProcessStageService.Descriptors(state);

            foreach (StageDefinition stage in stages.Where(stage => stage != null))
            {
                string label = stage.label ?? stage.id;
                StageDescriptor descriptor = descriptors.FindByName(stage.stageName);
                if (descriptor == null)
                {
                    errors.Add(NewError(Error, string.Format("The server knows no stage '{0}'.", stage.stageName), path, label));
                }
                CheckPorts(stage.inputPorts, descriptor == null ? null : descriptor.stageInterface.inputPorts, Error, "Input", path, label, channels, toEnds, errors);
                CheckPorts(stage.outputPorts, descriptor == null ? null : descriptor.stageInterface.outputPorts, Warning, "Output", path, label, channels, fromEnds, errors);
                if (stage.childDataflowDefinition != null)
                {
                    Validate(stage.childDataflowDefinition, path == "/" ? path + label : path + "/" + label, errors);
                }
            }

            foreach (DataflowInput input in dataflow.inputs ?? new DataflowInputCollection())
            {
                CheckEnd(input.outputPort, "Input", input.label ?? input.id, path, channels, fromEnds, errors);
            }
            foreach (DataflowOutput output in dataflow.outputs ?? new DataflowOutputCollection())
            {
                CheckEnd(output.inputPort, "Output", output.label ?? output.id, path, channels, toEnds, errors);
            }

            foreach (string channel in channels.Where(channel => fromEnds[channel] != 1 || toEnds[channel] != 1))
            {
                errors.Add(NewError(Error, string.Format("The channel '{0}' does not join one output port to one input port.", channel), path, channel));
            }
        }

        private static void CheckPorts(PortDefinitionCollection ports, PortSpecificationCollection specifications, string level, string kind,
            string path, string label, HashSet<string> channels, Dictionary<string, int> ends, List<ValidationError> errors)
        {
            foreach (PortDefinition port in ports ?? new PortDefinitionCollection())
            {
                PortSpecification specification = specifications == null ? null
                    : specifications.FirstOrDefault(candidate => candidate.name == port.portName);
                string name = port.label ?? port.portName ?? port.id;
                if (string.IsNullOrEmpty(port.channel))
                {
                    if ((specification == null || !specification.Optional) && port.portName != null)
                    {
                        errors.Add(NewError(level, string.Format("{0} port '{1}' of stage '{2}' is not connected.", kind, name, label), path, label));
                    }
                }
                else if (!channels.Contains(port.channel))
                {
                    errors.Add(NewError(Error, string.Format("{0} port '{1}' of stage '{2}' names the channel '{3}', which the dataflow does not have.", kind, name, label, port.channel), path, label));
                }
                else
                {
                    ends[port.channel]++;
                }
            }
        }

        private static void CheckEnd(PortDefinition port, string kind, string label, string path, HashSet<string> channels,
            Dictionary<string, int> ends, List<ValidationError> errors)
        {
            if (port == null || string.IsNullOrEmpty(port.channel))
            {
                errors.Add(NewError(Error, string.Format("{0} '{1}' is not connected.", kind, label), path, label));
            }
            else if (channels.Contains(port.channel))
            {
                ends[port.channel]++;
            }
        }

        private static ValidationError NewError(string level, string text, string path, string label)
        {
            return new ValidationError { Level = level, Error = text, Flow = path, Label = label };
        }

        public string ExportDataflow(DataflowDefinition dataflow)
        {
            CheckDefinition(dataflow);
            return FlowXml.Write(dataflow);
        }

        public string ExportDataflowByID(string dataflowId)
        {
            lock (state.SyncRoot)
            {
                return FlowXml.Write(Find(dataflowId).Definition);
            }
        }

        public VersionHistory AddVersion(string flowId, string comment)
        {
            lock (state.SyncRoot)
            {
                return Find(flowId).AddVersion(FlowXml.Write, comment);
            }
        }

        public void Expose(string flowId, bool exposed)
        {
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record = Find(flowId);
                record.Exposed = exposed;
            }
        }

        public string ExportByVersionID(string versionId)
        {
            lock (state.SyncRoot)
            {
                foreach (FlowRecord<DataflowDefinition> record in state.Dataflows.Values)
                {
                    foreach (KeyValuePair<VersionHistory, string> version in record.Versions.Where(version => version.Key.VersionId == versionId))
                    {
                        return version.Value;
                    }
                }
            }
            throw new DataflowServiceException(string.Format("The server has no dataflow version '{0}'.", versionId));
        }

        public DataflowDescriptor GetImportDescriptor(string dataflowXml)
        {
            DataflowDefinition dataflow = Read(dataflowXml);
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record;
                return new DataflowDescriptor
                {
                    ID = dataflow.ID,
                    Type = (int)dataflow.type,
                    Published = state.Dataflows.TryGetValue(dataflow.ID, out record) && record.Exposed
                };
            }
        }

        public DataflowDefinition ImportDataflow(string dataflowXml, bool overwrite)
        {
            DataflowDefinition dataflow = Read(dataflowXml);
            lock (state.SyncRoot)
            {
                FlowRecord<DataflowDefinition> record;
                if (state.Dataflows.TryGetValue(dataflow.ID, out record))
                {
                    if (!overwrite)
                    {
                        throw new DataflowServiceException(string.Format("A dataflow with the ID '{0}' already exists.", dataflow.ID));
                    }
                    if (record.CheckedOutBy != null && record.CheckedOutBy != state.UserName)
                    {
                        throw new DataflowServiceException(string.Format("The dataflow '{0}' is checked out by {1}.", dataflow.ID, record.CheckedOutBy));
                    }
                    Store(record, dataflow);
                }
                else
                {
                    record = new FlowRecord<DataflowDefinition>(null);
                    Store(record, dataflow);
                }
                log.InfoFormat("Imported dataflow {0}", dataflow.ID);
                return Copy(record);
            }
        }

        /// <summary>
        /// Passes the test records through the flow as the definition joins it, without running
        /// the stages: an input (or a stage given records) puts them on its output channels, and
        /// every stage puts the records of its input channels on its output channels.
        /// </summary>
        public WS.DataMap[][] InspectDataflow(WS.DataflowDefinition dataflow, string[] channelIds, WS.InspectionInputData[] inputData)
        {
            DataflowDefinition definition = server.ConvertFromWS<DataflowDefinition>(dataflow);
            if (definition == null)
            {
                throw new DataflowServiceException("There is no dataflow to inspect.");
            }

            Dictionary<string, List<WS.DataMap>> given = new Dictionary<string, List<WS.DataMap>>(StringComparer.Ordinal);
            foreach (WS.InspectionInputData data in (inputData ?? new WS.InspectionInputData[0]).Where(data => data != null && data.stageId != null))
            {
                List<WS.DataMap> records;
                if (!given.TryGetValue(data.stageId, out records))
                {
                    given[data.stageId] = records = new List<WS.DataMap>();
                }
                records.AddRange((data.list ?? new WS.DataMap[0]).Where(record => record != null));
            }

            Dictionary<string, List<WS.DataMap>> onChannel = new Dictionary<string, List<WS.DataMap>>(StringComparer.Ordinal);
            foreach (DataflowInput input in definition.inputs ?? new DataflowInputCollection())
            {
                List<WS.DataMap> records;
                if (input.outputPort != null && input.outputPort.channel != null && input.id != null && given.TryGetValue(input.id, out records))
                {
                    Put(onChannel, input.outputPort.channel, records);
                }
            }

            List<StageDefinition> stages = (definition.stages ?? new StageDefinitionCollection()).Where(stage => stage != null).ToList();
            Dictionary<string, List<WS.DataMap>> fixedChannels = onChannel.ToDictionary(pair => pair.Key, pair => pair.Value);
            for (int pass = 0; pass <= stages.Count; pass++)
            {
                Dictionary<string, List<WS.DataMap>> next = fixedChannels.ToDictionary(pair => pair.Key, pair => new List<WS.DataMap>(pair.Value));
                foreach (StageDefinition stage in stages)
                {
                    List<WS.DataMap> records = new List<WS.DataMap>();
                    List<WS.DataMap> ownRecords;
                    if (stage.id != null && given.TryGetValue(stage.id, out ownRecords))
                    {
                        records.AddRange(ownRecords);
                    }
                    foreach (PortDefinition port in (stage.inputPorts ?? new PortDefinitionCollection()).Where(port => port.channel != null))
                    {
                        List<WS.DataMap> incoming;
                        if (onChannel.TryGetValue(port.channel, out incoming))
                        {
                            records.AddRange(incoming);
                        }
                    }
                    foreach (PortDefinition port in (stage.outputPorts ?? new PortDefinitionCollection()).Where(port => port.channel != null))
                    {
                        Put(next, port.channel, records);
                    }
                }
                bool settled = next.Count == onChannel.Count && next.All(pair =>
                {
                    List<WS.DataMap> before;
                    return onChannel.TryGetValue(pair.Key, out before) && before.SequenceEqual(pair.Value);
                });
                onChannel = next;
                if (settled)
                {
                    break;
                }
            }

            return (channelIds ?? new string[0]).Select(id =>
            {
                List<WS.DataMap> records;
                return id != null && onChannel.TryGetValue(id, out records) ? records.ToArray() : new WS.DataMap[0];
            }).ToArray();
        }

        private static void Put(Dictionary<string, List<WS.DataMap>> onChannel, string channel, IEnumerable<WS.DataMap> records)
        {
            List<WS.DataMap> list;
            if (!onChannel.TryGetValue(channel, out list))
            {
                onChannel[channel] = list = new List<WS.DataMap>();
            }
            list.AddRange(records);
        }

        #region Helpers

        private static void CheckDefinition(DataflowDefinition dataflow)
        {
            if (dataflow == null)
            {
                throw new ArgumentNullException("dataflow");
            }
            if (string.IsNullOrEmpty(dataflow.ID))
            {
                throw new DataflowServiceException("The dataflow has no ID.");
            }
        }

        private static DataflowDefinition Read(string dataflowXml)
        {
            DataflowDefinition dataflow;
            try
            {
                dataflow = FlowXml.ReadDataflow(dataflowXml);
            }
            catch (InvalidOperationException e)
            {
                throw new DataflowServiceException("The file does not hold a dataflow.", e);
            }
            CheckDefinition(dataflow);
            return dataflow;
        }

        private FlowRecord<DataflowDefinition> Find(string dataflowId)
        {
            FlowRecord<DataflowDefinition> record;
            if (dataflowId == null || !state.Dataflows.TryGetValue(dataflowId, out record))
            {
                throw new DataflowServiceException(string.Format("The server has no dataflow '{0}'.", dataflowId));
            }
            return record;
        }

        /// <summary>
        /// Stores a copy of the definition in the record, stamped with who saved it and when, and
        /// records it as a version.
        /// </summary>
        private void Store(FlowRecord<DataflowDefinition> record, DataflowDefinition dataflow)
        {
            record.Store(FlowXml.Copy(dataflow), state.UserName, FlowXml.Write);
            state.Dataflows[record.Definition.ID] = record;
        }

        private DataflowDefinition Copy(FlowRecord<DataflowDefinition> record)
        {
            DataflowDefinition copy = FlowXml.Copy(record.Definition);
            copy.CheckedOut = record.CheckedOutBy == state.UserName;
            return copy;
        }

        private static DataflowDescriptor Describe(FlowRecord<DataflowDefinition> record)
        {
            return new DataflowDescriptor { ID = record.Definition.ID, Type = (int)record.Definition.type, Published = record.Exposed };
        }

        #endregion
    }
}
