/*
 * Saves a process flow being edited to the process flow service and keeps the editing context,
 * check-out state and event listeners in step with the result. The private Save chain first
 * decides whether saving is allowed and gets an ID if the metadata has none. It then converts the
 * flow and its view data into a ProcessFlowDefinition and adds or updates that on the service.
 * Afterwards InternalPostSave either resets the context's dirty state and raises
 * ProcessFlowSavedEvent or shows the collected errors. EventMediator and ProcessFlowServiceHelper
 * are assigned through properties and must be set before saving or checking in and out.
 */
using log4net;

using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.CM;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ProcessFlowService;
using Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization;
using Elvizo.ESD.Dataflows.Events.Versioning;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Conversion;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESDCommonUI;
using System;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Saving
{
	public class ProcessFlowSaveHelper
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ProcessFlowSaveHelper));

		private IEventMediator eventMediator;

		private readonly ProcessFlowIDHelper idHelper;
		private readonly ProcessFlowConverter converter;
		private readonly Common.Applications.ProcessFlows.Canvas.Serialization.ViewSerializer serializer;
		private ProcessFlowServiceHelper processFlowServiceHelper;

		public CommonEditorDialogFactory CommonEditorDialogFactory { get; set; }

		public IEventMediator EventMediator
		{
			get => eventMediator;
			set => eventMediator = value;
		}

		public ProcessFlowServiceHelper ProcessFlowServiceHelper
		{
			get => processFlowServiceHelper;
			set => processFlowServiceHelper = value;
		}

		public ProcessFlowSaveHelper(
			ProcessFlowIDHelper processFlowIDHelper,
			ProcessFlowConverter processFlowConverter,
			Common.Applications.ProcessFlows.Canvas.Serialization.ViewSerializer viewSerializer)
		{
			CommonEditorDialogFactory = null;

			if (processFlowIDHelper == null)
			{
				throw new ArgumentNullException(nameof(processFlowIDHelper));
			}
			if (processFlowConverter == null)
			{
				throw new ArgumentNullException(nameof(processFlowConverter));
			}
			if (viewSerializer == null)
			{
				throw new ArgumentNullException(nameof(viewSerializer));
			}

			idHelper = processFlowIDHelper;
			converter = processFlowConverter;
			serializer = viewSerializer;
		}

		/// <summary>
		/// Returns Yes without prompting when there is no context or nothing is dirty. Otherwise it
		/// returns the user's answer, except that a Yes whose save fails becomes Cancel; No is
		/// passed through without saving.
		/// </summary>
		public MessageResult SaveEditingContext(ProcessFlowEditingContext context)
		{
			MessageResult messageResult = MessageResult.Yes;
			if (context != null && context.Dirty)
			{
				messageResult = MessageBox.Show(
					Resources.SaveChangesConfirmation
					, null
					, MessageButtons.YesNoCancel
					, MessageIcon.Question);

				if (messageResult == MessageResult.Yes)
				{
					eventMediator.FireEvent(new SaveEvent());
					if (!Save(context).Success)
					{
						messageResult = MessageResult.Cancel;
					}
				}
			}

			return messageResult;
		}

		public SaveResults Save(ProcessFlow processFlow, string defaultName, bool newFlow)
		{
			// Passes no editing context or controller, so this path does no permission check, no
			// check-out and no post-save context update.
			return Save(null, processFlow, new SaveOptions() { DefaultName = defaultName }, newFlow);
		}

		public SaveResults SaveAndCheckout(ProcessFlowEditingContext context)
		{
			return SaveAndCheckout(context, new SaveOptions() { DefaultName = context.UIContainer.FlowID });
		}

		public SaveResults SaveAndCheckout(ProcessFlowEditingContext context, SaveOptions options)
		{
			// Read before saving because a successful save sets NewFlow to false; only a flow that
			// was new gets checked out afterwards.
			bool newFlow = context.NewFlow;
			SaveResults results = Save(context, options);
			if (results.Success && newFlow)
			{
				CheckOutProcessFlow(context);
			}

			return results;
		}

		public SaveResults SaveAsAndCheckout(ProcessFlowEditingContext context)
		{
			// Captured first because SaveAs replaces the metadata ID and the context's FlowID; the
			// old ID is checked in and the new one checked out only if the save succeeded.
			string oldFlowID = context.UIContainer.FlowID;
			SaveResults results = SaveAs(context);

			if (results.Success)
			{
				CheckInProcessFlow(oldFlowID);
				CheckOutProcessFlow(context);
			}

			return results;
		}

		private SaveResults Save(ProcessFlowEditingContext context)
		{
			return Save(context, new SaveOptions() { DefaultName = context.UIContainer.FlowID });
		}

		private SaveResults Save(ProcessFlowEditingContext context, SaveOptions options)
		{
			SaveResults results = new SaveResults()
			{
				Success = false
			};

			IFlowEditingContextState contextState = context.ContextState;
			ProcessFlowController flowController = context.FlowController as ProcessFlowController;

			bool newFlow = context.NewFlow;
			// New flows skip the permission check entirely; for existing flows CanSaveFlow, which
			// may show a message, is consulted only when the flow is dirty or being exposed.
			// Otherwise results keeps Success false and nothing is shown.
			if (newFlow || ((context.Dirty || options.Expose) && CanSaveFlow(context.FlowController)))
			{
				if (options.Expose)
				{
					// Records the expose as a change kind; SetState(None) clears it again when the
					// save succeeds.
					contextState.DirtyType |= ChangeTypes.Exposed;
				}
				results = Save(flowController, options, newFlow);
				InternalPostSave(context, results);
			}

			return results;
		}

		private SaveResults SaveAs(ProcessFlowEditingContext context)
		{
			if (idHelper == null)
			{
				throw new InvalidOperationException("Need id helper to save as!");
			}

			SaveResults results = new SaveResults()
			{
				Success = false
			};

			ProcessFlowController flowController = context.FlowController as ProcessFlowController;
			ProcessFlowMetadata metadata = flowController.ProcessFlow.Metadata as ProcessFlowMetadata;
			SaveOptions saveOptions = new SaveOptions()
			{
				DefaultName = metadata.ID
			};

			// Returns false on cancel, and the flow and its metadata stay untouched.
			if (idHelper.GetProcessFlowID(metadata, saveOptions))
			{
				// Regenerating every structure and metadata ID and clearing the check-out user
				// makes the copy a distinct flow; NewFlow = true makes Save use AddDefinition and
				// bypass CanSaveFlow.
				flowController.ProcessFlow.Structure.RegenerateAllIDs();
				metadata.RegenerateAllIDs();
				metadata.CheckedOutUser = string.Empty;
				context.NewFlow = true;

				// temporarily make the thing editable
				IFlowAccessMode originalAccessMode = flowController.AccessMode;
				flowController.AccessMode = new FullAccess();
				results = Save(context, saveOptions);
				// On success the full access mode stays on the controller; only a failed save
				// restores the original mode.
				if (!results.Success)
				{
					flowController.AccessMode = originalAccessMode;
				}
			}

			return results;
		}

		private SaveResults Save(ProcessFlowController controller, SaveOptions options, bool newFlow)
		{
			if (controller == null)
			{
				throw new ArgumentNullException(nameof(controller));
			}

			return Save(controller, controller.ProcessFlow, options, newFlow);
		}

		private SaveResults Save(
			ProcessFlowController controller
			, ProcessFlow processFlow
			, SaveOptions options
			, bool newFlow)
		{
			SaveResults results = new SaveResults();

			ProcessFlowMetadata flowMetadata = processFlow.Metadata as ProcessFlowMetadata;

			log.Debug($"Saving process flow with id {flowMetadata.ID}");

			// Fails only when the metadata had no ID and the user cancelled the ID dialog.
			if (InternalPreSave(processFlow, options))
			{
				ProcessFlowDefinition definition = new ProcessFlowDefinition();
				converter.ConvertToDefinition(processFlow, definition);

				ProcessFlowEditingContext.InsertViewData(definition, controller, serializer);

				// InternalSave only ever sets Success to false, on an exception; otherwise results
				// keeps the value it was created with.
				InternalSave(newFlow, definition, results);

				// Raised once the service call has returned, carrying the controller's
				// ValidateControlPane.
				if (options.Expose)
				{
					eventMediator.FireEvent(new VersionExposeToggleEvent() { ValidateControlPane = controller.ValidateControlPane });
				}
			}
			else
			{
				results.Success = false;
			}

			return results;
		}

		private bool InternalPreSave(ProcessFlow processFlow, SaveOptions options)
		{
			bool good = true;

			ProcessFlowMetadata metadata = processFlow.Metadata as ProcessFlowMetadata;
			// Only an empty ID opens the ID dialog; an existing ID is reused as is.
			if (string.IsNullOrEmpty(metadata.ID))
			{
				log.Debug("ID is null or empty so get new ID");
				good = idHelper.GetProcessFlowID(metadata, options);
			}

			return good;
		}

		private void InternalSave(bool newflow, ProcessFlowDefinition processFlowDefinition, SaveResults results)
		{
			IProcessflowService service = ServiceFacade.Instance.ProcessflowService;
			try
			{
				// New flows are added and existing ones updated; on an exception the formatted
				// text goes into Errors for DisplaySaveError.
				if (newflow)
				{
					log.Debug("AddDefinition");
					service.AddDefinition(processFlowDefinition);
				}
				else
				{
					log.Debug("UpdateDefinition");
					service.UpdateDefinition(processFlowDefinition);
				}
			}
			catch (Exception ex)
			{
				log.Error($"Error during save: {ex}");
				results.Success = false;
				results.Errors.Add(string.Format(Resources.SaveProcessflowErrorMessageFormat, ex));
			}
		}

		private void InternalPostSave(ProcessFlowEditingContext context, SaveResults results)
		{
			if (results.Success)
			{
				InternalPostSaveSucceed(context);
			}
			else
			{
				DisplaySaveError(results);
			}
		}

		private void InternalPostSaveSucceed(ProcessFlowEditingContext context)
		{
			ProcessFlowMetadata metadata = ((context.FlowController as ProcessFlowController).ProcessFlow.Metadata as ProcessFlowMetadata);

			// NewFlow is cleared so later saves update instead of add, and the context takes the
			// possibly new ID before listeners hear of the save.
			context.NewFlow = false;
			context.FlowID = metadata.ID;

			eventMediator.FireEvent(new ProcessFlowSavedEvent(metadata.ID));

			// Clears DirtyType and Dirty in one step.
			context.ContextState.SetState(ChangeTypes.None);
		}

		private void DisplaySaveError(SaveResults results)
		{
			// A failure with no recorded errors, such as a cancelled ID dialog, shows nothing.
			if (results.Errors.Count > 0)
			{
				MessageBox.ShowError(Resources.SaveProcessflowErrorMessage, results.Errors);
			}
		}

		private void CheckInProcessFlow(string flowId)
		{
			if (processFlowServiceHelper.IsCheckedOut(flowId))
			{
				processFlowServiceHelper.CheckIn(flowId);
			}
		}

		private void CheckOutProcessFlow(IEditingContext context)
		{
			IFlowController flowController = context.FlowController as IFlowController;
			// Skips flows this helper already tracks; IsCheckOut becomes true only when the
			// service returned a definition marked as checked out, since CheckOut returns null on
			// failure.
			if (!processFlowServiceHelper.IsCheckedOut(flowController.FlowID))
			{
				ProcessFlowDefinition definition = processFlowServiceHelper.CheckOut(flowController.FlowID);
				flowController.IsCheckOut = definition != null && definition.CheckedOut;
			}
		}

		private bool CanSaveFlow(IFlowController controller)
		{
			bool canSave = false;
			// Saving an existing flow requires both a check-out and write permission; otherwise
			// the user is told and false is returned.
			if (controller.IsCheckOut && controller.HasWritePermission())
			{
				canSave = true;
			}
			else
			{
				MessageBox.Show(string.Format(Resources.NoSaveForCheckOutProcessflow, controller.FlowID)
					, Resources.UnableToSave
					, MessageButtons.OK
					, MessageIcon.Stop);
			}

			return canSave;
		}
	}
}
