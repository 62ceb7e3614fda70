using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Asks the canvas that holds the object to take it off (raised once its model object is
    /// gone). It names no canvas: each canvas removes the object only if it holds it.
    /// </summary>
    public class DeleteObjectEvent : AbstractEvent
    {
        public DeleteObjectEvent(ICanvasObject canvasObject)
        {
            if (canvasObject == null)
            {
                throw new ArgumentNullException("canvasObject");
            }
            CanvasObject = canvasObject;
        }

        /// <summary>
        /// The object to remove.
        /// </summary>
        public ICanvasObject CanvasObject { get; private set; }
    }
}
