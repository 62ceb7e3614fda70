using System;
using System.Windows.Controls;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Controls.Wpf.SearchTextBox
{
    /// <summary>
    /// The search box of the server explorer, a WPF text box hosted in an ElementHost. WPF does not
    /// run under Mono, so it derives from the plain TextBox stand-in: it announces a search whenever
    /// the text changes.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Raised when a search for the current text is asked for.
        /// </summary>
        public event EventHandler Search;

        /// <summary>
        /// Raises <see cref="Search"/> for the changed text.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Search?.Invoke(this, EventArgs.Empty);
        }
    }
}
