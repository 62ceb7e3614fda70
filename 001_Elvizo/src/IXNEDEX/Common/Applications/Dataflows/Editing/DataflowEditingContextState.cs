/*
 * Tracks whether the dataflow open in one editor has unsaved changes, and what kind of change was
 * made. The constructor subscribes one handler to fourteen canvas and dataflow event types. That
 * handler runs an ordered list of predicates; each casts the event to its own type, checks that it
 * concerns this editor's canvas or dataflow, and marks the state. Marking goes through SetState,
 * which folds the change kind into DirtyType. It then calls the Dirty setter, which applies the
 * flag only when editing is permitted, mirrors it to the UI container and publishes a
 * DataflowChangedEvent. Dispose drops the event helper, after which changes are still recorded but
 * no longer published.
 */
using System;
using log4net;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.BuiltIns;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Reports;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    /// <summary>
    /// DataflowEditingContextState
    /// </summary>
	public class DataflowEditingContextState : IFlowEditingContextState, IDisposable
	{
        /// <summary>
        /// Predicate for one event type. It returns true only when the event was of that type,
        /// concerned this editor and was applied to the state; false lets the next predicate try.
        /// </summary>
        private delegate bool IsApplicationEventDelegate(IApplicationEvent applicationEvent);

        #region Data Members
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowEditingContextState));
        /// <summary>
        /// Bitwise union of every change kind passed to SetState since the last reset with
        /// NoChange. For example, a ChannelChange followed by a LinkChange leaves both flags set.
        /// </summary>
        private ChangeTypes dirtyType = ChangeTypes.NoChange;
        /// <summary>
        /// The single change kind carried by the next DataflowChangedEvent. It is reset to NoChange
        /// each time that event fires, so diagram-only changes that bypass SetState report
        /// NoChange.
        /// </summary>
        private ChangeTypes mostRecentChangeType = ChangeTypes.NoChange;
        private bool dirty;
        private DataflowController dataflowController;
        private IFlowUIContainer uiContainer;
        /// <summary>
        /// Created in the constructor and set to null by Dispose, so the EventMediator property
        /// only works between those two points.
        /// </summary>
        private EventHelper eventHelper;
        /// <summary>
        /// Ordered predicates tried by OnApplicationEventGeneric, built together with the
        /// subscriptions.
        /// </summary>
        private IsApplicationEventDelegate[] applicationEventDelegates;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the dataflow
        /// </summary>
        public DataflowController DataflowController
        {
            get { return dataflowController; }
            set { dataflowController = value; }
        }
        /// <summary>
        /// Gets or sets the event mediator. Provided for Spring IoC.
        /// </summary>
        public IEventMediator EventMediator
        {
            set
            {
                // Forwards to the helper, which holds the mediator that FireChangedEvent publishes
                // through.
                eventHelper.EventMediator = value;
            }
            get
            {
                return eventHelper.EventMediator;
            }
        }
        /// <summary>
        /// Gets or sets the DirtyType property.
        /// </summary>
        public ChangeTypes DirtyType
        {
            set
            {
                dirtyType = value;
            }
            get
            {
                return dirtyType;
            }
        }
        /// <summary>
        /// Gets or sets the Dirty property.
        /// </summary>
        public bool Dirty
        {
            set
            {
                // If the access mode allows editing or the value is false, then the change can be applied
                if (!value || (value && dataflowController.AccessMode.Allows(Flows.FlowAccess.FlowPermissions.Compose)))
                {
                    // Reached when clearing, or when setting while the controller's access mode
                    // grants Compose. A request to set dirty without that permission is ignored
                    // entirely: the flag, the UI and events stay unchanged, even though SetState
                    // has already updated the change kinds.
                    dirty = value;
                    // Keeps the UI container's dirty indicator in step with this state.
                    uiContainer.Dirty = dirty;

                    if (dirty)
                    {
                        // Only true publishes; clearing does not. Every true assignment publishes
                        // again, even if the state was already dirty.
                        FireChangedEvent();
                    }                    
                }
            }
            get
            {
                return dirty;
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Construct a new DataflowEditingContextState
        /// </summary>
        /// <param name="dataflowController">The dataflowController being edited</param>
		public DataflowEditingContextState(DataflowController dataflowController, IFlowUIContainer uiContainer)
		{
            // Both references must be non-null: the Dirty setter, the canvas ID checks and the
            // containment checks dereference them without null tests.
            this.dataflowController = dataflowController;
            this.uiContainer = uiContainer;
            InitializeEventSubscriptions();
		}
        #endregion
        #region Event Firing
        private void InitializeEventSubscriptions()
        {
            // Every event type goes to the same generic handler; that handler, not the
            // subscription, decides which predicate applies.
            IEventSubscription[] subscriptions = new IEventSubscription[]
			{ 
                new EventSubscription(typeof(ObjectDeletedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(ObjectResizedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(ObjectRenamedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(ObjectDroppedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(ObjectMovedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(LinkCreatedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(LinkRelinkedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(DataflowNodeAddedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(DataflowNodeRemovedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(DataflowChannelAddedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(DataflowChannelRemovedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(NodeLabelChangedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(ReportNodeAddedEvent), new EventFiredHandler(OnApplicationEventGeneric)),
                new EventSubscription(typeof(ReportNodeRemovedEvent), new EventFiredHandler(OnApplicationEventGeneric))
            };

            eventHelper = new EventHelper(subscriptions);

            // The first predicate that returns true ends the search, so at most one predicate
            // marks the state for any event.
            applicationEventDelegates = new IsApplicationEventDelegate[] 
            {
                new IsApplicationEventDelegate(DataflowNodeAdded),
                new IsApplicationEventDelegate(DataflowNodeRemoved), 
                new IsApplicationEventDelegate(LinkCreated), 
                new IsApplicationEventDelegate(LinkRelinked),
                new IsApplicationEventDelegate(DataflowChannelAdded), 
                new IsApplicationEventDelegate(DataflowChannelRemoved), 
                new IsApplicationEventDelegate(NodeLabelChanged), 
                new IsApplicationEventDelegate(IsReportNodeAdded), 
                new IsApplicationEventDelegate(IsReportNodeRemoved), 
                new IsApplicationEventDelegate(ObjectDropped),
                new IsApplicationEventDelegate(ObjectMoved),
                new IsApplicationEventDelegate(ObjectRenamed),
                new IsApplicationEventDelegate(ObjectResized),
                new IsApplicationEventDelegate(ObjectDeleted)
            };            
        }

        private void FireChangedEvent()
        {
            // After Dispose the helper is null, so the change is recorded but not published.
            if (eventHelper != null)
            {
                // The event carries the dataflow's ID and the kind recorded by SetState. The kind
                // is then cleared, so a later Dirty = true without SetState reports NoChange.
                eventHelper.FireEvent(new DataflowChangedEvent(dataflowController.Dataflow.Metadata.ID, mostRecentChangeType));
                mostRecentChangeType = ChangeTypes.NoChange;
            }
        }

        #endregion
        #region Event Handling

        private void OnApplicationEventGeneric(IApplicationEvent applicationEvent)
        {
            // Linear scan over the predicates. If none returns true, the event was about another
            // editor or was declined, and nothing is logged.
            int index = 0;
            while (index < applicationEventDelegates.Length)
            {
                if (applicationEventDelegates[index].Invoke(applicationEvent))
                {
                    log.Debug(applicationEvent.EventName + " Changed the Dirty property");
                    break;
                }
                index++;
            }
        }

        private bool ObjectChanged(string canvasID)
        {
            bool wasDirty = false;
            // Events from other canvases carry a different ID and are declined. This overload sets
            // Dirty directly, so DirtyType and the reported kind are not touched.
            if (canvasID == uiContainer.CanvasControl.ID)
            {
                Dirty = true;
                wasDirty = true;
            }
            return wasDirty;
        }

        private bool ObjectChanged(string canvasID, ChangeTypes changeType)
        {
            bool wasDirty = false;
            // Same canvas filter as the overload above, but the change kind is recorded through
            // SetState.
            if (canvasID == uiContainer.CanvasControl.ID)
            {
                SetState(changeType);
                wasDirty = true;
            }
            return wasDirty;
        }

        /// <summary>
        /// Sets the state if it's dirty or not.
        /// </summary>
        /// <param name="changeType"></param>
        public void SetState(ChangeTypes changeType)
        {
            // NoChange means reset: it clears both kinds and the dirty flag. Any other kind is
            // accumulated and marks the state dirty.
            if (changeType != ChangeTypes.NoChange)
            {
                mostRecentChangeType = changeType;
                DirtyType |= changeType;
                // Dirty = true makes sure that, if DataflowEditingContext is put through the AccessControl,
                // the editing context will remain dirty and hold off closing until the editing resources are returned.
                Dirty = true;          
            }
            else
            {
                // Clearing always takes effect, because the Dirty setter never blocks false.
                mostRecentChangeType = ChangeTypes.NoChange;
                DirtyType = ChangeTypes.NoChange;
                Dirty = false;
            }
        }

        #region Flow Elements Changes

        private bool DataflowNodeAdded(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            DataflowNodeAddedEvent dataflowNodeAddedEvent = applicationEvent as DataflowNodeAddedEvent;
            if (dataflowNodeAddedEvent != null)
            {
                wasDirty = DataflowNodeAddedOrRemoved(dataflowNodeAddedEvent.DataflowNode);

            }
            return wasDirty;
        }

        private bool DataflowNodeRemoved(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            DataflowNodeRemovedEvent dataflowNodeRemovedEvent = applicationEvent as DataflowNodeRemovedEvent;
            if (dataflowNodeRemovedEvent != null)
            {
                wasDirty = DataflowNodeAddedOrRemoved(dataflowNodeRemovedEvent.DataflowNode);

            }
            return wasDirty;
        }

        private bool DataflowNodeAddedOrRemoved(IDataflowNode dataflowNode)
        {
            bool wasDirty = false;
            // Null nodes and nodes not contained in this editor's dataflow are declined, which
            // filters out events about other dataflows.
            if ((dataflowNode != null) && dataflowController.Dataflow.Contains(dataflowNode))
            {
                SetState(GetDataflowNodeChangeType(dataflowNode));
                wasDirty = true;
            }
            return wasDirty;
        }

        private ChangeTypes GetDataflowNodeChangeType(IDataflowNode dataflowNode)
        {
            // Defaults to ElementChange, including for a null node; Input and Output nodes count
            // as MetadataChange instead.
            ChangeTypes changeType = ChangeTypes.ElementChange;
            if (dataflowNode != null)
            {
                if ((dataflowNode is Output) || (dataflowNode is Input))
                {
                    changeType = ChangeTypes.MetadataChange;
                }
            }
            return changeType;
        }

        private bool DataflowChannelAdded(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            DataflowChannelAddedEvent dataflowChannelAddedEvent = applicationEvent as DataflowChannelAddedEvent;
            if (dataflowChannelAddedEvent != null)
            {
                wasDirty = DataflowChannelAddedRemoved(dataflowChannelAddedEvent.DataflowChannel);
                // The sort runs after the state has been marked, so the DataflowChangedEvent is
                // published before the channels are reordered. It also runs when the channel was
                // not in this dataflow.
                dataflowController.Dataflow.Structure.SortChannels();
            }
            return wasDirty;
        }

        private bool DataflowChannelRemoved(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            DataflowChannelRemovedEvent dataflowChannelRemovedEvent = applicationEvent as DataflowChannelRemovedEvent;
            if (dataflowChannelRemovedEvent != null)
            {
                wasDirty = DataflowChannelAddedRemoved(dataflowChannelRemovedEvent.DataflowChannel);
            }
            return wasDirty;
        }

        private bool DataflowChannelAddedRemoved(IDataflowChannel dataflowChannel)
        {
            bool wasDirty = false;
            // Every added or removed channel in this dataflow counts as ChannelChange, whatever
            // its kind.
            if ((dataflowChannel != null) && dataflowController.Dataflow.Contains(dataflowChannel))
            {
                SetState(ChangeTypes.ChannelChange);
                wasDirty = true;
            }
            return wasDirty;
        }
        #endregion
        #region Canvas Changes

        private bool ObjectDeleted(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            ObjectDeletedEvent objectDeletedEvent = applicationEvent as ObjectDeletedEvent;
            if (objectDeletedEvent != null)
            {
                // The first matching test decides the kind: a Report gives ReportsChange, a node
                // gives its node kind, a channel gives ChannelChange, and any other object gives
                // ElementChange. Deleting an inspection point marks nothing.
                if (IsReport(objectDeletedEvent.Model))
                {
                    wasDirty = ObjectChanged(objectDeletedEvent.CanvasID, ChangeTypes.ReportsChange);
                }
                else if (IsDataflowNode(objectDeletedEvent.Model))
                {
                    wasDirty = ObjectChanged(objectDeletedEvent.CanvasID, GetDataflowNodeChangeType(objectDeletedEvent.Model as IDataflowNode));
                }
                else if (IsDataflowChannel(objectDeletedEvent.Model))
                {
                    wasDirty = ObjectChanged(objectDeletedEvent.CanvasID, ChangeTypes.ChannelChange);
                }
                else if (!(IsInspectionPoint(objectDeletedEvent.CanvasObject)))
                {
                    wasDirty = ObjectChanged(objectDeletedEvent.CanvasID, ChangeTypes.ElementChange);
                }
            }

            return wasDirty;
        }

        private bool IsInspectionPoint(ICanvasObject canvasObject)
        {
            return canvasObject is ICanvasInspectionPoint;
        }

        private bool IsReport(object modelObject)
        {
            return modelObject is Report;
        }

        private bool IsDataflowNode(object modelObject)
        {
            return modelObject is IDataflowNode;
        }

        private bool IsDataflowChannel(object modelObject)
        {
            return modelObject is IDataflowChannel;
        }

        private bool LinkCreated(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            LinkCreatedEvent linkCreatedEvent = applicationEvent as LinkCreatedEvent;
            if (linkCreatedEvent != null)
            {
                // Links are filtered only by canvas ID, not by dataflow containment.
                wasDirty = ObjectChanged(linkCreatedEvent.CanvasID, ChangeTypes.LinkChange);
            }
            return wasDirty;
        }

        private bool LinkRelinked(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            LinkRelinkedEvent linkRelinkedEvent = applicationEvent as LinkRelinkedEvent;
            if (linkRelinkedEvent != null)
            {
                wasDirty = ObjectChanged(linkRelinkedEvent.CanvasID, ChangeTypes.LinkChange);
            }
            return wasDirty;
        }

        private bool NodeLabelChanged(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            NodeLabelChangedEvent nodeLabelChangedEvent = applicationEvent as NodeLabelChangedEvent;
            if (nodeLabelChangedEvent != null)
            {
                // Looking the node up by ID in this dataflow's structure doubles as the ownership
                // check: if the node is not found here, the event is declined.
                IDataflowNode node = dataflowController.Dataflow.Structure.FindNodeByID(nodeLabelChangedEvent.NodeID);
                if (node != null)
                {
                    SetState(GetNodeLabelChangeType(node));
                    wasDirty = true;
                }
            }
            return wasDirty;
        }

        private ChangeTypes GetNodeLabelChangeType(IDataflowNode node)
        {
            // Label changes on ordinary nodes are NodeChange. On Input or Output nodes they are
            // DataflowMetadataChange, which differs from the MetadataChange used when those nodes
            // are added or removed.
            ChangeTypes changeType = ChangeTypes.NodeChange;
            if (node != null)
            {
                if ((node is Input) || (node is Output))
                {
                    changeType = ChangeTypes.DataflowMetadataChange;
                }
            }
            return changeType;
        }

        private bool IsReportNodeAdded(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            ReportNodeAddedEvent reportNodeAddedEvent = applicationEvent as ReportNodeAddedEvent;
            if (reportNodeAddedEvent != null)
            {
                wasDirty = IsReportAddedRemoved(reportNodeAddedEvent.ReportNode);
            }
            return wasDirty;
        }

        private bool IsReportNodeRemoved(IApplicationEvent applicationEvent)
        {
            bool wasDirty = false;
            ReportNodeRemovedEvent reportNodeRemovedEvent = applicationEvent as ReportNodeRemovedEvent;
            if (reportNodeRemovedEvent != null)
            {
                wasDirty = IsReportAddedRemoved(reportNodeRemovedEvent.ReportNode);
            }
            return wasDirty;
        }

        private bool IsReportAddedRemoved(Report reportNode)
        {
            bool wasDirty = false;
            // A report counts only when this dataflow contains it.
            if (dataflowController.Dataflow.Contains(reportNode))
            {
                SetState(ChangeTypes.ReportsChange);
                wasDirty = true;
            }
            return wasDirty;
        }


        private bool ObjectDropped(IApplicationEvent applicationEvent)
        {
            return AbstractDiagramChanged(applicationEvent as ObjectDroppedEvent);
        }

        private bool ObjectMoved(IApplicationEvent applicationEvent)
        {
            return AbstractDiagramChanged(applicationEvent as ObjectMovedEvent);
        }

        private bool ObjectRenamed(IApplicationEvent applicationEvent)
        {
            return AbstractDiagramChanged(applicationEvent as ObjectRenamedEvent);
        }

        private bool ObjectResized(IApplicationEvent applicationEvent)
        {
            return AbstractDiagramChanged(applicationEvent as ObjectResizedEvent);
        }

        private bool AbstractDiagramChanged(AbstractDiagramEvent diagramEvent)
        {
            bool wasDirty = false;
            if (diagramEvent != null)
            {
                // Drop, move, rename and resize share this path. A null cast result declines the
                // event; otherwise only the canvas ID is checked, and Dirty is set without a
                // change kind.
                wasDirty = ObjectChanged(diagramEvent.CanvasID);
            }
            return wasDirty;
        }
        #endregion
        #endregion
        #region Disposal

        #region IDisposable Members
        /// <summary>
        /// Dispose of resources being used.
        /// </summary>
        public void Dispose()
        {
            // The null guard makes repeated calls do nothing. Detaching the mediator and nulling
            // the helper stop FireChangedEvent from publishing afterwards.
            if (eventHelper != null)
            {
                eventHelper.Dispose();
                eventHelper.EventMediator = null;
                eventHelper = null;
            }
        }

        #endregion

        #endregion

    }
}
