using System;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Actions;
using Elvizo.ESD.Flows.FlowAccess;
using EventMediator = Elvizo.ESD.ApplicationShell.Events.Framework.EventMediator;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Common.Applications.Editing.Events;
using Elvizo.ESD.Controls.Canvas;

using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators;

using Elvizo.ESD.Common.Applications.Dataflows.Editing.Operators.Utilities;



using System.Windows;
using Elvizo.ESD.Dataflows.Stages.Views.NoOptions;
using Elvizo.ESD.ClientInterfaces;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Common.Applications.Dataflows.Properties;
using Elvizo.ESD.Utilities;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
    /// <summary>
    /// Context-menu provider that offers "edit subflow" for a stage whose metadata marks it as a
    /// subflow. The EventMediator must be set before GetActionItems is called, because it is handed
    /// on to the action object that opens the subflow.
    /// </summary>
    public class OpenSubflowItem : IDataflowContextItemProvider
    {
        private IEventMediator eventMediator;
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        /// <summary>
        /// Determine if the context object is a stage and can open sub flow
        /// </summary>
        /// <param name="o">Object to check if this context item can work with</param>
        /// <param name="controller">Controller used to determine access mode</param>
        /// <returns>true if this context item can work with the object</returns>
        public bool CanGet(object o, DataflowController controller)
        {
            bool canGet = false;
            Stage stage = o as Stage;

            StageMetadata metadata = null;
            if (stage != null)
            {
                metadata = stage.StageMetadata;
            }
            // Subflow editing is offered only when the controller's access mode allows
            // modification. Read-only flows never get this item, even for subflow stages.
            bool modifiableMode = controller.AccessMode.Allows(FlowPermissions.Modifier);
            // The null check on stage comes before metadata.IsSubflow, so a non-stage object never
            // dereferences the null metadata. A stage whose StageMetadata is null would still
            // throw here.
            canGet = modifiableMode && stage != null && metadata.IsSubflow;

            return canGet;
        }

        /// <summary>
        /// Return the OpenSubflow action item.
        /// </summary>
        /// <param name="o">Context object</param>
        /// <param name="controller">Current controller</param>
        /// <returns>Action item to be used as context menu item</returns>
        public ActionItem[] GetActionItems(object o, DataflowController controller)
        {
            // The handler is built per call, so each menu item is bound to the stage it was opened
            // on.
            ActionHandler handler = GetActionHandler(o);
            ActionItem item = new ActionItem("EditSubflow", Resources.EditDataflow, new DefaultPainter("folder.png"), handler);

            return new ActionItem[] { item };
        }

        private ActionHandler GetActionHandler(object o)
        {
            // The action object captures the stage and the current mediator. Changing
            // EventMediator afterwards does not affect items already created.
            StageContextActions handlerObject = new StageContextActions(o as Stage);
            handlerObject.EventMediator = this.eventMediator;

            ActionHandler handler = new ActionHandler(handlerObject.OnOpenSubflow);

            return handler;
        }
    }
}
