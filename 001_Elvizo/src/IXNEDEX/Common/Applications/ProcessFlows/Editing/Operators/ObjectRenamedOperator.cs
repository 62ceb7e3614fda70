using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Activities;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	/// <summary>
	/// Keeps activity labels unique when the user renames a node on the canvas.
	/// </summary>
	public class ObjectRenamedOperator : IProcessFlowOperator
	{
		#region Fields

		private const string BaseName = "Activity";

		#endregion

		#region IProcessFlowOperator Members

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return applicationEvent is ObjectRenamedEvent;
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			var renamedEvent = applicationEvent as ObjectRenamedEvent;
			// Renaming to the same name skips the uniqueness check, which would otherwise match
			// the activity itself.
			if (renamedEvent != null && renamedEvent.OldName != renamedEvent.NewName)
			{
				// check if the new name is unique
				CheckAllProcessFlowNodes(controller, renamedEvent);
				if (! renamedEvent.Cancel)
				{
					var activity = controller.ModelViewAssociation.GetAssociatedModelObject(renamedEvent.CanvasObject) as Activity;
					// The controller's label bookkeeping is updated even when no activity is
					// associated; only the label write needs one. A name it refuses (it throws on a
					// blank one) leaves the event cancelled, so the canvas keeps the model's label.
					renamedEvent.Cancel = true;
					controller.RenameActivitylabel(BaseName, renamedEvent.OldName, renamedEvent.NewName);
					renamedEvent.Cancel = false;
					if (activity != null) activity.Metadata.Label = renamedEvent.NewName;
				}
			}
			return false;
		}

		private static void CheckAllProcessFlowNodes(ProcessFlowController controller, ObjectRenamedEvent renamedEvent)
		{
			foreach (var processFlowObject in controller.ProcessFlow.Structure)
			{
				if (processFlowObject is IProcessFlowNode)
				{
					var activity = processFlowObject as Activity;
					// Comparison is ordinal and case-sensitive, so names that differ only in case
					// count as unique. Each clash shows its own message.
					if (activity != null && activity.Metadata.Label . Equals(renamedEvent.NewName))
					{
						MessageBox.Show(Resources.UniqueNameText, Resources.UniqueNameCaption);
						renamedEvent.Cancel = true;
					}
				}
			}
		}

		#endregion
	}
}
