/*
 * Builds editing contexts for dataflows and process flows. New ones are fetched from the Spring
 * application context; existing ones wrap a given controller and are then configured from the same
 * object definitions. Each method sets the flow type, whether the flow is new, and the FlowID
 * shown as the editor window name. That name comes from the NamingManager when one is set, and
 * from a resource format otherwise. Dataflow contexts also receive a naming manager and have
 * InitializeNavigationBar called once their FlowID is set.
 */
using Spring.Context;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Conversion;
using Elvizo.ESD.Managers.Naming;
using Elvizo.ESD.ProcessFlows.Conversion;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing
{
    using Resources = Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources;

    /// <summary>
    /// Spring assigns ApplicationContext through IApplicationContextAware. Every factory method
    /// dereferences it without a check, so it must be set before any of them is called.
    /// </summary>
    public class EditingContextFactory : IApplicationContextAware
    {
        #region constants
        /// <summary>
        /// FlowType given to every process flow context this factory creates.
        /// </summary>
        private const string ProcessFlowType = "ProcessFlowType";
        #endregion

        #region Constructors
        
        public EditingContextFactory()
        {
            // Every collaborator starts null. NamingManager may stay null, because name generation
            // then falls back to the flow ID or the default title format.
            ContainerControlFactory = null;
            ProcessFlowConverter = null;
            DataflowConverter = null;
            NamingManager = null;
            ApplicationContext = null;
            EventMediator = null;
        }
        #endregion

        #region IApplicationContextAware Members

        public IApplicationContext ApplicationContext { get; set; }

        #endregion

        #region Properties
        public IEventMediator EventMediator { get; set; }

        public NamingManager NamingManager { get; set; }

        public DataflowConverter DataflowConverter { get; set; }

        public ProcessFlowConverter ProcessFlowConverter { get; set; }

        /// <summary>
        /// Optional component in addition to this class.
        /// This is generally used by external sources that need to customize the Flow Editor.
        /// Rare that this is needed injected.
        /// </summary>
        public ContainerControlFactory ContainerControlFactory { get; set ; }
        #endregion
        #region Factory methods

        //For NEW dataflows
        public DataflowEditingContext CreateEditingContext(DataflowType dataflowType)
        {
            // The context comes from the "NewDataflowEditingContext" object definition. If that
            // object is missing or of another type, the result is null and is returned as is.
            DataflowEditingContext editingContext = ApplicationContext.GetObject("NewDataflowEditingContext") as DataflowEditingContext;
            if (editingContext != null)
            {
                editingContext.DataflowType = dataflowType;
                editingContext.NewFlow = true;
                // The context gets the naming manager from the application context. Window names,
                // however, are generated through this factory's NamingManager property, which can
                // be a different object or null.
                NamingManager namingManager = ApplicationContext.GetObject("NamingManager") as NamingManager;
                editingContext.NamingManager = namingManager;
                editingContext.FlowID = GenerateNameForWindow(dataflowType);
                editingContext.InitializeNavigationBar();
            }

            return editingContext;
        }

        public DataflowEditingContext CreateEditingContext(DataflowController controller, bool isTemplate)
        {
            // Existing and template dataflows are constructed directly. ConfigureObject then
            // applies the "NewDataflowEditingContext" definition's settings to this instance.
            DataflowEditingContext editingContext = new DataflowEditingContext
            (
                controller,
                DataflowConverter, 
                this.ContainerControlFactory
            );
            ApplicationContext.ConfigureObject(editingContext, "NewDataflowEditingContext");
            editingContext.ApplicationContext = ApplicationContext;

            NamingManager namingManager = ApplicationContext.GetObject("NamingManager") as NamingManager;
            editingContext.NamingManager = namingManager;
            // The cast throws if the controller's metadata is not a DataflowMetadata.
            DataflowMetadata metadata = (DataflowMetadata)controller.Dataflow.Metadata;

            editingContext.DataflowType = metadata.DataflowType;
            // A template gets a new "PlainFormat" name derived from its ID. An existing flow keeps
            // its ID, which is registered with the naming manager as taken.
            editingContext.FlowID = GenerateNameForDataflow(controller.Dataflow.Metadata.ID, isTemplate);
            editingContext.InitializeNavigationBar();

            if (isTemplate)
            {
                // A template opens already dirty and flagged as a new flow, so it counts as
                // unsaved until stored.
                editingContext.Dirty = true;
            }

            editingContext.NewFlow = isTemplate;            

            return editingContext;
        }

        // For EXISTING process flows
        public ProcessFlowEditingContext CreateProcessFlowEditingContext(ProcessFlowController controller)
        {
            // Existing process flows follow the same construct-then-configure pattern, using the
            // "NewProcessFlowEditingContext" definition.
            ProcessFlowEditingContext editingContext = new ProcessFlowEditingContext
            (
                controller,
                ProcessFlowConverter, 
                this.ContainerControlFactory
            );
            ApplicationContext.ConfigureObject(editingContext, "NewProcessFlowEditingContext");
            editingContext.ApplicationContext = ApplicationContext;
            editingContext.FlowType = ProcessFlowType;
            editingContext.NewFlow = false;
            // The metadata ID is used as the window name directly, without going through the
            // naming manager.
            editingContext.FlowID = controller.ProcessFlow.Metadata.ID;

            return editingContext;
        }

        //For NEW process flows
        public ProcessFlowEditingContext CreateProcessFlowEditingContext()
        {
            // Returns null if the "NewProcessFlowEditingContext" object is missing or not a
            // ProcessFlowEditingContext.
            ProcessFlowEditingContext editingContext = ApplicationContext.GetObject("NewProcessFlowEditingContext") as ProcessFlowEditingContext;
            if (editingContext != null)
            {
                editingContext.FlowType = ProcessFlowType;
                editingContext.NewFlow = true;
                editingContext.FlowID = GenerateNameForWindow();
            }

            return editingContext;
        }
        #endregion

        #region Name generation
        //for editingContext FlowID (Editor window name)

        private string GenerateNameForDataflow(string flowId, bool isNewFlow)
        {
            // With no NamingManager the ID is returned unchanged in both cases. With one, an
            // existing flow's ID is registered and returned, while a template's ID is replaced by
            // a generated name.
            string name = flowId;

            if (NamingManager != null)
            {
                if (isNewFlow)
                {
                    name = NamingManager.GetName("PlainFormat", flowId);
                }
                else
                {
                    NamingManager.AddExistingName(name);
                }
            }

            return name;
        }

        private string GenerateNameForWindow(DataflowType dataflowType)
        {
            // Fallback title built from the given type. When a NamingManager is set, it is
            // replaced by a generated "AngleFormat" name based on the DataflowType resource
            // string.
            string name = string.Format(Resources.DefaultTitleFormat, dataflowType);

            if (NamingManager != null)
            {
                name = NamingManager.GetName("AngleFormat", Resources.DataflowType);
            }

            return name;
        }

        private string GenerateNameForWindow()
        {
            // Fallback title for process flows, replaced by a generated "AngleFormat" name when a
            // NamingManager is set.
            string name = string.Format(Resources.DefaultTitleFormat, Resources.ProcessFlowType);

            if (NamingManager != null)
            {
                name = NamingManager.GetName("AngleFormat", Resources.ProcessFlowType);
            }

            return name;
        }
        #endregion
    }
}
