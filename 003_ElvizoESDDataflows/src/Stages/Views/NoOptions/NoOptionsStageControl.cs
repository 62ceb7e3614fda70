/*
 * Placeholder user control with no child controls; construction only applies its stored resources,
 * DPI auto-scaling and name inside a suspended layout.
 */
using System.ComponentModel;
using Elvizo.ESD.Controls;
using System.Windows.Forms;

namespace Elvizo.ESD.Dataflows.Stages.Views.NoOptions
{
    public class NoOptionsStageControl : Elvizo.ESD.Controls.UserControl
    {
        public NoOptionsStageControl()
        {
            InitializeComponent();
        }

        #region InitializeComponents

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NoOptionsStageControl));
            ((ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // NoOptionsStageControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Name = "NoOptionsStageControl";
            ((ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
        }

        #endregion

    }
}
