using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Import
{
	using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

	/// <summary>
	/// general dataflow import policy that allows all dataflows
	/// to be used for import during a substitution manage operation.
	/// 
	/// ->Exposed Dataflow
	/// ->Subflow
	/// ->Job
	/// </summary>
	public class DefaultDataflowImportPolicy : AbstractImportPolicy, IDataflowImportPolicy
	{
		/// <summary>
		/// Just checks to see if its a valid dataflow general enough to
		/// be imported to a variety of substitution places
		/// </summary>
		/// <param name="dataflowXml">source</param>
		/// <returns>Validation object</returns>
		public IValidationResult CanImport( string dataflowXml )
		{
			string problem = null;
			bool validationResult = true;

			try
			{
				// Only whether the descriptor can be read matters; any exception marks the file
				// invalid and the descriptor is otherwise unused.
				DataflowDescriptor descriptor = DataflowService.GetImportDescriptor( dataflowXml );
			}
			catch ( Exception )
			{
				problem = Properties.Resources.FileNotValidDataflow;
				validationResult = false;
			}

			// On success the message array holds a single null entry rather than being empty.
			return new ValidationResult( new string[] { problem },
				validationResult );
		}
	}
}
