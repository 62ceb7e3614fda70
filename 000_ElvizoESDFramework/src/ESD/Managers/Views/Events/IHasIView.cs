namespace Elvizo.ESD.Managers.Views.Events
{
    /// <summary>
    /// Something that shows a view.
    /// </summary>
    public interface IHasIView
    {
        /// <summary>
        /// The view shown, or null.
        /// </summary>
        IView View { get; }
    }
}
