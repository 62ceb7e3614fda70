using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised after the user deleted a canvas object (Delete key). A handler may record the
    /// model object it removed in <see cref="Model"/>.
    /// </summary>
    public class ObjectDeletedEvent : AbstractCanvasObjectEvent
    {
        public ObjectDeletedEvent(string canvasID, ICanvasObject canvasObject) : base(canvasID, canvasObject)
        {
        }

        /// <summary>
        /// The model object that was bound to the deleted canvas object, when a handler found it.
        /// </summary>
        public object Model { get; set; }
    }
}
