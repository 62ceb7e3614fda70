/*
 * Saves a dataflow to the dataflow service and handles the check-in, check-out and expose
 * confirmations around a save. Context saves first decide whether a save may run. The private Save
 * then has InternalPreSave secure an acceptable ID, converts the dataflow to a definition with
 * view data, and lets InternalSave add or update it. InternalPostSave either marks the context
 * saved and fires an event, or shows the error. The checkout variants then check in an ID the save
 * replaced and check out the saved one. EventMediator, CommonEditorDialogFactory and
 * DataflowServiceHelper are set through properties, not the constructor, and must be assigned
 * before the methods that use them run.
 */
using System;
using System.Diagnostics;

using log4net;

using Elvizo.ESD.SAL;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas;
using Elvizo.ESD.Common.Applications.Dataflows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.Deleting;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy.UI;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.DataflowService;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Dataflows.Events.Versioning;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.UsedBy;
using Elvizo.ESD.Common.Applications.Editing;
using Elvizo.ESD.Common.Applications.Editing.Flows.Validation;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Flows;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL.Services;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Conversion;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows.Events;
using Elvizo.ESD.CM;
using Elvizo.ESD.ApplicationShell.Events;

using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Saving
{
    using Properties = Elvizo.ESD.Common.Applications.Dataflows.Properties;

    /// <summary>
    /// Helper class responsible for saving the dataflow
    /// </summary>
    public class DataflowSaveHelper
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DataflowSaveHelper));
        /// <summary>
        /// DisplaySaveError looks for these names as substrings of the first error text, which
        /// InternalSave builds from the caught exception. An exception whose text holds one of them
        /// gets its own warning instead of the general error list.
        /// </summary>
        private const string STAGE_REGISTERED_EXCEPTION = "StageRegisteredException";
        private const string INCOMPATIBLE_STAGE_EXCEPTION = "IncompatibleStageException";

        /// <summary>
        /// Required by the constructor; InternalPreSave and SaveAs ask it for a new dataflow ID or
        /// to check an existing one.
        /// </summary>
        private readonly DataflowIDHelper idHelper;
        /// <summary>
        /// Turns the editable Dataflow into the DataflowDefinition that is sent to the service.
        /// </summary>
        private readonly DataflowConverter converter;
        /// <summary>
        /// Used only by the context-free Save path, to add view data to the definition.
        /// </summary>
        private readonly ViewSerializer serializer;
        private CommonEditorDialogFactory commonEditorDialogFactory;
        private IEventMediator eventMediator;
        /// <summary>
        /// Used by CheckIn and CheckOut; CanExpose and CanUnExpose create their own helper instead.
        /// </summary>
        private DataflowServiceHelper dataflowServiceHelper;
        private DataflowChangeListViewer flowChangeListViewer;

        #region Public Properties

        /// <summary>
        /// Gets or sets the CommonEditorDialogFactory instance.
        /// </summary>
        public CommonEditorDialogFactory CommonEditorDialogFactory
        {
            get { return commonEditorDialogFactory; }
            set { commonEditorDialogFactory = value; }
        }

        /// <summary>
        /// Gets or sets the IEventMediator.
        /// </summary>
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        /// <summary>
        /// Gets or sets the DataflowServiceHelper instance.
        /// </summary>
        public DataflowServiceHelper DataflowServiceHelper
        {
            get { return dataflowServiceHelper; }
            set { dataflowServiceHelper = value; }
        }

        /// <summary>
        /// To get DataflowChangeListViewer reference
        /// </summary>
        public DataflowChangeListViewer DataflowChangeListViewer
        {
            // Created on first access with the factory set at that moment, so
            // CommonEditorDialogFactory must be assigned before ConfirmToggleExpose first runs.
            // Later changes to the factory do not reach the cached viewer.
            get { return flowChangeListViewer ?? (flowChangeListViewer = new DataflowChangeListViewer(commonEditorDialogFactory)); }
        }

        #endregion Public Properties

        /// <summary>
        /// All three collaborators are required and a null one throws at once.
        /// </summary>
        public DataflowSaveHelper(DataflowIDHelper dataflowIDHelper, DataflowConverter dataflowConverter,
            ViewSerializer viewSerializer)
        {
            if (dataflowIDHelper == null)
            {
                throw new ArgumentNullException("dataflowIDHelper");
            }
            if (dataflowConverter == null)
            {
                throw new ArgumentNullException("dataflowConverter");
            }
            if (viewSerializer == null)
            {
                throw new ArgumentNullException("viewSerializer");
            }
            idHelper = dataflowIDHelper;
            converter = dataflowConverter;
            serializer = viewSerializer;

        }

        /// <summary>
        /// This method saves the editing context.
        /// </summary>
        /// <param name="context">DataflowEditingContext instance</param>
        /// <returns>The value of MessageResult</returns>
        public MessageResult SaveEditingContext(DataflowEditingContext context)
        {
            // Starts at Yes, so a null or clean context returns Yes without any prompt.
            MessageResult result = MessageResult.Yes;

            if ((context != null) && context.Dirty)
            {
                // Only Yes leads to a save; No and Cancel are returned as the user chose them.
                result = ESD.CM.MessageBox.Show(
                         Properties.Resources.SaveChangesConfirmation, null, MessageButtons.YesNoCancel, MessageIcon.Question);
                if (result == MessageResult.Yes)
                {
                    // SaveEvent goes out before the save runs, so it is fired even when the save
                    // then fails.
                    eventMediator.FireEvent(new SaveEvent());
                    //if the save fails, then don't continue with the close
                    if (!Save(context).Success)
                    {
                        result = MessageResult.Cancel;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This method will check if the given flow is new and does not have an ID, a new one will be
        /// obtained and the flow will be saved followed by doing a checkout on the service.
        /// </summary>
        /// <param name="context">The DataflowEditingContext.</param>
        /// <returns>A SaveResults object.</returns>
        public SaveResults SaveAndCheckout(DataflowEditingContext context)
        {
            SaveOptions options = new SaveOptions();          
            // The current flow ID travels in the options as the default name for any ID request.
            options.DefaultName = context.UIContainer.FlowID;
            return SaveAndCheckout(context, options);
        }

        /// <summary>
        /// This method will check if the given flow is new and does not have an ID, a new one will be
        /// obtained and the flow will be saved followed by doing a checkout on the service.
        /// </summary>
        /// <param name="context">The DataflowEditingContext.</param>
        /// <returns>A SaveResults object.</returns>
        public SaveResults SaveAndCheckout(DataflowEditingContext context, SaveOptions options)
        {
            // Read before Save, because a successful save clears context.NewFlow in
            // InternalPostSaveSucceed.
            bool wasNewDataflow = context.NewFlow;
            // Also read before Save, since InternalPreSave may give the metadata a new ID that
            // InternalPostSaveSucceed copies into the context.
            string oldId = context.UIContainer.FlowID;
            SaveResults results = Save(context, options);

            // Only a flow that was new at the start is checked out here. For example, if it had ID
            // A and the save gave it ID B, A is checked in and B checked out; if the ID stayed A,
            // only the checkout runs.
            if (results.Success && wasNewDataflow)
            {
                // check in our canvas' checked-out flow if saving changed the flow ID
                // this may occur for new flows or flows being saved-as
                if (!oldId.Equals(context.DataflowController.Dataflow.Metadata.ID))
                    this.CheckIn(oldId);

                // CheckOut reads context.FlowID, which the successful save has already set to the
                // saved ID.
                this.CheckOut(context);
            }

            return results;
        }

        /// <summary>
        /// Saves the dataflow as new.
        /// </summary>
        /// <param name="context">The DataflowEditingContext.</param>
        /// <returns>SaveResults object</returns>
        public SaveResults SaveAsAndCheckout(DataflowEditingContext context)
        {
            string oldId = context.UIContainer.FlowID;
            // SaveAs gives the flow a new ID and adds it as a new flow. On success, the old ID is
            // checked in if it is checked out, and the new one is checked out.
            SaveResults results = SaveAs(context);

            if (results.Success)
            {
                CheckIn(oldId); //here we do not want new flow to overwrite old flow
                CheckOut(context);
            }
            return results;
        }

        /// <summary>
        /// Saves a dataflow with no editing context. It skips the checkout and permission check,
        /// changes no context, and neither fires the saved event nor shows an error, so the caller
        /// must read the result.
        /// </summary>
        public SaveResults Save(Dataflow dataflow, string defaultName, bool newDataflow)
        {
            if (dataflow == null)
            {
                throw new ArgumentNullException("dataflow");
            }
            return Save(null, dataflow, new SaveOptions() { DefaultName = defaultName }, newDataflow);

        }

        public SaveResults Save(DataflowEditingContext context)
        {
            return Save(context, new SaveOptions() { DefaultName = context.UIContainer.FlowID});
        }

        public SaveResults Save(DataflowEditingContext context, SaveOptions options)
        {
            SaveResults results = new SaveResults(){Success = false};
            IFlowEditingContextState state = context.ContextState;
            DataflowController dataflowController = context.DataflowController;

            // && binds tighter than ||, so a new flow is saved without the checkout and permission
            // check. An existing flow is saved only if it is dirty or being exposed and
            // CanSaveDataflow passes; CanSaveDataflow, and its message, run only in that case.
            // When nothing is saved, the result keeps Success false and no error is shown.
            if (context.NewFlow
                || (context.Dirty || options.Expose)
                    && CanSaveDataflow(dataflowController))
            {
                if (options.Expose)
                {
                    // Adds the Exposed flag to the dirty type so the DataflowSavedEvent fired
                    // after a successful save reports the expose change too.
                    state.DirtyType |= ChangeTypes.Exposed;
                }

                results = Save(dataflowController, options, context);

                // Runs only after a save was attempted; it either updates the context or shows the
                // error.
                InternalPostSave(context, results);
            }
            return results;
        }

        private SaveResults SaveAs(DataflowEditingContext context)
        {
            if (idHelper == null)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidIDOperationExceptionMsg);
            }

            SaveResults results = new SaveResults(){Success = false};
            DataflowController dataflowController = context.DataflowController;
            DataflowMetadata meta = (DataflowMetadata)dataflowController.Dataflow.Metadata;
            // The ID request defaults to the context's current flow ID.
            SaveOptions options = new SaveOptions(){DefaultName = context.FlowID};

            // retrieve new ID for flow
            // let the user cancel when prompted, if presented
            if (idHelper.GetDataflowID(meta, options))
            {
                // re-create the associations for the new dataflow...
                dataflowController.Dataflow.RegenerateAllIDs();

                // Marks the flow as new so the following save adds it to the service instead of
                // updating the old flow, and so Save(context, options) skips the checkout and
                // permission check.
                context.NewFlow = true;

                // save the current dataflow access mode
                IFlowAccessMode currentAccessMode = dataflowController.AccessMode;

                // use a "full" access mode
                dataflowController.AccessMode = new FullAccess();

                // The ID was just obtained from the ID helper, so InternalPreSave does not
                // validate it again; it still asks for one if the ID is empty.
                options.ValidateID = false;

                results = Save(context, options);

                // restore the original access mode if there was an error
                if (!results.Success)
                {
                    // On success the controller keeps the full access mode.
                    dataflowController.AccessMode = currentAccessMode;
                }

                
            }

            // If the ID request is cancelled, results still has Success false and the flow, its
            // IDs and the access mode are unchanged.
            return results;
        }

        /// <summary>
        /// Validates type matching first and shows any failures. Then, only when there are changes
        /// and the service is already exposed, it checks whether other flows depend on it.
        /// </summary>
        public bool CanExpose(DataflowEditingContext context, DataflowDefinition dataflowDefinition, ChangeTypes changes)
        {
            // A fresh helper is used here, not the DataflowServiceHelper property.
            DataflowServiceHelper helper = new DataflowServiceHelper();
            string serviceID = dataflowDefinition.ID;
            FlowValidationResults results = context.DataflowController.ValidateTypeMatched();

            if (!results.Success)
            {
                context.DataflowValidationHelper.ShowResults(results);
                return false;
            }

            // An exposed service with no dependencies gets the critical-changed and updated events
            // at once, without asking. With dependencies, the user must confirm the change list.
            if (changes != ChangeTypes.None && ServiceFacade.Instance.DataFlowService.IsExposed(serviceID))
            {
                // check for any Critical Changes
                if (!helper.HasDependencies(serviceID))
                {
                    // Diagram should go back to the non-critical state
                    EventMediator.FireEvent(new DataflowCriticalChangedEvent(serviceID));
                    EventMediator.FireEvent(new DataflowUpdatedEvent(serviceID));
                    return true;
                }
                else
                {
                    return ConfirmToggleExpose(serviceID, changes);
                }
            }
            else return true;
        }

        /// <summary>
        /// Returns true at once when no other flow depends on flowId. Otherwise the user must
        /// confirm the change list, and only then are the dependent dataflows un-exposed.
        /// </summary>
        public bool CanUnExpose(string flowId, ChangeTypes changes)
        {
            DataflowServiceHelper helper = new DataflowServiceHelper();
            if (!helper.HasDependencies(flowId))
            {
                return true;
            }

            if (!ConfirmToggleExpose(flowId, changes))
            {
                return false;
            }

            // The dependent helper gets this helper's factory and mediator, so both must be set.
            DataflowDependentHelper dependentHelper = new DataflowDependentHelper
            {
                CommonEditorDialogFactory = commonEditorDialogFactory,
                EventMediator = eventMediator
            };

            dependentHelper.UnExposedDependentDataflows(flowId);

            return true;
        }


        /// <summary>
        /// Shows the change list viewer in a modal dialog with OK, Cancel and Help. Only OK counts
        /// as confirmation, and only then are the critical-changed and updated events fired for
        /// flowId.
        /// </summary>
        private bool ConfirmToggleExpose(string flowId, ChangeTypes changes)
        {
            //Update DataflowChangeListViewer with the DirtyType that has been cleared and DataflowID.
            DataflowChangeListViewer.DirtyType = changes;
            DataflowChangeListViewer.DataflowID = flowId;

            // The factory's result is cast to a Form so it can be shown modally; the cast throws
            // if the factory returns anything else.
            bool returnValue = ((System.Windows.Forms.Form)CommonEditorDialogFactory.CreateCommonEditorDialog(DataflowChangeListViewer,
                    Properties.Resources.CriticalChangesPendingTitle,
                    EditorButtons.OKCancelHelp)).ShowDialog() == System.Windows.Forms.DialogResult.OK;
            if(returnValue)
            {
                EventMediator.FireEvent(new DataflowCriticalChangedEvent(flowId));
                EventMediator.FireEvent(new DataflowUpdatedEvent(flowId));
            }
            return returnValue;
        }

        /// <summary>
        /// Core save for an editing context: context.NewFlow chooses between add and update, and
        /// the context supplies the view data.
        /// </summary>
        private SaveResults Save(DataflowController dataflowController, SaveOptions options, DataflowEditingContext context)
        {
            if (dataflowController == null)
            {
                throw new ArgumentNullException("dataflowController");
            }
            Dataflow dataflow = dataflowController.Dataflow;

            bool newDataflow = context.NewFlow;

            // A new SaveResults starts with Success true and stays so unless InternalSave catches
            // an exception.
            SaveResults results = new SaveResults();
            
            DataflowMetadata meta = (DataflowMetadata)dataflow.Metadata;
            log.Debug(String.Format("Saving dataflow with id {0}", meta.ID));

            // If no acceptable ID can be had, nothing is converted or sent.
            if (InternalPreSave(dataflow, options, newDataflow))
            {
                DataflowDefinition dataflowDefinition = converter.Convert(dataflow);
                // View data is added after conversion and before the definition is sent.
                context.InsertViewData(dataflowDefinition);

                InternalSave(newDataflow, dataflowDefinition, results);
                // The edit control is given the dataflow's current node list after the service
                // call.
                context.UIContainer.EditContextControl.DataflowNodes = dataflow.Structure.Nodes;

                //broadcast the event if exposed is true
                if (options.Expose)
                {
                    // Fired only for expose saves, carrying the controller's ValidateControlPane.
                    eventMediator.FireEvent(new VersionExposeToggleEvent()
                                                {
                                                    ValidateControlPane = 
                                                        dataflowController.ValidateControlPane
                                                });
                }
            }
            else
            {
                results.Success = false;
            }

            return results;
        }

        /// <summary>
        /// Same steps as the context overload, but view data is added through the static
        /// InsertViewData with the given controller and the serializer, and no edit control is
        /// updated.
        /// </summary>
        private SaveResults Save(DataflowController dataflowController, Dataflow dataflow, SaveOptions options, bool newDataflow)
        {
            SaveResults results = new SaveResults();

            DataflowMetadata meta = (DataflowMetadata)dataflow.Metadata;
            log.Debug(String.Format("Saving dataflow with id {0}", meta.ID));

            if (InternalPreSave(dataflow, options, newDataflow))
            {
                DataflowDefinition dataflowDefinition = converter.Convert(dataflow);
                DataflowEditingContext.InsertViewData(dataflowDefinition, dataflowController, serializer);

                InternalSave(newDataflow, dataflowDefinition, results);

                //broadcast the event if exposed is true
                if(options.Expose)
                {
                    eventMediator.FireEvent(new VersionExposeToggleEvent()
                                                {
                                                    ValidateControlPane = 
                                                        dataflowController.ValidateControlPane
                                                });
                }
            }
            else
            {
                results.Success = false;
            }

            return results;
        }

        /// <summary>
        /// Returns true when the metadata has an ID to save under. An empty ID always triggers a
        /// request for a new one. A non-empty ID is checked only for a new flow with
        /// options.ValidateID set, and a failed check also triggers a request.
        /// </summary>
        private bool InternalPreSave(Dataflow dataflow, SaveOptions options, bool newDataflow)
        {

            bool valid = true;
            bool getNewId = false;
            DataflowMetadata meta = (DataflowMetadata)dataflow.Metadata;

            // validate the id in the dataflow
            if (String.IsNullOrEmpty(meta.ID))
            {
                log.Debug("ID is null or empty so get new ID");
                getNewId = true;

                // attempt to get a new ID for this flow
                valid = idHelper.GetDataflowID(meta, options);
            }
            else if (newDataflow && options.ValidateID && !idHelper.ValidateID(meta.ID))
            {
                // attempt to get a new ID for this flow
                valid = idHelper.GetDataflowID(meta, options);
            }

            if (!valid)
            {
                // Only the empty-ID case is cleared; if the ID of a new flow failed validation and
                // no replacement was obtained, the metadata keeps its ID. For example, a new flow
                // with an empty ID whose request is cancelled returns false with the ID still
                // empty, so the next save asks again.
                if (getNewId)
                {
                    // erase saved ID since it wasn't acceptable
                    meta.ID = String.Empty;
                }
            }
            return valid;
        }
        private void InternalSave(bool newDataflow, DataflowDefinition dataflowDefinition, SaveResults results)
        {
            // New flows are added and existing ones updated. Any exception from the service is
            // caught, logged, and turned into Success false plus one formatted error.
            IDataflowService dataflowService = ServiceFacade.Instance.DataFlowService;
            try
            {
                if (newDataflow)
                {
                    log.Debug("AddDataflow");
                    dataflowService.AddDataflow(dataflowDefinition);
                }
                else
                {
                    log.Debug("Update");
                    dataflowService.Update(dataflowDefinition);
                }
            }
            catch (Exception ex)
            {
                log.Error(String.Format("Error during save: {0}", ex));

                results.Success = false;
                // The exception is formatted into the message; DisplaySaveError searches this text
                // for the exception names.
                results.Errors.Add(String.Format(Properties.Resources.SaveDataflowErrorMessageFormat, ex));
            }
        }

        private void InternalPostSave(DataflowEditingContext context, SaveResults results)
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

        private void InternalPostSaveSucceed(DataflowEditingContext context)
        {
            IFlowEditingContextState state = context.ContextState;

            DataflowMetadata meta = (DataflowMetadata)context.DataflowController.Dataflow.Metadata;
            // Clearing NewFlow makes the next save an update, and FlowID picks up any ID the save
            // assigned.
            context.NewFlow = false;
            context.FlowID = meta.ID;

            // The event carries the dirty type, including any Exposed flag, before the state is
            // reset to None.
            eventMediator.FireEvent(
                new DataflowSavedEvent(meta.ID, state.DirtyType));
            state.SetState(ChangeTypes.None);
        }

        private void DisplaySaveError(SaveResults results)
        {
            // Only the first error chooses the message. With no errors, as when InternalPreSave
            // failed, nothing is shown.
            if (results.Errors.Count > 0)
            {
                if (results.Errors[0].Contains(STAGE_REGISTERED_EXCEPTION))
                {
                    ESD.CM.MessageBox.Show(Properties.Resources.StageRegisteredExceptionMsg,
                                                    Properties.Resources.EnterpriseDesignerCaption,
                                                    MessageButtons.OK,
                                                    MessageIcon.Warning);
                }
                else if (results.Errors[0].Contains(INCOMPATIBLE_STAGE_EXCEPTION))
                {
                    ESD.CM.MessageBox.Show(Properties.Resources.IncompatibleStageExceptionMsg,
                                                    Properties.Resources.EnterpriseDesignerCaption,
                                                    MessageButtons.OK,
                                                    MessageIcon.Warning);
                }
                else
                {
                    // Any other error shows the general message with the whole error list.
                    ESD.CM.MessageBox.ShowError(Properties.Resources.SaveDataflowErrorMessage, results.Errors);
                }
            }
        }

        private void CheckIn(string dataflowId)
        {
            // Only a flow the service reports as checked out is checked in, so an ID that was
            // never checked out is skipped.
            if (this.dataflowServiceHelper.IsCheckedOut(dataflowId))
                this.dataflowServiceHelper.CheckIn(dataflowId);
        }

        private void CheckOut(DataflowEditingContext context)
        {
            IFlowController controller = context.FlowController;
            // for a newly created or saved-as flow, perform a checkout
            if (!this.dataflowServiceHelper.IsCheckedOut(context.FlowID))
            {
                // The controller's IsCheckOut takes the definition's CheckedOut flag, which
                // CanSaveDataflow later requires for saving.
                DataflowDefinition def = dataflowServiceHelper.CheckOut(context.FlowID);
                controller.IsCheckOut = def.CheckedOut;
            }
        }

        /// <summary>
        /// A flow can be saved only when it is checked out and the controller grants write
        /// permission; otherwise an information message naming the flow ID is shown and false
        /// returned.
        /// </summary>
        private bool CanSaveDataflow( IFlowController dataflowController)
        {
            bool canSave = false;
            if (dataflowController.IsCheckOut && dataflowController.HasWritePermission())
            {
                canSave = true;
            }
            else
            {
                ESD.CM.MessageBox.Show(string.Format(Properties.Resources.NoSaveForCheckout, dataflowController.FlowID),
                Properties.Resources.UnableToSave, MessageButtons.OK, MessageIcon.Information);
            }

            return canSave;
        }
    }
}
