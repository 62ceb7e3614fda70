/*
 * Wraps the shared type conversion editor with an override check box. When the box is unticked,
 * the editor is disabled and read-only, SaveData returns null and validation is skipped. Edits
 * inside the editor and toggling the box are both passed on through ContentChanged.
 */
using System;
using System.Windows.Forms;
using Elvizo.ESDCommonUI;
using Elvizo.ESDCommonUI.TypeConversion;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Base;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Dataflows.Options.TypeConversion
{
  [HelpTopic("1715")]
	public partial class DataflowTypeConversionOptionsControl : Controls.UserControl, IHelpTopic
	{
		/// <summary>
		/// A plain delegate field, so a subscriber that assigns it replaces any earlier handler.
		/// </summary>
		public EventHandler ContentChanged;

		public DataflowTypeConversionOptionsControl()
		{
			InitializeComponent();
			typeConversionOptionsControl.ContentChanged += OnContentChanged;
		}

		public CommonEditorDialog CommonEditorDialog { get; set; }

		public void Initialize()
		{
			typeConversionOptionsControl.Initialize();
		}

		public void LoadData(ConversionMetadata metadata,
			bool overridingDefaults,
			bool hasModifyPermission)
		{
			typeConversionOptionsControl.LoadData(metadata, hasModifyPermission);
			checkBoxOverrideSysDefaults.Checked = overridingDefaults;
			// Only the unticked case needs explicit disabling: a newly created WinForms check box
			// starts unticked, so setting Checked to false raises no CheckedChanged.
			if (!overridingDefaults)
			{
				typeConversionOptionsControl.Enabled = false;
				typeConversionOptionsControl.ReadOnly = true;
			}
		}

		public ConversionMetadata SaveData()
		{
			return checkBoxOverrideSysDefaults.Checked ?
				typeConversionOptionsControl.SaveData() : null;
		}

		public IValidationResult ValidationResult
		{
			get
			{
				var validationResult = new ValidationResult();

				if (checkBoxOverrideSysDefaults.Checked)
				{
					validationResult.Append(typeConversionOptionsControl.ValidationResult);
				}

				return validationResult;
			}
		}

		private void OnContentChanged(object sender, EventArgs e)
		{
			if (ContentChanged != null)
				ContentChanged(sender, e);
		}

		private void checkBoxUseGlobalOptions_CheckedChanged(object sender, System.EventArgs e)
		{
			typeConversionOptionsControl.Enabled = checkBoxOverrideSysDefaults.Checked;
		  typeConversionOptionsControl.ReadOnly = !checkBoxOverrideSysDefaults.Checked;

			// Toggling the override counts as a content change, even with no edit in the editor.
			OnContentChanged(sender, e);
		}

    #region IHelpTopic Members

    public string Topic
    {
		  get { return "1715"; }
    }
    #endregion
	}
}
