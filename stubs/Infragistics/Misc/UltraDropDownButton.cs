// Stand-in for Infragistics.Win.Misc.UltraDropDownButton: a button that opens a popup control under it, built on the WinForms Button.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// How a drop-down button splits its face; only the drop-down part is drawn here.
    /// </summary>
    public enum SplitButtonDisplayStyle { Standard, DropDownButtonOnly }

    /// <summary>
    /// A button whose click opens the popup of <see cref="PopupItemProvider"/> under it.
    /// </summary>
    public class UltraDropDownButton : Button
    {
        private bool acceptsFocus = true;

        public UltraDropDownButton()
        {
            Appearance = new Appearance();
        }

        public Appearance Appearance { get; set; }

        public UltraPopupControlContainer PopupItemProvider { get; set; }

        public string PopupItemKey { get; set; }

        public SplitButtonDisplayStyle Style { get; set; }

        /// <summary>
        /// False keeps the focus where it is when the button is clicked (so a text caret stays in place).
        /// </summary>
        public bool AcceptsFocus
        {
            get { return acceptsFocus; }
            set
            {
                acceptsFocus = value;
                SetStyle(ControlStyles.Selectable, value);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (PopupItemProvider != null)
            {
                PopupItemProvider.Show(this, new Point(0, Height));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The drop-down arrow at the right of the face.
            int x = Width - 12;
            int y = Height / 2 - 1;
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                e.Graphics.FillPolygon(brush, new[] { new Point(x, y), new Point(x + 6, y), new Point(x + 3, y + 3) });
            }
        }
    }
}
