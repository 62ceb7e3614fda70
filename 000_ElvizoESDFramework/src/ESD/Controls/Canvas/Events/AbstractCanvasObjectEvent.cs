using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// A canvas event about one canvas object.
    /// </summary>
    public abstract class AbstractCanvasObjectEvent : AbstractDiagramEvent
    {
        private readonly ICanvasObject canvasObject;

        protected AbstractCanvasObjectEvent(string canvasID, ICanvasObject canvasObject) : base(canvasID)
        {
            this.canvasObject = canvasObject;
        }

        /// <summary>
        /// The canvas object the event is about.
        /// </summary>
        public ICanvasObject CanvasObject
        {
            get { return canvasObject; }
        }
    }
}
