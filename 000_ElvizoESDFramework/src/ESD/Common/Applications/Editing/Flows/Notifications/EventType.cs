namespace Elvizo.ESD.Common.Applications.Editing.Flows.Notifications
{
    /// <summary>
    /// An event a stored notification is sent on: the event's key and the filters chosen for it (none
    /// means every occurrence).
    /// </summary>
    public class EventType
    {
        public string name;

        public Filter[] filters = new Filter[0];

        public override string ToString()
        {
            return name;
        }
    }
}
