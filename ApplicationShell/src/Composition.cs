using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;

namespace Elvizo.ESD.ApplicationShell
{
    /// <summary>
    /// The composition root: creates the event mediator, the parts' real classes and the main
    /// window, and joins them.
    /// </summary>
    public class Composition
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Composition));

        public Composition()
        {
            EventMediator = new EventMediator();
            MainWindow = new MainWindow(EventMediator);
            log.Info("Composed");
        }

        public EventMediator EventMediator { get; private set; }

        public MainWindow MainWindow { get; private set; }
    }
}
