using System.Drawing;
using System.Windows.Forms;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// A section heading with a bevelled line after its text.
    /// </summary>
    public class BevelLabel : System.Windows.Forms.Label
    {
        public BevelLabel()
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
}
