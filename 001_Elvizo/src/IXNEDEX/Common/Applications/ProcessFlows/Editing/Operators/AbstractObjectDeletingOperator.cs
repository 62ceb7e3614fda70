/*
 * Lets delete-handling operators ask the user before canvas objects are removed, then raise the
 * delete through a shared ProcessFlowObjectDeleteHelper. AllowDelete shows one Yes/No dialog for
 * the whole selection. After that, the helper can refuse each object by looking at its associated
 * model node. FireDeleteObjectEvent runs a single model object through the same checks. Subclasses
 * supply CanOperate and Operate for their own event types. DeleteHelper must be assigned before
 * either confirmation path runs, because both call it without a check.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Deleting;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.ProcessFlows;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public abstract class AbstractObjectDeletingOperator : IProcessFlowOperator
	{
		#region Fields

		private ProcessFlowObjectDeleteHelper deleteHelper;

		#endregion

		#region Properties

		public ProcessFlowObjectDeleteHelper DeleteHelper
		{
			get { return deleteHelper; }
			set { deleteHelper = value; }
		}

		#endregion

		#region Public Methods

		public abstract bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent);

		public abstract bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent);

		public void FireDeleteObjectEvent(object modelObject, ProcessFlowController controller)
		{
			ICanvasObject associatedCanvasObject = controller.ModelViewAssociation.GetAssociatedCanvasObject(modelObject);
			// This passes only when the single canvas object survived both the dialog and the
			// helper's per-node check, so a refusal at either stage fires nothing.
			if (AllowDelete(new[] {associatedCanvasObject}, controller).Length == 1)
				DeleteHelper.FireDeleteObjectEvent(associatedCanvasObject);
		}

		#endregion

		#region Confirmation

		public ICanvasObject[] AllowDelete(ICanvasObject[] canvasObjects, ProcessFlowController controller)
		{
			string message = null;
			// Exactly one object gets singular wording. Any other count, including an empty array,
			// gets plural wording and still shows the dialog.
			if (canvasObjects.Length == 1)
				message = string.Format(Resources.DeleteConfirm, Resources.ThisItem);
			else
				message = string.Format(Resources.DeleteConfirm, Resources.TheseItems);
			bool deleteConfirmed = MessageBox.Show(message, Resources.DeleteConfirmTitle, MessageBoxButtons.YesNo,
			                                       MessageBoxIcon.Question) == DialogResult.Yes;
			var canvasObjectsAllow = new List<ICanvasObject>();
			// Answering No returns an empty array. Allowed objects keep their input order: with
			// three selected and the helper refusing the second, the first and third come back.
			if (deleteConfirmed)
			{
				foreach (ICanvasObject canvasObject in canvasObjects)
				{
					object processFlowObject = controller.ModelViewAssociation.GetAssociatedModelObject(canvasObject);
					if (DeleteHelper.DeleteConfirmed(processFlowObject as IProcessFlowNode))
						canvasObjectsAllow.Add(canvasObject);
				}
			}
			return canvasObjectsAllow.ToArray();
		}

		#endregion
	}
}
