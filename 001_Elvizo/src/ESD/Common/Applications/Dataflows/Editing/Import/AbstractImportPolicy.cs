using Elvizo.ESD.Dataflows;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Import
{
	/// <summary>
	/// abstract parent containing functionality that all 
	/// dataflow import policies should have as members
	/// </summary>
	public class AbstractImportPolicy
	{
		/// <summary>
		/// Line separator used in validation messages.
		/// </summary>
		protected const string NEWLINE = "\n";

		/// <summary>
		/// Descriptor type of a subflow.
		/// </summary>
		protected const int SUBFLOW = 0;

		/// <summary>
		/// Descriptor type of a service.
		/// </summary>
		protected const int SERVICE = 1;

		/// <summary>
		/// The dataflow service.
		/// </summary>
		protected IDataflowService dataflowService;

		/// <summary>
		/// Gets the dataflow service, fetching it on first use.
		/// </summary>
		protected IDataflowService DataflowService
		{
			get
			{
				// Fetched lazily so the facade is only touched when a policy actually validates;
				// later calls reuse the cached service.
				if ( dataflowService == null )
				{
					dataflowService = ServiceFacade.Instance.DataFlowService;
				}

				return dataflowService;
			}
		}
	}
}
