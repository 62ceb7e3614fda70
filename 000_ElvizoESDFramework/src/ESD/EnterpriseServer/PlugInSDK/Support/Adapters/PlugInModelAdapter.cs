using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters
{
    /// <summary>
    /// Carries a plug-in's model where the designer keeps the model of a stage.
    /// </summary>
    public class PlugInModelAdapter
    {
        /// <summary>
        /// Gets the plug-in's model.
        /// </summary>
        public IPlugInModel PlugInModel { get; private set; }
    }
}
