using System.Collections.Specialized;
using System.Text;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.CM;
namespace Elvizo.ESD.Dataflows.Options
{
	/// <summary>
	/// Job Options View.
	/// </summary>
	public class JobOptionsView
	{
		#region Attributes
		private CommonEditorDialog optionsDialog;
		private CommonEditorDialogFactory commonEditorDialogFactory;
		private JobOptionsControl optionsControl;
		private Dataflow dataflow;
		private bool dirty;
		private long originalMaximumMalformedRecords;
		#endregion

		#region Properties

		/// <summary>
		/// Identifies whether the options data have been modified.
		/// </summary>
		public bool Dirty
		{	get { return dirty; }
		}

		#endregion

		private readonly string VIEW_CAPTION = DataflowOptions.JobOptionsCaption;

		/// <summary>
		/// Creates the passed in Dataflow's options configuration view.
		/// </summary>
		/// <param name="Dataflow"></param>
		/// <param name="CommonEditorDialogFactory"></param>
		public JobOptionsView(Dataflow Dataflow, CommonEditorDialogFactory CommonEditorDialogFactory)
		{
			dataflow = Dataflow;
			commonEditorDialogFactory = CommonEditorDialogFactory;

			DataflowMetadata metadata = dataflow.Metadata as DataflowMetadata;

			// The original limit is kept so Dirty only turns on when the limit really changes.
			originalMaximumMalformedRecords = metadata.MaximumMalformedRecords;
			
			optionsControl = new JobOptionsControl
				(originalMaximumMalformedRecords, metadata.ReportOptions);

			optionsDialog = CommonEditorDialogFactory.CreateCommonEditorDialog
				(optionsControl, VIEW_CAPTION, EditorButtons.Ok | EditorButtons.Cancel | EditorButtons.Help);
	
			optionsDialog.ButtonClicked += new CommonEditorDialog.CommonEditorEventHandler(optionEditor_ButtonClicked);

			optionsDialog.ShowDialog();
		}

		#region Event handler(s)
		/// <summary>
		/// Handler for the ok/cancel dialog buttons.
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">The button clicked and the cancel flag.</param>
		private void optionEditor_ButtonClicked(object sender, CommonEditorEventArg e)
		{
			if (e.ButtonClicked == EditorResult.OK)
			{
				// Check to make sure max records is valid, must be greater than zero when the
				// terminate flag is set.
				if (optionsControl.TerminateOnMaximum && optionsControl.MaximumMalformedRecords <= 0)
				{
					MessageBox.Show(DataflowOptions.InvalidMaxRecordsValueMsg, VIEW_CAPTION);
					e.Cancel = true;
				}
				else
				{
					//Update Malformed records updated?
					this.MalformedRecordsUpdate();

					// Update report options.
					this.ReportOptionsUpdate(e);
				}
			}
			
			return;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Update Dataflow metadata U.I. malformed record values.
		/// </summary>
		private void MalformedRecordsUpdate()
		{
			(dataflow.Metadata as DataflowMetadata).MaximumMalformedRecords = optionsControl.MaximumMalformedRecords;

			// Changing only the terminate flag does not mark the options dirty, and the flag is
			// not written to the metadata here.
			if (optionsControl.MaximumMalformedRecords != originalMaximumMalformedRecords)
			{	dirty = true;
			}
		}

		/// <summary>
		/// Update Dataflow metadata U.I. options.
		/// </summary>
		/// <param name="e">Cancelled on invalid reporting input.</param>
		private void ReportOptionsUpdate(CommonEditorEventArg e)
		{
			Elvizo.ESD.Dataflows.Options.Reports.DataflowReportingOptionsControl reportingOptionsControl = 
				optionsControl.ReportingOptionsControl;

			// Unchanged reporting settings are left as they are in the metadata.
			if (reportingOptionsControl.Dirty)
			{
				StringCollection validationErrors = reportingOptionsControl.ValidateUserInput();
				if (validationErrors != null && validationErrors.Count > 0)
				{	
					StringBuilder message = new StringBuilder();
					if (validationErrors.Count > 0)
					{
						foreach (string reason in validationErrors)
						{	message.AppendFormat("{0}\n", reason);
						}
					}

					MessageBox.Show(message.ToString(), VIEW_CAPTION);
					// On invalid reporting input the dialog stays open for correction.
					e.Cancel = true;
				}
				else
				{	
					ReportConfiguration options = reportingOptionsControl.SaveReportOptions();

					DataflowMetadata dataflowMetaData = dataflow.Metadata as DataflowMetadata;
					// A null configuration is still stored, clearing the dataflow's report
					// options.
					if (options != null)
					{	options.dataflowDefinitionId = dataflowMetaData.ID;
					}
					dataflowMetaData.ReportOptions = options;
					dirty = true;
				}
			}
		}
		#endregion
	}
}
