namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// Something the user can act on: the entries of its context menu, one of them the default.
    /// </summary>
    public interface IActionable
    {
        /// <summary>
        /// The entries of the context menu, in order.
        /// </summary>
        ActionItem[] Actions { get; }
    }
}
