using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user right-clicks a canvas object.
    /// </summary>
    public class ObjectContextClickedEvent : AbstractCanvasObjectEvent
    {
        public ObjectContextClickedEvent(string canvasID, ICanvasObject canvasObject, ICanvasObject[] canvasObjects,
                                         PointF docPoint, Point viewPoint)
            : base(canvasID, canvasObject)
        {
            CanvasObjects = canvasObjects ?? new ICanvasObject[] { canvasObject };
            DocPoint = docPoint;
            ViewPoint = viewPoint;
        }

        /// <summary>
        /// The selected objects at the time of the click (the clicked one among them).
        /// </summary>
        public ICanvasObject[] CanvasObjects { get; private set; }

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
