using System;
using System.Windows.Forms;

using log4net;

using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Dataflows.BuiltIns.Inspection;
using Elvizo.ESD.Dataflows.BuiltIns.Models;
using Elvizo.ESD.Dataflows.Fields;
using Elvizo.ESD.Dataflows.Properties;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces;
using Elvizo.ESD.Managers.Models;
using Elvizo.ESD.Managers.Views;
using Elvizo.ESD.Managers.Views.Events;
using Elvizo.ESD.WebServiceProxies.Dataflow;

namespace Elvizo.ESD.Dataflows.BuiltIns.Views
{
    /// <summary>
    /// Dataflow interface view.
    /// </summary>
    public class DataflowInterfaceView : IView, IDisposable
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DataflowInterfaceView));

        /// <summary>
        /// Model.
        /// </summary>
        private DataflowInterfaceModel interfaceModel;

        /// <summary>
        /// Field view.
        /// </summary>
        private DataflowInterfaceViewControl fieldControl;

        /// <summary>
        /// Inspection Input view.
        /// </summary>
        private DataflowInterfaceInspectionInputControl inspectionInputControl;

        /// <summary>
        /// User control.
        /// </summary>
        private UserControl control;

        /// <summary>
        /// Gets or sets whether to view has been shown.
        /// </summary>
        private bool isShown;

        /// <summary>
        /// Gets or sets whether view is read only.
        /// </summary>
        private bool readOnly;

        /// <summary>
        /// Gets or sets the event synchronization mediator.
        /// </summary>
        public IEventMediator EventMediator
        {
            get
            {
                // Refreshes the cached mediator from the helper. After Dispose, eventHelper is
                // null and the last cached value is returned.
                if (eventHelper != null)
                {
                    mediator = eventHelper.EventMediator;
                }

                return mediator;
            }

            set
            {
                // The setter does not store the value itself, so it must be called after
                // Initialize(bool). Before then both targets are null and the value is dropped.
                if (eventHelper != null)
                {
                    eventHelper.EventMediator = value;
                }

                // Null for output views, which have no inspection tab.
                if (inspectionInputControl != null)
                {
                    inspectionInputControl.EventMediator = value;
                }
            }
        }

        /// <summary>
        /// Event mediator.
        /// </summary>
        private IEventMediator mediator;

        /// <summary>
        /// Event helper.
        /// </summary>
        private EventHelper eventHelper;

        /// <summary>
        /// Unique ID.
        /// </summary>
        private string id = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataflowInterfaceView"/> class.
        /// </summary>
        public DataflowInterfaceView()
        {
            // The id matches incoming SaveViewEvents to this view and tags the ViewChangedEvents
            // it fires.
            id = Guid.NewGuid().ToString();
            log.Debug(string.Format("Constructed - id = {0}", id));
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="isInput">True if input, else False for output.</param>
        public void Initialize(bool isInput)
        {
            // Must run before Initialize(IModel) and any member that uses fieldControl, because
            // those dereference it without checks.
            if ( isInput )
            {
                var inputControl = new DataflowInputControl();
                fieldControl = inputControl.InputFieldControl;
                inspectionInputControl = inputControl.InspectionInputControl;
                control = inputControl;
            }
            else
            {
                var outputControl = new DataflowOutputControl();
                fieldControl = outputControl.InputFieldControl;
                // inspectionInputControl stays null here, and every later use checks for that.
                control = outputControl;
                
                // no inspection input tab for output map
            }

            // Dispose removes this handler with a new delegate for the same method and instance,
            // which compares equal.
            fieldControl.DirtyEventHandler += new EventHandler(control_DirtyEventHandler);

            InitializeEventSubscriptions();
        }

        /// <summary>
        /// Initializes the event subscriptions.
        /// </summary>
        private void InitializeEventSubscriptions()
        {
            // Only SaveViewEvent is subscribed. Other application events are ignored by this view.
            var subscriptions = new[]
                                    {
                                        new EventSubscription(typeof (SaveViewEvent),
                                                              OnSaveViewEvent)
                                    };

            eventHelper = new EventHelper(subscriptions);
        }

        /// <summary>
        /// Gets the View ID.
        /// </summary>
        public string ID
        {
            get { return id; }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control
        {
            get { return control; }
        }

        /// <summary>
        /// Gets whether the view is dirty.
        /// </summary>
        public bool Dirty
        {
            // Comes from the field view only, so edits to the inspection sample data alone do not
            // make the view dirty.
            get { return fieldControl.Dirty; }
        }

        /// <summary>
        /// Gets or sets whether the view is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return fieldControl.IsActive;
            }

            set
            {
                fieldControl.IsActive = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the view has been shown.
        /// </summary>
        public bool IsShown
        {
            get { return isShown; }
            set { isShown = value; }
        }

        /// <summary>
        /// Gets or sets whether view is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                var inputControl = control as DataflowInputControl;
                if (inputControl != null)
                {
                    // Read-only locks only the field tab. The inspection tab stays usable, and
                    // output views are unaffected.
                    inputControl.TabPageInputFieldEnabled = !value;
                }
            }
        }

        /// <summary>
        /// Pass in the model.
        /// </summary>
        /// <param name="model">Interface model.</param>
        public void Initialize(IModel model)
        {
            // A null model or a model of another type is rejected with ArgumentException.
            interfaceModel = model as DataflowInterfaceModel;
            if (interfaceModel == null)
            {
                throw new ArgumentException(
                    Properties.Resources.DataflowInterfaceModelException);
            }

            log.Debug("Model initialized");

            // Just reload the model
            fieldControl.ClearFields();

            // Create field wrappers to display field values
            FieldWrapper[] fieldWrappers = CreateFieldWrappers();
            fieldControl.AddFields(fieldWrappers);
            fieldControl.ShowTextForInput(interfaceModel.DataflowNode is Input);

            fieldControl.WrapperElement = interfaceModel.SchemaName;

            // Cleared after the fields are loaded, so a freshly loaded model starts clean.
            fieldControl.Dirty = false;
            fieldControl.HighlightUnsupportedType();
            
            // Don't rebuild this until we have to
            var inputControl = control as DataflowInputControl;
            if (inputControl != null)
            {
                // Forces the inspection grid schema to be rebuilt on the next entry into its tab.
                inputControl.IsInitializedInspection = false;
            }

            if (inspectionInputControl != null)
            {
                inspectionInputControl.Initialize();
                inspectionInputControl.DataflowNode = interfaceModel.DataflowNode;
            }
        }

        /// <summary>
        /// Creates the field wrappers.
        /// </summary>
        /// <returns>Returns an array of field wrappers.</returns>
        private FieldWrapper[] CreateFieldWrappers()
        {
            var allFields = interfaceModel.AllFields();
            var inputFields = interfaceModel.InterfaceFields;
            var list = new System.Collections.ArrayList();

            if (allFields != null)
            {
                foreach (IField field in allFields)
                {
                    bool expose = false;
                    if (inputFields != null)
                    {
                        // Fields are matched by name, so a field is exposed when the interface
                        // holds a field with the same name.
                        expose = inputFields.FindByName(field.Name) != null;
                    }

                    var wrapper = new FieldWrapper(field, expose);
                    // Unlike InterfaceFields, CustomFields is used without a null check.
                    wrapper.IsCustom = interfaceModel.CustomFields.FindByName(field.Name) != null;
                    list.Add(wrapper);
                }
            }

            var wrappers = new FieldWrapper[list.Count];
            for (int i = 0; i < wrappers.Length; ++i)
            {
                wrappers[i] = list[i] as FieldWrapper;
            }

            return wrappers;
        }

        /// <summary>
        /// Validates the view and the model.
        /// </summary>
        /// <returns>Returns a boolean value which is set to true if the validation passes and False if it fails.</returns>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Reverts any changes made.
        /// </summary>
        public void Revert()
        {
        }

        /// <summary>
        /// Saves any changes and updates the model.
        /// </summary>
        public void SaveChanges()
        {
            // Now we're not actually saving until this is called so no need to track changes
            // since they've all already happened...
            if (fieldControl.Dirty)
            {
                // Field changes are written back only when dirty, but SchemaName below is always
                // written.
                fieldControl.PropogateFieldsToModel(interfaceModel);

                // Update interface models extend fields
                interfaceModel.AddCustomFields(fieldControl.GetCustomFields());
            }

            interfaceModel.SchemaName = fieldControl.WrapperElement;

            if (inspectionInputControl != null)
            {
                // Rebuild the schema here if necessary in case this wasn't triggered from the inspection input tab
                if (fieldControl.Dirty)
                {
                    // Must run before Dirty is reset at the end of this method, since the check
                    // reads the same flag.
                    inspectionInputControl.SetInputGridSchema(fieldControl.GetCheckedFields(), fieldControl.GetAllFields(), fieldControl.FieldsModified);
                }

                inspectionInputControl.SaveChanges();
            }

            //reset the dirty flag
            fieldControl.Dirty = false;
        }

        /// <summary>
        /// Called when the save view event is fired.
        /// </summary>
        /// <param name="applicationEvent">Application event.</param>
        private void OnSaveViewEvent(IApplicationEvent applicationEvent)
        {
            log.Debug("OnSaveViewEvent");
            var theEvent = applicationEvent as SaveViewEvent;
            if (theEvent != null)
            {
                // The mediator delivers every save event to every subscribed view, so only the
                // view whose id matches saves.
                if (theEvent.ViewID == id)
                {
                    log.Debug(string.Format("Received save event. Saving... id = {0}", id));
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// Performs shutdown processing.
        /// </summary>
        public void Shutdown()
        {
            interfaceModel = null;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Dispose assumes Initialize(bool) has run and may run only once, since fieldControl
            // and eventHelper are used without null checks.
            fieldControl.DirtyEventHandler -= new EventHandler(control_DirtyEventHandler);

            if (control != null && !control.IsDisposed)
            {
                control.Dispose();
                control = null;
            }

            // The helper is disposed before its mediator is cleared and the reference dropped.
            eventHelper.Dispose();
            eventHelper.EventMediator = null;
            eventHelper = null;

            interfaceModel = null;
            control = null;
        }

        /// <summary>
        /// Called when dirty events are fired.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args.</param>
        private void control_DirtyEventHandler(object sender, EventArgs e)
        {
            // Fires only on a change to the dirty state and while the helper exists, so nothing is
            // fired after Dispose.
            if (this.Dirty && eventHelper != null)
            {
                eventHelper.EventMediator.FireEvent(new ViewChangedEvent(this.id));
            }
        }

        /// <summary>
        /// Gets the input data.
        /// </summary>
        /// <returns>Returns the input data.</returns>
        public DataMap[] GetInputData()
        {
            // Stays null for output views, which have no inspection control.
            DataMap[] data = null;
            if (inspectionInputControl != null)
            {
                data = inspectionInputControl.GetInputData();
            }

            return data;
        }

        /// <summary>
        /// Sets the input data.
        /// </summary>
        /// <param name="inputData">Input data.</param>
        public void SetInputData(DataMap[] inputData)
        {
            if (inspectionInputControl != null)
            {
                inspectionInputControl.SetInputData(inputData);
            }
        }
    }
}
