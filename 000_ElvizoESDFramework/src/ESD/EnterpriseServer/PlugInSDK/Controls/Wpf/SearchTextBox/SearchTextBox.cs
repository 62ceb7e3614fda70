using System;
using System.Windows;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Controls.Wpf.SearchTextBox
{
    /// <summary>
    /// The search box of the server explorer, a WPF element hosted in an ElementHost. WPF does not
    /// run under Mono, so it derives from the plain UIElement stand-in: it keeps its text and
    /// announces a search whenever the text changes.
    /// </summary>
    public class SearchTextBox : UIElement
    {
        private string text = string.Empty;

        /// <summary>
        /// Raised when a search for the current text is asked for.
        /// </summary>
        public event EventHandler Search;

        /// <summary>
        /// Gets or sets the text searched for; a change raises <see cref="Search"/>.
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
                    Search?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
