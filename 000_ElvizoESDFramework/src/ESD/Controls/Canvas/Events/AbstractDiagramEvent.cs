using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Base of every event a canvas raises: it carries the ID of the canvas it came from, so the
    /// controllers sharing one event mediator can keep to their own canvas.
    /// </summary>
    public abstract class AbstractDiagramEvent : AbstractEvent
    {
        private readonly string canvasID;

        /// <summary>
        /// Creates the event for the canvas with the given ID.
        /// </summary>
        protected AbstractDiagramEvent(string canvasID)
        {
            this.canvasID = canvasID;
        }

        /// <summary>
        /// The ID of the canvas that raised the event.
        /// </summary>
        public string CanvasID
        {
            get { return canvasID; }
        }
    }
}
