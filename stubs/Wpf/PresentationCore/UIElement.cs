// Stand-in for WPF's System.Windows.UIElement (PresentationCore): WPF does not run under Mono, so this is a plain element type that WPF controls derive from and ElementHost holds.
namespace System.Windows
{
    /// <summary>
    /// A plain visual element; it draws nothing.
    /// </summary>
    public class UIElement
    {
    }
}
