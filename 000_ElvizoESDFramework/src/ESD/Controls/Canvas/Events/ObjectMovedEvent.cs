using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised after the user has moved a canvas object.
    /// </summary>
    public class ObjectMovedEvent : AbstractCanvasObjectEvent
    {
        public ObjectMovedEvent(string canvasID, ICanvasObject canvasObject) : base(canvasID, canvasObject)
        {
        }
    }
}
