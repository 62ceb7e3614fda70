/*
 * Shows a context menu for the model object behind a right-clicked canvas object. Operate resolves
 * the model object through the association and asks the injected provider for an actionable for
 * it. If one comes back, its actions are shown at the click's view point. A missing association is
 * logged and no menu is shown.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ContextMenu;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	public class ProcessFlowContextMenuOperator : IProcessFlowOperator
	{
		#region Logger

		private static readonly ILog log = LogManager.GetLogger(typeof (ProcessFlowContextMenuOperator));

		#endregion

		private  ProcessFlowContextMenuProvider contextMenuProvider;

		public ProcessFlowContextMenuOperator(ProcessFlowContextMenuProvider menuProvider)
		{
			if (menuProvider == null)
				throw new ArgumentNullException("contextMenuProvider");
			contextMenuProvider = menuProvider;
		}

		#region IProcessFlowOperator Members

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			return (applicationEvent is ObjectContextClickedEvent);
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			// Returns true on the normal path, whether or not a menu appeared, and false only when
			// an exception is caught.
			bool cancel = true;
			try
			{
				log.Debug("Operate");
				var clickedEvent = applicationEvent as ObjectContextClickedEvent;
               
                // clickedEvent is non-null here only because CanOperate admits only
                // ObjectContextClickedEvent.
                object processFlowObject = controller.ModelViewAssociation.GetAssociatedModelObject(clickedEvent.CanvasObject);
				if (processFlowObject == null)
				{
					log.Error(string.Format("No associated processFlow object with this canvas object! {0}", clickedEvent.CanvasObject));
				}
				else
				{
					log.Debug(string.Format("Dataflow object: {0} of type {1}", processFlowObject, processFlowObject.GetType().FullName));
					var actionable = contextMenuProvider.GetActionable(processFlowObject, controller);
					if (actionable != null)
					{
						controller.Canvas.ShowContextMenu(actionable.Actions, clickedEvent.ViewPoint);
					}
				}
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Error during operator: {0}", ex));
                cancel = false;
			}
			return cancel;
		}

		#endregion
	}
}
