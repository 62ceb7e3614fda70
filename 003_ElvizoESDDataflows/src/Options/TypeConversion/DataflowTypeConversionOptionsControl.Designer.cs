namespace Elvizo.ESD.Dataflows.Options.TypeConversion
{
	partial class DataflowTypeConversionOptionsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
		private System.Windows.Forms.CheckBox checkBoxOverrideSysDefaults;
		private Elvizo.ESDCommonUI.TypeConversion.TypeConversionOptionsControl
			typeConversionOptionsControl;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		  System.ComponentModel.ComponentResourceManager resources =
		    new System.ComponentModel.ComponentResourceManager(
		      typeof (DataflowTypeConversionOptionsControl));
		  this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		  this.checkBoxOverrideSysDefaults = new System.Windows.Forms.CheckBox();
		  this.typeConversionOptionsControl =
		    new Elvizo.ESDCommonUI.TypeConversion.TypeConversionOptionsControl();
		  this.tableLayoutPanelMain.SuspendLayout();
		  ((System.ComponentModel.ISupportInitialize)
		    (this.typeConversionOptionsControl)).BeginInit();
		  ((System.ComponentModel.ISupportInitialize) (this)).BeginInit();
		  this.SuspendLayout();
		  //
		  // tableLayoutPanelMain
		  //
		  resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
		  this.tableLayoutPanelMain.Controls.Add(
		    this.checkBoxOverrideSysDefaults, 0, 0);
		  this.tableLayoutPanelMain.Controls.Add(this.typeConversionOptionsControl, 0, 1);
		  this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		  //
		  // checkBoxOverrideSysDefaults
		  //
		  resources.ApplyResources(this.checkBoxOverrideSysDefaults,
		    "checkBoxOverrideSysDefaults");
		  this.checkBoxOverrideSysDefaults.Name = "checkBoxOverrideSysDefaults";
		  this.checkBoxOverrideSysDefaults.UseVisualStyleBackColor = true;
		  this.checkBoxOverrideSysDefaults.CheckedChanged +=
		    new System.EventHandler(this.checkBoxUseGlobalOptions_CheckedChanged);
		  //
		  // typeConversionOptionsControl
		  //
		  resources.ApplyResources(this.typeConversionOptionsControl,
		    "typeConversionOptionsControl");
		  this.typeConversionOptionsControl.BackColor = System.Drawing.SystemColors.Control;
		  this.typeConversionOptionsControl.ForeColor = System.Drawing.SystemColors.ControlText;
		  this.typeConversionOptionsControl.HasModifyPermission = false;
		  this.typeConversionOptionsControl.MinimumSize = new System.Drawing.Size(680, 460);
		  this.typeConversionOptionsControl.Name = "typeConversionOptionsControl";
		  this.typeConversionOptionsControl.ReadOnly = false;
		  //
		  // DataflowTypeConversionOptionsControl
		  //
		  resources.ApplyResources(this, "$this");
		  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		  this.Controls.Add(this.tableLayoutPanelMain);
		  this.Name = "DataflowTypeConversionOptionsControl";
		  this.tableLayoutPanelMain.ResumeLayout(false);
		  this.tableLayoutPanelMain.PerformLayout();
		  ((System.ComponentModel.ISupportInitialize)
		    (this.typeConversionOptionsControl)).EndInit();
		  ((System.ComponentModel.ISupportInitialize) (this)).EndInit();
		  this.ResumeLayout(false);
		  this.PerformLayout();
		}

		#endregion
	}
}
