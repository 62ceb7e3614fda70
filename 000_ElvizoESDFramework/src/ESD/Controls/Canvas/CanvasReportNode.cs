using System.Drawing;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Controls.Canvas.Objects.Descriptors;

namespace Elvizo.ESD.Controls.Canvas
{
    /// <summary>
    /// A report on a dataflow canvas, drawn as a page with a folded corner; its input ports take
    /// the links from the stages that feed it.
    /// </summary>
    public class CanvasReportNode : CanvasNode
    {
        public CanvasReportNode(CanvasReportDescriptor descriptor) : base(descriptor)
        {
        }

        internal override void PaintBody(Graphics g, RectangleF body)
        {
            const float fold = 10f;
            PointF[] page =
            {
                new PointF(body.Left + 4, body.Top), new PointF(body.Right - 4 - fold, body.Top),
                new PointF(body.Right - 4, body.Top + fold), new PointF(body.Right - 4, body.Bottom),
                new PointF(body.Left + 4, body.Bottom)
            };
            g.FillPolygon(Brushes.Ivory, page);
            g.DrawPolygon(Pens.Goldenrod, page);
            g.DrawLines(Pens.Goldenrod, new[]
            {
                new PointF(body.Right - 4 - fold, body.Top), new PointF(body.Right - 4 - fold, body.Top + fold),
                new PointF(body.Right - 4, body.Top + fold)
            });
        }
    }
}
