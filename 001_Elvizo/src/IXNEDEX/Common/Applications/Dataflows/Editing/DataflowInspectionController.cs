using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Inspection;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection.InspectionPoint;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.BuiltIns.Views;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.WebServiceProxies.Dataflow;
using log4net;
using Infragistics.Win.UltraWinDock;
using DataflowDefinition=Elvizo.ESD.SAL.DataTypes.DataflowDefinition;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	/// <summary>
	/// Coordinates inspection points for one dataflow: the InspectionManager holds the model side
	/// and the InspectionViewController the views. Most operations touch the manager first and then
	/// the view, each only if set, so either half may be left unassigned.
	/// </summary>
	public class DataflowInspectionController
	{
        #region Fields

        /// <summary>
        /// The logger module.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowInspectionController));

        private readonly IEventMediator eventMediator;

        // not readonly because the choice to use an object association object may change with more study.
        private InspectionManager inspectionManager;

        private InspectionViewController inspectionViewController;

        private Elvizo.ESD.Dataflows.Dataflow dataflow;

        // web service reference encapsulation class
        private readonly DataflowService.DataflowServiceHelper helper;
        #endregion

        #region Properties

        public Elvizo.ESD.Dataflows.Dataflow Dataflow
        {
            get { return dataflow; }
            set { dataflow = value; }
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no dataflow or no metadata, so
        /// callers such as OnDataflowChangedEvent can call Equals on it safely.
        /// </summary>
        public string FlowID
        {
            get
            {
                var id = string.Empty;
                if ((dataflow != null) && (dataflow.Metadata != null))
                {
                    id = dataflow.Metadata.ID;
                }
                return id;
            }
        }

        public IModelViewAssociation ModelViewAssociation { get; set; }

        /// <summary>
        /// The InspectionManager
        /// </summary>
        public InspectionManager InspectionManager
        {
            get { return inspectionManager; }
            set { inspectionManager = value; }
        }

        public InspectionViewController InspectionViewController
        {
            get { return inspectionViewController; }
            set { inspectionViewController = value; }
        }

        /// <summary>
        /// Write-only; a pane assigned before InspectionViewController is set is silently dropped,
        /// so set the view controller first.
        /// </summary>
        public DockablePaneBase InspectControlPane
        {
            set
            {
                if (inspectionViewController != null)
                {
                    inspectionViewController.InspectControlPane = value;
                }
            }
        }

        /// <summary>
        /// The array of inspection points.
        /// </summary>
        public CanvasInspectionPoint[] InspectionPoints
        {
            get
            {
                CanvasInspectionPoint[] inspectionPointArray = null;

                if (inspectionManager != null)
                {
                    inspectionPointArray = inspectionManager.InspectionPoints;
                }

                return inspectionPointArray;
            }
        }

        /// <summary>
        /// False when no view controller is assigned.
        /// </summary>
        public bool HasInspectionData
        {
            get
            {
                var hasInspectionData = false;

                if (inspectionViewController != null)
                {
                    hasInspectionData = inspectionViewController.HasInspectionData;
                }

                return hasInspectionData;
            }
        }

        #endregion

        public DataflowInspectionController(IEventMediator eventMediator)
		{
            this.eventMediator = eventMediator;

		    // ModelViewAssociation starts null and must be assigned before OnInspectionPointAdded
		    // or OnInspectionPointMove run, since both dereference it without a check.
		    ModelViewAssociation = null;

		    helper = new DataflowService.DataflowServiceHelper();

			// set up event subscriptions and filters
			InitializeEventSubscriptions();
		}

		#region Methods

        #region Operations
        
        /// <summary>
        /// Delete all inspection points in the dataflow.
        /// </summary>
        public void ClearInspectionPoints()
        {
            if (inspectionManager != null)
            {
                inspectionManager.ClearInspectionPoints();
            }
            if (inspectionViewController != null)
            {
                inspectionViewController.ClearInspectionPoints();
            }
        }
        
        /// <summary>
        /// Create the inspection point
        /// Then create the check box view for modifying the state of the inspection point
        /// </summary>
        /// <param name="dataflowChannel">The dataflow channel data object the inspection point is associated with.</param>
        public void OnInspectionPointAdded(IDataflowChannel dataflowChannel)
        {
            // Stays null when the manager refuses the link, which also stops the view from being
            // updated below.
            ICanvasObject createdInspectionPoint = null;
            
            // the inspection point model data shares the same ID as the link it is associated with
            var link = ModelViewAssociation.GetAssociatedCanvasObject(dataflowChannel) as ICanvasLink;

            // A channel with no associated canvas link, or no manager, is ignored without error.
            if (link != null && InspectionManager != null)
            {
                // Determine if it is valid to add a inspection point to this link.
                if (InspectionManager.CanAddInspectionPoint(link))
                {
                    // Add the inspection point to the data model
                    createdInspectionPoint = InspectionManager.AddInspectionPoint(link);
                }
                // If the inspection point was added, add the corresponding graphical view element(s)
                if (inspectionViewController != null && createdInspectionPoint != null)
                {
                    inspectionViewController.OnInspectionPointAdded(createdInspectionPoint, dataflowChannel);
                }

            }
        }

        /// <summary>
        /// React to the deletion of an inspection point.
        /// </summary>
        /// <param name="inspectionPoint">The canvas inspection point that is to be deleted.</param>
        public void OnInspectionPointDeleted(ICanvasObject inspectionPoint)
        {
            // Remove the model element
            if (inspectionManager != null)
            {
                InspectionManager.DeleteInspectionPoint(inspectionPoint);
            }
            // Remove the corresponding graphcial view elements element
            if (inspectionViewController != null)
            {
                inspectionViewController.OnInspectionPointDeleted(inspectionPoint);
            }
        }

        /// <summary>
        /// Deletes the inspection points that are associated with the given link.
        /// </summary>
        /// <param name="link">The link from which to remove InspectionPoints</param>
        public void OnInspectionPointDeleted(ICanvasLink link)
        {
            // Unlike the other handlers, a null link throws instead of being ignored.
            if (link == null)
            {
                throw new ArgumentNullException("link");
            }

            ICanvasObject[] deletedInspectionPoints = null;
            if ((InspectionManager != null) && InspectionManager.CanDeleteInspectionPoints(link))
            {
                // Only the points the manager reports as deleted are removed from the view,
                // keeping view and model in step.
                deletedInspectionPoints = InspectionManager.DeleteInspectionPoints(link);
            }
            
            if ((inspectionViewController != null) && (deletedInspectionPoints != null))
            {
                foreach (ICanvasObject inspectionPoint in deletedInspectionPoints)
                {
                    inspectionViewController.OnInspectionPointDeleted(inspectionPoint);
                }
            }
        }
        
        /// <summary>
        /// Called when the model object domain knowledge (such as a View representing a model)
        /// has changed. This callback is generic for any kind of operation that marks a model element dirty.
        /// </summary>
        /// <param name="canvasInspectionPoint">The inspection point to be renamed.</param>
        /// <param name="oldName">The inspection point's previous name.</param>
        /// <param name="newName">The inspection point's new name.</param>
        public void OnInspectionPointRenamed(ICanvasObject canvasInspectionPoint, string oldName, string newName)
        {
            if (inspectionManager != null)
            {
                inspectionManager.RenameInspectionPoint(canvasInspectionPoint, oldName, newName);    
            }

            if (inspectionViewController != null)
            {
                inspectionViewController.OnInspectionPointRenamed(oldName, newName);    
            }
        } 
        
        /// <summary>
        /// Requires inspectionManager to be set; unlike the other operations this method does not
        /// check it for null.
        /// </summary>
        public void OnInspectionPointMove(ObjectMoveEvent moveEvent)
        {
            
            //Get the link that the mouse was released on
            ICanvasLink link = inspectionManager.FindLink(moveEvent);
            
            //If it is a valid link then move, otherwise don't
            if (link != null)
            {
                ICanvasObject inspectionPoint = moveEvent.CanvasObject;

                // On a successful move, NewLocation is rewritten so the canvas does not apply the
                // raw drop point: report links snap the point back to where it was, other links
                // take the location the manager chose on the link.
                if (inspectionManager.MoveInspectionPoint(inspectionPoint, link, moveEvent.NewLocation))
                {
                    if (link is CanvasReportLink)
                    {
                        moveEvent.NewLocation = moveEvent.OldLocation;
                    }
                    else
                    {
                        //If the move was valid then change the new and old location to be the same will be the the same.
                        moveEvent.NewLocation = inspectionPoint.Location;
                        //Resize the link
                        IDataflowChannel channel = ModelViewAssociation.GetAssociatedModelObject(link) as IDataflowChannel;
                        
                        if (inspectionViewController != null)
                        {
                            inspectionViewController.OnInpsectionPointMoved(inspectionPoint, channel);    
                        }
                        
                    }
                    
                    log.DebugFormat("Moved inspection point '{0}' to link '{1}'", inspectionPoint, link.ID);
                }
                else
                {
                    // Cancelling makes the canvas return the point to its old location.
                    moveEvent.Cancel = true;
                }

            }
            else
            {
                log.Debug("Could not locate a valid move to link.");
                //If we did not get a valid move to link move the inspection point back to its original location;
                moveEvent.Cancel = true;    
            }
            
            
        }

       
        #endregion

        #region Queries

        /// <summary>
        /// Queries whether we can add an inspection point for the 
        /// given link.
        /// </summary>
        /// <param name="link">The link to add a inspection point on.</param>
        /// <returns>True if there are no inspection points on the link.</returns>
        public bool CanAddInspectionPoint(ICanvasLink link)
        {
            var canAddInspectionPoint = false;

            if (inspectionManager != null)
            {
                canAddInspectionPoint = inspectionManager.CanAddInspectionPoint(link);
            }

            return canAddInspectionPoint;
        }

         /// <summary>
        /// Queries whether we can delete a inspection point on
        /// the given link.
        /// </summary>
        /// <param name="link">The link to check.</param>
        /// <returns>True if we can delete at least one inspection point.</returns>
        public bool CanDeleteInspectionPoints(ICanvasLink link)
        {
            var canDeleteInspectionPoints = false;

            if (inspectionManager != null)
            {
                canDeleteInspectionPoints = inspectionManager.CanDeleteInspectionPoints(link);
            }

            return canDeleteInspectionPoints;
        }
        
        /// <summary>
        /// Gets all the inspection points on the given link.
        /// </summary>
        /// <param name="link">The link to look up inspection point on.</param>
        /// <returns>An array of inspection point on the given link.</returns>
        public InspectionPoint[] GetInspectionPoints(ICanvasLink link)
        {
            InspectionPoint[] inspectionPoints = null;

            if (inspectionManager != null)
            {
                inspectionPoints = inspectionManager.GetInspectionPoints(link);
            }

            return inspectionPoints;
        }

        /// <summary>
        /// Determines whether the given inspection point is owned here.
        /// </summary>
        /// <param name="inspectionPoint">The inspection point in question.</param>
        /// <returns>True if this controller has control of the inspection point.</returns>
        public bool Contains(InspectionPoint inspectionPoint)
        {
            // Throws NullReferenceException if no InspectionManager is assigned.
            return inspectionManager.Contains(inspectionPoint);
        }
        #endregion Query

        /// <summary>
        /// Called when the dataflow gains focus.
        /// </summary>
        public void OnGainedFocus()
        {
            if (dataflow != null)
            {
                // The view is only told about focus for metadata of type DataflowMetadata; other
                // metadata types skip it.
                var dataflowMetadata = dataflow.Metadata as DataflowMetadata;

                if (dataflowMetadata != null)
                {
                    // Display the Inspection control and populate the subscriptions, if 
                    // we haven't done so already.
                    InspectionViewController.OnGainedFocus(true);
                }
            }
        } 

        /// <summary>
        /// Called when the dataflow loses focus.
        /// </summary>
        public void OnLosingFocus()
        {
            if (dataflow != null)
            {
                InspectionViewController.OnLosingFocus();
            }
        } 

        /// <summary>
        /// Called when the dataflow is being disposed.
        /// </summary>
        public void OnDispose()
        {
            if (dataflow != null)
            {
                InspectionViewController.OnDispose();
            }
        }

        private void InitializeEventSubscriptions()
        {
            EventSubscription subscription;

            subscription = new EventSubscription(typeof(DataflowChangedEvent),
                                                            OnDataflowChangedEvent);
            eventMediator.Subscribe(subscription);

            subscription = new EventSubscription(typeof(LinkRelinkedEvent),
                                                 OnLinkRelinkedEvent);
            eventMediator.Subscribe(subscription);

            subscription = new EventSubscription(typeof(InspectionInputChangedEvent),
                                                            OnInspectionInputChangedEvent);
            eventMediator.Subscribe(subscription);
        }

        /// <summary>
        /// After a link is reconnected, its inspection points are repositioned so they stay drawn
        /// on the link's new path.
        /// </summary>
        private void OnLinkRelinkedEvent(IApplicationEvent applicationEvent)
        {
            LinkRelinkedEvent linkRelinkedEvent = applicationEvent as LinkRelinkedEvent;
            if (linkRelinkedEvent != null && this.inspectionManager != null)
            {
                foreach (CanvasInspectionPoint inspectionPoint in inspectionManager.GetCanvasInspectionPoints(linkRelinkedEvent.CanvasLink))
                {
                    inspectionPoint.UpdatePosition();
                }
            }
        }

        /// <summary>
        /// Handler for received dataflow changed events.
        /// </summary>
        /// <param name="applicationEvent">The event received.</param>
        private void OnDataflowChangedEvent(IApplicationEvent applicationEvent)
        {
            DataflowChangedEvent dataflowChangedEvent = applicationEvent as DataflowChangedEvent;
            if (dataflowChangedEvent != null && dataflow != null)
            {
                // Only changes to this controller's own flow with a staleness-relevant change type
                // mark results stale; layout-only edits keep them.
                if ((FlowID.Equals(dataflowChangedEvent.DataflowID)) && IsInspectionDataStale(dataflowChangedEvent.DirtyType))
                {
                    log.DebugFormat("Dataflow '{0}' was changed in a way that makes the inspection data stale.", dataflowChangedEvent.DataflowID);
                    // Set the watches back to their pristine boundary-value state.
                    MarkInspectionDataStale();
                }
            }

        }

        /// <summary>
        /// Handler for received Inspection Input changed events.
        /// </summary>
        /// <param name="applicationEvent">The event received.</param>
        private void OnInspectionInputChangedEvent(IApplicationEvent applicationEvent)
        {
            InspectionInputChangedEvent inspectionInputChangedEvent = applicationEvent as InspectionInputChangedEvent;
            // Input changes are matched by node membership, so an input change in another open
            // flow does not affect this one.
            if (inspectionInputChangedEvent != null && inspectionInputChangedEvent.DataflowNode != null && dataflow != null && dataflow.Structure != null)
            {
                if (dataflow.Structure.Contains(inspectionInputChangedEvent.DataflowNode))
                {
                    // Set the watches back to their pristine boundary-value state.
                    MarkInspectionDataStale();
                }
            }
        }

        /// <summary>
        /// ChangeTypes is a bit set; one event can carry several flags, and any listed flag makes
        /// the data stale.
        /// </summary>
        private bool IsInspectionDataStale(ChangeTypes dirtyType)
        {
            return IsChangeType(dirtyType, ChangeTypes.EquationChange) ||
                   IsChangeType(dirtyType, ChangeTypes.InputData) ||
                   IsChangeType(dirtyType, ChangeTypes.ConditionChange) ||
                   IsChangeType(dirtyType, ChangeTypes.DataPortPastingChange) ||
                   IsChangeType(dirtyType, ChangeTypes.BreakpointChange) ||
                   IsChangeType(dirtyType, ChangeTypes.AddingNode) ||
                   IsChangeType(dirtyType, ChangeTypes.DeletingNode);
        }

        private bool IsChangeType(ChangeTypes dirtyType, ChangeTypes testType)
        {

            // Any overlapping bit counts, so a composite testType would match on a partial
            // overlap.
            if ((dirtyType & testType) != 0)
            {
                log.DebugFormat("IsChangeType() is true. Reason: {0}", testType);
                return true;
            }
            return false;

        }

        private void MarkInspectionDataStale()
        {
            if (inspectionViewController != null)
            {
                inspectionViewController.MarkInspectionDataStale();
            }
        }

        public void RunInpsection(DataflowDefinition dataflowDefinition)
        {
            //inspectInputData and stageId can be null if the original flow is striped from UI's raw xml.
            //Inspection won't get source stage inspectInputData from UI's raw xml.
            InspectionInputData[] inspectInputData = GetDataflowInspectInputData();
            
            if (inspectionViewController != null)
            {
                // Convert the dataflow structure into a WS compatible representation.
                var dataflowService = ServiceFacade.Instance.ConvertToWS(dataflowDefinition, "Elvizo.ESD.WebServiceProxies.Dataflow") as
                                      WebServiceProxies.Dataflow.DataflowDefinition;

                inspectionViewController.RunInpsection(dataflowService, inspectInputData);
            }
        }

        public void RunSubflowInpsection(DataflowDefinition dataflowDefinition,InspectionInputData[] inspectInputData)
        {
            //inspectInputData and stageId can be null if the original flow is striped from UI's raw xml.
            //Inspection won't get source stage inspectInputData from UI's raw xml.
            UpdateInspectInputDataStageId(inspectInputData);

            SetDataflowInspectInputData(inspectInputData);

            if (inspectionViewController != null)
            {
                // Convert the dataflow structure into a WS compatible representation.
                var dataflowService = ServiceFacade.Instance.ConvertToWS(dataflowDefinition, "Elvizo.ESD.WebServiceProxies.Dataflow") as
                                      WebServiceProxies.Dataflow.DataflowDefinition;

                inspectionViewController.RunInpsection(dataflowService, inspectInputData);
            }
        }

        /// <summary>
        /// Builds one entry per input port of the first stage whose DescriptorName equals stageID,
        /// keyed by port name. Returns null if no stage matches or no port has data.
        /// </summary>
        public WebServiceProxies.Dataflow.InspectionInputData[] GetSubflowInspectInputData(string stageID)
        {
            InspectionInputData[] inspectInputData = null;
            if (dataflow != null && dataflow.Structure != null)
            {
                var inspectInputDataList = new List<InspectionInputData>();
                //numberOfVariable indentifies if there is at least one variable in this input.
                var numberOfVariable = false;
                foreach (IDataflowNode dataflowNode in dataflow.Structure.Nodes)
                {
                    if ((dataflowNode is Stage) && string.Compare((dataflowNode as Stage).DescriptorName, stageID, StringComparison.Ordinal) == 0)
                    {
                        foreach (IDataflowPort dataflowPort in dataflowNode.InputPorts)
                        {
                            var variables = dataflowPort.GetAllFields();
                            var inspectInputDataEntry = new InspectionInputData();
                            inspectInputDataEntry.stageId = dataflowPort.Name;
                            var channel = dataflowPort.Channel;
                            // Assumes every input port has a channel and a view controller is set;
                            // either being null throws.
                            var inspectInputEntryDataMap = inspectionViewController.GetInspectionData(channel.ID, variables);
                            inspectInputDataEntry.list = inspectInputEntryDataMap;
                            if (inspectInputEntryDataMap != null)
                            {
                                numberOfVariable = true;
                            }
                            inspectInputDataList.Add(inspectInputDataEntry);
                        }
                        break;
                    }
                }
                //we only need to inspect not NULL or empty variables
                if (inspectInputDataList.Count > 0 & numberOfVariable)
                {
                    inspectInputData = ConvertToInspectionInputDataArray(inspectInputDataList);
                }
            }
            return inspectInputData;
        }

        /// <summary>
        /// Returns the first stage with the given DescriptorName, or null.
        /// </summary>
        private Stage GetStage(string stageID)
        {
            Stage stage = null;
            if (dataflow != null && dataflow.Structure != null)
            {
                foreach (IDataflowNode dataflowNode in dataflow.Structure.Nodes)
                {
                    if (dataflowNode is Stage)
                    {
                        var tempStage = dataflowNode as Stage;
                        if (string.Compare(tempStage.DescriptorName, stageID, StringComparison.Ordinal) == 0)
                        {
                            stage = tempStage;
                            break;
                        }
                    }
                }
            }
            return stage;
        }

        public bool IsSource(string stageID)
        {
            var isSource = false;
            // GetStage returns null for an unknown stageID, so this throws NullReferenceException
            // instead of returning false.
            var inputPorts = GetStage(stageID).InputPorts;
            //because we eliminates all the source stage, if no inputPorts find, this stage must be sourch stage
            if (inputPorts == null || inputPorts.Length < 1)
            {
                isSource = true;
            }
            return isSource;
        }

        /// <summary>
        /// Gets all the variables' array that Dataflow input has
        /// </summary>
        /// <returns>The dataflow input variable arrays</returns>
        private InspectionInputData[] GetDataflowInspectInputData()
        {
            InspectionInputData[] inspectInputData = null;
            if (dataflow != null && dataflow.Structure != null)
            {
                var inspectInputDataList = new List<InspectionInputData>();
                //numberOfVariable indentifies if there is at least one variable in this input.
                var numberOfVariable = false;

                foreach (IDataflowNode dataflowNode in dataflow.Structure.Nodes)
                {
                    if (dataflowNode is Input)
                    {
                        var dataflowInput = ((dataflowNode as Input).View) as DataflowInterfaceView;

                        if (dataflowInput != null)
                        {
                            var inspectInputDataEntry = new InspectionInputData();
                            // Keyed by node ID, the same key SetDataflowInspectInputData matches
                            // on.
                            inspectInputDataEntry.stageId = dataflowNode.ID;
                            //Get all the variables on this input
                            var inspectInputEntryDataMap = dataflowInput.GetInputData();
                            inspectInputDataEntry.list = inspectInputEntryDataMap;

                            //set numberOfVariable = true if there is one Variable is NOT null
                            if (inspectInputEntryDataMap != null)
                            {
                                numberOfVariable = true;
                            }

                            inspectInputDataList.Add(inspectInputDataEntry);
                        }
                    }
                }
                //we only need to inspect not NULL or empty variables
                if (inspectInputDataList.Count > 0 & numberOfVariable)
                {
                    inspectInputData = ConvertToInspectionInputDataArray(inspectInputDataList);
                }
            }
            return inspectInputData;
        }

        /// <summary>
        /// Sets all the variables' array that Dataflow input has
        /// </summary>
        /// <param name="inspectInputData"></param>
        private void SetDataflowInspectInputData(InspectionInputData[] inspectInputData)
        {
            if (dataflow != null && dataflow.Structure != null && inspectInputData != null)
            {
                foreach (IDataflowNode dataflowNode in dataflow.Structure.Nodes)
                {
                    if (dataflowNode is Input)
                    {
                        var dataflowInput = ((dataflowNode as Input).View) as DataflowInterfaceView;
                        if (dataflowInput != null)
                        {
                            foreach (var inspectInputDataEntry in inspectInputData)
                            {
                                // Ordinal, case-sensitive match; the first matching entry wins and
                                // later duplicates are ignored.
                                if (String.Compare(inspectInputDataEntry.stageId, dataflowNode.ID, StringComparison.Ordinal) == 0)
                                {
                                    dataflowInput.SetInputData(inspectInputDataEntry.list);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Equivalent to List.ToArray; order is kept.
        /// </summary>
        private InspectionInputData[] ConvertToInspectionInputDataArray(List<InspectionInputData> inspectInputDataList)
        {
            var inspectInputData = new InspectionInputData[inspectInputDataList.Count];
            var tempI = 0;
            foreach (var inputData in inspectInputDataList)
            {
                inspectInputData[tempI++] = inputData;
            }
            return inspectInputData;
        }

        //use stage Id (ID) to replace stage Name(Name)
        private void UpdateInspectInputDataStageId(InspectionInputData[] inspectInputData)
        {
            if (dataflow != null && dataflow.Structure != null && inspectInputData != null)
            {
                foreach (IDataflowNode dataflowNode in dataflow.Structure.Nodes)
                {
                    if (dataflowNode is Input)
                    {
                        var dataflowInput = (dataflowNode as Input);

                        if (dataflowInput.View is DataflowInterfaceView)
                        {
                            foreach (var inspectInputDataEntry in inspectInputData)
                            {
                                // Only the first entry with a given name is rekeyed; an entry
                                // whose name matches no input keeps its original stageId and will
                                // not be applied.
                                if (string.Compare(inspectInputDataEntry.stageId, dataflowInput.Name, StringComparison.Ordinal) == 0)
                                {
                                    inspectInputDataEntry.stageId = dataflowInput.ID;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

		#endregion
	}
}
