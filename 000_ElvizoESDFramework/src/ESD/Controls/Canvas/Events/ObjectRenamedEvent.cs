using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user renames a node, subgraph or link label in place on the canvas.
    /// </summary>
    public class ObjectRenamedEvent : AbstractObjectRenamedEvent
    {
        public ObjectRenamedEvent(string canvasID, ICanvasObject canvasObject, string oldName, string newName)
            : base(canvasID, canvasObject, oldName, newName)
        {
        }
    }
}
