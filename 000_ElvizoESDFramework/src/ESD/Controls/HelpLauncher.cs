/*
 * Resolves a help topic to a page under the program's Help folder and opens it with the WinForms
 * help viewer. A missing page is logged and reported to the user in a message box, while a failure
 * to open the page is only logged, so no call ends in an exception.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// Opens a help topic: an HTML page of the "Help" folder beside the program.
    /// </summary>
    internal static class HelpLauncher
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(HelpLauncher));

        internal static void ShowTopic(Control owner, string topic)
        {
            // A null or empty topic is ignored silently, with no log entry and no message.
            if (string.IsNullOrEmpty(topic))
            {
                return;
            }

            string page = Path.Combine(Path.Combine(Application.StartupPath, "Help"), topic);
            if (!File.Exists(page))
            {
                log.WarnFormat("Help topic '{0}' not found at {1}", topic, page);
                System.Windows.Forms.MessageBox.Show(owner, string.Format("The help topic '{0}' is not installed.", topic),
                                                     "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                Help.ShowHelp(owner, page);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Cannot open help topic '{0}'", topic), ex);
            }
        }
    }
}
