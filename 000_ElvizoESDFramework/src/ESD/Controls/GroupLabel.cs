using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The heading of a group of fields: its text followed by an etched line across the rest of
    /// the label.
    /// </summary>
    public class GroupLabel : System.Windows.Forms.Label
    {
        public GroupLabel()
        {
            AutoSize = false;
            TextAlign = ContentAlignment.MiddleLeft;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EtchedLine.DrawAfterText(this, e.Graphics);
        }
    }

    /// <summary>
    /// Draws the etched line the heading labels put after their text.
    /// </summary>
    internal static class EtchedLine
    {
        private const int Gap = 4;

        internal static void DrawAfterText(System.Windows.Forms.Label label, Graphics graphics)
        {
            int textWidth = TextRenderer.MeasureText(graphics, label.Text, label.Font).Width;
            int left = label.Padding.Left + (label.Text.Length > 0 ? textWidth + Gap : 0);
            int right = label.ClientSize.Width - label.Padding.Right - 1;
            if (right <= left)
            {
                return;
            }
            int y = label.ClientSize.Height / 2;
            using (var dark = new Pen(SystemColors.ControlDark))
            using (var light = new Pen(SystemColors.ControlLightLight))
            {
                graphics.DrawLine(dark, left, y, right, y);
                graphics.DrawLine(light, left, y + 1, right, y + 1);
            }
        }
    }
}
