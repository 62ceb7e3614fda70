/*
 * Copies a dataflow node's new stage painter onto its canvas node when a StagePainterChangedEvent
 * arrives and redraws the node's image; exceptions are logged and reported as an error.
 */
#region

using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Events;
using log4net;

#endregion

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators
{
    public class StagePainterChangedOperator : IDataflowOperator
    {
        /// <summary>
        ///  Defines a logger for this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (StagePainterChangedOperator));

        public StagePainterChangedOperator()
        {
        }

        #region IDataflowOperator Members

        public bool CanOperate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            return applicationEvent is StagePainterChangedEvent;
        }

        public bool Operate(DataflowController controller, IApplicationEvent applicationEvent)
        {
            var errors = false;
            try
            {
                var stagePainterChangedEvent = applicationEvent as StagePainterChangedEvent;
                // Both the canvas node lookup and the AbstractDataflowNode cast must succeed; if
                // either fails, nothing changes and no error is returned.
                var node =
                    controller.ModelViewAssociation.GetAssociatedCanvasObject(stagePainterChangedEvent.DataflowNode) as
                    CanvasNode;

                var dataflowNode = stagePainterChangedEvent.DataflowNode as AbstractDataflowNode;
                if (dataflowNode != null)
                {
                    if (node != null)
                    {
                        node.Painter = dataflowNode.StagePainter;
                        // SetImage follows the painter assignment so the image is drawn with the
                        // new painter.
                        node.SetImage();
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(string.Format("Error during operator: {0}", e));
                errors = true;
            }
            return errors;
        }

        #endregion
    }
}
