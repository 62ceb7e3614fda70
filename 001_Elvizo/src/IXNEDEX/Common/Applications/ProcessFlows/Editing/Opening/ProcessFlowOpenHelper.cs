/*
 * Opens a stored process flow for editing. The id-based OpenProcessFlow checks ACL permissions to
 * decide whether to ask the retriever for a checkout. If no definition comes back, it asks again
 * without a checkout. It then picks the access mode from the actual checkout state and write
 * permission. The definition-based overload builds an empty ProcessFlow, configures it and fetches
 * canvas and association objects through the Spring application context, and converts the
 * definition into the flow. It then creates a controller, restores the canvas layout from the
 * "ViewData" property and wraps the controller in an editing context. Without an application
 * context, opening returns null.
 */
using System;
using System.Linq;
using Elvizo.ESD.Common.Applications.Dataflows.Editing;
using Elvizo.ESD.Common.Applications.ProcessFlows.Canvas.Serialization;
using Elvizo.ESD.Common.Applications.ProcessFlows.Editing.ProcessFlowService;
using Elvizo.ESD.Controls.Canvas;
using Elvizo.ESD.Flows.FlowAccess;
using Elvizo.ESD.ProcessFlows;
using Elvizo.ESD.ProcessFlows.Conversion;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Spring.Context;
using log4net;

namespace Elvizo.ESD.Common.Applications.ProcessFlows.Editing.Opening
{
    public class ProcessFlowOpenHelper : IApplicationContextAware
    {
        /// <summary>
        /// Spring's container fills this through IApplicationContextAware; while it is null,
        /// OpenProcessFlow returns null.
        /// </summary>
        public IApplicationContext ApplicationContext { get; set; }

        private readonly ProcessFlowConverter Converter;
        private readonly ViewSerializer Serializer;
        private readonly EditingContextFactory ContextFactory;
        private readonly DataflowControllerFactory ControllerFactory;
        static readonly ILog Log = LogManager.GetLogger(typeof(ProcessFlowOpenHelper));

        /// <summary>
        /// All four collaborators are required; a null one makes construction throw.
        /// </summary>
        public ProcessFlowOpenHelper(ProcessFlowConverter processFlowConverter, ViewSerializer viewSerializer,
            EditingContextFactory editingContextFactory, DataflowControllerFactory dataflowControllerFactory)
        {
            if (processFlowConverter == null)
            {
                throw new ArgumentNullException("processFlowConverter");
            }

            if (viewSerializer == null)
            {
                throw new ArgumentNullException("viewSerializer");
            }

            if (editingContextFactory == null)
            {
                throw new ArgumentNullException("editingContextFactory");
            }

            if (dataflowControllerFactory == null)
            {
                throw new ArgumentNullException("dataflowControllerFactory");
            }

            Converter = processFlowConverter;
            Serializer = viewSerializer;
            ContextFactory = editingContextFactory;
            ControllerFactory = dataflowControllerFactory;
        }

        public ProcessFlowEditingContext OpenProcessFlow(string flowId, ProcessFlowServiceHelper retriever)
        {
            Log.Debug(string.Format("OpenProcessFlow - id: {0}", flowId));

            if (string.IsNullOrEmpty(flowId))
            {
                throw new ArgumentNullException("flowId");
            }

            if (retriever == null)
            {
                throw new ArgumentNullException("retriever");
            }

            // A checkout is requested when the user has write permission on the flow itself or on
            // the exposed-flow type.
            bool shouldTryToCheckOut = HasWritePermission(flowId) || HasPermission(flowId, "Platform.ProcessFlowExpose", (int)FlowPermissions.Write);

            ProcessFlowDefinition flowDef = retriever.GetDefinition(flowId, shouldTryToCheckOut);

            // If the checkout request yields nothing, a plain read is tried. When no checkout was
            // requested, this repeats the same request.
            if (flowDef == null)
                flowDef = retriever.GetDefinition(flowId, false);
            if (flowDef == null)
            {
                Log.Error(string.Format("No process flow definition found for id: {0}", flowId));
                return null;
            }

            // From here the flag reflects whether the server really checked the flow out, not
            // whether one was asked for.
            shouldTryToCheckOut = flowDef.CheckedOut;

            Log.Debug("Process flow retrieved from server");
            IFlowAccessMode accessMode;
            // FullAccess needs both a checkout and direct write permission. A flow checked out
            // through the exposed-flow permission alone opens with ModifyAccess.
            if (shouldTryToCheckOut && HasWritePermission(flowId))
            {
                accessMode = new FullAccess();
            }
            else
            {
                accessMode = new ModifyAccess();
            }

            return OpenProcessFlow(flowDef, accessMode);
        }

        /// <summary>
        /// Takes passed in ProcessFlowDefinition and Accessmode to create the DataFlow canvas
        /// </summary>
        /// <param name="flowDef">ProcessFlowDefinition</param>
        /// <param name="accessMode">IFlowAccessMode</param>
        /// <returns>ProcessFlowEditingContext</returns>
        public ProcessFlowEditingContext OpenProcessFlow(ProcessFlowDefinition flowDef, IFlowAccessMode accessMode)
        {
            ProcessFlowStructure flowStructure = new ProcessFlowStructure();
            ProcessFlow flow = new ProcessFlow(new ProcessFlowMetadata(), flowStructure);

            // The check comes after the flow objects are created, so a missing context returns
            // null before any conversion is done.
            if (ApplicationContext == null)
                return null;

            // The existing flow instance gets its settings from the context definition named
            // "NewProcessFlow" before the definition is converted into it.
            ApplicationContext.ConfigureObject(flow, "NewProcessFlow");
            Converter.ConvertToProcessFlow(flow, flowDef);

            CanvasControl canvas = ApplicationContext.GetObject("NewProcessCanvas") as CanvasControl;
            ModelViewAssociation association = ApplicationContext.GetObject("NewModelViewAssociation") as ModelViewAssociation;

            // The canvas and association come from casts with "as", so either may be null if the
            // context returns another type.
            ProcessFlowController controller = ControllerFactory.CreateProcessFlowController(flow, canvas, association);
            controller.AccessMode = accessMode;
            controller.IsCheckOut = flowDef.CheckedOut;

            string viewDataString = GetViewDataString(flowDef);

            // Deserializing runs after the controller holds the converted flow, so the stored
            // layout is applied to that controller.
            Serializer.Deserialize(viewDataString, controller);

            return ContextFactory.CreateProcessFlowEditingContext(controller);
        }

        static string GetViewDataString(ProcessFlowDefinition processflowDef)
        {
            // An empty string is returned when there are no properties or no ViewData property.
            // The error is logged only in the second case.
            string xml = string.Empty;

            DefinitionProperty[] properties = processflowDef.Properties;

            if (properties != null)
            {
                // The first property whose name compares equal to "ViewData" is used, and later
                // duplicates are ignored.
                DefinitionProperty property = properties.FirstOrDefault((property2) => property2.name.CompareTo("ViewData") == 0);

                if (property != null)
                {
                    xml = property.Value;
                }
                else
                {
                    Log.Error("Could not find view data in this process flow!");
                }
            }
            return xml;
        }

        private bool HasPermission(string id, string type, int permission)
        {
            return ServiceFacade.Instance.AclService.HasPermission(id, type, permission);
        }

        /// <summary>
        /// Write permission is checked against the plain process flow type. Being virtual, it can
        /// be overridden in a subclass.
        /// </summary>
        public virtual bool HasWritePermission(string id)
        {
            string ESType = "Platform.ProcessFlow";
            return HasPermission(id, ESType, (int)FlowPermissions.Write);
        }
    }
}
