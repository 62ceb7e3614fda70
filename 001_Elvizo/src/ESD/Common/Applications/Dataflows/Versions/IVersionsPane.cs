namespace Elvizo.ESD.Common.Applications.Dataflows.Versions
{
    /// <summary>
    /// Marks the dock pane that hosts the versions view (VersionsControlHost).
    /// </summary>
    public interface IVersionsPane
    {
    }
}
