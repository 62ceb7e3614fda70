// Stand-in for WPF's System.Windows.Controls.TextBox (PresentationFramework; kept in this assembly beside UIElement): WPF does not run under Mono, so this keeps the text that ElementHost shows in a WinForms text box.
namespace System.Windows.Controls
{
    /// <summary>
    /// A text element; it keeps its text and reports each change.
    /// </summary>
    public class TextBox : UIElement
    {
        private string text = string.Empty;

        /// <summary>
        /// Gets or sets the text; a change calls <see cref="OnTextChanged"/>.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                string newText = value ?? string.Empty;
                if (newText != text)
                {
                    text = newText;
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Called after the text changed.
        /// </summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
        }
    }
}
