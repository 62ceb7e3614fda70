using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user selects a canvas object with the mouse.
    /// </summary>
    public class ObjectSelectedEvent : AbstractCanvasObjectEvent
    {
        public ObjectSelectedEvent(string canvasID, ICanvasObject canvasObject) : base(canvasID, canvasObject)
        {
        }
    }
}
