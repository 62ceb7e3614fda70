namespace Elvizo.ESD.Managers.Views
{
    /// <summary>
    /// A view that may have nothing to show; when it has not, only the runtime options of its node
    /// are offered.
    /// </summary>
    public interface IOptionalView
    {
        /// <summary>
        /// True when the view has something to show.
        /// </summary>
        bool ShowView { get; }
    }
}
