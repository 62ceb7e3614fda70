using System.Windows.Forms;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The base of the program's own dialogs: centred on their owner, with the program's icon, and
    /// kept off the task bar.
    /// </summary>
    public class ThemeForm : Form
    {
        public ThemeForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Icon = ImageHelper.GetAppIcon();
        }
    }
}
