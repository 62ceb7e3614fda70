using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when objects were dropped on the canvas from outside (the toolbox).
    /// </summary>
    public class ObjectDroppedEvent : AbstractDiagramEvent
    {
        public ObjectDroppedEvent(string canvasID, ICanvasObject[] canvasObjects) : base(canvasID)
        {
            CanvasObjects = canvasObjects ?? new ICanvasObject[0];
        }

        /// <summary>
        /// The objects the drop added.
        /// </summary>
        public ICanvasObject[] CanvasObjects { get; private set; }
    }
}
