namespace Elvizo.ESD.ApplicationShell.Events
{
    /// <summary>
    /// Asks the shell to let the user pick a flow to open. Has no payload.
    /// </summary>
    public class OpenEvent : AbstractEvent
    {
    }
}
