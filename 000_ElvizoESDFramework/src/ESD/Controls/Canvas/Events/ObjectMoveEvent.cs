using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user has dragged a canvas object to a new place, before the canvas keeps
    /// it there. A handler may change <see cref="NewLocation"/>, or set <see cref="Cancel"/> to
    /// send the object back to <see cref="OldLocation"/>.
    /// </summary>
    public class ObjectMoveEvent : AbstractCanvasObjectEvent
    {
        public ObjectMoveEvent(string canvasID, ICanvasObject canvasObject, PointF oldLocation, PointF newLocation)
            : base(canvasID, canvasObject)
        {
            OldLocation = oldLocation;
            NewLocation = newLocation;
        }

        /// <summary>
        /// Where the object was before the drag.
        /// </summary>
        public PointF OldLocation { get; private set; }

        /// <summary>
        /// Where the object is to be; handlers may change it.
        /// </summary>
        public PointF NewLocation { get; set; }

        /// <summary>
        /// Set by a handler to undo the move.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
