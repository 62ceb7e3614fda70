/*
 * Turns a plain string into a server root node for the explorer tree. CanBuild accepts only
 * strings. Build then uses that string as both ID and label, passes no server object and type -1,
 * and gives the node a server icon plus the mediator and helper supplied at construction.
 */
using log4net;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinTree;
using System;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using Elvizo.ESD.Common.Applications.ProcessFlows.Events;
using Elvizo.ESDCommonUI;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class ServerNodeFactory : IServerExplorerNodeFactory
    {

        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof (ServerNodeFactory));
        private IEventMediator eventMediator;
        private ServerExplorerItemHelper itemHelper = null;
        #endregion  

        #region Constructors

        public ServerNodeFactory(IEventMediator eventMediator, ServerExplorerItemHelper itemHelper)
        {
            // Both dependencies are required, and every node this factory builds shares these same
            // two instances.
            if (eventMediator == null)
            {
                throw new ArgumentNullException("EventMediator");
            }
            else
                this.eventMediator = eventMediator;

            if (itemHelper == null)
                throw new ArgumentException("ServerExplorerItemHelper");
            else
                this.itemHelper = itemHelper;

        }

        #endregion

        #region IServerExplorerNodeFactory Members

        public bool CanBuild(object item)
        {
            bool returnValue = false;
            if (item is string)
            {
                returnValue = true;
            }
            return returnValue;
        }

        public AbstractExplorerItem Build(object item)
        {
            // Build does not recheck the type: a non-string item becomes a null ID and label
            // through the as casts, so callers are expected to call CanBuild first.
            return new ServerNodeItem(item as string, item as string,
                this.eventMediator, new DefaultPainter("server.png"), null, itemHelper, -1);
        }

        #endregion
    }
}
