/*
 * Opens a modal dialog for editing a dataflow's type conversion settings as soon as it is
 * constructed, and the constructor returns only after the dialog closes. A flow without its own
 * settings is shown the system settings with override off. Edits set Dirty, and OK or Apply write
 * the control's result into the flow metadata.
 */
using System;
using Elvizo.ESD.CM;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Dataflows.Options.TypeConversion
{
	public class TypeConversionOptionsView
	{
		public TypeConversionOptionsView(Dataflow Dataflow,
			CommonEditorDialogFactory CommonEditorDialogFactory)
		{
			dataflow = Dataflow;

			var conversionMetadata =
				((DataflowMetadata) dataflow.Metadata).ConversionMetadata;

			var hasModifyPermission = GetPermission(Permission.Name, Permission.Name,
				2);

			optionsControl = new DataflowTypeConversionOptionsControl();
			optionsControl.Initialize();

			// Example: a flow with null ConversionMetadata loads the global settings with
			// overridingDefaults false; if the user ticks override and presses OK, the edited copy
			// is stored. Unticking on a flow that had its own settings stores null.
			optionsControl.LoadData(conversionMetadata ?? GetGlobalSettings(),
				conversionMetadata != null, hasModifyPermission);

			// This is assigned after LoadData, so setting the check box during loading does not
			// mark the view dirty.
			optionsControl.ContentChanged = ContentChanged;

			optionsDialog = CommonEditorDialogFactory.CreateCommonEditorDialog(
				optionsControl, Properties.Resources.TypeConversionOptionsCaption,
				EditorButtons.OK | EditorButtons.Cancel | EditorButtons.Apply);

			optionsControl.CommonEditorDialog = optionsDialog;
			optionsDialog.ButtonClicked += optionEditor_ButtonClicked;

			optionsDialog.ShowDialog();
		}

		public bool Dirty { get; private set; }

		private bool applied;

		private readonly CommonEditorDialog optionsDialog;
		private readonly DataflowTypeConversionOptionsControl optionsControl;
		private readonly Dataflow dataflow;

		Permission Permission = new Permission()
		{
			Group = "Platform",
			DisplayName = "System Conversion Configuration",
			CanRead = true,
			CanWrite = true,
			CanCreate = false,
			CanDelete = false,
			CanExecute = false,
			Read = true,
			Write = true,
			Create = false,
			Delete = false,
			Execute = false,
		};

		private void optionEditor_ButtonClicked(object sender, CommonEditorEventArg e)
		{
			// Only OK or Apply after a change validates and writes to the flow metadata. OK or Apply
			// with no change skips both. Once applied, a later Cancel keeps the flow marked changed.
			if (((e.ButtonClicked == EditorResult.OK) || (e.ButtonClicked == EditorResult.Apply)) && Dirty)
			{
				var validationResult = optionsControl.ValidationResult;

				// Setting e.Cancel and returning before the save leaves Dirty true and the
				// metadata unchanged.
				if (!validationResult.Valid)
				{
					MessageBox.Show(validationResult, DataflowOptions.InvalidTypeConversionOptionsTitle);

					e.Cancel = true;
					return;
				}

				(dataflow.Metadata as DataflowMetadata).ConversionMetadata
					= optionsControl.SaveData();
				// Remembered so that a later Cancel, or an OK with no change, still reports Dirty
				// as true.
				applied = true;
			}
			else
				Dirty = applied;
		}

		private void ContentChanged(object sender, EventArgs e)
		{
			Dirty = true;
		}

		private ConversionMetadata GetGlobalSettings()
		{
			return new ConversionMetadataFactory(ServiceFacade.Instance.ConversionService).Create();
		}

		private bool GetPermission(string id, string type, int permission)
		{
			return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
		}
	}
}
