using Elvizo.ESD.Common.Applications.Dataflows.Editing.Inspection;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;


namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities
{
	/// <summary>
	/// This object is in charge of analyzing the current set of reportnodes and determining
	/// if renaming any operators or inspection points with the specified name is valid
	/// </summary>
	public class RenameValidator
	{

		/// <summary>
		/// Invoked by the modal dialog an easy way to handle the cancel 
		/// button part of the rename
		/// </summary>
		/// <param name="renamedEvent">
		/// Event containing which object is being renamed and to what name it will be renamed to
		/// </param>
		public void Validate( DataflowController controller, AbstractObjectRenamedEvent renamedEvent )
		{
			// All three checks run even after a clash is found; each only sets Cancel and never
			// clears it.
			CheckAllDataflowNodes( controller, renamedEvent );
			CheckAllReportNodes( controller, renamedEvent );
			CheckAllInspectionPoints( controller, renamedEvent );

			// A clash is reported to the user here; the caller is expected to honour Cancel and
			// abort the rename.
			if ( renamedEvent.Cancel == true )
			{
				Elvizo.ESD.CM.MessageBox.Show( Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources.UniqueNameText, Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources.UniqueNameCaption );
			}
		}

		/// <summary>
		/// goes through each operator and checks if the current name matches the new name
		/// </summary>
		/// <param name="renamedEvent">
		/// Event containing which object is being renamed and to what name it will be renamed to
		/// </param>
		private void CheckAllDataflowNodes( DataflowController controller, AbstractObjectRenamedEvent renamedEvent )
		{
			foreach ( ClientInterfaces.IDataflowNode node in controller.Dataflow.Structure.Nodes )
			{
				// Only nodes derived from AbstractDataflowNode carry a name to compare; others are
				// skipped.
				if ( node is AbstractDataflowNode )
				{
					string existingNodeName = ( node as AbstractDataflowNode ).Name;
					string candidateNameFromUserInput = renamedEvent.NewName;
					// Names are compared after trimming and case-sensitively, so " Sort" clashes
					// with "Sort" but "sort" does not. The object being renamed is not excluded,
					// so keeping its current name also counts as a clash.
					if ( existingNodeName.Trim() == candidateNameFromUserInput.Trim() )
					{
						renamedEvent.Cancel = true;
						return;
					}
				}
			}
		}

		/// <summary>
		/// goes through each report and checks if the current name matches the new name
		/// </summary>
		/// <param name="renamedEvent">
		/// Event containing which object is being renamed and to what name it will be renamed to
		/// </param>
		private void CheckAllReportNodes( DataflowController controller, AbstractObjectRenamedEvent renamedEvent )
		{
			foreach ( Report report in controller.Dataflow.Reports.Nodes )
			{
				string existingNodeName = report.Name;
				string candidateNameFromUserInput = renamedEvent.NewName;

				if ( existingNodeName.Trim() == candidateNameFromUserInput.Trim() )
				{
					renamedEvent.Cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// goes through each inspection point and checks if the current name matches the new name
		/// </summary>
		/// <param name="renamedEvent">
		/// Event containing which object is being renamed and to what name it will be renamed to
		/// </param>
		private void CheckAllInspectionPoints ( DataflowController controller, AbstractObjectRenamedEvent renamedEvent )
		{
			// When no inspection controller exists, inspection point names are not checked.
			DataflowInspectionController insCont = controller.DataflowInspectionController;

			if ( insCont != null )
			{
				foreach ( CanvasInspectionPoint point in insCont.InspectionPoints )
				{
					string existingNodeName = point.Text;
					string candidateNameFromUserInput = renamedEvent.NewName;

					if ( existingNodeName.Trim() == candidateNameFromUserInput.Trim() )
					{
						renamedEvent.Cancel = true;
						return;
					}
				}
			}
		}

	}
}
