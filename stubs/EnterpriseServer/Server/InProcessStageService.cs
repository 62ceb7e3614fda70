// Stands in for the enterprise server's stage service: the stage catalog (the stage kinds of ServerData.xml and the exposed subflows and services), which is also where the program's StageInfoMap gets its stage descriptors and view archives.
using System.Linq;
using log4net;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.EnterpriseServer
{
    /// <summary>
    /// The stage catalog of the in-process server. Pass it to the program's StageInfoMap as its
    /// <see cref="IStageDescriptorRetriever"/> and <see cref="IViewArchiveRetriever"/>.
    /// </summary>
    public class InProcessStageService : IStageService, IStageDescriptorRetriever, IViewArchiveRetriever
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(InProcessStageService));

        private readonly ServerState state;

        /// <summary>
        /// Creates the service over the server's state.
        /// </summary>
        public InProcessStageService(ServerState state)
        {
            this.state = state;
        }

        public void Initialize()
        {
            lock (state.SyncRoot)
            {
                log.InfoFormat("The stage catalog holds {0} stage kinds", Descriptors(state).Count);
            }
        }

        public StageDescriptorCollection GetStageDescriptors()
        {
            lock (state.SyncRoot)
            {
                return Descriptors(state);
            }
        }

        /// <summary>
        /// The stand-in keeps no view archives: its stages use the program's generic views.
        /// </summary>
        public void Refresh()
        {
            log.Debug("No stage view archives to reload");
        }

        /// <summary>
        /// The stage descriptors: copies of the data file's stage kinds, then one for each exposed
        /// subflow or service, whose ports are the flow's inputs and outputs.
        /// </summary>
        public static StageDescriptorCollection Descriptors(ServerState state)
        {
            StageDescriptorCollection descriptors = new StageDescriptorCollection();
            foreach (StageDescriptor stage in state.Data.stages ?? new StageDescriptor[0])
            {
                descriptors.Add(Complete(FlowXml.CopyOf(stage), state.Host));
            }

            foreach (FlowRecord<DataflowDefinition> record in state.Dataflows.Values
                .Where(record => record.Exposed && record.Definition.type != DataflowType.JOB)
                .OrderBy(record => record.Definition.ID))
            {
                DataflowDefinition flow = FlowXml.Copy(record.Definition);
                StageDescriptor descriptor = new StageDescriptor
                {
                    name = flow.ID,
                    typeName = flow.ID,
                    version = new StageVersion { version = flow.version },
                    paletteItem = true,
                    dataflow = flow.ID,
                    service = flow.type == DataflowType.SERVICE,
                    stageInterface = new StageInterface
                    {
                        inputPorts = new PortSpecificationCollection(),
                        outputPorts = new PortSpecificationCollection()
                    }
                };
                foreach (DataflowInput input in flow.inputs ?? new DataflowInputCollection())
                {
                    descriptor.stageInterface.inputPorts.Add(new PortSpecification { name = input.label ?? input.id, label = input.label, schema = input.schema });
                }
                foreach (DataflowOutput output in flow.outputs ?? new DataflowOutputCollection())
                {
                    descriptor.stageInterface.outputPorts.Add(new PortSpecification { name = output.label ?? output.id, label = output.label, schema = output.schema });
                }
                descriptors.Add(Complete(descriptor, state.Host));
            }
            return descriptors;
        }

        /// <summary>
        /// Gives the descriptor the empty collections the program reads without checks, and the
        /// local server when it names none.
        /// </summary>
        private static StageDescriptor Complete(StageDescriptor descriptor, string host)
        {
            if (descriptor.stageInterface == null)
            {
                descriptor.stageInterface = new StageInterface();
            }
            if (descriptor.stageInterface.inputPorts == null)
            {
                descriptor.stageInterface.inputPorts = new PortSpecificationCollection();
            }
            if (descriptor.stageInterface.outputPorts == null)
            {
                descriptor.stageInterface.outputPorts = new PortSpecificationCollection();
            }
            if (descriptor.stageInterface.options == null)
            {
                descriptor.stageInterface.options = new OptionCollection();
            }
            if (descriptor.optionValues == null)
            {
                descriptor.optionValues = new DefinitionPropertyCollection();
            }
            if (descriptor.serverStageDefaults == null || descriptor.serverStageDefaults.Count == 0)
            {
                descriptor.serverStageDefaults = new ServerStageDefaultsCollection
                {
                    new serverStageDefaults { serverId = "local", serverName = host, remote = false }
                };
            }
            return descriptor;
        }
    }
}
