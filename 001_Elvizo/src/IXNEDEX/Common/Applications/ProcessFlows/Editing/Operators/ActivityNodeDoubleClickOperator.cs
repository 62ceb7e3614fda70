/*
 * Opens the view of a model object when its canvas node is double-clicked. CanOperate requires a
 * CanvasNode that already has a model association. Operate looks up that model object and calls
 * ShowView only if it is IViewable. It returns false after showing the view and true otherwise.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Managers.Views;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Operators
{
	internal class ActivityNodeDoubleClickOperator : IProcessFlowOperator
	{
		#region Logger

		private static readonly ILog log = LogManager.GetLogger(typeof (ActivityNodeDoubleClickOperator));

		#endregion

		#region IProcessFlowOperator Members

		public bool CanOperate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			bool canOperate = false;
			var doAction = applicationEvent as ObjectDoubleClickedEvent;
			if (doAction != null)
			{
			    canOperate = doAction.CanvasObject is CanvasNode && controller.ModelViewAssociation.IsAssociatedCanvasObject(doAction.CanvasObject);
				log.Debug(string.Format("CanOperate result = {0}", canOperate));
			}
			return canOperate;
		}

		public bool Operate(ProcessFlowController controller, IApplicationEvent applicationEvent)
		{
			log.Debug("Operate");
			bool cancel = true;
			var doAction = applicationEvent as ObjectDoubleClickedEvent;

            // doAction is non-null here only because CanOperate has already checked the event
            // type.
            object objectModel = controller.ModelViewAssociation.GetAssociatedModelObject(doAction.CanvasObject);
		    
            if (objectModel is IViewable)
			{
				log.Debug("Found association, showing node view...");
                (objectModel as IViewable).ShowView();
				cancel = false;
			}
			return cancel;
		}

		#endregion
	}
}
