using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised before the canvas deletes the user's selection. Handlers may cancel the deletion or
    /// narrow <see cref="CanvasObjects"/>; the canvas deletes what is left when not cancelled.
    /// </summary>
    public class ObjectDeletingEvent : AbstractDiagramEvent
    {
        public ObjectDeletingEvent(string canvasID, ICanvasObject[] canvasObjects) : base(canvasID)
        {
            CanvasObjects = canvasObjects ?? new ICanvasObject[0];
        }

        /// <summary>
        /// The objects about to be deleted.
        /// </summary>
        public ICanvasObject[] CanvasObjects { get; set; }

        /// <summary>
        /// Set by a handler to keep the objects.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
