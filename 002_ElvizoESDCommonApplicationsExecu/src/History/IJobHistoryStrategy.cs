#pragma warning disable CS1591

using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Execution.History
{
	/// <summary>
	/// Common job history interface.
	/// </summary>
	public interface IJobHistoryStrategy
	{
		#region Properties

		/// <summary>
		/// Gets BaseFilter.
		/// </summary>
		string BaseFilter { get; }

		/// <summary>
		/// Gets BaseJoin.
		/// </summary>
		string BaseJoin { get; }

		/// <summary>
		/// Gets or sets UserFilterValue.
		/// </summary>
		string UserFilterValue { get; set; }

		/// <summary>
		/// Gets or sets UserFilter.
		/// </summary>
		UserFilter UserFilter { get; set; }


		#endregion
		#region Public Methods

		/// <summary>
		/// Filter for result of query.
		/// </summary>
		/// <param name="results">results.</param>
		/// <returns>JobResultCollection.</returns>
    	JobResultCollection PostQueryFilter(JobResultCollection results);

		#endregion

		/// <summary>
		/// Gets AllowDelete.
		/// </summary>
		bool AllowDelete { get; }

		/// <summary>
		/// Gets AllowDetail.
		/// </summary>
		bool AllowDetail { get; }

		/// <summary>
		/// Gets AllowPause.
		/// </summary>
		bool AllowPause { get; }

		/// <summary>
		/// Gets AllowResume.
		/// </summary>
		bool AllowResume { get; }

		/// <summary>
		/// Gets AllowCancel.
		/// </summary>
		bool AllowCancel { get; }

		/// <summary>
		/// Gets AutoRefresh.
		/// </summary>
		bool AutoRefresh { get; }

		/// <summary>
		/// Gets Hierachical.
		/// </summary>
		bool Hierachical { get; }
	}
}
