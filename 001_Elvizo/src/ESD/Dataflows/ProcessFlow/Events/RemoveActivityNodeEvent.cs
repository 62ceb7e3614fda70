/*
 * Application event carrying the activity to remove; a null activity is rejected.
 * ProcessFlowController subscribes to it and forwards it to its operators.
 */
using System;

using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.Dataflows.ProcessFlow.Events
{
	public class RemoveActivityNodeEvent : AbstractEvent
	{
		private Activity node;

		public Activity ActivityNode
		{
			get { return node; }
		}

		public RemoveActivityNodeEvent( Activity activityNode )
		{
			if( activityNode == null )
			{
				throw new ArgumentNullException( "activityNode" );
			}

			node = activityNode;
		}
	}
}
