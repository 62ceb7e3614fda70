using System;
using System.Windows.Forms;

using log4net;
using log4net.Config;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// Starts the designer.
    /// </summary>
    public static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        [STAThread]
        public static void Main()
        {
            XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // A fault in an event handler is logged and shown, and the program goes on.
            Application.ThreadException += (sender, e) =>
            {
                log.Error("Unhandled fault", e.Exception);
                Elvizo.ESD.CM.MessageBox.ShowError(e.Exception.Message, e.Exception);
            };

            log.Info("Starting");
            Composition composition = new Composition();
            Application.Run(composition.MainWindow);
        }
    }
}
