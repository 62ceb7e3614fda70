using System;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Import
{
	using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

	/// <summary>
	/// this is a policy that verifies that its only suppose to allow 
	/// exposed jobs,services, and dataflows to be used during a substitution
	/// 
	/// ->Exposed Dataflow
	/// ->Exposed Service
	/// ->Exposed Job
	/// </summary>
	public class OnlyExposedDataflowsAndJobsImportPolicy : AbstractImportPolicy, IDataflowImportPolicy
	{
		/// <summary>
		/// Checks to see if its exposed or not
		/// </summary>
		/// <param name="dataflowXml">the source document</param>
		/// <returns>Validation object</returns>
		public IValidationResult CanImport( string dataflowXml )
		{
			string problem = null;
			bool validationResult = true;

			try
			{
				DataflowDescriptor descriptor = DataflowService.GetImportDescriptor( dataflowXml );
				string id = descriptor.ID;
				int type = descriptor.Type;

				// Published descriptors always pass; unpublished ones fail only for the service
				// and subflow types, so any other type, such as a job, passes.
				if ( descriptor.Published == false )
				{
					if ( type == SERVICE )
					{
						// The ID fills the format placeholder in the combined text, so the
						// resource strings must use index 0 for it.
						problem = string.Format( Properties.Resources.ServiceMustBeExposed +
							NEWLINE +
							Properties.Resources.ValidImportScenarios,
							id );

						validationResult = false;
					}
					else if ( type == SUBFLOW )
					{
						problem = string.Format( Properties.Resources.SubflowMustBeExposed +
							NEWLINE +
							Properties.Resources.ValidImportScenarios,
							id );

						validationResult = false;
					}
				}
			}
			catch ( Exception )
			{
				problem = Properties.Resources.FileNotValidDataflow +
					NEWLINE +
					Properties.Resources.ValidImportScenarios;

				validationResult = false;
			}

			// On success the message array holds a single null entry.
			return new ValidationResult( new string[] { problem }, validationResult );
		}
	}
}
