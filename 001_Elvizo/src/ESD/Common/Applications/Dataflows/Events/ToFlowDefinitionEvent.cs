/*
 * Holds one flow definition in a public settable property with no checks.
 */
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class ToFlowDefinitionEvent : AbstractEvent
    {
        public IFlowDefinition Definition { get; set; }
    }
}
