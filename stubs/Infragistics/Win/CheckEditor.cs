// Stand-in for Infragistics.Win.CheckEditor: holds the handler type of the check box editors' BeforeCheckStateChanged event.
using System.ComponentModel;

namespace Infragistics.Win
{
    /// <summary>
    /// The check box editor; only its nested handler type is used.
    /// </summary>
    public class CheckEditor
    {
        /// <summary>
        /// Handles BeforeCheckStateChanged; setting Cancel keeps the old check state.
        /// </summary>
        public delegate void BeforeCheckStateChangedHandler(object sender, CancelEventArgs e);
    }
}
