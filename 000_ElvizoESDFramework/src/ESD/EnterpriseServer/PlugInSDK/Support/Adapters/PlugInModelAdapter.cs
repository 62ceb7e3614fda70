using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters
{
    /// <summary>
    /// Carries a plug-in's model where the designer keeps the model of a stage.
    /// </summary>
    public class PlugInModelAdapter
    {
        /// <summary>
        /// Wraps a plug-in model.
        /// </summary>
        public PlugInModelAdapter(IPlugInModel plugInModel)
        {
            PlugInModel = plugInModel;
        }

        /// <summary>
        /// Gets the plug-in's model.
        /// </summary>
        public IPlugInModel PlugInModel { get; private set; }
    }
}
