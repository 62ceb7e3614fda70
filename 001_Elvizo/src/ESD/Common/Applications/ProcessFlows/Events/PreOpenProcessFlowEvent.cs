using System;

using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	/// <summary>
	/// Summary description for PreOpenProcessFlowEvent.
	/// </summary>
	public class PreOpenProcessFlowEvent : AbstractEvent
	{
		public string FlowID
		{
			get { return flowID; }
		}

		private string flowID = string.Empty;

		/// <summary>
		/// Creates an instance of the <see cref="PreOpenProcessFlowEvent"/> class.
		/// </summary>
		public PreOpenProcessFlowEvent( string id )
		{
			// A null or empty id both raise ArgumentNullException, so FlowID is never empty after
			// construction.
			if( ( id == null ) || ( id == string.Empty ) )
			{
				throw new ArgumentNullException( "id" );
			}

			flowID = id;
		}
	}
}
