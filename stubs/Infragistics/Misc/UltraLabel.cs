// Stand-in for Infragistics.Win.Misc.UltraLabel: a text label with an Infragistics appearance, built on the WinForms Label.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// A label; its <see cref="Appearance"/> colors, bold font, alignment and image are applied when it is shown.
    /// </summary>
    public class UltraLabel : Label
    {
        private Appearance appearance = new Appearance();

        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value ?? new Appearance();
                ApplyAppearance();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyAppearance();
        }

        /// <summary>
        /// Runs only when Appearance is replaced or the handle is created, so later edits to the
        /// current Appearance object show nothing, unlike Infragistics, which repaints on such
        /// changes.
        /// </summary>
        private void ApplyAppearance()
        {
            if (!appearance.ForeColor.IsEmpty)
            {
                ForeColor = appearance.ForeColor;
            }
            if (!appearance.BackColor.IsEmpty)
            {
                BackColor = appearance.BackColor;
            }
            if (appearance.ImageResolved != null)
            {
                Image = appearance.ImageResolved;
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            }
            if (appearance.TextHAlign == HAlign.Left)
            {
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
            else if (appearance.TextHAlign == HAlign.Center)
            {
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            }
            else if (appearance.TextHAlign == HAlign.Right)
            {
                TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            }
            System.Drawing.Font resolved = appearance.ResolveFont(Font);
            if (resolved != Font)
            {
                Font = resolved;
            }
        }
    }
}
