using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user renames a canvas object in place. Handlers that refuse the name set
    /// <see cref="Cancel"/>; the canvas then puts the old name back.
    /// </summary>
    public abstract class AbstractObjectRenamedEvent : AbstractCanvasObjectEvent, IRenamedEvent
    {
        private readonly string oldName;
        private readonly string newName;

        protected AbstractObjectRenamedEvent(string canvasID, ICanvasObject canvasObject, string oldName, string newName)
            : base(canvasID, canvasObject)
        {
            this.oldName = oldName ?? string.Empty;
            this.newName = newName ?? string.Empty;
        }

        public string OldName
        {
            get { return oldName; }
        }

        public string NewName
        {
            get { return newName; }
        }

        /// <summary>
        /// Set by a handler to refuse the new name.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
