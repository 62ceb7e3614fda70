/*
 * Shows a context menu when the user right-clicks an object on the dataflow canvas. CanOperate
 * accepts only ObjectContextClickedEvent, and Operate relies on that, because it casts the event
 * without checking it. Operate finds the model object behind the clicked canvas object and stores
 * the click point on the canvas. It then asks the ContextMenuProvider for an IActionable, passing
 * every selected canvas object when more than one is selected and the single model object
 * otherwise. Any actions that come back are shown at the click's view point.
 */
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Events;
using System.Drawing;
using log4net;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class DataflowContextMenuOperator : IDataflowOperator
    {
        #region Fields

        /// <summary>
        /// One logger shared by all instances of this operator; it records each call and any
        /// errors.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowContextMenuOperator));
        /// <summary>
        /// Set once by the constructor and never null afterwards, so Operate can call it without a
        /// check.
        /// </summary>
        private ContextMenuProvider contextMenuProvider = null;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Throws when no provider is given, so a usable operator always has a menu source.
        /// </summary>
        public DataflowContextMenuOperator(ContextMenuProvider menuProvider)
        {
            if (menuProvider == null) throw new ArgumentNullException("contextMenuProvider");
            contextMenuProvider = menuProvider;
        }

        #endregion Constructors

        #region Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            //Only allow operation on right clicking on an object
            if (applicationEvent is ObjectContextClickedEvent) return true;
            return false;
        }

        /// <summary>
        /// Returns true on every normal path, including when there is no model object or no menu.
        /// It returns false only when an exception was caught.
        /// </summary>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            bool refreshed = true;
            try
            {
                log.Debug("Operate");

                ObjectContextClickedEvent e = applicationEvent as ObjectContextClickedEvent;

                //Add CanvasObjects
                ICanvasObject[] canvasObjects = e.CanvasObjects;

                // Only e.CanvasObject is looked up here, even when several objects are selected.
                // That single object decides whether any menu is shown at all.
                object obj = controller.ModelViewAssociation.GetAssociatedModelObject(e.CanvasObject);

                // A canvas object with no model behind it gets no menu. This is logged as an error
                // but still counts as a normal result, so true is returned.
                if (obj == null)
                {
                    log.Error(string.Format("No associated dataflow object with this canvas object! {0}", e.CanvasObject));
                    return refreshed;
                }

                log.Debug(string.Format("Dataflow object: {0} of type {1}", obj, obj.GetType().FullName));

                // Record the point onto the canvas that the user click the mouse (we need to know which dynamic port handle to add to).
                controller.Canvas.PointClicked = new Point((int)e.DocPoint.X, (int)e.DocPoint.Y);

                IActionable actionable = null;
                // With several selections, for example three objects, the provider receives the
                // whole array. With one selection it receives the model object found above.
                if (canvasObjects.Length > 1)
                {
                    actionable = contextMenuProvider.GetActionable(canvasObjects, controller);
                }
                else
                {
                    actionable = contextMenuProvider.GetActionable(obj, controller);
                }

                // A null actionable means the provider has no menu for this object, so nothing is
                // shown.
                if (actionable != null)
                    controller.Canvas.ShowContextMenu(actionable.Actions, e.ViewPoint);

            }
            catch (Exception ex)
            {
                // Any exception is logged with its full text instead of being passed on. The
                // caller sees it only as a false return.
                log.Error(string.Format("Error during operator: {0}", ex));
                refreshed = false;
            }

            return refreshed;
        }

        #endregion Members
    }
}
