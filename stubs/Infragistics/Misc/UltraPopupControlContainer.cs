// Stand-in for Infragistics.Win.Misc.UltraPopupControlContainer: shows a control as a drop-down popup, built on ToolStripDropDown.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// Shows <see cref="PopupControl"/> in a drop-down under an owner control until it is closed or loses focus.
    /// </summary>
    public class UltraPopupControlContainer : Component
    {
        private Control popupControl;
        private ToolStripDropDown dropDown;

        public UltraPopupControlContainer(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>
        /// The control shown in the popup; it stays hidden until <see cref="Show(Control)"/>.
        /// </summary>
        public Control PopupControl
        {
            get { return popupControl; }
            set
            {
                popupControl = value;
                if (popupControl != null)
                {
                    popupControl.Visible = false;
                }
            }
        }

        public void Show(Control owner, Point location)
        {
            if (popupControl == null)
            {
                return;
            }
            Close();
            Size size = popupControl.Size;
            popupControl.Visible = true;
            ToolStripControlHost host = new ToolStripControlHost(popupControl) { AutoSize = false, Size = size, Margin = Padding.Empty, Padding = Padding.Empty };
            dropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoClose = true };
            dropDown.Items.Add(host);
            dropDown.Show(owner, location);
            popupControl.Focus();
        }

        public void Close()
        {
            if (dropDown != null)
            {
                dropDown.Close();
            }
        }
    }
}
