#pragma warning disable CS1591

namespace Elvizo.ESD.Common.Applications.Execution.History
{
	/// <summary>
	/// Filters for Job history.
	/// </summary>
	public enum UserFilter
    {
		/// <summary>
		/// Explicit values keep each member's number fixed if members are reordered.
		/// </summary>
		StartedToday = 0,
		NameIs =1
	}
}
