/*
 * Represents one report instance as a node in a dataflow, holding its id, label, the name of its
 * template entry in a ReportInfoMap, a ReportModel, and lists of input and output ports. Input
 * ports are built from the template descriptor's data sets. They are left out when the model marks
 * the report as "deployed" or set to use its embedded query. The class converts to and from
 * ReportDefinition objects. Label changes and view requests go out as events through an optional
 * EventMediator. The model must be assigned before ports are initialized, because the port
 * decision reads the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.EnterpriseServer.PlugInSDK;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL.DataTypes;

using Elvizo.ESD.Dataflows.Reports.Models;

namespace Elvizo.ESD.Dataflows.Reports
{

    /// <summary>
    /// The Report class.
    /// </summary>
    /// 	<remarks>
    /// An Report is an object in dataflow management support functionality.
    /// It is a node in a dataflow that has
    /// input and/or output parameters.  It has a model and a view, and a painter.
    /// It also has a link to its ReportInfo, which provides information about how the
    /// Report was configured.
    /// </remarks>
    public class Report : IDataflowIDObject, IViewable, IDataflowNode
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Report));

        /// <summary>
        /// Starts empty; every constructor path replaces it with a GUID or a supplied id.
        /// </summary>
        private string Id = string.Empty;
        private string ReportName = string.Empty;
        /// <summary>
        /// Key into ReportInfoMap; the ReportInfo is looked up afresh on every access rather than
        /// cached.
        /// </summary>
        private string ReportInfoName = string.Empty;
        private ReportInfoMap ReportInfoMap;

        /// <summary>
        /// ReportModel.
        /// </summary>
        private ReportModel ReportModel;

        /// <summary>
        /// Holds the input Port objects.
        /// </summary>
        protected ArrayList InputPortsList;

        /// <summary>
        /// Holds the output Port objects.
        /// </summary>
        protected ArrayList OutputPortsList;

        #region properties

        /// <summary>
        /// The report template that this object holds information about.
        /// </summary>
        [Browsable(false)]
        public ReportInfo ReportInfo
        {
            // Hashtable lookup; returns null when no entry is stored under ReportInfoName.
            get { return ReportInfoMap[ReportInfoName]; }
        }

        /// <summary>
        /// The name of the report template that this object is
        /// associated with.
        /// </summary>
        [Browsable(false)]
        public string DescriptorName
        {
            get
            {
                string rtn = null;
                if (ReportInfo != null)
                {
                    rtn = ReportInfo.Name;
                }
                return rtn;
            }
            // Stores the new key, and when the map already has an entry under that key, writes the
            // same name into its descriptor; no new ReportInfo is created here.
            set
            {
                ReportInfoName = value;
                if (ReportInfo != null)
                {
                    ReportInfo.Name = value;
                }
            }
        }

        [Browsable(false)]
        public IEventMediator EventMediator { get; set; }

        /// <summary>
        /// Name of the Report.
        /// </summary>
        public string Name
        {
            get { return ReportName; }
            // Routed through SetLabel so that an actual change raises NodeLabelChangedEvent.
            set
            {
                SetLabel(value);
            }
        }

        /// <summary>
        /// Our View.
        /// </summary>
        [Browsable(false)]
        public IView View { get; set; }

        /// <summary>
        /// Our Model.
        /// </summary>
        [Browsable(false)]
        public IModel Model
        {
            get { return ReportModel; }
            // The "as" cast means any model that is not a ReportModel leaves ReportModel null,
            // which the other members treat as "no model".
            set { ReportModel = value as ReportModel; }
        }

        /// <summary>
        /// Our Painter.
        /// </summary>
        [Browsable(false)]
        public IPainter ReportPainter { get; set; }

        /// <summary>
        /// The "cues" provide status for our "painter".
        /// </summary>
        public ReportVisualCue VisualCue { get; private set; }

        /// <summary>
        /// Passes through to the model; with no model the getter returns null and the setter
        /// discards the value.
        /// </summary>
        public Dataflow Dataflow
        {
            get
            {
                Dataflow rtn = null;
                if (ReportModel != null)
                {
                    rtn = ReportModel.Dataflow;
                }
                return rtn;
            }
            set
            {
                if (ReportModel != null)
                {
                    ReportModel.Dataflow = value;
                }
            }
        }

        /// <summary>
        /// Maps to the model's DefaultReportFormat, not to ReportFormat, which is what definitions
        /// read and write.
        /// </summary>
        public string DataflowReportFormat
        {
            get
            {
                string rtn = null;
                if (ReportModel != null)
                {
                    rtn = ReportModel.DefaultReportFormat;
                }
                return rtn;
            }
            set
            {
                if (ReportModel != null)
                {
                    ReportModel.DefaultReportFormat = value;
                }
            }
        }
        #endregion properties

        /// <summary>
        /// Private default constructor.
        /// </summary>
        private Report()
        {
            // Used only by CreateReportFromDefinition, whose object initializer supplies
            // ReportInfoMap afterwards; until then the map is null.
            ReportPainter = null;
            View = null;
            EventMediator = null;

            // Placeholder GUID, replaced by the definition's id in the object initializer.
            Id = Guid.NewGuid().ToString();

            InputPortsList = new ArrayList();
            OutputPortsList = new ArrayList();
            VisualCue = new ReportVisualCue();
        }

        /// <summary>
        /// Construct a Report.
        /// </summary>
        /// <param name="newReportInfoMap">The ReportInfoMap that this object should use to retreive ReportInfo
        /// objects.</param>
        /// <param name="newReportInfoName">The name of the ReportInfo that this object should use to initialize itself.
        /// When the DescriptorName property is set, if it is different from this name, a new ReportInfo object will
        /// be created using this ReportInfoMap with the new name.
        /// </param>
        public Report(ReportInfoMap newReportInfoMap, string newReportInfoName)
            : this(Guid.NewGuid().ToString(), newReportInfoMap, newReportInfoName)
        {
        }

        /// <summary>
        /// Construct a Report.
        /// </summary>
        /// <param name="reportId">The Id to assign to this report.</param>
        /// <param name="newReportInfoMap">The ReportInfoMap that this object should use to retreive ReportInfo
        /// objects.</param>
        /// <param name="newReportInfoName">The name of the ReportInfo that this object should use to initialize itself.
        /// When the DescriptorName property is set, if it is different from this name, a new ReportInfo object will
        /// be created using this ReportInfoMap with the new name.
        /// </param>
        public Report(string reportId, ReportInfoMap newReportInfoMap, string newReportInfoName)
        {
            ReportPainter = null;
            View = null;
            EventMediator = null;

            // The map is required because ReportInfo dereferences it; the name itself is not
            // checked here.
            if (newReportInfoMap == null)
            {
                throw new ArgumentNullException("newReportInfoMap");
            }

            ReportInfoMap = newReportInfoMap;
            ReportInfoName = newReportInfoName;

            Id = reportId;

            InputPortsList = new ArrayList();
            OutputPortsList = new ArrayList();
            VisualCue = new ReportVisualCue();
            Log.Debug("Constructed");
        }

        private void CreatePorts()
        {
            // One input port per data set, labelled with the data set name and carrying its
            // fields. ReportInfo must be non-null here, or this line throws. Ports are appended to
            // whatever the list already holds.
            DataSetDescriptor[] dataSets = ReportInfo.Descriptor.dataSets;

            if (dataSets == null)
            {
                return;
            }

            foreach (DataSetDescriptor dataSet in dataSets)
            {
                Port newPort = new Port();
                InputPortsList.Add(newPort);
                newPort.IsReport = true;
                newPort.Label = dataSet.name;
                newPort.DataflowNode = this;
                Schema schema = newPort.PortSchema;

                // Fields are copied only when the new port exposes a schema.
                if (schema != null)
                {
                    foreach (var field in dataSet.fields)
                    {
                        schema.AddField(field);
                    }
                }
            }
        }

        private void RemovePorts()
        {
            InputPortsList.Clear();
        }

        /// <summary>
        /// Updates only the model-side list; the canvas is not touched, unlike ValidateInputPorts.
        /// </summary>
        public void InitializePorts()
        {
            if (HasInputPort())
            {
                CreatePorts();
            }
            else
            {
                RemovePorts();
            }
        }

        /// <summary>
        /// Brings the canvas in line with HasInputPort, using the association to map between model
        /// and canvas objects. Ports are added only when none exist, and removed only when some do.
        /// </summary>
        public void ValidateInputPorts(IModelViewAssociation association)
        {
            if (HasInputPort())
            {
                if (InputPortsList.Count == 0)
                {
                    AddInputPort(association);
                }
            }
            else if (InputPortsList.Count > 0)
            {
                RemoveInputPort(association);
            }
        }

        private bool HasInputPort()
        {
            // Defaults to true, so a report with no model still gets input ports.
            bool rtn = true;
            if (ReportModel != null)
            {
                // Ordinal, case-sensitive match. For example, ReportType "Deployed" would still
                // have input ports.
                if ("deployed".Equals(ReportModel.ReportType))
                {
                    rtn = false;
                }
                else if (ReportModel.HasEmbeddedQuery && ReportModel.UseEmbeddedQuery)
                {
                    rtn = false;
                }
            }

            return rtn;
        }

        private void AddInputPort(IModelViewAssociation association)
        {
            // Fills InputPortsList first, so the loop below finds the new ports.
            CreatePorts();

            foreach (var item in InputPortsList)
            {
                var gen = association.GetAssociatedCanvasObject(this) as CanvasNode;
                // Skips ports already linked to a canvas object. If the report has no canvas node,
                // the ports exist only in the model.
                if (gen != null && !association.IsAssociatedModelObject(item))
                {
                    // The true argument requests an input-side port, which is attached on the
                    // node's left edge and then linked to the model port.
                    CanvasPort p = gen.MakePort(true) as CanvasPort;
                    gen.AddLeftPort(p);
                    association.AddAssociation(p, item);
                }
            }
        }

        private void RemoveInputPort(IModelViewAssociation association)
        {
            foreach (var item in InputPortsList)
            {
                ICanvasNode node = association.GetAssociatedCanvasObject(this) as ICanvasNode;
                // Only ports that have a canvas counterpart are detached, and the association is
                // removed before the canvas port.
                if (node != null && association.IsAssociatedModelObject(item))
                {
                    ICanvasPort port = association.GetAssociatedCanvasObject(item) as ICanvasPort;
                    if (port != null)
                    {
                        association.RemoveAssociation(port, item);
                        node.RemoveInputPort(port);
                    }
                }
            }

            // Cleared unconditionally, so ports with no canvas counterpart are dropped as well.
            InputPortsList.Clear();
        }


        /// <summary>
        /// Create a Report from a definition.
        /// </summary>
        /// <param name="newReportInfoMap">The ReportInfoMap for this Report to use to retrieve ReportInfo objects.</param>
        /// <param name="reportDefinition">The definition to initialize from.</param>
        /// <returns>The new Report.</returns>
        public static Report CreateReportFromDefinition(ReportInfoMap newReportInfoMap, ReportDefinition reportDefinition)
        {
            // Dereferences reportDefinition, so a null definition throws here.
            Log.Debug(string.Format("CreateReportFromDefinition reportTemplateName = {0}, id = {1}",
                reportDefinition.reportTemplateName, reportDefinition.id));

            // A null label becomes empty, and spaces become underscores, e.g. "Sales Summary"
            // becomes "Sales_Summary". Fields are set directly, so no label event fires.
            string newReportName = reportDefinition.label != null ? reportDefinition.label : string.Empty;
            // ReportInfoMap must be assigned before DescriptorName, because that setter reads
            // ReportInfo through the map. The model, view and painter are left for the caller to
            // attach.
            Report newReport = new Report
                {
                    ReportName = newReportName.Replace(' ', '_'),
                    Id = reportDefinition.id,
                    ReportInfoMap = newReportInfoMap,
                    DescriptorName = reportDefinition.reportTemplateName
                };

            return newReport;
        }

        /// <summary>
        /// Return an ReportDefinition from this object.
        /// </summary>
        /// <returns>The new report definition.</returns>
        public ReportDefinition CreateReportDefinitionFromReport()
        {
            // Id, label and template name are always written. The model-dependent fields stay at
            // their defaults when there is no ReportModel.
            ReportDefinition rtn = new ReportDefinition
                {
                    id = Id,
                    label = ReportName,
                    reportTemplateName = DescriptorName
                };

            ReportModel model = ReportModel;
            if (model != null)
            {
                // Written from ReportFormat, the same property ReportFactory.OverrideModel fills
                // when loading a definition.
                rtn.outputFormat = model.ReportFormat;
                rtn.parameters = CreateReportDefinitionParameters(model);
                rtn.tablespaceId = model.TablespaceId;
                rtn.dataSourceConnectionName = model.DataSourceConnectionName;
                rtn.useEmbeddedQuery = model.UseEmbeddedQuery;
            }

            return rtn;
        }

        /// <summary>
        /// Keeps only parameters with a non-null value and copies their name and value into new
        /// objects. For example, model parameters a=1, b=null and c=2 give a two-element array
        /// {a=1, c=2}.
        /// </summary>
        private DefinitionProperty[] CreateReportDefinitionParameters(ReportModel model)
        {
            DefinitionProperty[] parameters = null;
            ArrayList newParms = new ArrayList();

            DefinitionProperty[] modelParms = model.Parameters;
            if (modelParms != null)
            {
                foreach (DefinitionProperty modelParm in modelParms)
                {
                    if (modelParm.value != null)
                    {
                        newParms.Add(modelParm);
                    }
                }
            }

            // When no value is set, the result is null rather than an empty array.
            if (newParms.Count > 0)
            {
                parameters = new DefinitionProperty[newParms.Count];
                int index = 0;
                foreach (DefinitionProperty newParm in newParms)
                {
                    parameters[index] = new DefinitionProperty(){name = newParm.name};
                    // The post-increment advances index only after both name and value are written
                    // for the current slot.
                    parameters[index++].value = newParm.value;
                }
            }

            return parameters;
        }

        private void SetLabel(string newLabel)
        {
            string oldLabel = ReportName;
            // String value comparison, so assigning the same text fires nothing.
            if (newLabel != ReportName)
            {
                ReportName = newLabel;
                FireEvent(new NodeLabelChangedEvent(Id, oldLabel, newLabel));
            }
        }

        private void FireEvent(IApplicationEvent applicationEvent)
        {
            // With no mediator attached, events are silently dropped.
            if (EventMediator != null)
            {
                EventMediator.FireEvent(applicationEvent);
            }
        }

        public void ShowView()
        {
            Log.Debug("ShowNodeView");
            // Whoever handles ShowNodeViewEvent decides what to show; this node only announces the
            // request.
            FireEvent(new ShowNodeViewEvent(this));
        }

        #region IDataflowNode members

        public IDataflowPort[] InputPorts
        {
            get { return ConvertListToPorts(InputPortsList); }
        }

        public IDataflowPort[] OutputPorts
        {
            get { return ConvertListToPorts(OutputPortsList); }
        }

        /// <summary>
        /// Returns a new array on each call; entries that are not IDataflowPort become null slots.
        /// </summary>
        private IDataflowPort[] ConvertListToPorts(ArrayList ports)
        {
            IDataflowPort[] portsArray = new IDataflowPort[ports.Count];
            for (int i = 0; i < portsArray.Length; i++)
            {
                portsArray[i] = ports[i] as IDataflowPort;
            }
            return portsArray;
        }

        public IDataflowPort GetInputPort(string portId)
        {
            return GetPort(InputPortsList, portId);
        }

        public IDataflowPort GetOutputPort(string portId)
        {
            return GetPort(OutputPortsList, portId);
        }

        private IDataflowPort GetPort(ArrayList ports, string portId)
        {
            // Cast throws InvalidCastException if the list holds a non-IDataflowPort entry. The
            // first port whose ID matches is returned, or null if none does.
            return ports.Cast<IDataflowPort>()
                .FirstOrDefault(dataflowPort => dataflowPort.ID == portId);
        }

        public IList GetInputFields(string portId)
        {
            Log.Debug(string.Format("GetInputFields: id = {0}", portId));
            IDataflowPort dataflowPort = GetInputPort(portId);
            return GetPortFields(dataflowPort);
        }

        public IList GetOutputFields(string portId)
        {
            IDataflowPort dataflowPort = GetOutputPort(portId);
            return GetPortFields(dataflowPort);
        }

        protected IList GetPortFields(IDataflowPort dataflowPort)
        {
            Log.Debug("GetPortFields");
            IList portFields = null;
            // Only concrete Port instances carry fields; any other port, or no match, yields null.
            if (dataflowPort is Port)
            {
                portFields = (dataflowPort as Port).PortFields;
            }
            return portFields;
        }

        #endregion IDataflowNode members

        #region IDataflowIDObject members

        public string ID
        {
            get { return Id; }
        }

        public void OnFieldChanged(FieldChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only the node's own id changes; ports keep theirs unless RegeneratePortIDs is also
        /// called.
        /// </summary>
        public void RegenerateID()
        {
            string oldID = Id;
            Id = Guid.NewGuid().ToString();
            Log.Debug(string.Format("Changed id from {0} to {1}", oldID, Id));

        }

        protected void RegeneratePortIDs()
        {
            // Walks snapshot arrays. The "is" test also skips the null slots ConvertListToPorts
            // can produce.
            foreach (IDataflowPort port in InputPorts)
            {
                if (port is IDataflowIDObject)
                {
                    (port as IDataflowIDObject).RegenerateID();
                }
            }

            foreach (IDataflowPort port in OutputPorts)
            {
                if (port is IDataflowIDObject)
                {
                    (port as IDataflowIDObject).RegenerateID();
                }
            }
        }

        #endregion IDataflowIDObject members
    }
}
