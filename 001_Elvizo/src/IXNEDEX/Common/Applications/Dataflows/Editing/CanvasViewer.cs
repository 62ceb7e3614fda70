/*
 * A Windows Forms user control that hosts a single EditContextControl filling its whole area and
 * serves as a flow UI container. CanvasControl and FlowID are passed through to that inner
 * control, while Dirty, FlowType, Version and New are stored on the viewer itself. Setting New to
 * true also marks the viewer dirty, and SetTitle copies the flow id into the parent control's
 * text.
 */
using System;
using System.Windows.Forms;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.EmbeddedFlow;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Controls;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.SAL.DataTypes.Versioning;
using System.ComponentModel;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	public class CanvasViewer : Elvizo.ESD.Controls.UserControl, IFlowUIContainer
	{
        private Container components;

        public Elvizo.ESD.Common.Applications.Editing.IEditContextControl EditContextControl { get; private set; }
        
        /// <summary>
        /// Defaults are not dirty and flow type "Job". The inner control is created here, and
        /// CanvasControl and FlowID read it without a null check.
        /// </summary>
        public CanvasViewer()
        {
            Dirty = false;
            FlowType = "Job";

            InitializeComponent();

            EditContextControl = new EditContextControl() {Dock = DockStyle.Fill};

            Controls.Add(EditContextControl as System.Windows.Forms.UserControl);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CanvasViewer));
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // CanvasViewer
            // 
            this.Name = "CanvasViewer";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Does nothing until the viewer has a parent, so call it once the viewer is placed in its
        /// host.
        /// </summary>
        public void SetTitle()
        {
            if (Parent != null)
            {
                Parent.Text = FlowID;
            }
        }

        #region IFlowUIContainer Members

        public CanvasControl CanvasControl
        {
            get { return EditContextControl.CanvasControl; }
            set { EditContextControl.CanvasControl = value; }
        }

        public String FlowID
        {
            get { return EditContextControl.Id; }
            set { EditContextControl.Id = value; }
        }

        public String FlowType { get; set; }

        public VersionHistory Version { get; set; }

        public bool Dirty { get; set; }

        private bool isNew;

        /// <summary>
        /// Setting false leaves Dirty as it was, so a new flow stays dirty until something clears
        /// Dirty directly.
        /// </summary>
        public bool New
        {
            get { return isNew; }
            set
            {
                isNew = value;
                if (isNew)
                {
                    Dirty = true;
                }
            }
        }

        #endregion

	}
}
