using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using log4net;

using Infragistics.Win.UltraWinDock;

using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Core.ExtensionMethods;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.SAL;
using Elvizo.ESD.WebServiceProxies.Dataflow;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.Managers.Naming.Format;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Flows.FlowAccess;

using Common.Applications.Analysis.Interfaces;
using Elvizo.ESD.Dataflows.Events;
using DataflowDefinition = Elvizo.ESD.SAL.DataTypes.DataflowDefinition;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	/// <summary>
	/// Handles ESD Event subscriptions, graphical updates, and application logic for a Dataflow.
	/// </summary>
	public class DataflowController : IFlowController, IDisposable
	{
		#region Member Variables

		private readonly static ILog log = LogManager.GetLogger(typeof(DataflowController));

		/// <summary>
		/// Root path used when building validation paths for nested flows.
		/// </summary>
		private const string FlowSeparator = "/";

		private Dataflow dataflow = null;

		private CanvasControl canvas = null;

		private EventHelper eventHelper = null;

		private IDataflowOperator[] dataflowOperators = null;

		private ModelViewAssociation modelViewAssociation = null;

		private DataflowObjectDeleteHelper dataflowObjectDeleteHelper = null;
		private NamingManager namingManager = null;
		DataflowInspectionController dataflowInpsectionController = null;
		/*added for analysis tool box*/
		IAnalysisToolController analysisToolController = null;
		DockablePaneBase validateControlPane = null;
		FlowValidationResults validateResults = null;
		#endregion Member Variables

		#region Properties

		/// <summary>
		/// get/ Set the parent flow.
		/// </summary>
		public Dataflow Parentflow { get; set; }

		/// <summary>
		/// Gets / Sets the <see cref="Dataflow"/> this controller is handling.
		/// </summary>
		public Dataflow Dataflow
		{
			get { return dataflow; }
			set { dataflow = value; }
		}

		/// <summary>
		/// get flowID.
		/// </summary>
		public string FlowID
		{
			get
			{
				// Requires the controller not to be disposed, since the dataflow is set to null
				// then.
				return dataflow.Metadata.ID;
			}
		}

		/// <summary>
		/// Based on flow type.
		/// </summary>
		public FlowTypes.Flow FlowType
		{
			get
			{
				// Always a dataflow, whatever the flow content.
				return FlowTypes.Flow.Dataflow;
			}
		}

		/// <summary>
		/// Gets the Flow.
		/// </summary>
		public IFlow Flow
		{
			get
			{
				return dataflow;
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating if this flow of this controller has checked out or not.
		/// </summary>
		public bool IsCheckOut
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the <see cref="CanvasControl"/> that this Controller is controlling.
		/// </summary>
		public CanvasControl Canvas
		{
			get { return canvas; }
		}

		/// <summary>
		/// Gets/Sets the event mediator that this controller's event helper registers for events upon.
		/// </summary>
		public IEventMediator EventMediator
		{
			get { return eventHelper.EventMediator; }
			set { eventHelper.EventMediator = value; }
		}

		/// <summary>
		/// Gets/Sets the data flow operators used when responding to various events on the diagram's canvas.
		/// </summary>
		public IDataflowOperator[] DataflowOperators
		{
			get { return dataflowOperators; }
			set { dataflowOperators = value; }
		}
		/// <summary>
		/// Gets the <see cref="IModelViewAssociation"/> that this controller is using.
		/// </summary>
		public IModelViewAssociation ModelViewAssociation
		{
			get { return modelViewAssociation; }
		}

		/// <summary>
		/// Gets/Sets the <see cref="Deleting.DataflowObjectDeleteHelper">DataflowObjectDeleteHelper</see> that this controller is using.
		/// </summary>
		public DataflowObjectDeleteHelper DeleteHelper
		{
			get { return dataflowObjectDeleteHelper; }
			set { dataflowObjectDeleteHelper = value; }
		}

		private IFlowAccessMode accessMode = new FullAccess();

		/// <summary>
		/// Gets / Sets the flow access mode.
		/// </summary>
		public IFlowAccessMode AccessMode
		{
			get { return this.accessMode; }
			// Goes through SetAccessMode so the canvas read-only state always follows the mode.
			set { SetAccessMode(value); }
		}
		/// <summary>
		/// Gets / Sets the naming manager
		/// </summary>
		public NamingManager NamingManager
		{
			get { return this.namingManager; }
			set
			{
				this.namingManager = value;
				// Assigning a naming manager seeds it with every existing stage, port and report
				// name, so the dataflow must already be set. Assigning null skips seeding.
				InitializeExistingNames();
			}
		}
		public DataflowInspectionController DataflowInspectionController
		{
			get { return dataflowInpsectionController; }
			set { dataflowInpsectionController = value; }
		}
		/*added for analysis tool box*/
		public IAnalysisToolController AnalysisToolController
		{
			get
			{
				return analysisToolController;
			}
			set
			{
				analysisToolController = value;
			}
		}
		public DockablePaneBase AnalysisControlPane
		{
			set
			{
				if (analysisToolController != null)
				{
					// The pane is passed on only when an analysis tool controller exists;
					// otherwise the value is dropped.
					AnalysisToolController.AnalysisPane = value;
				}
			}
		}
		/// <summary>
		/// Sets the <see cref="DockableControlPane"/> for the Inspection Form.
		/// </summary>
		public DockablePaneBase InspectControlPane
		{
			set
			{
				// The pane is passed on only when an inspection controller exists; otherwise the
				// value is dropped.
				if (dataflowInpsectionController != null)
					this.DataflowInspectionController.InspectControlPane = value;
			}
		}

		/// <summary>
		/// Gets/Sets the <see cref="DockableControlPane"/> for the Validation Form.
		/// </summary>
		public DockablePaneBase ValidateControlPane
		{
			set
			{
				validateControlPane = value;
			}
			get
			{
				return validateControlPane;
			}
		}
		/// <summary>
		/// Is the dataflow from checkpoint.
		/// </summary>
		public bool HasInspectionData
		{
			get
			{
				var hasInspectionData = false;
				if (dataflowInpsectionController != null)
				{
					// Without an inspection controller the flow reports no inspection data.
					hasInspectionData = dataflowInpsectionController.HasInspectionData;
				}
				return hasInspectionData;
			}
		}

		/// <summary>
		/// Gets/Sets Validate results.
		/// </summary>
		public FlowValidationResults ValidateResults
		{
			get
			{
				return validateResults;
			}
			set
			{
				validateResults = value;
			}
		}
		private bool isDisposing = false;
		/// <summary>
		/// Flag indicating if the controller is disposing.
		/// </summary>
		public bool IsDisposing
		{
			get
			{
				return isDisposing;
			}
			set
			{
				isDisposing = value;
			}
		}
		#endregion Properties

		#region Constructor

		/// <summary>
		/// Constructs a new instance of a <see cref="DataflowController"/> class.
		/// </summary>
		/// <param name="newDataflow">The <see cref="Dataflow"/> that this object is controlling.</param>
		/// <param name="canvasControl">A <see cref="CanvasControl"/>on which the specified data flow is to be drawn.</param>
		public DataflowController(Dataflow newDataflow, CanvasControl canvasControl, ModelViewAssociation association)
		{
			// Check parameters
			if (newDataflow == null) throw new ArgumentNullException("newDataflow");
			if (canvasControl == null) throw new ArgumentNullException("canvasControl");
			if (association == null) throw new ArgumentNullException("association");

			this.dataflow = newDataflow;
			this.canvas = canvasControl;
			this.modelViewAssociation = association;

			InitializeEventSubscriptions();

			if (log.IsDebugEnabled)
			{
				log.Debug("Constructed");
			}
		}

		private void InitializeEventSubscriptions()
		{
			// Every event type goes to the same handler; which operator acts is decided by
			// CanOperate, in the order of DataflowOperators.
			IEventSubscription[] subscriptions = new IEventSubscription[]{
				new EventSubscription(typeof(ObjectResizedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectDeletingEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(ObjectDeletedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectSelectedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectDoubleClickedEvent), OnApplicationEventGeneric),

				new EventSubscription(typeof(LinkCreatedEvent),OnApplicationEventGeneric),
				new EventSubscription(typeof(LinkRelinkedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(LinkRemovedEvent),OnApplicationEventGeneric),

				new EventSubscription(typeof(ObjectRenamedEvent),OnApplicationEventGeneric),
					new EventSubscription(typeof(ObjectDroppedEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(ObjectContextClickedEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(CanvasContextClickedEvent), OnApplicationEventGeneric),

								new EventSubscription(typeof(DataflowNodeAddedEvent),OnApplicationEventGeneric),
					new EventSubscription(typeof(BuiltInSpecDroppedEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(StageSpecDroppedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ReportSpecDroppedEvent),OnApplicationEventGeneric),
				new EventSubscription(typeof(ReportNodeRemovedEvent),OnApplicationEventGeneric),

					new EventSubscription(typeof(StagePainterChangedEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(ReportPainterChangedEvent), OnApplicationEventGeneric),

					new EventSubscription(typeof(NewReusableStageEvent), OnApplicationEventGeneric),

					new EventSubscription(typeof(IteratorCreateEvent), OnApplicationEventGeneric),

					new EventSubscription(typeof(RemoveNodeEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(RemoveChannelEvent), OnApplicationEventGeneric),

					new EventSubscription(typeof(PortCreatedEvent), OnApplicationEventGeneric),

					new EventSubscription(typeof(FindDataflowObjectOnCanvasEvent), OnApplicationEventGeneric),

				new EventSubscription(typeof(InspectionPointAddEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(InspectionPointRenameEvent), OnApplicationEventGeneric),
					new EventSubscription(typeof(RemoveInspectionPointEvent), OnApplicationEventGeneric),

					new EventSubscription(typeof(ObjectMoveEvent),OnApplicationEventGeneric),

					new EventSubscription(typeof(ObjectReparentEvent),OnApplicationEventGeneric),

				   new EventSubscription(typeof(UpdateLinkStatusEvent), OnApplicationEventGeneric)
			};
			eventHelper = new EventHelper(subscriptions);
		}
		#endregion Constructor

		#region Members

		private void OnApplicationEventGeneric(IApplicationEvent applicationEvent)
		{
			if (log.IsDebugEnabled)
			{
				log.Debug(string.Format("{0} received", applicationEvent.EventName));
			}
			bool shoulExecute = true;
			if (applicationEvent is AbstractDiagramEvent && this.canvas != null)
			{
				// Diagram events from other canvases are ignored, so several open flow controllers
				// sharing one mediator react only to their own canvas. Non-diagram events, and any
				// event after the canvas is cleared to null, reach the operators unfiltered.
				shoulExecute = (applicationEvent as AbstractDiagramEvent).CanvasID == this.canvas.ID;
			}
			if (shoulExecute)
			{
				ExecuteOperators(applicationEvent);
			}
		}

		public void OnJobSubmitted(String jobId)
		{
			// Requires an analysis tool controller to have been assigned.
			analysisToolController.OnJobSubmitted(jobId);
		}
		private void ExecuteOperators(IApplicationEvent applicationEvent)
		{
			if (log.IsDebugEnabled)
			{
				log.Debug(string.Format("ExecuteOperators with event {0}", applicationEvent));
			}

			if (dataflowOperators != null)
			{
				// Operators may read the active dataflow, so it is set to this controller's flow
				// before any of them runs.
				ActiveDataflow.Instance = Dataflow;
				bool anyLuck = false;
				foreach (IDataflowOperator op in dataflowOperators)
				{
					try
					{
						if (op.CanOperate(this, applicationEvent))
						{
							if (log.IsDebugEnabled)
							{
								log.Debug(string.Format("Trying operator {0}", op.GetType().FullName));
							}

							// Counts as handled once CanOperate accepts, even if Operate then
							// throws.
							anyLuck = true;
							// An operator returning false stops the chain, and later operators
							// never see this event. An exception only skips that operator, and the
							// loop continues with the next one.
							if (!op.Operate(this, applicationEvent))
							{
								break;
							}
						}
					}
					catch (System.Exception operatorException)
					{
						log.Error(string.Format("Operator {0} threw an exception: {1}", op.GetType().FullName,
												operatorException));
					}

				}
				if (!anyLuck && log.IsWarnEnabled)
				{
					log.Warn(string.Format("{0} was not handled by any operators!", applicationEvent));
				}
			}
			else
			{
				if (log.IsWarnEnabled)
				{
					log.Warn("This controller has no dataflow operators specified!");
				}
			}
		}

		/// <summary>
		/// Sets how much functionality is allow for this flow.
		/// </summary>
		/// <param name="newAccessMode">The new access mode.</param>
		private void SetAccessMode(IFlowAccessMode newAccessMode)
		{
			this.accessMode = newAccessMode;
			// The canvas is editable only when the mode grants Write; all other modes leave it
			// read-only.
			canvas.IsReadOnly = !this.accessMode.Allows(FlowPermissions.Write);
		}

		/// <summary>
		/// Generates a name used for the stage's label in the UI
		/// </summary>
		/// <param name="node">The stage</param>
		/// <returns>The label of the stage</returns>
		public string GenerateStageLabel(AbstractDataflowNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (node.StagePainter == null)
			{
				throw new InvalidOperationException("This node doesn't have a painter set!");
			}

			string newName = node.Name;
			if (this.namingManager != null)
			{
				string label = node.StagePainter.Label;
				Stage stage = node as Stage;
				// Dynamic stages take their display name as the base of the label instead of the
				// painter label.
				if (stage != null && stage.IsDynamicStage())
				{
					label = stage.GetStageDisplayName();
				}
				// The painter label is only a base; the naming manager returns a name not yet
				// taken. Without a naming manager the node keeps its current name.
				newName = this.namingManager.GetName("PlainFormat", label);
			}
			return newName;
		}
		/// <summary>
		/// Generates a name used for the stage's label in the UI
		/// </summary>
		/// <param name="node">The stage</param>
		/// <returns>The label of the stage</returns>
		public string GenerateStageLabelForCopy(AbstractDataflowNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (node.StagePainter == null)
			{
				throw new InvalidOperationException("This node doesn't have a painter set!");
			}

			string newName = node.Name;
			if (this.namingManager != null)
			{
				// Copies base their label on the node's current name using the copy naming format.
				newName = this.namingManager.GetName(CopyNamingFormat.COPY_FORMAT_NAME, node.Name);
			}
			return newName;
		}
		public void RemoveStageLabel(AbstractDataflowNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (node.StagePainter == null)
			{
				throw new InvalidOperationException("This node doesn't have a painter set!");
			}

			if (this.namingManager != null)
			{
				this.namingManager.RemoveExistingName(node.Name);
			}
		}
		public void RenameStagelabel(string oldName, string newName)
		{
			// An empty name is rejected the same way as null.
			if (oldName == null || oldName == string.Empty)
			{
				throw new ArgumentNullException("oldName");
			}
			if (newName == null || newName == string.Empty)
			{
				throw new ArgumentNullException("newName");
			}
			if (this.namingManager != null)
			{
				// The old name is released before the new one is registered, so a rename keeps
				// exactly one entry for the node.
				this.namingManager.RemoveExistingName(oldName);
				this.namingManager.AddExistingName(newName);
			}
		}

		/// <summary>
		/// Add existing nodes and reports names
		/// </summary>
		private void InitializeExistingNames()
		{
			if (this.namingManager != null)
			{
				foreach (IDataflowNode node in dataflow.Structure.Nodes)
				{
					if (node is AbstractDataflowNode)
					{
						AbstractDataflowNode n = node as AbstractDataflowNode;
						this.namingManager.AddExistingName(n.Name);
						InitializeExistingPortNames(node, "input");
						InitializeExistingPortNames(node, "output");
					}
				}
				foreach (Elvizo.ESD.Dataflows.Reports.Report report in dataflow.Reports.Nodes)
				{
					// Report names are stored with underscores, while GenerateReportLabel asks for
					// names in their spaced form. Registering "Sales_Report" as "Sales Report"
					// keeps both forms in the same name space.
					this.namingManager.AddExistingName(report.Name.Replace('_', ' '));
				}
			}
		}

		/// <summary>
		/// Add exiting ports names
		/// </summary>
		/// <param name="dataflowNode">existing node</param>
		/// <param name="portType">node type</param>
		public void InitializeExistingPortNames(IDataflowNode dataflowNode, string portType)
		{
			IDataflowPort[] ports = null;
			// Any value other than "input" selects the output ports.
			if (portType.CompareTo("input") == 0)
			{
				ports = dataflowNode.InputPorts;
			}
			else
			{
				ports = dataflowNode.OutputPorts;
			}
			foreach (IDataflowPort currPort in ports)
			{
				// The key format must match the one GeneratePortLabel builds
				// ("<nodeID>.input.<label>" or "<nodeID>.output.<label>"). Otherwise existing
				// ports would not block duplicate generated labels.
				this.namingManager.AddExistingName(dataflowNode.ID + "." + portType + "." + currPort.Label);
			}
		}

		/// <summary>
		/// Generate the label of a report
		/// </summary>
		/// <param name="node">The report</param>
		/// <returns>the new label</returns>
		public string GenerateReportLabel(Elvizo.ESD.Dataflows.Reports.Report node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			string newName = node.DescriptorName;
			if (this.namingManager != null)
			{
				newName = this.namingManager.GetName("PlainFormat", newName);
			}
			// The naming manager works with spaces; the stored report name uses underscores
			// instead, e.g. "Report 2" becomes "Report_2".
			return newName.Replace(' ', '_');
		}

		/// <summary>
		/// Remove the label of a deleted report
		/// </summary>
		/// <param name="node">The originale label</param>
		public void RemoveReportLabel(Elvizo.ESD.Dataflows.Reports.Report node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (this.namingManager != null)
			{
				this.namingManager.RemoveExistingName(node.Name);
			}
		}

		/// <summary>
		/// Generate a port label to be used in UI
		/// </summary>
		/// <param name="nodeID">node id</param>
		/// <param name="input">true if the port is an input port</param>
		/// <returns>returns </returns>
		public string GeneratePortLabel(string nodeID, bool input)
		{
			string portName = string.Empty;
			if (input)
			{
				portName = nodeID + ".input.";
			}
			else
			{
				portName = nodeID + ".output.";
			}
			// Registers the name under a node- and direction-specific prefix, so port labels only
			// need to be unique within one node's inputs or outputs. The prefix is then cut off.
			// For node "n1" as input, the key is "n1.input." plus the resource label; if GetName
			// returns "n1.input.X 2", the result is "X 2".
			return this.namingManager.GetName("PlainFormat", portName + Resources.PortLabel).Substring(portName.Length);
		}
		/// <summary>
		/// Clean the inspection point of a flow.
		/// </summary>
		public void ClearInspectionPoints()
		{
			if (dataflowInpsectionController != null)
				dataflowInpsectionController.ClearInspectionPoints();
		}

		/// <summary>
		/// Run execution for a dataflow.
		/// </summary>
		/// <param name="dataflowDefinition">Dataflow to be run.</param>
		public void RunInpsection(DataflowDefinition dataflowDefinition)
		{
			if (dataflowInpsectionController != null)
			{
				dataflowInpsectionController.RunInpsection(dataflowDefinition);
			}
		}

		public void RunSubflowInpsection(DataflowDefinition dataflowDefinition, InspectionInputData[] inspectInputData)
		{
			if (dataflowInpsectionController != null)
			{
				dataflowInpsectionController.RunSubflowInpsection(dataflowDefinition, inspectInputData);
			}
		}
		/// <summary>
		/// Get input data collected from playback point.
		/// </summary>
		/// <param name="stageID">Composite stage node's id</param>
		/// <returns>Input data collected from playback point</returns>
		public InspectionInputData[] GetSubflowInspectInputData(string stageID)
		{
			InspectionInputData[] data = null;
			if (dataflowInpsectionController != null)
			{
				// Returns null when no inspection controller is set.
				data = dataflowInpsectionController.GetSubflowInspectInputData(stageID);
			}
			return data;
		}

		/// <summary>
		/// To detect if the node is an input.
		/// </summary>
		/// <param name="stageID">The node's id (GUID)</param>
		/// <returns>true: input node; false: not an input node.</returns>
		public bool IsSource(string stageID)
		{
			bool isSource = false;
			if (dataflowInpsectionController != null)
			{
				// Returns false when no inspection controller is set.
				isSource = dataflowInpsectionController.IsSource(stageID);
			}
			return isSource;
		}

		/// <summary>
		/// Called when the document window is activated.
		/// </summary>
		public void OnGainedFocus()
		{
			// Requires an inspection controller to have been assigned.
			dataflowInpsectionController.OnGainedFocus();
		}

		/// <summary>
		/// Called when the document window is deactivated.
		/// </summary>
		public void OnLosingFocus()
		{
			this.dataflowInpsectionController.OnLosingFocus();
		}

		public FlowValidationResults ValidateTypeMatched()
		{
			FlowValidationResults overallResults = new FlowValidationResults();
			// While disposing, validation does nothing and returns an empty result set, because
			// the flow and canvas are being torn down.
			if (this.isDisposing)
			{
				return overallResults;
			}
			// Validation starts at the root path "/".
			ValidateTypeMatched(this.dataflow, overallResults, FlowSeparator);
			return overallResults;
		}

		public void ValidateTypeMatched(Dataflow flow, FlowValidationResults results, string path)
		{
			IDataflowChannel[] channels = flow.Structure.Channels;
			ValidateTypeMatched(channels, results, path);

			foreach (IDataflowNode node in flow.Structure.Nodes)
			{
				if (node is Stage)
				{
					Stage stage = node as Stage;
					if (stage.ChildDataflow != null)
					{
						// The root path has no trailing separator added. A stage "A" under "/"
						// gives "/A", and a stage "B" inside it gives "/A/B".
						string newpath = path + stage.Name;
						if (!path.Equals("/"))
						{
							newpath = path + "/" + stage.Name;
						}
						ValidateTypeMatched(stage.ChildDataflow, results, newpath);
					}
				}
			}
		}
		private void ValidateTypeMatched(IEnumerable<IDataflowChannel> channels, FlowValidationResults results, string path)
		{
			foreach (Channel channel in channels)
			{
				List<string> mismatchedPorts = channel.HasTypeMismatched();
				if (mismatchedPorts.Count > 0)
				{
					var errors = new List<ValidationError>();

					foreach (var port in mismatchedPorts)
					{
						var error = new ValidationError() { Error = port, Level = "ERROR", TypeSpecified = true, ErrorType = validationErrorType.SINGLE_STAGE_PORT, Flow = path, Label = channel.ID };
						errors.Add(error);
					}

					ValidationResults result = new ValidationResults() { Success = false, Errors = mismatchedPorts.ToArray(), ValidationErrors = errors.ToArray() };
					// All results are filed under the root dataflow's ID, also for nested flows.
					// The nested location is carried in each error's Flow path.
					results.Add(dataflow.Metadata.ID, result);
				}
				// The link status is set for every channel, not only failing ones, so flags from
				// an earlier run are cleared when the channel is fine again.
				bool haveTypeMismatch = mismatchedPorts.Count > 0;
				bool haveRename = channel.FieldRenames.Count > 0;
				bool haveTypeChange = channel.FieldTypeChanges.Count > 0;

				((modelViewAssociation.GetAssociatedCanvasObject(channel) as CanvasLink)
				 )?.SetLinkStatus(haveRename, haveTypeChange, haveTypeMismatch);
			}
		}

		/// <summary>
		/// fire select node event
		/// </summary>
		/// <param name="label"></param>
		public void SelectNode(string label)
		{
			this.canvas.SelectNode(label);
		}

		/// <summary>
		/// fire select node event
		/// </summary>
		/// <param name="name"></param>
		public void SelectSingleNode(string name)
		{
			this.canvas.SelectSingleNode(name);
		}

		/// <summary>
		/// Select a channel.
		/// </summary>
		/// <param name="channelId"></param>
		public void SelectChannel(string channelId)
		{
			// Unknown channel IDs, or channels not drawn on the canvas, leave the selection
			// unchanged.
			IDataflowChannel channel = this.dataflow.Structure.FindChannelByID(channelId);
			if (channel == null)
				return;
			var link = ModelViewAssociation.GetAssociatedCanvasObject(channel);
			if (link == null)
				return;
			this.canvas.SelectLink(link.ID);
		}
		/// <summary>
		/// show channel's node level view selected pane.
		/// </summary>
		/// <param name="channelId"></param>
		public void ShowSelectChannelView(string channelId)
		{
			IDataflowChannel channel = this.dataflow.Structure.FindChannelByID(channelId);
			if (channel == null)
				return;
			(channel as Channel)?.ShowView();
		}

		/// <summary>
		/// find a node or report by the path label
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		public IViewable FindNodeByPath(string label)
		{
			// Nodes take precedence over reports when both match the label.
			IViewable active = Dataflow.Structure.FindNodeByPath(label) ?? (IViewable)Dataflow.FindReport(label);
			return active;
		}
		/// <summary>
		/// Clear field cahce.
		/// </summary>
		public void ClearFieldCache()
		{
			ClearFieldCache(this.dataflow.Structure);
		}

		private void ClearFieldCache(DataflowStructure structure)
		{
			foreach (IDataflowNode node in structure.Nodes)
			{
				if (node is Stage)
				{
					Stage stage = node as Stage;
					// Clears fields on each stage and then recurses into child flows before
					// clearing channel caches at this level.
					stage.ClearInputOutputFields();
					if (stage.ChildDataflow != null)
					{
						ClearFieldCache(stage.ChildDataflow.Structure);
					}
				}
			}
			foreach (IDataflowChannel channel in structure.Channels)
			{
				(channel as Channel).ClearFieldCache();
			}
		}
		#endregion Members
		#region IDisposable Members

		public void Dispose()
		{
			// Marks disposal so validation triggered by the deletions below returns early. The
			// flag is reset at the end.
			this.isDisposing = true;
			// Each teardown step has its own try block, so a failure in one step is logged and the
			// remaining steps still run.
			try
			{
				eventHelper.Dispose();
			}
			catch (Exception e)
			{
				log.Trace("Error disposing", e);
			}
			try
			{
				dataflowInpsectionController.OnDispose();
			}
			catch (Exception e)
			{
				log.Trace("Error disposing", e);
			}
			try
			{
				// The node list is copied first, so deleting does not enumerate the collection it
				// removes from.
				DeleteHelper.Delete(new ArrayList(dataflow.Structure.Nodes), this);
			}
			catch (Exception e)
			{
				log.Trace("Error disposing", e);
			}
			try
			{
				DeleteHelper.Delete(new ArrayList(dataflow.Reports.Nodes), this);
			}
			catch (Exception e)
			{
				log.Trace("Error disposing", e);
			}
			try
			{
				dataflow.Dispose();
			}
			catch (Exception e)
			{
				log.Trace("Error disposing", e);
			}
			try
			{
				canvas.Clear();
			}
			catch (Exception e)
			{
				log.Trace("Error disposing", e);
			}
			// References are released so the controller no longer reaches the flow, canvas or
			// helpers after closing.
			analysisToolController = null;
			dataflowInpsectionController = null;
			eventHelper = null;
			dataflow = null;
			canvas = null;
			dataflowOperators = null;
			modelViewAssociation = null;
			// Also drops the naming manager; label methods then fall back to node names, except
			// GeneratePortLabel, which uses it directly.
			namingManager = null;
			isDisposing = false;
		}
		#endregion
		#region Permissions

		private bool HasPermission(string id, string type, int permission)
		{
			return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
		}

		public bool HasWritePermission()
		{
			// Checks rights under the dataflow type against the flow ID returned by FlowName.
			return HasPermission(FlowName(), "Platform.Dataflow", 2);
		}

		public bool HasCreatePermission()
		{
			return HasPermission(FlowName(), "Platform.Dataflow", 4);
		}

		public bool HasDeletePermission()
		{
			return HasPermission(FlowName(), "Platform.Dataflow", 8);
		}

		public bool HasExposePermission()
		{
			// Exposure is checked under its own ACL type rather than the dataflow type.
			return HasPermission(FlowName(), "Platform.DataflowExpose", 2);
		}

		private string FlowName()
		{
			var flowId = this.FlowID;
			// Nested flows are checked against the parent flow's ID, so a subflow has the same
			// rights as the flow that contains it.
			if (Parentflow != null)
				flowId = Parentflow.Metadata.ID;
			return flowId;
		}
		#endregion

		public void FireDocumentNodeAddedEvent(IViewable node)
		{
			if (node == null)
			{
				return;
			}
			// Added nodes are reported with the subflow path, or with a null path at top level.
			string path = GetPath();
			EventMediator.FireEvent(
				new DocumentNodeAddedEvent()
				{
					ActiveNode = node,
					Path = path
				});
		}

		public void FireDocumentNodeDeletedEvent(IViewable node)
		{
			if (node == null)
			{
				return;
			}
			string path = GetPath();
			EventMediator.FireEvent(
				new DocumentNodeDeletedEvent()
				{
					ActiveNode = node,
					Path = path
				});
		}
		private string GetPath()
		{
			if (this.Parentflow == null)
			{
				// Top-level flows report no path; only nested flows send their own ID as the path.
				return null;
			}
			return Dataflow?.Metadata?.ID;
		}

		public void FireDocumentTreeUpdateEvent()
		{
			EventMediator.FireEvent(new UpdateDocumentTreeEvent(this));
		}
	}
}
