using System.Drawing;
using System.Drawing.Drawing2D;

namespace Elvizo.ESD.Controls.Canvas.Objects
{
    /// <summary>
    /// A link that feeds a report, drawn dashed.
    /// </summary>
    public class CanvasReportLink : CanvasLink
    {
        internal CanvasReportLink()
        {
        }

        internal override Pen CreatePen(bool selected)
        {
            Pen pen = base.CreatePen(selected);
            pen.DashStyle = DashStyle.Dash;
            return pen;
        }
    }
}
