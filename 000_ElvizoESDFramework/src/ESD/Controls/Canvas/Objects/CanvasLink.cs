using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Elvizo.ESD.Controls.Canvas.DragDrop;
using Northwoods.Go;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A link from an output port to an input port, drawn as a right-angled line with an arrow at
    /// its end and, at its middle, icons for its status (error, warning, mapping, conversion).
    /// </summary>
    public class CanvasLink : GoObject, ICanvasLink
    {
        private const float StatusIconSize = 12f;
        private const float Bend = 12f;

        private readonly string id = Guid.NewGuid().ToString();
        private CanvasPort fromPort;
        private CanvasPort toPort;
        private bool attached;
        private readonly List<Color> statusColors = new List<Color>();
        private readonly List<string> statusMarks = new List<string>();

        internal CanvasLink()
        {
        }

        #region ICanvasLink Members

        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// The top-left corner of the area the line covers. The ends follow their ports, so
        /// setting it has no effect.
        /// </summary>
        public override PointF Location
        {
            get { return Bounds.Location; }
            set { }
        }

        public ICanvasPort FromCanvasPort
        {
            get { return fromPort; }
            set { SetEnd(ref fromPort, value as CanvasPort); }
        }

        public ICanvasPort ToCanvasPort
        {
            get { return toPort; }
            set { SetEnd(ref toPort, value as CanvasPort); }
        }

        #endregion

        #region Status

        /// <summary>
        /// The link carries a type conversion.
        /// </summary>
        public bool HasConversion { get; set; }

        /// <summary>
        /// The link has an error (a type mismatch).
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// The link carries a field mapping.
        /// </summary>
        public bool HasMapping { get; set; }

        /// <summary>
        /// The link has a warning (renamed or retyped fields upstream).
        /// </summary>
        public bool HasWarning { get; set; }

        /// <summary>
        /// Sets the status from the channel's field changes: renames or type changes give a
        /// warning, a type mismatch an error; then redraws the status icons.
        /// </summary>
        public void SetLinkStatus(bool hasRenames, bool hasTypeChanges, bool hasTypeMismatch)
        {
            HasWarning = hasRenames || hasTypeChanges;
            HasError = hasTypeMismatch;
            UpdateLinkStatus();
        }

        /// <summary>
        /// Redraws the status icons from the status flags.
        /// </summary>
        public void UpdateLinkStatus()
        {
            statusColors.Clear();
            statusMarks.Clear();
            AddStatus(HasError, Color.Firebrick, "!");
            AddStatus(HasWarning, Color.Orange, "!");
            AddStatus(HasMapping, Color.SeaGreen, "M");
            AddStatus(HasConversion, Color.RoyalBlue, "C");
            Changed();
        }

        private void AddStatus(bool on, Color color, string mark)
        {
            if (on)
            {
                statusColors.Add(color);
                statusMarks.Add(mark);
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0} -> {1}", fromPort, toPort);
        }

        #region Internal

        /// <summary>
        /// Makes the link that suits the two ports: an activity link between activities, a report
        /// link to a report node or from a report port, otherwise a plain link.
        /// </summary>
        internal static CanvasLink Make(ICanvasPort from, ICanvasPort to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            CanvasLink link;
            if (from.CanvasNode is CanvasActivityNode || to.CanvasNode is CanvasActivityNode)
            {
                link = new CanvasActivityLink();
            }
            else if (to.CanvasNode is CanvasReportNode || (from is CanvasPort && ((CanvasPort)from).Report))
            {
                link = new CanvasReportLink();
            }
            else
            {
                link = new CanvasLink();
            }
            link.fromPort = from as CanvasPort;
            link.toPort = to as CanvasPort;
            return link;
        }

        internal DiagramView View { get; set; }

        /// <summary>
        /// Registers the link with its ports (when it joins a canvas).
        /// </summary>
        internal void Attach()
        {
            attached = true;
            if (fromPort != null && !fromPort.Links.Contains(this))
            {
                fromPort.Links.Add(this);
            }
            if (toPort != null && !toPort.Links.Contains(this))
            {
                toPort.Links.Add(this);
            }
        }

        /// <summary>
        /// Takes the link off its ports' link lists (when it leaves a canvas); the link still
        /// remembers its ends.
        /// </summary>
        internal void Detach()
        {
            attached = false;
            if (fromPort != null)
            {
                fromPort.Links.Remove(this);
            }
            if (toPort != null)
            {
                toPort.Links.Remove(this);
            }
        }

        private void SetEnd(ref CanvasPort end, CanvasPort port)
        {
            if (end == port)
            {
                return;
            }
            if (end != null)
            {
                end.Links.Remove(this);
            }
            end = port;
            if (end != null && attached && !end.Links.Contains(this))
            {
                end.Links.Add(this);
            }
            Changed();
        }

        /// <summary>
        /// The corner points of the line, from the from-port to the to-port.
        /// </summary>
        internal PointF[] GetPath()
        {
            if (fromPort == null || toPort == null)
            {
                return new PointF[0];
            }
            return Route(fromPort.Location, toPort.Location);
        }

        /// <summary>
        /// A right-angled route from a start point (leaving rightwards) to an end point (entering
        /// leftwards).
        /// </summary>
        internal static PointF[] Route(PointF start, PointF end)
        {
            if (end.X - start.X >= 2 * Bend)
            {
                float midX = (start.X + end.X) / 2;
                return new[] { start, new PointF(midX, start.Y), new PointF(midX, end.Y), end };
            }
            float midY = (start.Y + end.Y) / 2;
            if (Math.Abs(end.Y - start.Y) < 2 * Bend)
            {
                midY = Math.Max(start.Y, end.Y) + 3 * Bend;
            }
            return new[]
            {
                start, new PointF(start.X + Bend, start.Y), new PointF(start.X + Bend, midY),
                new PointF(end.X - Bend, midY), new PointF(end.X - Bend, end.Y), end
            };
        }

        /// <summary>
        /// The point halfway along the line.
        /// </summary>
        internal PointF Midpoint
        {
            get { return PointAlong(0.5f); }
        }

        /// <summary>
        /// The point at a fraction (0 = from-port, 1 = to-port) of the line's length.
        /// </summary>
        internal PointF PointAlong(float fraction)
        {
            PointF[] path = GetPath();
            if (path.Length == 0)
            {
                return PointF.Empty;
            }
            float total = 0;
            for (int i = 1; i < path.Length; i++)
            {
                total += Distance(path[i - 1], path[i]);
            }
            float wanted = total * fraction;
            for (int i = 1; i < path.Length; i++)
            {
                float segment = Distance(path[i - 1], path[i]);
                if (wanted <= segment && segment > 0)
                {
                    float t = wanted / segment;
                    return new PointF(path[i - 1].X + (path[i].X - path[i - 1].X) * t,
                                      path[i - 1].Y + (path[i].Y - path[i - 1].Y) * t);
                }
                wanted -= segment;
            }
            return path[path.Length - 1];
        }

        internal RectangleF Bounds
        {
            get
            {
                PointF[] path = GetPath();
                if (path.Length == 0)
                {
                    return RectangleF.Empty;
                }
                float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
                foreach (PointF p in path)
                {
                    left = Math.Min(left, p.X);
                    top = Math.Min(top, p.Y);
                    right = Math.Max(right, p.X);
                    bottom = Math.Max(bottom, p.Y);
                }
                RectangleF r = RectangleF.FromLTRB(left, top, right, bottom);
                r.Inflate(StatusIconSize * 2, StatusIconSize);
                return r;
            }
        }

        /// <summary>
        /// True when the point is within a few pixels of the line.
        /// </summary>
        internal bool HitTest(PointF docPoint, float tolerance)
        {
            PointF[] path = GetPath();
            for (int i = 1; i < path.Length; i++)
            {
                if (DistanceToSegment(docPoint, path[i - 1], path[i]) <= tolerance)
                {
                    return true;
                }
            }
            return false;
        }

        internal void Paint(Graphics g, bool selected)
        {
            PointF[] path = GetPath();
            if (path.Length < 2)
            {
                return;
            }
            using (Pen pen = CreatePen(selected))
            {
                g.DrawLines(pen, path);
                PointF end = path[path.Length - 1], before = path[path.Length - 2];
                CanvasStyle.DrawArrowHead(g, pen.Color, before, end);
            }
            PaintDecorations(g, path);
            if (statusColors.Count > 0)
            {
                PointF mid = Midpoint;
                float x = mid.X - statusColors.Count * (StatusIconSize + 2) / 2;
                for (int i = 0; i < statusColors.Count; i++)
                {
                    RectangleF icon = new RectangleF(x + i * (StatusIconSize + 2), mid.Y - StatusIconSize / 2, StatusIconSize, StatusIconSize);
                    CanvasStyle.DrawStatusIcon(g, icon, statusColors[i], statusMarks[i]);
                }
            }
            if (selected)
            {
                CanvasStyle.DrawHandle(g, path[0]);
                CanvasStyle.DrawHandle(g, path[path.Length - 1]);
            }
        }

        /// <summary>
        /// The pen the line is drawn with.
        /// </summary>
        internal virtual Pen CreatePen(bool selected)
        {
            return new Pen(selected ? CanvasStyle.SelectionColor : Color.DimGray, selected ? 2f : 1.3f);
        }

        /// <summary>
        /// Draws what a kind of link adds to its line.
        /// </summary>
        internal virtual void PaintDecorations(Graphics g, PointF[] path)
        {
        }

        internal static float Distance(PointF a, PointF b)
        {
            float dx = a.X - b.X, dy = a.Y - b.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal static float DistanceToSegment(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
            {
                return Distance(p, a);
            }
            float t = Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));
            return Distance(p, new PointF(a.X + t * dx, a.Y + t * dy));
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
