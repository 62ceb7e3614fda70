using System;
using System.Drawing;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.Dataflows.NodeSpecs.Builders;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Channels;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Managers;
using Elvizo.ESD.Managers.Painters;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    /// <summary>
    /// This class represents the dataflow editor context menu Operator. 
    /// </summary>
    internal class DataflowEditMenuOperator : IDataflowOperator
    {
        #region -- Class Members --

        private static readonly ILog log =
            LogManager.GetLogger(typeof(DataflowEditMenuOperator));
        #endregion

        #region -- Data Members --

        private ContextMenuProvider contextMenuProvider;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Initializes a new instance of <see cref="DataflowEditMenuOperator"/>.
        /// </summary>
        /// <param name="menuProvider">The context menu Provider.</param>
        public DataflowEditMenuOperator(ContextMenuProvider menuProvider)
        {
            if (menuProvider == null)
            {
                // The name in the exception is the field name, not the parameter name.
                throw new ArgumentNullException("contextMenuProvider");
            }
            contextMenuProvider = menuProvider;
        }

        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Checks if the operator is capable of performing the operation contained in the event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation is valid; otherwise, false.</returns>
        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is CanvasContextClickedEvent;
        }

        /// <summary>
        /// Operates the specified application event.
        /// </summary>
        /// <param name="controller">The dataflow controller.</param>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns>True if the operation returns an error and should terminate
        /// the loop; otherwise, false.</returns>
        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            // Returns true after a normal run and false only when an exception is caught.
            bool returnValue = true;
            try
            {
                log.Debug("Operate");
                CanvasContextClickedEvent evt = applicationEvent as CanvasContextClickedEvent;
                if (evt != null)
                {
                    // Coordinates are cut to whole numbers, for example (12.7, 3.2) becomes (12,
                    // 3). The point is stored before the menu is built so the provider can read
                    // where the user clicked.
                    controller.Canvas.PointClicked = new Point { X = (int)evt.DocPoint.X, Y = (int)evt.DocPoint.Y };
                    
                    IActionable actionable = contextMenuProvider.GetActionable(controller.Canvas, controller);

                    if (actionable != null)
                    {
                        // The menu opens at the view point, while the document point above is kept
                        // for the actions.
                        controller.Canvas.ShowContextMenu(actionable.Actions, evt.ViewPoint);
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Error during operator: {0}", exception));
                returnValue = false;
            }
            return returnValue;
        }

        #endregion
    }
}
