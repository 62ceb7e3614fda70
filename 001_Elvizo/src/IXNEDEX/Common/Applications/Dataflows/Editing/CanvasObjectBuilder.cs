/*
 * Turns node specifications for built-in input/output nodes, stages, reports, activities and
 * subgraphs into canvas descriptors, then into canvas nodes through a factory supplied by the
 * caller. Each public overload first builds a descriptor from the spec and, when one is passed,
 * the live model node. It then hands the descriptor to BuildCanvasNodeInternal or
 * BuildSubGraphNodeInternal, which create the node and attach the shared EventMediator. Stage and
 * subgraph descriptors take their flags and declared ports from StageInfoMap, and report
 * descriptors take their data sets from ReportInfoMap. ReportInfoMap must therefore be assigned
 * before any report node is built. The ICanvasNodeSpec overload picks a path by the spec's runtime
 * type and returns null for any other type.
 */
using System;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.NodeSpecs;
using Elvizo.ESD.Controls;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Managers;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    /// <summary>
    /// This class encapsulates the creation of canvas objects based on
    /// various underlying objects. 
    /// 
    /// </summary>

    public class CanvasObjectBuilder : ICanvasObjectBuilder 
    {
        /// <summary>
        /// Stage metadata keyed by spec name; assigned only in the constructor, where null is
        /// rejected.
        /// </summary>
        private readonly StageInfoMap StageInfoMap;
        /// <summary>
        /// Report metadata keyed by spec name; BuildReportPortSpecification indexes it without a
        /// null check.
        /// </summary>
        public ReportInfoMap ReportInfoMap
        {
            get;
            set;
        }
        public NamingManager NamingManager { get; set; }
        /// <summary>
        /// Copied onto each canvas node and subgraph that a factory returns; nodes built while it
        /// is null get a null mediator.
        /// </summary>
        public IEventMediator EventMediator { get; set; }
        public PainterManager PainterManager { get; set; }

        /// <summary>
        /// Constructor for CanvasObjectBuilder.
        /// It requires a StageInfoMap.
        /// </summary>
        public CanvasObjectBuilder(StageInfoMap map)
        {
            PainterManager = null;
            EventMediator = null;
            NamingManager = null;
            // Rejecting a null map here lets BuildNodeDescriptor index StageInfoMap without
            // checking it.
            if (map == null)
            {
                throw new ArgumentNullException("map");  
            }
            StageInfoMap = map;

        }

        #region Node Descriptor Builders

        /// <summary>
        /// Built-in nodes never allow dynamic ports and carry a single required port labelled
        /// "port". The Input node gets no inputs and one output, and the Output node gets one input
        /// and no outputs. A name matching neither leaves both port arrays unset.
        /// </summary>
        private CanvasNodeDescriptor BuildBuiltInNodeDescriptor(BuiltInSpec spec)
        {
            CanvasNodeDescriptor descriptor = new CanvasNodeDescriptor();
            descriptor.AllowDynamicInputPorts = false;
            descriptor.AllowDynamicOutputPorts = false;

            CanvasPortDescriptor pdesc = new CanvasPortDescriptor();
            pdesc.Label = "port";
            pdesc.Optional = false;

            // The same two arrays are swapped between the Input and Output cases, so either node's
            // single port is this one pdesc instance.
            CanvasPortDescriptor[] inputSpecs = new CanvasPortDescriptor[] { };
            CanvasPortDescriptor[] outputSpecs = new CanvasPortDescriptor[] { pdesc };

            if (spec.Name == Resources.InputName)
            {
                descriptor.InputPortSpecifications = inputSpecs;
                descriptor.OutputPortSpecifications = outputSpecs;
            }
            else if (spec.Name == Resources.OutputName)
            {
                descriptor.InputPortSpecifications = outputSpecs;
                descriptor.OutputPortSpecifications = inputSpecs;
            }

            descriptor.Name = spec.Name;

            return descriptor;
        }

        /// <summary>
        /// Stage nodes get a plain CanvasNodeDescriptor; BuildSubGraphNodeDescriptor fills a
        /// CanvasSubGraphDescriptor through the same BuildNodeDescriptor.
        /// </summary>
        private CanvasNodeDescriptor BuildStageNodeDescriptor(StageSpec spec, AbstractDataflowNode node)
        {
            CanvasNodeDescriptor descriptor = new CanvasNodeDescriptor();

            BuildNodeDescriptor(descriptor, spec, node);

            return descriptor;
        }

        /// <summary>
        /// Fills the descriptor from the stage descriptor registered under spec.Name, so the spec
        /// must name a stage present in StageInfoMap. node is null when no live model node is
        /// passed, and then the ports come only from the declared stage interface.
        /// </summary>
        private void BuildNodeDescriptor(CanvasNodeDescriptor nodeDescriptor, ICanvasNodeSpec spec, IDataflowNode node)
        {
            ESD.SAL.DataTypes.StageDescriptor descriptor = StageInfoMap[spec.Name].Descriptor;

            // Handle flags
            nodeDescriptor.AllowDynamicInputPorts = descriptor.allowDynamicInputPorts;
            nodeDescriptor.AllowDynamicOutputPorts = descriptor.allowDynamicOutputPorts;
            nodeDescriptor.IsReportable = descriptor.reportable;

            // Handle ports
            var inputPorts = (node != null)? node.InputPorts : null;
            var outputPorts = (node != null) ? node.OutputPorts : null;

            nodeDescriptor.InputPortSpecifications = GeneratePortDescriptors(descriptor.stageInterface.inputPorts,
                                                                             inputPorts,
                                                                             false);
            // Only the output side receives the reportable flag, so a reportable stage gets its
            // extra report port among its outputs.
            nodeDescriptor.OutputPortSpecifications = GeneratePortDescriptors(
                                                                        descriptor.stageInterface.outputPorts,
                                                                        outputPorts,
                                                                        descriptor.reportable);

            nodeDescriptor.Name = spec.Name;
        }

        /// <summary>
        /// Report nodes get input ports only; the output port specifications stay unset.
        /// </summary>
        private CanvasNodeDescriptor BuildReportNodeDescriptor(ReportSpec spec, Report reportNode)
        {
            CanvasNodeDescriptor descriptor = new CanvasReportDescriptor();

            descriptor.InputPortSpecifications = BuildReportPortSpecification(spec,reportNode);
            descriptor.Name = spec.Name;
            return descriptor;
        }

        /// <summary>
        /// Produces one report-flagged, required input port per data set, labelled with the data
        /// set name. When the report has no data sets, the result is null. Example: 3 data sets and
        /// no live report give 3 ports.
        /// </summary>
        private CanvasPortDescriptor[] BuildReportPortSpecification(ReportSpec spec, Report report)
        {

            // Expand all report input ports
            ReportInfo info = ReportInfoMap[spec.Name];
            CanvasPortDescriptor[] cports = null;
            SAL.DataTypes.DataSetDescriptor[] dsets = info.Descriptor.dataSets;

            if (dsets != null)
            {
                // With no live report, the count is the number of data sets; with one, the
                // report's current input port count wins.
                int length = dsets.Length;
                if (report != null)
                {
                    length = report.InputPorts.Length;
                }

                cports = new CanvasPortDescriptor[length];
                // If the report has fewer ports than data sets the extra data sets are skipped; with
                // more, trailing entries stay null.
                if (length > 0)
                {
                    int i = 0;
                    foreach (SAL.DataTypes.DataSetDescriptor pspec in dsets)
                    {
                        if (i >= length)
                        {
                            break;
                        }
                        cports[i++] = new CanvasPortDescriptor
                                         {
                                             Label = pspec.name, 
                                             Optional = false, 
                                             Report = true
                                         };
                    }
                }
            }



            return cports;
        }

        /// <summary>
        /// Activities always allow dynamic inputs, and allow dynamic outputs for every name except
        /// the success activity. All and SplitAll record whether the join and split types are
        /// BranchType.All.
        /// </summary>
        private CanvasNodeDescriptor BuildActivityNodeDescriptor(ActivitySpec spec)
        {
            CanvasActivityDescriptor descriptor = new CanvasActivityDescriptor 
            {
                AllowDynamicInputPorts = true,
                AllowDynamicOutputPorts = 
                    (spec.Name != ActivityInfoMap.SUCCESS_ACTIVITY_NAME),
                All = (spec.JoinType == ESD.ProcessFlows.Activities.BranchType.All),
                SplitAll = (spec.SplitType == ESD.ProcessFlows.Activities.BranchType.All)
            };


            //// create port descriptors

            CanvasPortDescriptor pdesc = new CanvasPortDescriptor();
            // The array lengths come from the spec's port counts. Every input slot refers to one
            // shared descriptor, and every output slot refers to another.
            CanvasPortDescriptor[] inputPortSpecs = new CanvasPortDescriptor[spec.InputPortCount];
            CanvasPortDescriptor[] outputPortSpecs = new CanvasPortDescriptor[spec.OutputPortCount];

            for (int i = 0; i < inputPortSpecs.Length; i++)
            {
                inputPortSpecs[i] = pdesc;
            }

            // A fresh instance keeps the output slots from sharing the input slots' descriptor.
            pdesc = new CanvasPortDescriptor();
            for (int i = 0; i < outputPortSpecs.Length; i++)
            {
                outputPortSpecs[i] = pdesc;
            }

            descriptor.InputPortSpecifications = inputPortSpecs;
            descriptor.OutputPortSpecifications = outputPortSpecs;
            descriptor.Name = spec.Name;

            return descriptor;
        }

        /// <summary>
        /// The factory result is cast with as, so a result that isn't a CanvasNode comes back as
        /// null without a mediator.
        /// </summary>
        private CanvasNode BuildCanvasNodeInternal(CanvasNodeDescriptor nodeDescriptor, ICanvasFactory factory)
        {
            CanvasNode node = factory.CreateNode(nodeDescriptor) as CanvasNode;
            if (node != null)
            {
                node.EventMediator = EventMediator;
            }
            return node;
        }

        #endregion

        #region  ICanvasObjectBuilder CanvasNode Methods

        public CanvasNode BuildCanvasNode(BuiltInSpec spec, ICanvasFactory factory)
        {
            return BuildCanvasNodeInternal(BuildBuiltInNodeDescriptor(spec), factory);
        }

        public CanvasNode BuildCanvasNode(StageSpec spec, ICanvasFactory factory)
        {
            return BuildCanvasNodeInternal(BuildStageNodeDescriptor(spec, null), factory);
        }

        public CanvasNode BuildCanvasNode(StageSpec spec, AbstractDataflowNode node, ICanvasFactory factory)
        {
            return BuildCanvasNodeInternal(BuildStageNodeDescriptor(spec, node), factory);
        }

        public CanvasNode BuildCanvasNode(ReportSpec spec, ICanvasFactory factory)
        {
            return BuildCanvasNodeInternal(BuildReportNodeDescriptor(spec, null), factory);
        }

        public CanvasNode BuildCanvasNode(ReportSpec spec, Report reportNode, ICanvasFactory factory)
        {
            return BuildCanvasNodeInternal(BuildReportNodeDescriptor(spec, reportNode), factory);
        }

        public CanvasNode BuildCanvasNode(ActivitySpec spec, ICanvasFactory factory)
        {
            return BuildCanvasNodeInternal(BuildActivityNodeDescriptor(spec), factory);
        }

        /// <summary>
        /// Stages are built without a live node here, so their ports come from StageInfoMap alone;
        /// an unrecognised spec type yields null.
        /// </summary>
        public CanvasNode BuildCanvasNode(ICanvasNodeSpec spec, ICanvasFactory factory)
        {
            CanvasNode node = null;

            if (spec is StageSpec)
            {
                node = this.BuildCanvasNode(spec as StageSpec, factory);
            }
            else if (spec is BuiltInSpec)
            {
                node = this.BuildCanvasNode(spec as BuiltInSpec, factory);
            }
            else if (spec is ReportSpec)
            {
                node = this.BuildCanvasNode(spec as ReportSpec, factory);
            }
            else if (spec is ActivitySpec)
            {
                node = this.BuildCanvasNode(spec as ActivitySpec, factory);
            }

            return node;
        }

        #endregion

        /// <summary>
        /// Length is the larger of the declared and live port counts, plus one when the stage is
        /// reportable and no live ports are given. Example: 2 declared specs, no live ports,
        /// reportable gives 3 slots, two labelled from the specs and the last turned into the
        /// report port. With 3 live ports the length stays 3.
        /// </summary>
        private CanvasPortDescriptor[] GeneratePortDescriptors(
            SAL.DataTypes.PortSpecificationCollection portSpecs,
            IDataflowPort[] ports,
            bool isReportable)
        {
            int nports = (ports != null) ? ports.Length : 0;
            int length = Math.Max(portSpecs.Count, nports);

            if (isReportable && ports == null)
            {
                length++;
            }

            CanvasPortDescriptor[] cportSpecs = new CanvasPortDescriptor[length];
            for (int i = 0; i < cportSpecs.Length; i++)
            {
                CanvasPortDescriptor desc = new CanvasPortDescriptor();
                if (i < portSpecs.Count)
                {
                    // Falls back to the spec's name when it has no label.
                    desc.Label = portSpecs[i].label ?? portSpecs[i].name;
                    desc.Optional = portSpecs[i].Optional;
                }
                else
                {
                    // Slots past the declared specs take the live port's label; without live ports
                    // such a slot stays unlabelled, which happens only for the extra report slot.
                    if (ports != null) desc.Label = ports[i].Label;
                    desc.Optional = false;
                }

                cportSpecs[i] = desc;
            }

            // The last slot is overwritten with the report port. When live ports exist the length
            // was not increased, so the last live port's slot is the one replaced.
            if (isReportable)
            {
                cportSpecs[length - 1] = new CanvasPortDescriptor
                                             {
                                                 Label = "report_output",
                                                 Report = true,
                                                 Optional = false
                                             };
            }

            return cportSpecs;
        }

        #region ICanvasObjectBuilder SubGraphNode Methods

        /// <summary>
        /// Same descriptor filling as a stage node, but the factory's CreateSubGraphNode builds the
        /// object.
        /// </summary>
        public CanvasSubGraph BuildSubGraphNode(StageSpec spec, AbstractDataflowNode node, ICanvasFactory factory)
        {
            return BuildSubGraphNodeInternal(BuildSubGraphNodeDescriptor(spec, node), factory);
        }

        private CanvasSubGraphDescriptor BuildSubGraphNodeDescriptor(ICanvasNodeSpec spec, IDataflowNode node)
        {
            CanvasSubGraphDescriptor descriptor = new CanvasSubGraphDescriptor();

            BuildNodeDescriptor(descriptor, spec, node);

            return descriptor;
        }

        private CanvasSubGraph BuildSubGraphNodeInternal(CanvasSubGraphDescriptor nodeDescriptor, ICanvasFactory factory)
        {
            // A factory result that isn't a CanvasSubGraph becomes null and gets no mediator.
            CanvasSubGraph node = factory.CreateSubGraphNode(nodeDescriptor) as CanvasSubGraph;
            if (node != null)
            {
                node.EventMediator = EventMediator;
            }

            return node;
        }

        #endregion
    }
}
