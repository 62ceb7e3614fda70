// Stand-in for Infragistics.Win.Misc.UltraButton: a push button with an Infragistics appearance, built on the WinForms Button.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// A button; the image and colors of its <see cref="Appearance"/> show on it.
    /// </summary>
    public class UltraButton : Button
    {
        private Appearance appearance = new Appearance();

        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value ?? new Appearance();
                Invalidate();
            }
        }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseHotTracking { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The appearance is usually filled in after it is assigned, so it is applied when drawing.
            if (appearance.ImageResolved != null && Image != appearance.ImageResolved)
            {
                Image = appearance.ImageResolved;
                ImageAlign = string.IsNullOrEmpty(Text) ? System.Drawing.ContentAlignment.MiddleCenter : System.Drawing.ContentAlignment.MiddleLeft;
            }
            if (!appearance.ForeColor.IsEmpty && ForeColor != appearance.ForeColor)
            {
                ForeColor = appearance.ForeColor;
            }
            base.OnPaint(e);
        }
    }
}
