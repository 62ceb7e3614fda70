using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user double-clicks a canvas object.
    /// </summary>
    public class ObjectDoubleClickedEvent : AbstractCanvasObjectEvent
    {
        public ObjectDoubleClickedEvent(string canvasID, ICanvasObject canvasObject) : base(canvasID, canvasObject)
        {
        }
    }
}
