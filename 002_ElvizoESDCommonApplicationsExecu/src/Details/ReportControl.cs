/*
 * Hosts a WebBrowser under an Infragistics toolbar that has Save and Print buttons. The
 * constructor runs the designer layout first and then builds the toolbar. Button clicks are routed
 * by tool key to Save or Print, and both work on the same browser instance. Callers load report
 * content through ReportBrowser.
 */
#pragma warning disable CS1591

using System;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;

using Elvizo.ESD.Utilities;

namespace Elvizo.ESD.Common.Applications.Execution.Details
{
	/// <summary>
	/// usercontrol <see cref="Control" />.
	/// </summary>
	public class ReportControl : UserControl
    {
		#region Constants

		/// <summary>
		/// Save key.
		/// </summary>
		private const string KEY_SAVE = "Save";

		/// <summary>
		/// Print key.
		/// </summary>
		private const string KEY_PRINT = "Print";

		/// <summary>
		/// Save icon.
		/// </summary>
		private const string ICON_SAVE = "disk_blue.png";

		/// <summary>
		/// Print icon.
		/// </summary>
		private const string ICON_PRINT = "printer.png";

		#endregion
		#region Properties

		/// <summary>
		/// Gets ReportBrowser.
		/// </summary>
		public WebBrowser ReportBrowser
		{
			// Returns the hosted browser itself, so navigation and document loading are done by
			// the caller on this instance.
			get { return webBrowser1; }
		}

		#endregion
		#region Constructors

