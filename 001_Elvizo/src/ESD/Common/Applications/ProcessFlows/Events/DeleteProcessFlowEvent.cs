using System;

using Elvizo.ESD.ApplicationShell.Events;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	/// <summary>
	/// Emitted When a deletion of a reference is detected.
	/// </summary>
	public class DeleteProcessFlowEvent : AbstractCancellableEvent
	{
		/// <summary>
		/// The unique ID of the process flow.
		/// </summary>
		public string ProcessFlowID
		{
			get{ return id; }
		}

		/// <summary>
		/// The id stays non-empty once constructed, because the constructor rejects null and empty
		/// ids.
		/// </summary>
		private string id = string.Empty;

		public DeleteProcessFlowEvent( string processflowID )
		{
			// An empty string is rejected the same as null, with ArgumentNullException.
			if( ( processflowID == null ) || ( processflowID == string.Empty ) )
			{
				throw new ArgumentNullException( "processflowID" );
			}

			id = processflowID;
		}
	}
}
