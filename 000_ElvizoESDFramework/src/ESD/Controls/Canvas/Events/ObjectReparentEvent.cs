using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// Raised when the user drags a node into or out of a subgraph: once before the canvas
    /// changes the node's parent and once after.
    /// </summary>
    public class ObjectReparentEvent : AbstractCanvasObjectEvent
    {
        public ObjectReparentEvent(string canvasID, ICanvasObject canvasObject, ICanvasObject parentObject,
                                   bool isRemoved, bool beforeChange)
            : base(canvasID, canvasObject)
        {
            ParentObject = parentObject;
            IsRemoved = isRemoved;
            BeforeChange = beforeChange;
        }

        /// <summary>
        /// The subgraph the object goes into or comes out of.
        /// </summary>
        public ICanvasObject ParentObject { get; private set; }

        /// <summary>
        /// True when the object leaves <see cref="ParentObject"/>, false when it enters it.
        /// </summary>
        public bool IsRemoved { get; private set; }

        /// <summary>
        /// True for the event raised before the change, false for the one after it.
        /// </summary>
        public bool BeforeChange { get; private set; }
    }
}
