using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using log4net;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Import;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing.Flows;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	using Resources = Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources;

	/// <summary>
	/// A utility class that provides helper functions for importing flows
	/// </summary>
	public class ImportHelper
	{
		protected const string Newline = "\n";
		private readonly CommonEditorDialogFactory CommonEditorDialogFactory;
		private readonly IDataflowImportPolicy ImportPolicy;
		/// <summary>
		/// CleanException keeps only the text after each of these markers, in this order.
		/// </summary>
		private readonly string[] StringsToRemove = new string[] { "Validation Results:", "Exception:", "Validation Failed:", "Error:" };

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportHelper"/> class.
		/// </summary>
		/// <param name="importPolicy">The import policy.</param>
		/// <param name="commonEditorDialogFactory">The common editor dialog factory.</param>
		public ImportHelper(IDataflowImportPolicy importPolicy, CommonEditorDialogFactory commonEditorDialogFactory)
		{
			this.ImportPolicy = importPolicy;
			this.CommonEditorDialogFactory = commonEditorDialogFactory;
		}

		/// <summary>
		/// Imports the flow or flows.
		/// </summary>
		/// <param name="fileNames">The file names.</param>
		/// <param name="existing">The existing.</param>
		/// <param name="flowDefinitions">The flow definitions.</param>
		/// <param name="errors">The errors.</param>
		/// <param name="processFlow">if set to <c>true</c> processFlow flag will be passed to dialog.
		/// <br />if set to <c>false</c> [flow import will be for standard dataflows].</param>
		/// <returns></returns>
		public object[] ImportMultiple(string[] fileNames, StringCollection existing, ArrayList flowDefinitions, StringCollection errors, bool processFlow)
		{
			bool overwriteAll = false;

			// The same control and dialog serve every prompt, so the check box keeps its state
			// between conflicts.
			ImportMultipleControl control = new ImportMultipleControl();

			CommonEditorDialog dialog = this.CommonEditorDialogFactory.CreateCommonEditorDialog(control, Resources.OverwriteDataflow, EditorButtons.Yes | EditorButtons.Yes | EditorButtons.No);
			// With no conflicts every file is imported without prompting and without overwrite.
			if (existing.Count > 0)
			{
				int currentIteration = 0;

				foreach (string filename in existing)
				{
					//We only want to prompt the user about overwriting flows if the OverwriteAll parameter is false
					if (!overwriteAll)
					{
						currentIteration++;

						string flowName = Path.GetFileNameWithoutExtension(filename);
						string message = string.Format(CommonApplicationsDataflows.ImportMultiple, flowName);

						//Now the number of conflicting flows that will follow the current conflict
						int conflictCount = existing.Count - currentIteration;
						// Counts the conflicts still to come. With three conflicts the first
						// prompt shows 2, and the last hides the check box.
						string overrideMessage = string.Format(CommonApplicationsDataflows.DoThisForNextNConflicts, conflictCount);

						control.Message = message;

						if (conflictCount > 0)
						{
							control.OverrideMessage = overrideMessage;
							control.OverrideVisible = true;
						}
						else
						{
							control.OverrideVisible = false;
						}

						if (dialog.ShowDialog() == DialogResult.Yes)
						{
							ImportFlow(filename, flowDefinitions, errors, true, processFlow);

							// After a Yes with the box ticked, every remaining conflict is
							// overwritten without asking.
							overwriteAll = control.OverrideAll;
						}
						else if (control.OverrideAll == true)
						{
							// A No with the box ticked stops asking and skips all remaining
							// conflicts; they are not imported at all.
							break;
						}
					}
					else
					{
						ImportFlow(filename, flowDefinitions, errors, true, processFlow);
					}
				}

				// Files not in existing are imported afterwards without overwrite. existing must
				// hold the same strings as fileNames for this match to work.
				foreach (string filename in fileNames)
				{
					if (!existing.Contains(filename))
					{
						ImportFlow(filename, flowDefinitions, errors, false, processFlow);
					}
				}
			}
			else
			{
				foreach (string filename in fileNames)
				{
					ImportFlow(filename, flowDefinitions, errors, false, processFlow);
				}
			}

			// flowDefinitions must hold only the definition type that matches processFlow, or
			// ToArray throws.
			if (processFlow)
			{
				return (ProcessFlowDefinition[])flowDefinitions.ToArray(typeof(ProcessFlowDefinition));
			}

			return (DataflowDefinition[])flowDefinitions.ToArray(typeof(DataflowDefinition));
		}

		/// <summary>
		/// Get the flows from a collection of files that already exist in the database.
		/// </summary>
		/// <param name="fileNames">The file names.</param>
		/// <param name="processFlow">if set to <c>true</c> [process flow].</param>
		/// <returns></returns>
		public StringCollection GetExistingFlows(string[] fileNames, bool processFlow)
		{
			StringCollection existingFlows = new StringCollection();
			foreach (string filename in fileNames)
			{
				// A file that cannot be parsed, or lacks the flow element, is still looked up
				// using the empty ID GetFlowId returns.
				bool exists;

				if (processFlow)
				{
					exists = ServiceFacade.Instance.ProcessflowService.ProcessFlowExists(GetFlowId(filename, true));
				}
				else
				{
					exists = new SAL.Services.DataflowService().DataflowExists(GetFlowId(filename, false));
				}

				if (exists)
				{
					existingFlows.Add(filename);
				}
			}
			return existingFlows;
		}

		/// <summary>
		/// Imports the flow.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="flowDefinitions">The flow definitions.</param>
		/// <param name="errors">The errors.</param>
		/// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
		private void ImportFlow(string filename, ArrayList flowDefinitions, StringCollection errors, bool overwrite, bool processFlow)
		{
			// Reading happens outside the try, so an exception from ReadImportFile reaches the
			// caller and ends the whole import.
			string importData = FlowImportExport.ReadImportFile(filename, errors);

			try
			{
				if (processFlow)
				{
					var result = ImportNewProcessflow(importData, overwrite);
					flowDefinitions.Add(result);
				}
				else
				{
					var result = ImportNewDataflow(importData, overwrite);
					flowDefinitions.Add(result);
				}
			}
			catch (DataflowServiceException ex)
			{
                // Failures are recorded and the import moves on to the next file; the filename
                // fills any placeholder in UnableToImport.
                Log.Error(Resources.UnableToImport, ex);
                errors.Add(string.Format(Resources.UnableToImport, filename) + "\n" + CleanException(ex.Message));
			}
			catch (Exception ex)
			{
                Log.Error(Resources.UnableToImport, ex);
                errors.Add(string.Format(Resources.UnableToImport, filename) + "\n" + CleanException(ex.Message));
			}
		}

		/// <summary>
		/// Gets the flow id.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="processFlow">if set to <c>true</c> [process flow].</param>
		/// <returns></returns>
		private static string GetFlowId(string fileName, bool processFlow)
		{
			string id = string.Empty;

			XmlDocument settings = new XmlDocument();
			// A null resolver stops the load from fetching external DTDs or entities.
			settings.XmlResolver = null;
			try
			{
				settings.Load(fileName);
			}
			catch (XmlException xmlEx)
			{
                // A malformed file is only logged; the empty document then yields an empty ID.
                Log.Error("Exception loading settings xml.", xmlEx);
			}

			// Only the first matching element is used.
			XmlElement flowDef = settings.GetElementsByTagName(processFlow ? "process_flow" : "dataflow")[0] as XmlElement;
			if (flowDef != null)
			{
				id = flowDef.Attributes["id"].Value;
			}

			return id;
		}

		private static ProcessFlowDefinition ImportNewProcessflow(string importData, bool overwrite)
		{
			var flow = ServiceFacade.Instance.ProcessflowService.ImportProcessFlow(importData, overwrite);
			return flow;
		}

		/// <summary>
		/// Imports the new dataflow.
		/// </summary>
		/// <param name="importData">The serialized flow to import.</param>
		/// <param name="overwrite">if set to <c>true</c> overwrite an existing flow.</param>
		/// <returns>
		/// The newly imported dataflow definition
		/// </returns>
		private DataflowDefinition ImportNewDataflow(string importData, bool overwrite)
		{
			IValidationResult result = null;

			// Without a policy, or when it returns no result, the import is allowed.
			if (ImportPolicy != null)
			{
				result = ImportPolicy.CanImport(importData);
			}

			if (result != null && !result.Valid)
			{
				StringBuilder builder = new StringBuilder();
				foreach (string message in result.Messages)
				{
					builder.AppendLine(message);
				}
				// Thrown with one policy message per line; ImportFlow catches it and records it as
				// an import error.
				throw new Exception(builder.ToString());
			}

			DataflowDefinition importedFlowDef = new SAL.Services.DataflowService().ImportDataflow(importData, overwrite);
			Log.DebugFormat("Dataflow '{0}' has been saved to the server", importedFlowDef.ID); //debugging

			return importedFlowDef;
		}

		public string CleanException(string message)
		{
			// Each marker cuts the message at its first occurrence, so "Validation Failed: Error:
			// bad id" becomes " Error: bad id" and then " bad id".
			var cleanMessage = StringsToRemove.Aggregate(message, RemoveString);
			return cleanMessage;
		}

		private static string RemoveString(string message, string stringToRemove)
		{
			// A missing marker leaves the message unchanged. IndexOf here compares
			// culture-sensitively.
			int location = message.IndexOf(stringToRemove);
			if (location < 0)
			{
				return message;
			}
			else
			{
				return message.Substring(location + stringToRemove.Length);
			}
		}

        private static readonly ILog Log = LogManager.GetLogger(typeof(DataflowExporter));
    }
}
