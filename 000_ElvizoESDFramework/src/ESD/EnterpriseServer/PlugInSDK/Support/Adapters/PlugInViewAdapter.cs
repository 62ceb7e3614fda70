using System;
using System.Windows.Forms;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Support.Adapters
{
    /// <summary>
    /// Carries a plug-in's settings view, with its model and the view of the stage's run-time
    /// options, where the designer shows the options of a stage.
    /// </summary>
    public class PlugInViewAdapter
    {
        private readonly BaseView settingsView;
        private readonly BaseView runtimeOptionsView;

        /// <summary>
        /// Gets the model the settings view shows.
        /// </summary>
        public PlugInModelAdapter StageSettingModel { get; private set; }

        /// <summary>
        /// Gets the control of the run-time options; null when the stage has none.
        /// </summary>
        public Control RuntimeOptionsControl
        {
            get { return runtimeOptionsView == null ? null : runtimeOptionsView.Control; }
        }

        /// <summary>
        /// Writes the run-time options shown to their model.
        /// </summary>
        public void StoreRuntimeOptionsChangeToModel()
        {
            if (runtimeOptionsView != null)
            {
                runtimeOptionsView.StoreToModel();
            }
        }

        /// <summary>
        /// Shows the routing stored with the run-time options: the settings view is filled again
        /// from its model.
        /// </summary>
        public void ChangeRouting()
        {
            if (StageSettingModel != null)
            {
                settingsView.LoadFromModel(StageSettingModel.PlugInModel);
            }
        }
    }
}
