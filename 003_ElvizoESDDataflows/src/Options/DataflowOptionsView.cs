using System.Windows.Forms;
using Elvizo.ESDCommonUI;
namespace Elvizo.ESD.Dataflows.Options
{
	/// <summary>
	/// Shows the dialog for editing a Dataflow's options.
	/// </summary>
	public class DataflowOptionsView
	{	
		#region Attributes

		private DataflowOptionsControl optionsControl;
		private DataflowOptionsModel model;
		private Dataflow dataflow;
		private bool dirty;

		#endregion

		#region Properties

		/// <summary>
		/// Identifies whether the options data have been modified.
		/// </summary>
		public bool Dirty
		{
			get{return dirty;}
		}

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Creates the passed in Dataflow's options configuration view.
		/// </summary>
		/// <param name="Dataflow"></param>
		/// <param name="commonEditorDialogFactory"></param>
		public DataflowOptionsView(Dataflow Dataflow, CommonEditorDialogFactory commonEditorDialogFactory)
		{
			this.dataflow = Dataflow;
			// The model takes its snapshot of the options before the dialog is shown.
			model = new DataflowOptionsModel(dataflow);
			optionsControl = new DataflowOptionsControl(commonEditorDialogFactory);
			optionsControl.Model = model;
			
			CommonEditorDialog optionsDialog = commonEditorDialogFactory.CreateCommonEditorDialog(optionsControl, optionsControl.GetTitle());
			optionsDialog.ButtonClicked += new CommonEditorDialog.CommonEditorEventHandler(optionsDialog_ButtonClicked);

			// The dialog is modal and runs inside the constructor, so Dirty is final once
			// construction returns.
			optionsDialog.ShowDialog();
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Upon the OK button being pressed, call to save method on the control 
		/// and update the model with the savable data.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void optionsDialog_ButtonClicked(object sender, CommonEditorEventArg e)
		{
			if (e.ButtonClicked == EditorResult.OK)
			{
				// The control pushes its edits into the model before the model writes them to the
				// dataflow; reversing these would save stale items.
				optionsControl.Save(); 
				model.Save();
				dirty = optionsControl.Dirty;
			}
			// The dialog always closes, whichever button was pressed.
			e.Cancel = false;
		}
		#endregion
	}
}
