namespace Elvizo.ESD.Managers.Views.Events
{
    /// <summary>
    /// Something that shows a view.
    /// </summary>
    public interface IHasIView
    {
    }
}
