/*
 * A container builder that always says it can build and returns a new CanvasViewer from each Build
 * call. It stores the Spring application context it is given, though Build never reads it.
 */
using Elvizo.ESD.Common.Applications.Editing;
using Spring.Context;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    public class CanvasViewerBuilder : IContainerControlBuilder, IApplicationContextAware
    {
        private IApplicationContext applicationContext;

        public CanvasViewerBuilder()
        {
        }

        #region IContainerControlBuilder Members

        public bool CanBuild()
        {
            return true;
        }

        public IFlowUIContainer Build()
        {
            return new CanvasViewer();
        }
        #endregion

        #region IApplicationContextAware Members

        public IApplicationContext ApplicationContext
        {
            get { return applicationContext; }
            set { applicationContext = value; }
        }

        #endregion
    }
}