		/// <summary>
		/// [Default] constructor - initializes the form.
		/// </summary>
		public ReportControl()
        {
			// Must run first: it creates toolBarsManager1 and webBrowser1, which CreateToolbar and
			// the public methods use.
			InitializeComponent();
			CreateToolbar();
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Print web browser.
		/// </summary>
		public void Print()
        {
			// Acts on whatever document the browser currently holds.
			webBrowser1.Print();
		}

		/// <summary>
		/// Show Save As dialog for web browser.
		/// </summary>
		public void Save()
        {
			webBrowser1.ShowSaveAsDialog();
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Toolbars manager fires 'tool click' event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event args.</param>
		private void OnToolbarsManagerToolClick(object sender, ToolClickEventArgs e)
        {
			// The key is the string given to the ButtonTool constructor; a key matching neither
			// constant is ignored.
			switch (e.Tool.Key)
            {
				case KEY_SAVE:
					this.Save();
					break;
				case KEY_PRINT:
					this.Print();
					break;
			}
		}

		/// <summary>
		/// Create tool bar.
		/// </summary>
		private void CreateToolbar()
        {
			// create toolbar
			toolBarsManager1.Toolbars.AddToolbar("toolbar1");
			// set toolbar properties
			toolBarsManager1.Toolbars["toolbar1"].DockedPosition = DockedPosition.Top;
			// subscribe to click event
			toolBarsManager1.ToolClick += new ToolClickEventHandler(OnToolbarsManagerToolClick);
			// create tools
			ButtonTool toolSave  = new ButtonTool(KEY_SAVE);
			// Both tools are keyed with the same constants the click handler switches on, so the
			// two must stay equal.
			ButtonTool toolPrint = new ButtonTool(KEY_PRINT);
			// add tools to ToolsManager
			toolBarsManager1.Tools.Add(toolSave);
			// The tools are registered with the manager here, and the same instances are added to
			// the toolbar at the end of this method.
			toolBarsManager1.Tools.Add(toolPrint);
			// set tools properties
			toolSave.SharedProps.AppearancesSmall.Appearance.Image  = ImageManager.GetImage(ICON_SAVE);
			// Icons are looked up by file name through ImageManager.
			toolPrint.SharedProps.AppearancesSmall.Appearance.Image = ImageManager.GetImage(ICON_PRINT);
			// Captions come from the resource file.
			toolSave.SharedProps.Caption  = Properties.Resources.SaveCaption;
			toolPrint.SharedProps.Caption = Properties.Resources.PrintCaption;
			// add tools to toolbar
			toolBarsManager1.Toolbars["toolbar1"].Tools.Add(toolSave);
			toolBarsManager1.Toolbars["toolbar1"].Tools.Add(toolPrint);
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		/// <param name="disposing">Boolean.</param>
		protected override void Dispose(bool disposing)
		{
			// toolBarsManager1 was constructed with this container, so disposing the container
			// also releases the manager.
			if (disposing && (components != null))
            {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support 
		/// do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportControl));
            this.toolBarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this.ReportControl_Fill_Panel = new System.Windows.Forms.Panel();
            this._ReportControl_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ReportControl_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ReportControl_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ReportControl_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.toolBarsManager1)).BeginInit();
            this.ReportControl_Fill_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBarsManager1
            // 
            this.toolBarsManager1.DesignerFlags = 1;
            this.toolBarsManager1.DockWithinContainer = this;
            this.toolBarsManager1.ShowQuickCustomizeButton = false;
            // 
            // ReportControl_Fill_Panel
            // 
            resources.ApplyResources(this.ReportControl_Fill_Panel, "ReportControl_Fill_Panel");
            this.ReportControl_Fill_Panel.Controls.Add(this.webBrowser1);
            this.ReportControl_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.ReportControl_Fill_Panel.Name = "ReportControl_Fill_Panel";
            // 
            // _ReportControl_Toolbars_Dock_Area_Left
            // 
            this._ReportControl_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ReportControl_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._ReportControl_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ReportControl_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ReportControl_Toolbars_Dock_Area_Left, "_ReportControl_Toolbars_Dock_Area_Left");
            this._ReportControl_Toolbars_Dock_Area_Left.Name = "_ReportControl_Toolbars_Dock_Area_Left";
            this._ReportControl_Toolbars_Dock_Area_Left.ToolbarsManager = this.toolBarsManager1;
            // 
            // _ReportControl_Toolbars_Dock_Area_Right
            // 
            this._ReportControl_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ReportControl_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._ReportControl_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ReportControl_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ReportControl_Toolbars_Dock_Area_Right, "_ReportControl_Toolbars_Dock_Area_Right");
            this._ReportControl_Toolbars_Dock_Area_Right.Name = "_ReportControl_Toolbars_Dock_Area_Right";
            this._ReportControl_Toolbars_Dock_Area_Right.ToolbarsManager = this.toolBarsManager1;
            // 
            // _ReportControl_Toolbars_Dock_Area_Top
            // 
            this._ReportControl_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ReportControl_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._ReportControl_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ReportControl_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ReportControl_Toolbars_Dock_Area_Top, "_ReportControl_Toolbars_Dock_Area_Top");
            this._ReportControl_Toolbars_Dock_Area_Top.Name = "_ReportControl_Toolbars_Dock_Area_Top";
            this._ReportControl_Toolbars_Dock_Area_Top.ToolbarsManager = this.toolBarsManager1;
            // 
            // _ReportControl_Toolbars_Dock_Area_Bottom
            // 
            this._ReportControl_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ReportControl_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._ReportControl_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ReportControl_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ReportControl_Toolbars_Dock_Area_Bottom, "_ReportControl_Toolbars_Dock_Area_Bottom");
            this._ReportControl_Toolbars_Dock_Area_Bottom.Name = "_ReportControl_Toolbars_Dock_Area_Bottom";
            this._ReportControl_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.toolBarsManager1;
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            // 
            // ReportControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ReportControl_Fill_Panel);
            this.Controls.Add(this._ReportControl_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ReportControl_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ReportControl_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._ReportControl_Toolbars_Dock_Area_Top);
            this.Name = "ReportControl";
            ((System.ComponentModel.ISupportInitialize)(this.toolBarsManager1)).EndInit();
            this.ReportControl_Fill_Panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        /// <summary>
        /// Owns the components that were given it at construction and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager toolBarsManager1;
        private System.Windows.Forms.Panel ReportControl_Fill_Panel;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea
                _ReportControl_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea
                _ReportControl_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea
                _ReportControl_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea
                _ReportControl_Toolbars_Dock_Area_Bottom;
        /// <summary>
        /// ScriptErrorsSuppressed is set to true in InitializeComponent, so script errors in a
        /// loaded page don't raise dialogs.
        /// </summary>
        private System.Windows.Forms.WebBrowser webBrowser1;

		#endregion
	}
}
