using System.ComponentModel;

namespace Elvizo.ESDCommonUI
{
    /// <summary>
    /// Tells which button of a <see cref="CommonEditorDialog"/> was clicked. Setting
    /// <see cref="CancelEventArgs.Cancel"/> keeps the dialog open.
    /// </summary>
    public class CommonEditorEventArg : CancelEventArgs
    {
        private readonly EditorResult buttonClicked;

        public CommonEditorEventArg(EditorResult buttonClicked)
        {
            this.buttonClicked = buttonClicked;
        }

        public EditorResult ButtonClicked
        {
            get { return buttonClicked; }
        }
    }
}
