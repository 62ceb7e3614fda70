/*
 * Creates a model transition when the user draws a link between two canvas nodes. Operate first
 * runs a cycle check. If the link closes a cycle and the user declines, the canvas link is deleted
 * again and its nodes drop their unconnected ports. Otherwise, when both ports sit on nodes
 * associated with process flow nodes, a Transition with newly created metadata is built. It is
 * wired into both nodes, the structure and the association, and its view state is applied to the
 * link.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.ProcessFlow.Canvas;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Activities;
using Elvizo.ESD.ProcessFlows.Transitions;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class TransitionCreatedOperator : IProcessFlowOperator
	{
		private readonly ITransitionMetadataFactory MetadataFactory;

		private static readonly ILog Log = LogManager.GetLogger(typeof (TransitionCreatedOperator));

		/// <summary>
		/// Passed to every new transition; it stays null unless assigned after construction.
		/// </summary>
		public IEventMediator EventMediator { get; set; }

		public TransitionCreatedOperator(ITransitionMetadataFactory transitionMetadataFactory)
		{
			EventMediator = null;
			if (transitionMetadataFactory == null)
				throw new ArgumentNullException("transitionMetadataFactory");
			MetadataFactory = transitionMetadataFactory;
		}

		#region Public Methods

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return applicationEvent is LinkCreatedEvent;
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			// Any handled LinkCreatedEvent clears cancel, including an undone link and a link
			// whose end nodes have no model nodes; only an exception leaves it true.
			bool cancel = true;
			try
			{
				var linkCreatedEvent = applicationEvent as LinkCreatedEvent;
				if (linkCreatedEvent != null)
				{
					var fromCanvasPort = (CanvasPort) linkCreatedEvent.CanvasLink.FromCanvasPort;
					var toCanvasPort = (CanvasPort) linkCreatedEvent.CanvasLink.ToCanvasPort;
					var fromActivity = controller.ModelViewAssociation.GetAssociatedModelObject(fromCanvasPort.CanvasNode) as
					                   IProcessFlowNode;
					var toActivity = controller.ModelViewAssociation.GetAssociatedModelObject(toCanvasPort.CanvasNode) as
					                 IProcessFlowNode;
					if (!CanCreateTransition(controller, linkCreatedEvent))
					{
						UndoCreateTransition(controller, linkCreatedEvent);
					}
					else if (fromActivity != null && toActivity != null)
					{
						// These casts assume both endpoints are Activity; any other
						// IProcessFlowNode throws, and the catch logs it.
						Transition transition = new Transition(MetadataFactory.Create())
						                        	{
						                        		EventMediator = EventMediator,
						                        		FromActivity = (Activity) fromActivity,
						                        		ToActivity = (Activity) toActivity
						                        	};
						// The transition goes into the source's outputs and the target's inputs,
						// then into the structure and the association; its link view state is set
						// last.
						fromActivity.OutputTransitions.Add(transition);
						toActivity.InputTransitions.Add(transition);
						controller.ProcessFlow.Structure.Add(transition);
						controller.ModelViewAssociation.AddAssociation(linkCreatedEvent.CanvasLink, transition);
						TransitionLinkHelper.SetLinkViewState(transition, linkCreatedEvent.CanvasLink);
					}
					cancel = false;
				}
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Error during operation: {0}", ex));
			}
			return cancel;
		}

		private static void UndoCreateTransition(ProcessFlowController controller, LinkCreatedEvent linkCreatedEvent)
		{
			controller.Canvas.Delete(linkCreatedEvent.CanvasLink);
			linkCreatedEvent.CanvasLink.FromCanvasPort.CanvasNode.RemoveUnconnectedPorts();
			linkCreatedEvent.CanvasLink.ToCanvasPort.CanvasNode.RemoveUnconnectedPorts();
		}

		private static bool CanCreateTransition(ProcessFlowController controller, LinkCreatedEvent linkCreatedEvent)
		{
			bool canCreateTransition = true;
			if (controller.Canvas.HasCycle(linkCreatedEvent.CanvasLink))
			{
				// A cycle alone does not block the link: answering Yes keeps it, and only No
				// refuses it.
				if (MessageBox.Show(Resources.CannotAddTransitionMsg, Resources.CannotAddTransitionCaption, MessageButtons.YesNo,
				                    MessageIcon.Error).Equals(MessageResult.No))
					canCreateTransition = false;
			}
			return canCreateTransition;
		}

		#endregion
	}
}
