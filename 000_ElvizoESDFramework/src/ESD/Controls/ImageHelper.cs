using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Images the program's windows share.
    /// </summary>
    public static class ImageHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ImageHelper));

        private static Icon appIcon;

        /// <summary>
        /// The program's icon: the one of its executable, or the system's application icon where the
        /// executable has none.
        /// </summary>
        public static Icon GetAppIcon()
        {
            if (appIcon == null)
            {
                try
                {
                    appIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                }
                catch (Exception ex)
                {
                    log.Debug("No icon in the executable: " + ex.Message);
                }
                appIcon = appIcon ?? SystemIcons.Application;
            }
            return appIcon;
        }
    }
}
