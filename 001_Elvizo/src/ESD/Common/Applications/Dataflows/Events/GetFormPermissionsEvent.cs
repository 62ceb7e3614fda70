/*
 * Pairs a form with a new Permission object.
 */
using System.Windows.Forms;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.EnterpriseServer.PlugInSDK.Interfaces.Security;

namespace Elvizo.ESD.Common.Applications.Dataflows.Events
{
    public class GetFormPermissionsEvent : AbstractEvent
    {
        public GetFormPermissionsEvent(Form form)
        {
            this.Form = form;
            // The Permission is created here, so it is never null after construction; the form
            // itself is not checked.
            this.Permission = new Permission();
        }
        public Form Form { get; private set; }
        public Permission Permission { get; private set; }
    }
}
