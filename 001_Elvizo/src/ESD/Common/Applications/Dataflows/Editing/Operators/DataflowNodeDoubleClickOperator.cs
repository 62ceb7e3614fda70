/*
 * Opens the view of a dataflow node when its canvas node is double-clicked. CanOperate accepts
 * only an ObjectDoubleClickedEvent whose canvas object is an ICanvasNode that has an associated
 * model object. Operate looks up that model object and calls ShowView when it is IViewable. It
 * returns false when a view was opened and true otherwise.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Managers.Views;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class DataflowNodeDoubleClickOperator : IDataflowOperator
    {

        /// <summary>
        /// Records CanOperate decisions and Operate calls at debug level.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowNodeDoubleClickOperator));
        #region Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            bool result = false;
            ObjectDoubleClickedEvent ode = applicationEvent as ObjectDoubleClickedEvent;

            if (ode != null)
            {
                // Both conditions are needed. Links and ports are not nodes, and a node without a
                // model object has nothing to show.
                result = ode.CanvasObject is ICanvasNode && controller.ModelViewAssociation.IsAssociatedCanvasObject(ode.CanvasObject);
                log.Debug(string.Format("CanOperate result = {0}", result));
            }

            return result;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            log.Debug("Operate");
            // The result stays true unless a view is actually opened below.
            bool refreshed = true;
            ObjectDoubleClickedEvent ode = applicationEvent as ObjectDoubleClickedEvent;
            object modelObject = controller.ModelViewAssociation.GetAssociatedModelObject(ode.CanvasObject);

            // Model objects that are not IViewable are skipped quietly, and the method returns
            // true.
            if (modelObject is IViewable)
            {
                log.Debug("Found association, showing node view...");
                (modelObject as IViewable).ShowView();

                // Set to false after the view opens, so this path is the only one that returns
                // false.
                refreshed = false;
            }

            return refreshed;
        }

        #endregion Members
    }
}
