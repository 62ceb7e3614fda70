using System.Drawing;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A process-flow activity. Marks on its sides show whether it joins all incoming transitions
    /// or any one, and whether it follows all outgoing transitions or one.
    /// </summary>
    public class CanvasActivityNode : CanvasNode
    {
        private bool all;
        private bool splitAll;

        public CanvasActivityNode(CanvasActivityDescriptor descriptor) : base(descriptor)
        {
            all = descriptor.All;
            splitAll = descriptor.SplitAll;
        }

        /// <summary>
        /// True for an and-join (waits for all incoming transitions), false for an xor-join.
        /// </summary>
        public bool All
        {
            get { return all; }
            set
            {
                all = value;
                Repaint();
            }
        }

        /// <summary>
        /// True for an and-split (follows all outgoing transitions), false for an xor-split.
        /// </summary>
        public bool SplitAll
        {
            get { return splitAll; }
            set
            {
                splitAll = value;
                Repaint();
            }
        }

        internal override void PaintBody(Graphics g, RectangleF body)
        {
            g.FillEllipse(Brushes.Honeydew, body);
            g.DrawEllipse(Pens.SeaGreen, body);
            DrawBranchMark(g, new PointF(body.Left + 10, body.Top + 8), all);
            DrawBranchMark(g, new PointF(body.Right - 10, body.Top + 8), splitAll);
        }

        private static void DrawBranchMark(Graphics g, PointF centre, bool and)
        {
            const float r = 3.5f;
            if (and)
            {
                g.DrawLine(Pens.DarkGreen, centre.X - r, centre.Y, centre.X + r, centre.Y);
                g.DrawLine(Pens.DarkGreen, centre.X, centre.Y - r, centre.X, centre.Y + r);
            }
            else
            {
                g.DrawLine(Pens.DarkGreen, centre.X - r, centre.Y - r, centre.X + r, centre.Y + r);
                g.DrawLine(Pens.DarkGreen, centre.X - r, centre.Y + r, centre.X + r, centre.Y - r);
            }
        }

        private void Repaint()
        {
            if (View != null)
            {
                View.DocumentChanged();
            }
        }
    }
}
