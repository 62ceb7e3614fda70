/*
 * Supplies a TaskGroup, takes a settable event mediator and has an Initialize step; ActionHandler
 * is a callback taking one object.
 */
using Elvizo.ESD.ApplicationShell.Events.Framework;
using Elvizo.ESDCommonUI;

namespace Elvizo.ESD.Common.Applications.Dataflows.Tasks
{
    public delegate void ActionHandler( object parameter );

    public interface ITaskGroupProvider
    {
        TaskGroup TaskGroup { get; }
        IEventMediator EventMediator { get; set; }
        void Initialize();
    }
}
