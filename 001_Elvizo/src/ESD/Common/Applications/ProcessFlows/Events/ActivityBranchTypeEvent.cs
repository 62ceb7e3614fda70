using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Events
{
	/// <summary>
	/// Summary description for ActivityBranchTypeEvent.
	/// </summary>
	public class ActivityBranchTypeEvent : AbstractEvent
	{
		/// <summary>
		/// The activity is not checked here, so a derived event may carry null.
		/// </summary>
		private Activity activity;

		/// <summary>
		/// Creates an instance of the <see cref="ActivityBranchTypeEvent"/> class.
		/// </summary>
		public ActivityBranchTypeEvent(Activity activity)
		{
			this.activity = activity;
		}

		/// <summary>
		/// Shared by the And and Xor branch-type events, which add only the input or output mode.
		/// </summary>
		public Activity Activity
		{
			get { return activity; }
		}
	}
}
