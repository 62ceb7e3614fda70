/*
 * Declares no members, so only its type distinguishes it from other events.
 */
using System.Windows.Forms;
using System.Xml.XPath;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Common.Applications.Editing.Events;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class NewProcessFlowEvent : AbstractEvent
    {
    }
}
