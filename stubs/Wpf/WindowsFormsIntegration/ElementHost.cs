// Stand-in for System.Windows.Forms.Integration.ElementHost (WindowsFormsIntegration): a WinForms control that keeps the WPF element given to it, so the screens hosting one still open under Mono; a hosted text element is shown as a WinForms text box.
namespace System.Windows.Forms.Integration
{
    /// <summary>
    /// A WinForms control that holds a WPF element; a text element is shown as a text box whose typing
    /// sets the element's text, any other element is kept but not shown.
    /// </summary>
    public class ElementHost : Control
    {
        private UIElement child;

        /// <summary>
        /// The hosted element, or null.
        /// </summary>
        public UIElement Child
        {
            get { return child; }
            set
            {
                child = value;
                Controls.Clear();
                System.Windows.Controls.TextBox element = value as System.Windows.Controls.TextBox;
                if (element != null)
                {
                    TextBox box = new TextBox { Dock = DockStyle.Fill, Text = element.Text };
                    box.TextChanged += (sender, e) => element.Text = box.Text;
                    Controls.Add(box);
                }
            }
        }
    }
}
