/*
 * Links one process flow model to the canvas that shows it and acts on application events through
 * a chain of operators. A single handler receives every subscribed event type, drops diagram
 * events that belong to another canvas, and offers the rest to the operators in array order. The
 * controller seeds an optional naming manager with the flow's activity labels, mirrors the access
 * mode onto the canvas read-only flag and asks the access control service for permissions. Dispose
 * releases the subscriptions, deletes all flow objects through the delete helper, then frees the
 * model and clears the canvas.
 */
using System;
using System.Collections;

using Infragistics.Win.UltraWinDock;

using log4net;

using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Inspection;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Dataflows.ProcessFlow.Events;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.ProcessFlows;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing
{
	public class ProcessFlowController : IFlowController, IDisposable
	{
		private ProcessFlow processFlow;

		private CanvasControl canvas;

		private EventHelper eventHelper;

		private IProcessFlowOperator[] processFlowOperators;

		private ModelViewAssociation modelViewAssociation;

		private ProcessFlowObjectDeleteHelper processFlowObjectDeleteHelper;

		private NamingManager namingManager;

		private InspectionViewController inspectionViewController;

		public ProcessFlow ProcessFlow
		{
			get { return processFlow; }
		}

		/// <summary>
		/// Read from the flow's metadata on each call; the permission checks below pass it as the
		/// item ID, and it cannot be read after Dispose has cleared the flow.
		/// </summary>
		public string FlowID
		{
			get { return processFlow.Metadata.ID; }
		}

		public Elvizo.ESD.Common.Applications.Editing.FlowTypes.Flow FlowType
		{
			// Always reports the process flow kind, whatever flow instance this controller holds.
			get { return Elvizo.ESD.Common.Applications.Editing.FlowTypes.Flow.ProcessFlow; }
		}

		public Flows.IFlow Flow
		{
			get { return processFlow; }
		}

		public bool IsCheckOut
		{
			get;set;
		}

		public CanvasControl Canvas
		{
			get { return canvas; }
		}

		public IEventMediator EventMediator
		{
			// The mediator lives in the event helper that the constructor builds, so it can only
			// be assigned after construction; the getter casts it back to IEventMediator.
			get { return (IEventMediator)eventHelper.EventMediator; }
			set { eventHelper.EventMediator = value; }
		}

		public ProcessFlowObjectDeleteHelper DeleteHelper
		{
			get { return processFlowObjectDeleteHelper; }
			set{ processFlowObjectDeleteHelper = value; }
		}

		public IProcessFlowOperator[] ProcessFlowOperators
		{
			// ExecuteOperators consults these in array order; while this is null, every event only
			// produces a warning.
			get { return processFlowOperators; }
			set { processFlowOperators = value; }
		}

		public IModelViewAssociation ModelViewAssociation
		{
			get { return modelViewAssociation; }
		}

		/// <summary>
		/// Starts as full access, but this initializer does not touch the canvas; only assigning
		/// through AccessMode updates the canvas read-only flag.
		/// </summary>
		IFlowAccessMode accessMode = new FullAccess();
		public IFlowAccessMode AccessMode
		{
			get{ return accessMode; }
			set{ SetAccessMode( value ); }
		}

		public NamingManager NamingManager
		{
			get { return namingManager; }
			set
			{
				// Assigning a manager at once seeds it with the labels of the activities already
				// in the flow; assigning null skips the seeding.
				namingManager = value;
				InitializeExistingNames();
			}
		}

		public InspectionViewController InspectionViewController
		{
			get { return inspectionViewController; }
			set { inspectionViewController = value; }
		}

		public DockablePaneBase InspectControlPane
		{
			set
			{
				// Write-only: the pane is forwarded to the inspection controller, so
				// InspectionViewController must be set first or the value is dropped.
				if( inspectionViewController != null )
				{
					inspectionViewController.InspectControlPane = value;
				}
			}
		}

		public DockablePaneBase ValidateControlPane
		{
			get;set;
		}

		public FlowValidationResults ValidateResults
		{
			get;set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessFlowController"/> class.
		/// </summary>
		public ProcessFlowController( ProcessFlow newProcessFlow, CanvasControl canvasControl, ModelViewAssociation association )
		{
			// All three arguments are required; the subscriptions are built only after the fields
			// are assigned, since the event handler reads the canvas ID.
			if( newProcessFlow == null )
			{
				throw new ArgumentNullException( "newProcessFlow" );
			}

			if( canvasControl == null )
			{
				throw new ArgumentNullException( "canvasControl" );
			}

			if( association == null )
			{
				throw new ArgumentNullException( "association" );
			}
			
			processFlow = newProcessFlow;
			canvas = canvasControl;
			modelViewAssociation = association;

			InitializeEventSubscriptions();
			log.Debug( "Constructed" );
		}

		void SetAccessMode( IFlowAccessMode newAccessMode )
		{
			accessMode = newAccessMode;

			// The canvas stays editable only when the new mode allows UpdateFlow; a mode without
			// that permission sets IsReadOnly to true.
			canvas.IsReadOnly = !accessMode.Allows( FlowPermissions.UpdateFlow );
		}

		private void InitializeEventSubscriptions()
		{
			// Every subscribed event type is routed to the same generic handler, which leaves the
			// choice of action to the operators.
			IEventSubscription[] subscriptions = new IEventSubscription[]
				{
					new EventSubscription( typeof( ObjectResizedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectDeletingEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectDeletedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectSelectedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectDoubleClickedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( LinkCreatedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( LinkRelinkedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( LinkRemovedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectRenamedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectDroppedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ObjectContextClickedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( CanvasContextClickedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ActivitySpecDroppedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( RemoveActivityNodeEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( RemoveTransitionEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( PortCreatedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ActivityXorBranchTypeEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( ActivityAndBranchTypeEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) ),
					new EventSubscription( typeof( Elvizo.ESD.ProcessFlows.Events.ActivityPainterChangedEvent ),
						new EventFiredHandler( OnApplicationEventGeneric ) )
				};

			// The helper owns these subscriptions and later receives the mediator through the
			// EventMediator property.
			eventHelper = new EventHelper( subscriptions );
		}

		private void OnApplicationEventGeneric( IApplicationEvent applicationEvent )
		{
			log.Debug( string.Format( "{0} received", applicationEvent.EventName ) );

			bool canExecuteOperators = true;

			// Only diagram events carry a canvas ID; they reach the operators only when it matches
			// this controller's canvas, so events from another open canvas are ignored here. Other
			// events pass through unfiltered.
			if( applicationEvent is AbstractDiagramEvent )
			{
				canExecuteOperators = ( applicationEvent as AbstractDiagramEvent ).CanvasID == canvas.ID;
			}

			if( canExecuteOperators == true )
			{
				ExecuteOperators( applicationEvent );
			}
		}

		private void ExecuteOperators( IApplicationEvent applicationEvent )
		{
			log.Debug( string.Format( "ExecuteOperators with event {0}", applicationEvent ) );

			// With no operators configured, the event is only reported in a warning.
			if( processFlowOperators != null )
			{
				// Set before Operate runs, so an event counts as handled even when its operator
				// throws.
				bool handled = false;

				foreach( IProcessFlowOperator processFlowOperator in processFlowOperators )
				{
					try
					{
						// Each accepting operator runs in turn, and Operate returning false stops
						// the chain. With operators A, B, C where A declines and B accepts and
						// returns false, C is never asked.
						if( processFlowOperator.CanOperate( this, applicationEvent ) == true )
						{
							log.Debug( string.Format( "Trying operator {0}", processFlowOperator.GetType().FullName ) );

							handled = true;

							if( processFlowOperator.Operate( this, applicationEvent ) == false )
							{
								break;
							}
						}
					}
					catch( Exception e )
					{
						// An exception from CanOperate or Operate is logged and the loop goes on
						// with the next operator, so one operator cannot block the rest.
						log.Error( string.Format( "Operator {0} threw an exception: {1}",
							                      processFlowOperator.GetType().FullName, e ) );
					}
				}

				// Warns when no operator accepted the event; the IsWarnEnabled check avoids
				// building the message when warnings are off.
				if( ( handled == false ) && ( log.IsWarnEnabled == true ) )
				{
					log.Warn( string.Format( "{0} was not handled by any operators!", applicationEvent ) );
				}
			}
			else if( log.IsWarnEnabled == true )
			{
				log.Warn( "This controller has no process flow operators specified!" );
			}
		}

		public string GenerateActivityLabel( Activity node )
		{
			if( node == null )
			{
				throw new ArgumentNullException( "node" );
			}

			// Without a naming manager the stored label is returned unchanged; otherwise the
			// manager derives a name from it using the PlainFormat format.
			string label = node.Metadata.Label;

			if( namingManager != null )
			{
				label = namingManager.GetName( "PlainFormat", node.Metadata.Label );
			}

			return label;
		}

		public void RemoveActivityLabel( Activity node )
		{
			if( node == null )
			{
				throw new ArgumentNullException( "node" );
			}

			if( namingManager != null )
			{
				// Removes by the activity's Name, whereas seeding registers Metadata.Label;
				// without a manager nothing happens.
				namingManager.RemoveExistingName( node.Name );
			}
		}

		public void RenameActivitylabel( string baseName, string oldName, string newName )
		{
			// Empty names are rejected with ArgumentNullException as well as null ones.
			if( ( oldName == null ) || ( oldName == string.Empty ) )
			{
				throw new ArgumentNullException( "oldName" );
			}

			if( ( newName == null ) || ( newName == string.Empty ) )
			{
				throw new ArgumentNullException( "newName" );
			}

			if( namingManager != null )
			{
				// The old name is released before the new one is registered; without a manager the
				// rename is not tracked.
				namingManager.RemoveExistingName( oldName );
				namingManager.AddExistingName( newName );
			}
		}

		private void InitializeExistingNames()
		{
			if( namingManager != null )
			{
				// Only Activity objects contribute labels; any other structure object is skipped.
				foreach( IProcessFlowObject obj in processFlow.Structure )
				{
					Activity activity = obj as Activity;

					if( activity != null )
					{
						namingManager.AddExistingName( activity.Metadata.Label );
					}
				}
			}
		}

		public void OnGainedFocus()
		{
			// Requires InspectionViewController to be set; it is told of the focus with the
			// argument false.
			InspectionViewController.OnGainedFocus( false );
		}

		public void Dispose()
		{
			// Subscriptions are released first, then every flow object is deleted through
			// DeleteHelper, which must therefore be assigned before Dispose.
			eventHelper.Dispose();

			// A copy of the object list is passed, so the helper does not walk the live collection
			// while it may remove items from it.
			DeleteHelper.Delete( new ArrayList( processFlow.Structure.Objects ), this );

			processFlow.Dispose();
			canvas.Clear();
			// References are dropped here; the controller is not usable after this point.
			eventHelper = null;
			processFlow = null;
			canvas = null;
			processFlowOperators = null;
			modelViewAssociation = null;
			namingManager = null;
			inspectionViewController = null;
		}

		/// <summary>
		/// Retrieve value if user has permission on item.
		/// </summary>
		/// <param name="id">The string representing the unique identifier of this item.</param>
		/// <param name="type">The string representing the item type.</param>
		/// <param name="permission">Constant representing the type of permission being requested.</param>
		/// <returns><b>true</b> if the user has permission; otherwise, <b>false</b>.</returns>
		private bool HasPermission( string id, string type, int permission )
		{
			// Delegates to the access control service of the shared service facade instance.
			return SAL.ServiceFacade.Instance.AclService.HasPermission( id, type, permission );
		}

		/// <summary>
		/// Check to see if Write permission is turned on for the user
		/// </summary>
		public bool HasWritePermission()
		{
			return HasPermission( FlowID, "Platform.ProcessFlow", 2 );
		}

		/// <summary>
		/// Check to see if Create permission is turned on for the user
		/// </summary>
		public bool HasCreatePermission()
		{
			return HasPermission( FlowID, "Platform.ProcessFlow", 4 );
		}

		/// <summary>
		/// Check to see if Delete permission is turned on for the user
		/// </summary>
		public bool HasDeletePermission()
		{
			return HasPermission( FlowID, "Platform.ProcessFlow", 8 );
		}

		/// <summary>
		/// Check to see if Expose Permission is turned on for the user
		/// </summary>
		public bool HasExposePermission()
		{
			// Checks a different item type from the other permission methods.
			return HasPermission( FlowID, "Platform.ProcessFlowExpose", 2 );
		}

		/// <summary>
		/// Select the node in the process flow view by the label
		/// </summary>
		/// <param name="label">The label of the node</param>
		public void SelectNode( string label )
		{
			// Selection goes through the canvas by label, not through the model.
			canvas.SelectNode( label );
		}

		/// <summary>
		/// Find the node in the process flow view by the label
		/// </summary>
		/// <param name="label">The label</param>
		/// <returns>The IProcessFlowObject</returns>
		public IProcessFlowObject FindNodeByName( string label )
		{
			// Searches the model structure, unlike SelectNode, which works on the canvas.
			return ProcessFlow.Structure.FindByName( label );
		}

		/// <summary>
		/// One log4net logger, named after this class and shared by all instances.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger( typeof( ProcessFlowController ) );
	}
}
