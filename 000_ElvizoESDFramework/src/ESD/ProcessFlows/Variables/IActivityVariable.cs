namespace Elvizo.ESD.ProcessFlows.Variables
{
    /// <summary>
    /// A value an activity publishes for the activities after it, e.g. its status; another activity
    /// refers to it in its settings as <c>${Name}</c>.
    /// </summary>
    public interface IActivityVariable
    {
        string Name { get; }
    }
}
