using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Elvizo.ESD.Controls.Canvas.Events;
using Northwoods.Go;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A named watch point drawn as a small lens on a link, a quarter of the way from one of its
    /// ends: near the to-port for the link's input side, near the from-port for its output side.
    /// <see cref="GoObject.Location"/> is the lens's centre.
    /// </summary>
    public class CanvasInspectionPoint : GoObject, ICanvasInspectionPoint
    {
        private const float Radius = 7f;

        private readonly string id = Guid.NewGuid().ToString();
        private readonly IEventMediator eventMediator;
        private ICanvasLink link;
        private bool inputChannel;
        private string text;
        private PointF location;

        /// <summary>
        /// Creates a point for one side of a link; <see cref="Initialize"/> puts it on the link.
        /// </summary>
        public CanvasInspectionPoint(ICanvasLink link, bool inputChannel, string text, IEventMediator eventMediator)
        {
            if (link == null)
            {
                throw new ArgumentNullException("link");
            }
            this.link = link;
            this.inputChannel = inputChannel;
            this.text = text ?? string.Empty;
            this.eventMediator = eventMediator;
        }

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The point's name, drawn beside it.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                Changed();
            }
        }

        /// <summary>
        /// The centre of the lens in document coordinates.
        /// </summary>
        public override PointF Location
        {
            get { return location; }
            set
            {
                location = value;
                Changed();
            }
        }

        /// <summary>
        /// Puts the point on its link.
        /// </summary>
        public void Initialize()
        {
            UpdatePosition();
        }

        /// <summary>
        /// Puts the point back on its link after the link has moved.
        /// </summary>
        public void UpdatePosition()
        {
            CanvasLink canvasLink = link as CanvasLink;
            if (canvasLink != null)
            {
                Location = canvasLink.PointAlong(inputChannel ? 0.75f : 0.25f);
            }
            else if (link.FromCanvasPort != null && link.ToCanvasPort != null)
            {
                PointF from = link.FromCanvasPort.Location, to = link.ToCanvasPort.Location;
                float t = inputChannel ? 0.75f : 0.25f;
                Location = new PointF(from.X + (to.X - from.X) * t, from.Y + (to.Y - from.Y) * t);
            }
        }

        /// <summary>
        /// Moves the point onto a side of another (or the same) link.
        /// </summary>
        public void Move(ICanvasLink newLink, bool newInputChannel)
        {
            if (newLink == null)
            {
                throw new ArgumentNullException("newLink");
            }
            link = newLink;
            inputChannel = newInputChannel;
            UpdatePosition();
        }

        /// <summary>
        /// True when the point is on the link.
        /// </summary>
        public bool IsSameChannel(ICanvasLink otherLink)
        {
            return link == otherLink;
        }

        /// <summary>
        /// True when the point is on the given side of the link.
        /// </summary>
        public bool IsSamePosition(ICanvasLink otherLink, bool otherInputChannel)
        {
            return link == otherLink && inputChannel == otherInputChannel;
        }

        public override string ToString()
        {
            return text;
        }

        #region Internal

        internal DiagramView View { get; set; }

        internal RectangleF Lens
        {
            get { return new RectangleF(location.X - Radius, location.Y - Radius, 2 * Radius, 2 * Radius); }
        }

        internal RectangleF LabelBounds
        {
            get
            {
                SizeF size = CanvasStyle.MeasureLabel(text);
                return new RectangleF(location.X + Radius + 2, location.Y - Radius - size.Height, size.Width, size.Height);
            }
        }

        internal RectangleF Bounds
        {
            get { return RectangleF.Union(Lens, LabelBounds); }
        }

        internal bool HitTest(PointF docPoint)
        {
            return Lens.Contains(docPoint) || LabelBounds.Contains(docPoint);
        }

        /// <summary>
        /// Offers a new name through an <see cref="InspectionPointRenameEvent"/> and keeps it
        /// unless a handler cancels.
        /// </summary>
        internal void Rename(string canvasID, string newName, IEventMediator fallbackMediator)
        {
            InspectionPointRenameEvent renameEvent = new InspectionPointRenameEvent(canvasID, this, text, newName);
            IEventMediator mediator = eventMediator ?? fallbackMediator;
            if (mediator != null)
            {
                mediator.FireEvent(renameEvent);
            }
            if (!renameEvent.Cancel)
            {
                Text = newName;
            }
        }

        internal void Paint(Graphics g, bool selected)
        {
            RectangleF lens = Lens;
            g.FillEllipse(Brushes.LightYellow, lens);
            using (Pen pen = new Pen(selected ? CanvasStyle.SelectionColor : Color.DarkOrange, selected ? 2f : 1.5f))
            {
                g.DrawEllipse(pen, lens);
                g.DrawEllipse(pen, lens.Left + 4, lens.Top + 4, lens.Width - 8, lens.Height - 8);
            }
            CanvasStyle.DrawLabel(g, text, LabelBounds, selected);
        }

        private void Changed()
        {
            if (View != null)
            {
                View.DocumentChanged();
            }
        }

        #endregion
    }
}
