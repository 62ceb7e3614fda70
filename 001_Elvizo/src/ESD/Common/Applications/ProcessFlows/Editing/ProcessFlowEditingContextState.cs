/*
 * Tracks whether a process flow open in the editor has unsaved changes, and which kinds of change
 * they are. The constructor subscribes one shared handler to canvas, link, activity and label
 * events through an EventHelper. That handler offers each event to a chain of type checks. A check
 * that matches this controller's canvas or flow calls SetState or sets Dirty. The Dirty setter
 * mirrors the flag into the UI container and raises ProcessFlowChangedEvent, and
 * SetState(ChangeTypes.None), as the save helper calls after a successful save, clears both flags.
 */
using log4net;
using System;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Common.Applications.Dataflows;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Flows.FlowAccess;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing
{
	public class ProcessFlowEditingContextState : IFlowEditingContextState, IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowEditingContextState));

		private delegate bool IsApplicationEventDelegate(IApplicationEvent applicationEvent);

		/// <summary>
		/// Bit flags accumulated by SetState; they are reset only by SetState(ChangeTypes.None) or
		/// a direct assignment to DirtyType.
		/// </summary>
		private ChangeTypes dirtyType;
		private bool dirty;
		private ProcessFlowController processFlowController;
		private IFlowUIContainer uiContainer;
		/// <summary>
		/// Created in the constructor and set to null by Dispose, so EventMediator must not be used
		/// after Dispose; FireChangedEvent checks for null instead.
		/// </summary>
		private EventHelper eventHelper;

		public IEventMediator EventMediator
		{
			get => eventHelper.EventMediator;
			set => eventHelper.EventMediator = value;
		}

		public ChangeTypes DirtyType
		{
			get => dirtyType;
			set => dirtyType = value;
		}

		public bool Dirty
		{
			get => dirty;
			set
			{
				// Clearing is always accepted, but marking dirty only happens when the
				// controller's access mode allows writing; otherwise the assignment is silently
				// dropped and neither the field nor the UI container changes.
				if (value == false || value && processFlowController.AccessMode.Allows(FlowPermissions.Write))
				{
					dirty = value;
					uiContainer.Dirty = dirty;
					// Every assignment of true raises ProcessFlowChangedEvent again, even when the
					// flow was already dirty, so several edits produce several events.
					if (dirty)
					{
						FireChangedEvent();
					}
				}
			}
		}

		public ProcessFlowEditingContextState(ProcessFlowController controller, IFlowUIContainer uiContainer)
		{
			processFlowController = controller;
			this.uiContainer = uiContainer;
			// eventHelper exists only after this call, and the EventMediator property dereferences
			// it.
			InitializeEventSubscriptions();
		}

		public void Dispose()
		{
			eventHelper.Dispose();
			eventHelper.EventMediator = null;
			eventHelper = null;
		}

		private void InitializeEventSubscriptions()
		{
			IEventSubscription[] subscriptions = new IEventSubscription[]
			{
				new EventSubscription(typeof(ObjectResizedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectDeletedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectRenamedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectDroppedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ObjectMovedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(LinkCreatedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(LinkRelinkedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ActivitySpecDroppedEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ActivityXorBranchTypeEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(ActivityAndBranchTypeEvent), OnApplicationEventGeneric),
				new EventSubscription(typeof(NodeLabelChangedEvent), OnApplicationEventGeneric)
			};
			eventHelper = new EventHelper(subscriptions);
		}

		private void FireChangedEvent()
		{
			if (eventHelper != null)
			{
				// Uses the flow's metadata ID, so ProcessFlow and its Metadata must be available
				// whenever Dirty turns true.
				eventHelper.FireEvent(new ProcessFlowChangedEvent(processFlowController.ProcessFlow.Metadata.ID));
			}
		}

		private void OnApplicationEventGeneric(IApplicationEvent applicationEvent)
		{
			// Logged before any handler runs, so this line is written even for events that belong
			// to another canvas.
			log.Debug($"{applicationEvent.EventName} Changed the Dirty property");
			// Handlers are tried in array order and the loop stops at the first that returns true,
			// so an event claimed by an earlier handler is never seen by a later one; a handler
			// whose type test fails, or that sees another canvas ID, returns false and lets the
			// chain continue.
			IsApplicationEventDelegate[] handlers = new IsApplicationEventDelegate[]
			{
				ObjectDeleted,
				LinkCreated,
				LinkRelinked,
				AbstractCanvasObjectChanged,
				AbstractDiagramChanged,
				JoinTypeChanged,
				NodeLabelChanged
			};
			foreach (IsApplicationEventDelegate handler in handlers)
			{
				if (handler(applicationEvent))
				{
					break;
				}
			}
		}

		/// <summary>
		/// Marks the flow dirty without recording a change kind; used for the generic canvas-object
		/// and diagram events.
		/// </summary>
		private bool ObjectChanged(string canvasID)
		{
			bool ret = false;
			if (canvasID == processFlowController.Canvas.ID)
			{
				Dirty = true;
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Same canvas check as the overload above, but also records the change kind through
		/// SetState.
		/// </summary>
		private bool ObjectChanged(string canvasID, ChangeTypes changeType)
		{
			bool ret = false;
			if (canvasID == processFlowController.Canvas.ID)
			{
				SetState(changeType);
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Example: Objects followed by Links leaves DirtyType as Objects | Links with Dirty true,
		/// and None resets DirtyType and clears Dirty. The flag is ORed in before Dirty is
		/// assigned, so without write permission DirtyType still grows while Dirty stays false.
		/// </summary>
		public void SetState(ChangeTypes changeType)
		{
			if (changeType == ChangeTypes.None)
			{
				DirtyType = ChangeTypes.None;
				Dirty = false;
			}
			else
			{
				DirtyType |= changeType;
				Dirty = true;
			}
		}

		private bool ObjectDeleted(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is ObjectDeletedEvent objectDeletedEvent)
			{
				ret = ObjectChanged(objectDeletedEvent.CanvasID, ChangeTypes.Objects);
			}
			return ret;
		}

		private bool LinkCreated(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is LinkCreatedEvent linkCreatedEvent)
			{
				ret = ObjectChanged(linkCreatedEvent.CanvasID, ChangeTypes.Links);
			}
			return ret;
		}

		private bool LinkRelinked(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is LinkRelinkedEvent linkRelinkedEvent)
			{
				ret = ObjectChanged(linkRelinkedEvent.CanvasID, ChangeTypes.Links);
			}
			return ret;
		}

		private bool AbstractCanvasObjectChanged(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is AbstractCanvasObjectEvent abstractCanvasObjectEvent)
			{
				ret = ObjectChanged(abstractCanvasObjectEvent.CanvasID);
			}
			return ret;
		}

		private bool AbstractDiagramChanged(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is AbstractDiagramEvent abstractDiagramEvent)
			{
				ret = ObjectChanged(abstractDiagramEvent.CanvasID);
			}
			return ret;
		}

		private bool JoinTypeChanged(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is ActivityBranchTypeEvent)
			{
				// Passes the controller's own canvas ID, so the canvas check always succeeds and
				// any branch-type event records JoinType.
				ret = ObjectChanged(processFlowController.Canvas.ID, ChangeTypes.JoinType);
			}
			return ret;
		}

		private bool NodeLabelChanged(IApplicationEvent applicationEvent)
		{
			bool ret = false;
			if (applicationEvent is NodeLabelChangedEvent nodeLabelChange)
			{
				// Matches by looking up the node ID in this flow's structure instead of comparing
				// canvas IDs; a label change for a node not in this flow leaves the state
				// untouched.
				if (processFlowController.ProcessFlow.Structure.FindByID(nodeLabelChange.NodeID) != null)
				{
					SetState(ChangeTypes.Label);
				}
			}
			return ret;
		}
	}
}
