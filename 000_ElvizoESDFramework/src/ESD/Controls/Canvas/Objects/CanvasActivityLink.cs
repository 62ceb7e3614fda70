using System.Drawing;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A transition between two process-flow activities. It shows its condition as a tool tip and
    /// can carry a triangle at its start (the otherwise transition).
    /// </summary>
    public class CanvasActivityLink : CanvasLink
    {
        private bool showTriangle;

        internal CanvasActivityLink()
        {
        }

        /// <summary>
        /// The text shown when the mouse rests on the link.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Draws a triangle at the start of the link.
        /// </summary>
        public bool ShowTriangle
        {
            get { return showTriangle; }
            set
            {
                showTriangle = value;
                if (View != null)
                {
                    View.DocumentChanged();
                }
            }
        }

        internal override void PaintDecorations(Graphics g, PointF[] path)
        {
            if (showTriangle && path.Length > 1)
            {
                PointF start = path[0];
                PointF[] triangle =
                {
                    new PointF(start.X + 2, start.Y - 6), new PointF(start.X + 12, start.Y), new PointF(start.X + 2, start.Y + 6)
                };
                g.FillPolygon(Brushes.White, triangle);
                g.DrawPolygon(Pens.DimGray, triangle);
            }
        }
    }
}
