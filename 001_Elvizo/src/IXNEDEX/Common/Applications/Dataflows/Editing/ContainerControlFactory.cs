/*
 * Creates a flow UI container by delegating to the configured builder, and returns null when the
 * builder declines.
 */
using Elvizo.ESD.Common.Applications.Editing;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    public class ContainerControlFactory
    {
        private IContainerControlBuilder containerControlBuilder;

        public IContainerControlBuilder ContainerControlBuilder
        {
            get
            {
                return containerControlBuilder;
            }

            set
            {
                containerControlBuilder = value;
            }
        }

        #region IContainedControlFactory Members

        /// <summary>
        /// ContainerControlBuilder must be set first, because it is dereferenced here without a
        /// null check.
        /// </summary>
        public IFlowUIContainer BuildContainerControl()
        {
            IFlowUIContainer ui = null;

            if (containerControlBuilder.CanBuild())
            {
                ui = containerControlBuilder.Build();
            }

            return ui;
        }
        #endregion
    }
}
