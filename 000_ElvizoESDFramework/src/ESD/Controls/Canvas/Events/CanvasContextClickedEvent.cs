using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user right-clicks the empty canvas.
    /// </summary>
    public class CanvasContextClickedEvent : AbstractDiagramEvent
    {
        public CanvasContextClickedEvent(string canvasID, PointF docPoint, Point viewPoint) : base(canvasID)
        {
            DocPoint = docPoint;
            ViewPoint = viewPoint;
        }

        /// <summary>
        /// The clicked point in document coordinates.
        /// </summary>
        public PointF DocPoint { get; private set; }

        /// <summary>
        /// The clicked point in the canvas control's client coordinates.
        /// </summary>
        public Point ViewPoint { get; private set; }
    }
}
