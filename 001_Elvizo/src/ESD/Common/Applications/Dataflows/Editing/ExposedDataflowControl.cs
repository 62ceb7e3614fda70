using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Shared;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Controls;
using Elvizo.ESD.Controls.Canvas.Events;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESDCommonUI;

using log4net;
using UserControl = Elvizo.ESD.Controls.UserControl;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
	using Resources = Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources;

	/// <summary>
	/// UI control for exposed dataflow operator.
	/// </summary>
	[HelpTopic( "Modify_a_Subflow.html" )]
	public class ExposedDataflowControl : UserControl
	{
		private static readonly ILog log = LogManager.GetLogger( typeof( ExposedDataflowControl ) );

		private Elvizo.ESD.Controls.Label errorExplanationLabel;
		private Elvizo.ESD.Controls.Button usedByButton;

		/// <summary>
		/// The common editor dialog factory.
		/// </summary>
		private CommonEditorDialogFactory factory;

		private System.ComponentModel.Container components;

		/// <summary>
		/// Gets or sets the common editor dialog factory.
		/// </summary>
		public CommonEditorDialogFactory CommonEditorDialogFactory
		{
			get
			{
				return this.factory;
			}
			set
			{
				this.factory = value;
			}
		}

		private string dataflowID = string.Empty;

		/// <summary>
		/// ID of the dataflow.
		/// </summary>
		public string DataflowID
		{
			get
			{
				return this.dataflowID;
			}
			set
			{
				this.dataflowID = value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ExposedDataflowControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The icon label is added after InitializeComponent, so it is appended behind the
			// designer's label and button in the Controls collection and is never positioned by
			// the resource file.
			this.CreateIcon();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components!=null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExposedDataflowControl));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			this.errorExplanationLabel = new Elvizo.ESD.Controls.Label();
			this.usedByButton = new Elvizo.ESD.Controls.Button();
			this.SuspendLayout();
			// 
			// errorExplanationLabel
			// 
			resources.ApplyResources(this.errorExplanationLabel, "errorExplanationLabel");
			this.errorExplanationLabel.Name = "errorExplanationLabel";
			// 
			// usedByButton
			// 
			resources.ApplyResources(this.usedByButton, "usedByButton");

			appearance1.BackColor = System.Drawing.SystemColors.Control;
			appearance1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.usedByButton.Appearance = appearance1;
			this.usedByButton.Name = "usedByButton";
			this.usedByButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
			this.usedByButton.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
			this.usedByButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
			this.usedByButton.Click += new System.EventHandler(this.OnUsedByButtonClick);
			// 
			// ExposedDataflowControl
			// 
			this.Controls.Add(this.errorExplanationLabel);
			this.Controls.Add(this.usedByButton);
			this.Name = "ExposedDataflowControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Disable used by button if no dataflow ID exists
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoad ( object sender, EventArgs e )
		{
			// The button state is decided once, when the control loads; setting DataflowID after
			// that point does not re-enable or disable it.
			if ( this.dataflowID == null || this.dataflowID == string.Empty )
			{
				this.usedByButton.Enabled = false;
			}
			else
			{
				this.usedByButton.Enabled = true;
			}
		}

		/// <summary>
		/// Creates icon and add it to the display.
		/// </summary>
		private void CreateIcon()
		{
			// A borderless 32 by 32 label is used to show the error image at a fixed offset of
			// 15,15.
			Elvizo.ESD.Controls.Label bitmap = new Elvizo.ESD.Controls.Label();
			bitmap.Location = new Point(15, 15);
			bitmap.Name = "label2";
			bitmap.TabIndex = 5;
			bitmap.Text = "";
			bitmap.AutoSize = false;
			bitmap.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			bitmap.Size = new Size(32, 32);
			bitmap.BorderStyle = System.Windows.Forms.BorderStyle.None;
			bitmap.Image = Elvizo.ESD.Utilities.ImageManager.GetImage("error_32.png");
			bitmap.Visible = true;
			bitmap.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// Add the image to this UserControl
			this.Controls.Add(bitmap);
		}

		/// <summary>
		/// Called when used by button is clicked.
		/// </summary>
		/// <param name="sender">The button clicked.</param>
		/// <param name="e">Event arguments.</param>
		public void OnUsedByButtonClick(object sender, EventArgs e)
		{
			// The viewer gets whatever ID is held at click time; the button is only enabled when
			// that ID was non-empty at load.
			UsedByViewer usedByView = new UsedByViewer();
			usedByView.Initialize( dataflowID );
			// The factory must be assigned before the button is clicked, since it is dereferenced
			// here without a check.
			CommonEditorDialog dialog = factory.CreateCommonEditorDialog(
				usedByView, 
				Resources.UsedByTitle, 
				EditorButtons.OK);
			// The dialog is modal and offers only OK, so the result is not examined.
			dialog.ShowDialog();
		}
	}
}
