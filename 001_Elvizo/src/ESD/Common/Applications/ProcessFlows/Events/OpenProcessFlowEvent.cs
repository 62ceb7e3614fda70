using System;

using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	/// <summary>
	/// Summary description for OpenProcessFlowEvent.
	/// </summary>
	public class OpenProcessFlowEvent : AbstractEvent
	{
		public string FlowID
		{
			get { return flowID; }
		}

		/// <summary>
		/// Stays empty when the parameterless constructor is used, so handlers must allow an empty
		/// FlowID.
		/// </summary>
		private string flowID = string.Empty;

		/// <summary>
		/// Creates an instance of the <see cref="OpenProcessFlowEvent"/> class.
		/// </summary>
		public OpenProcessFlowEvent()
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="OpenProcessFlowEvent"/> class.
		/// </summary>
		public OpenProcessFlowEvent( string id )
		{
			// Only the id-taking constructor rejects a null or empty id.
			if( ( id == null ) || ( id == string.Empty ) )
			{
				throw new ArgumentNullException( "id" );
			}

			flowID = id;
		}
	}
}
