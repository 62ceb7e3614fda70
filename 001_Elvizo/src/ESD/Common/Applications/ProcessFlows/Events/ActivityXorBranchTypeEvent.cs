using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	/// <summary>
	/// Summary description for ActivityXorBranchTypeEvent.
	/// </summary>
	public class ActivityXorBranchTypeEvent : ActivityBranchTypeEvent
	{
		/// <summary>
		/// True for the input side of the branch and false for the output side. It is true unless
		/// the two-argument constructor sets it.
		/// </summary>
		public bool IsInputMode
		{
			get{ return isInputMode; }
		}

		private bool isInputMode = true;

		/// <summary>
		/// Creates an instance of the <see cref="ActivityXorBranchTypeEvent"/> class.
		/// </summary>
		public ActivityXorBranchTypeEvent( Activity activity ) : base ( activity )
		{
			// The single-argument form always means the input branch.
			isInputMode = true;
		}

		/// <summary>
		/// Creates an instance of the <see cref="ActivityXorBranchTypeEvent"/> class.
		/// </summary>
		public ActivityXorBranchTypeEvent( Activity activity, bool isInputBranch ) : base( activity )
		{
			isInputMode = isInputBranch;
		}
	}
}
