// Stand-in for System.Windows.Forms.Integration.ElementHost (WindowsFormsIntegration): an empty WinForms control that keeps the WPF element given to it, so the screens hosting one still open under Mono.
namespace System.Windows.Forms.Integration
{
    /// <summary>
    /// A WinForms control that holds a WPF element; the element is kept but not shown.
    /// </summary>
    public class ElementHost : Control
    {
        /// <summary>
        /// The hosted element, or null.
        /// </summary>
        public UIElement Child { get; set; }
    }
}
