using Infragistics.Win.UltraWinEditors;

namespace Elvizo.ESD.Controls
{
    /// <summary>
    /// The program's one-line text box.
    /// </summary>
    public class TextEditor : UltraTextEditor
    {
    }
}
