using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Context;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Factory
{
    /// <summary>
    /// Creates the contexts that hosts give their plug-in models and views.
    /// </summary>
    public static class PlugInContextFactory
    {
        /// <summary>
        /// Creates a context offering the view state, the dialog factory and the event mediator.
        /// </summary>
        public static IPlugInContext Create(IViewState viewState, CommonEditorDialogFactory dialogFactory, IEventMediator eventMediator)
        {
            return new PlugInContext(viewState, dialogFactory, eventMediator);
        }
    }
}
