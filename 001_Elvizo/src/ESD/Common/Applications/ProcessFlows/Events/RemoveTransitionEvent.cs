/*
 * Application event carrying one transition to remove; a null transition is rejected.
 * ProcessFlowController subscribes to it and forwards it to its operators.
 */
using System;

using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Transitions;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	public class RemoveTransitionEvent : AbstractEvent
	{
		private Transition transition;

		public Transition Transition
		{
			get { return transition; }
		}

		public RemoveTransitionEvent( Transition link )
		{
			if( link == null )
			{
				throw new ArgumentNullException( "link" );
			}

			transition = link;
		}
	}
}
