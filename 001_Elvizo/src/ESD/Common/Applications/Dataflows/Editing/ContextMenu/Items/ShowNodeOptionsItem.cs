/*
 * Supplies one context-menu entry for dataflow nodes, reports and channels on the canvas. CanGet
 * decides whether the entry applies. GetActionItems builds a single item whose label depends on
 * the object's type, and gets its handler from GetActionHandler. That method wraps the object in a
 * matching context-actions object and passes it this provider's event mediator.
 */
using System;
using Elvizo.ESD.Controls.Canvas.Objects;
using Elvizo.ESD.Dataflows.Stages;
using Elvizo.ESD.Dataflows;
using Elvizo.ESD.Dataflows.Reports;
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
using System.Windows.Forms;
using Elvizo.ESD.Dataflows.Stages.Views;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.ContextMenu.Items
{
    /// <summary>
    /// This class provides the "show options" item for the context menu.
    /// </summary>
    public class ShowNodeOptionsItem : IDataflowContextItemProvider
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ShowNodeOptionsItem));

        #region IDataflowContextItemProvider Members

        /// <summary>
        /// Copied into each context-actions object when its handler is built, so it must be set
        /// before GetActionItems is called.
        /// </summary>
        private IEventMediator eventMediator;
        public IEventMediator EventMediator
        {
            get { return eventMediator; }
            set { eventMediator = value; }
        }

        /// <summary>
        /// Determine if the context object is a stage.
        /// </summary>
        /// <param name="o">Object to check if this context item can work with</param>
        /// <param name="controller">Controller used to determine access mode</param>
        /// <returns>true if this context item can work with the object</returns>
        public bool CanGet(object o, DataflowController controller)
        {
            // The controller argument is never read here, so unlike the subflow item this entry
            // does not depend on the flow's access mode.
            bool canGet = false;
            AbstractDataflowNode adNode = o as AbstractDataflowNode;
            if (adNode != null)
            {
                // A node qualifies only if it has a view and that view is not a
                // NoOptionsStageView; a node whose View is null is rejected.
                canGet = (adNode.View != null) && !(adNode.View is NoOptionsStageView);
            }
            else if (o is Report)
            {
                canGet = true;
            }
            else if (o is Channel)
            {
                canGet = true;
            }
            return canGet;
        }

        /// <summary>
        /// This does not call CanGet itself, so it builds an item for any object it is given.
        /// </summary>
        public ActionItem[] GetActionItems(object o, DataflowController controller)
        {
            log.Debug("GetActionItems");
            ActionHandler handler = GetActionHandler(o);
            string itemName;
            string resource;
            // Channels get a rename-fields label, while nodes, reports and anything else get the
            // Options label; both use the same icon.
            if (o is Channel)
            {
                itemName = "RenameFields";
                resource = Resources.RenameFields;
            }
            else
            {
                itemName = "Options";
                resource = Resources.Options;
            }
            ActionItem item = new ActionItem(itemName, resource, new DefaultPainter("edit16.png"), handler);

            return new ActionItem[] { item };
        }

        private ActionHandler GetActionHandler(object o)
        {
            ActionHandler handler = null;

            // The type checks run in this order, so an object matching more than one type takes
            // the first branch it matches.
            if (o is AbstractDataflowNode)
            {
                NodeContextActions handlerObject = new NodeContextActions(o as AbstractDataflowNode);
                handlerObject.EventMediator = this.eventMediator;

                handler = new ActionHandler(handlerObject.OnNodeOptions);
            }
            else if (o is Report)
            {
                ReportContextActions handlerObject = new ReportContextActions(o as Report);
                handlerObject.EventMediator = this.eventMediator;
                handler = new ActionHandler(handlerObject.OnNodeOptions);
            }
            else if (o is Channel)
            {
                ChannelContextActions handlerObject = new ChannelContextActions(o as Channel);
                handlerObject.EventMediator = this.eventMediator;
                // Channels open the channel editor through OnEditChannel rather than the
                // OnNodeOptions handler used by nodes and reports.
                handler = new ActionHandler(handlerObject.OnEditChannel);
            }

            // Stays null when the object is none of the three types, so the item returned by
            // GetActionItems then carries no handler.
            return handler;
        }
        #endregion
    }
}
