using System.Windows.Forms;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// Makes the modal dialogs that host the program's editors and viewers. The start registers one
    /// under the name "CommonEditorDialogFactory".
    /// </summary>
    public class CommonEditorDialogFactory
    {
        /// <summary>
        /// A dialog with OK and Cancel around <paramref name="control"/>.
        /// </summary>
        public CommonEditorDialog CreateCommonEditorDialog(Control control, string title)
        {
            return CreateCommonEditorDialog(control, title, EditorButtons.OKCancel);
        }

        /// <summary>
        /// A dialog with <paramref name="buttons"/> around <paramref name="control"/>.
        /// </summary>
        public CommonEditorDialog CreateCommonEditorDialog(Control control, string title, EditorButtons buttons)
        {
            return new CommonEditorDialog(control, title, buttons);
        }

        /// <summary>
        /// A dialog with <paramref name="buttons"/> around <paramref name="control"/>, where Escape
        /// presses <paramref name="cancelButton"/> and Enter presses <paramref name="acceptButton"/>.
        /// </summary>
        public CommonEditorDialog CreateCommonEditorDialog(Control control, string title, EditorButtons buttons,
                                                           EditorButton cancelButton, EditorButton acceptButton)
        {
            return new CommonEditorDialog(control, title, buttons, cancelButton, acceptButton);
        }
    }
}
