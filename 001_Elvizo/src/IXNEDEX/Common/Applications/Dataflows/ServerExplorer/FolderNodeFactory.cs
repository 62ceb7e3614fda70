/*
 * Turns plain server-side Folder objects into folder tree nodes for the server explorer. CanBuild
 * accepts a Folder but rejects a FolderItem. Build wraps the folder in a FolderNodeItem that is
 * drawn with the folder icon and shares this factory's event mediator and item helper.
 */
using System;
using Elvizo.ESDCommonUI;
using Infragistics.Win.UltraWinTree;
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Common.Applications.Dataflows.Events;
using log4net;

namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
    public class FolderNodeFactory: IServerExplorerNodeFactory
    {
        private readonly IEventMediator eventMediator;
        private readonly ServerExplorerItemHelper itemHelper;

        public FolderNodeFactory(IEventMediator eventMediator, ServerExplorerItemHelper itemHelper)
        {
            if (eventMediator == null)
            {
                throw new ArgumentNullException("EventMediator");
            }
            this.eventMediator = eventMediator;

            if(itemHelper == null)
            {
                throw new ArgumentException("ServerExplorerItemHelper");
            }
            this.itemHelper = itemHelper;
        }

        public bool CanBuild(object item)
        {
            bool canBuild = false;
            // FolderItem instances are also passed where a Folder is expected, so this test has to
            // come before the Folder test, or they would be claimed here too.
            if (item is FolderItem)
            {
                canBuild = false;
            }
            else if (item is Folder)
            {
                canBuild = true;
            }
            return canBuild;
        }

        public AbstractExplorerItem Build(object item)
        {
            Folder folder = item as Folder;
            // Build expects an item that CanBuild accepted; any other item leaves folder null and
            // the dereference throws.
            AbstractExplorerItem itemAbstract = new FolderNodeItem(folder.ID, folder.label, eventMediator, new DefaultPainter("folder.png"), item, itemHelper,-1);
            return itemAbstract;
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(FolderNodeFactory));
    }
}
